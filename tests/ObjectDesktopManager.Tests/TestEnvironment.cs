/*
 * Gives each test its own log file and registry key and then puts back what was there before.
 * TempLog points Logger.Error.LogFile at a new temporary file and restores the old path on
 * Dispose. RegistrySnapshot saves a key's values, deletes the key, and on Dispose removes whatever
 * the test created before writing the saved values back. Both change process-wide state, so test
 * parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// Points the log at a temporary file for one test and puts the old one back afterwards.
    /// </summary>
    public sealed class TempLog : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so this still holds the old path
        /// that Dispose restores.
        /// </summary>
        private readonly string _OriginalLogFile = Logger.Error.LogFile;

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "odm-test-" + Guid.NewGuid().ToString("N") + ".txt");

        public TempLog()
        {
            Logger.Error.LogFile = Path;
        }

        /// <summary>
        /// Empty when nothing has created the file yet.
        /// </summary>
        public string Text => File.Exists(Path) ? File.ReadAllText(Path) : string.Empty;

        public void Dispose()
        {
            Logger.Error.LogFile = _OriginalLogFile;
            File.Delete(Path);
        }
    }

    /// <summary>
    /// Empties a registry key for one test and restores its values afterwards; parent keys that
    /// did not exist are removed again.
    /// </summary>
    public sealed class RegistrySnapshot : IDisposable
    {
        private readonly RegistryKey _Root;
        private readonly string _SubKey;
        private readonly Dictionary<string, Tuple<object, RegistryValueKind>> _Values = new Dictionary<string, Tuple<object, RegistryValueKind>>();
        private readonly bool _Existed;
        private readonly string _TopCreatedKey;

        public RegistrySnapshot(RegistryKey root, string subKey)
        {
            _Root = root;
            _SubKey = subKey;
            using (var key = root.OpenSubKey(subKey))
            {
                _Existed = key != null;
                // Each value keeps its kind, so Dispose writes it back with the same registry
                // type. A missing key gives no values.
                foreach (var name in key?.GetValueNames() ?? new string[0])
                    _Values[name] = Tuple.Create(key.GetValue(name), key.GetValueKind(name));
            }
            root.DeleteSubKey(subKey, false);

            // The outermost missing parent, which writing the key would create.
            for (var parent = subKey; parent.Contains("\\"); )
            {
                // Each missing level overwrites the last, so the outermost one is kept. For
                // SOFTWARE\Jalmetro\ObjectDesktop, a missing SOFTWARE\Jalmetro under an existing
                // SOFTWARE is recorded, and then the loop stops.
                parent = parent.Substring(0, parent.LastIndexOf('\\'));
                using (var key = root.OpenSubKey(parent))
                {
                    if (key != null)
                        break;
                }
                _TopCreatedKey = parent;
            }
        }

        public void Dispose()
        {
            // This clears whatever the test wrote, whether or not the key existed before.
            _Root.DeleteSubKey(_SubKey, false);
            if (_TopCreatedKey != null)
                _Root.DeleteSubKeyTree(_TopCreatedKey, false);
            // A key that was missing before the test stays removed.
            if (!_Existed)
                return;
            using (var key = _Root.CreateSubKey(_SubKey))
            {
                foreach (var value in _Values)
                    key.SetValue(value.Key, value.Value.Item1, value.Value.Item2);
            }
        }
    }
}
