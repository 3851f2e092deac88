/*
 * Checks the registry scan of installed applications against a throwaway subkey under
 * HKLM\SOFTWARE\Jalmetro and a temp folder, both made in the constructor and removed in Dispose.
 * Three entries are written: one whose file exists, one two levels deeper whose file does not, and
 * one under a MyColors key. The tests read them back through GetApplicationRegistry with and
 * without validation, and from parallel calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// Jobs 3 and 8 send the installed applications found under HKLM\SOFTWARE\Jalmetro.
    /// </summary>
    public class ApplicationRegistryManagerTests : IDisposable
    {
        private const string VendorKey = @"SOFTWARE\Jalmetro";
        /// <summary>
        /// A fresh GUID per test instance keeps runs apart and lets Dispose delete exactly this
        /// tree and nothing else.
        /// </summary>
        private readonly string _TestKey = VendorKey + @"\OdmTest" + Guid.NewGuid().ToString("N");
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "odm-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Recorded before anything is created, so Dispose removes the vendor key only when this
        /// test was the one that made it.
        /// </summary>
        private readonly bool _VendorKeyExisted;

        public ApplicationRegistryManagerTests()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(VendorKey))
                _VendorKeyExisted = key != null;

            Directory.CreateDirectory(_Folder);
            // A real assembly, so that the file carries a version.
            File.Copy(typeof(ApplicationRegistryManagerTests).Assembly.Location, Path.Combine(_Folder, "shown.exe"));
            // skipped.exe is a real file as well, so its absence from the results comes from where
            // its key lies, not from a missing file.
            File.Copy(typeof(ApplicationRegistryManagerTests).Assembly.Location, Path.Combine(_Folder, "skipped.exe"));

            AddEntry(@"\Shown", "shown.exe", "2.0");
            // No missing.exe is copied into the folder, so this is the entry that validation has
            // to drop.
            AddEntry(@"\Deep\Deeper\Missing", "missing.exe", "1.0");
            AddEntry(@"\MyColors\Skipped", "skipped.exe", "3.0");
        }

        private void AddEntry(string subKey, string exe, string version)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(_TestKey + subKey))
            {
                key.SetValue("EXE", exe);
                // Path holds the folder in its original case; OurEntries matches against the
                // lowered, trimmed form, so the scan is expected to hand Path back that way.
                key.SetValue("Path", _Folder);
                key.SetValue("Version", version);
                key.SetValue("Type", "Beta");
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(_TestKey, false);
            if (!_VendorKeyExisted)
                Registry.LocalMachine.DeleteSubKeyTree(VendorKey, false);
            Directory.Delete(_Folder, true);
        }

        /// <summary>
        /// Keeps only this instance's entries, ignoring other vendor applications, and sorts by EXE
        /// so that "missing.exe" comes before "shown.exe" and entries[1] is the shown one.
        /// </summary>
        private InstallServices.JalmetroRegistryEntry[] OurEntries(bool validate)
        {
            return ApplicationRegistryManager.GetApplicationRegistry(validate)
                .Where(x => string.Equals(x.Path, _Folder.ToLower().Trim())).OrderBy(x => x.EXE).ToArray();
        }

        [Fact]
        public void EntriesAreFoundAtAnyDepthAndColourKeysSkipped()
        {
            var entries = OurEntries(false);

            Assert.Equal(new[] { "missing.exe", "shown.exe" }, entries.Select(x => x.EXE));
            // Written as "Beta", expected back in lower case.
            Assert.Equal("beta", entries[1].Type);
            Assert.Equal("2.0", entries[1].Version);
        }

        [Fact]
        public void ValidationDropsMissingExecutablesAndKeepsFileVersions()
        {
            var entries = OurEntries(true);

            var shown = Assert.Single(entries);
            Assert.Equal("shown.exe", shown.EXE);
            Assert.True(shown.IsInstalled);
            // The expected value is read from the copied assembly itself, not from the "2.0"
            // stored in the registry.
            Assert.Equal(FileVersionInfo.GetVersionInfo(Path.Combine(_Folder, "shown.exe")).FileVersion, shown.FileVersion);
            Assert.False(string.IsNullOrEmpty(shown.FileVersion));
        }

        [Fact]
        public void ScansSideBySideEachReturnOneWholeScan()
        {
            // The two fetches of a first start scan at the same time.
            var scans = Enumerable.Range(0, 40).AsParallel().WithDegreeOfParallelism(4)
                .Select(x => string.Join(",", OurEntries(false).Select(y => y.EXE))).ToArray();

            // Every one of the 40 joined results must be the whole sorted pair; a scan disturbed
            // by another would show a missing or doubled name.
            Assert.All(scans, x => Assert.Equal("missing.exe,shown.exe", x));
        }
    }
}
