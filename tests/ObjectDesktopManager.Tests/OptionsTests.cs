/*
 * Checks the Options settings kept under HKCU\SOFTWARE\Jalmetro\ObjectDesktop: the defaults when
 * nothing is stored, values that read back as written, the joined form of HiddenApplications, and
 * fallbacks for stored text that does not parse. A RegistrySnapshot is made with each test
 * instance and disposed after the test.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Object_Desktop_Manager.InstallServices;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// The settings of jobs 10 to 13, stored under HKCU\SOFTWARE\Jalmetro\ObjectDesktop.
    /// </summary>
    public class OptionsTests : IDisposable
    {
        private const string OptionsKey = @"SOFTWARE\Jalmetro\ObjectDesktop";
        private readonly RegistrySnapshot _Snapshot = new RegistrySnapshot(Registry.CurrentUser, OptionsKey);

        public void Dispose() => _Snapshot.Dispose();

        /// <summary>
        /// Writes straight to the key, bypassing the Options setters, so a test can store strings
        /// no setter would write.
        /// </summary>
        private static void StoreRaw(string name, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(OptionsKey))
                key.SetValue(name, value);
        }

        [Fact]
        public void NothingStoredGivesTheDefaults()
        {
            // These defaults can only show if no values are stored under the key when the test
            // starts.
            Assert.True(Options.AutoCheckForUpdates);
            Assert.False(Options.AutoDownloadUpdates);
            Assert.True(Options.SilentlyInstallNewProducts);
            Assert.True(Options.DoNotMinimize);
            Assert.True(Options.ShowBeta);
            Assert.True(Options.HideIncompatibleProducts);
            Assert.False(Options.WindowsStartup);
            Assert.Equal(0, Options.UpdateFrequency);
            Assert.Equal(0, Options.AppLocationX);
            Assert.Equal(string.Empty, Options.UpdateTime);
            Assert.Equal(string.Empty, Options.Token);
            Assert.Equal("Not logged in", Options.Username);
            Assert.Equal("/assets/avatar.png", Options.AvatarUrl);
            Assert.Equal(DateTime.MinValue, Options.LastUpdateCheck);
            Assert.Null(Options.SuppressLogonDate);
            Assert.Equal(Skin.Default, Options.Skin);
            Assert.Equal(ProductInstallInfoRequest.UserClient.ObjectDesktop, Options.ClientMode);
            Assert.Equal(Options.DefaultHiddenApplications, Options.HiddenApplications);
        }

        [Fact]
        public void StoredValuesReadBackTheSame()
        {
            // The value has no fraction of a second, so equality holds as long as storage keeps
            // whole seconds.
            var lastCheck = new DateTime(2026, 3, 4, 5, 6, 7);

            Options.ShowBeta = false;
            Options.UpdateDay = 14;
            // A Unix-style path is kept as plain text and must come back unchanged.
            Options.DownloadLocation = "/tmp/downloads";
            Options.LastUpdateCheck = lastCheck;
            Options.SuppressLogonDate = lastCheck;
            Options.Skin = Skin.OceanBreeze;

            Assert.False(Options.ShowBeta);
            Assert.Equal(14, Options.UpdateDay);
            Assert.Equal("/tmp/downloads", Options.DownloadLocation);
            Assert.Equal(lastCheck, Options.LastUpdateCheck);
            Assert.Equal(lastCheck, Options.SuppressLogonDate);
            Assert.Equal(Skin.OceanBreeze, Options.Skin);
        }

        [Fact]
        public void HiddenApplicationsAreStoredJoinedAndReadSplit()
        {
            Options.HiddenApplications = new List<string> { "12", "345" };

            using (var key = Registry.CurrentUser.OpenSubKey(OptionsKey))
                Assert.Equal("12;345", key.GetValue("HiddenApplications"));
            Assert.Equal(new List<string> { "12", "345" }, Options.HiddenApplications);
        }

        [Fact]
        public void StoredValuesThatDoNotParseGiveTheDefault()
        {
            // Each raw value is text of the wrong kind for its setting, and "Neon" under Theme is
            // no Skin; every getter must then give its default (true, false, 0, DateTime.MinValue,
            // Skin.Default) rather than throw.
            StoreRaw("ShowBeta", "maybe");
            StoreRaw("AutoDownloadUpdates", "maybe");
            StoreRaw("UpdateFrequency", "weekly");
            StoreRaw("LastUpdateCheck", "not a date");
            StoreRaw("Theme", "Neon");

            Assert.True(Options.ShowBeta);
            Assert.False(Options.AutoDownloadUpdates);
            Assert.Equal(0, Options.UpdateFrequency);
            Assert.Equal(DateTime.MinValue, Options.LastUpdateCheck);
            Assert.Equal(Skin.Default, Options.Skin);
        }
    }
}
