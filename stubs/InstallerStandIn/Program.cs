// Stand-in for a product installer downloaded by the manager: it reads the product name, version
// and version type from its own file name ("{Name}_{version}_{type}.exe", as the manager names
// its downloads), copies itself into a folder for that product as "{Name}.exe" and records it
// under HKLM\SOFTWARE\Jalmetro\{Name} (values EXE, Path, Version, Type, Updated), where the
// manager looks for installed products. Run as the installed "{Name}.exe" it only says so.

using System;
using System.IO;
using System.Reflection;
using System.Security;
using Microsoft.Win32;

namespace InstallerStandIn
{
    public static class Program
    {
        private const string VendorFolder = "Jalmetro";
        private const string RegistryRoot = @"SOFTWARE\Jalmetro";

        public static int Main(string[] args)
        {
            string self = Assembly.GetEntryAssembly().Location;
            string fileName = Path.GetFileNameWithoutExtension(self);
            bool silent = Array.Exists(args, a => string.Equals(a, "/s", StringComparison.OrdinalIgnoreCase));

            string name;
            string version;
            string type;
            if (!TryParseInstallerName(fileName, out name, out version, out type))
            {
                if (IsInstalledCopy(self, fileName))
                {
                    Console.WriteLine("{0} (sample product) is installed at {1}.", fileName, Path.GetDirectoryName(self));
                    return 0;
                }

                Console.Error.WriteLine("Cannot tell the product from the file name \"{0}\".", Path.GetFileName(self));
                Console.Error.WriteLine("Expected \"{Name}_{version}_{type}.exe\", e.g. \"Sample Notes_2.1_.exe\" or \"Demo Dock_1.0_beta.exe\".");
                return 1;
            }

            if (!silent)
            {
                Console.WriteLine("Installing {0} {1} {2}...", name, version, type);
            }

            try
            {
                string folder = InstallFolder(name);
                string exeName = OnCaseSensitiveSystem() ? (name + ".exe").ToLowerInvariant() : name + ".exe";
                Directory.CreateDirectory(folder);
                File.Copy(self, Path.Combine(folder, exeName), true);

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryRoot + @"\" + name))
                {
                    key.SetValue("EXE", exeName);
                    key.SetValue("Path", folder);
                    key.SetValue("Version", version);
                    key.SetValue("Type", type);
                    key.SetValue("Updated", DateTime.Now.ToString("yyyy-MM-dd"));
                }

                Console.WriteLine("Installed {0} {1} to {2}", name, version, Path.Combine(folder, exeName));
                return 0;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is SecurityException || ex is IOException)
            {
                Console.Error.WriteLine("Install failed ({0}); run it as an administrator.", ex.Message);
                return 1;
            }
        }

        #region Helpers

        /// <summary>
        /// Splits "{Name}_{version}_{type}" from the right, so the name may hold spaces and
        /// underscores; the type may be empty and the version must start with a digit.
        /// </summary>
        private static bool TryParseInstallerName(string fileName, out string name, out string version, out string type)
        {
            name = version = type = null;

            int typeSeparator = fileName.LastIndexOf('_');
            if (typeSeparator <= 0)
            {
                return false;
            }

            int versionSeparator = fileName.LastIndexOf('_', typeSeparator - 1);
            if (versionSeparator <= 0)
            {
                return false;
            }

            name = fileName.Substring(0, versionSeparator).Trim();
            version = fileName.Substring(versionSeparator + 1, typeSeparator - versionSeparator - 1).Trim();
            type = fileName.Substring(typeSeparator + 1).Trim();

            return name.Length > 0 && version.Length > 0 && char.IsDigit(version[0]);
        }

        /// <summary>The installed copy lives in the folder that an install of its own name would use.</summary>
        private static bool IsInstalledCopy(string self, string fileName)
        {
            string folder = Path.GetDirectoryName(self).TrimEnd(Path.DirectorySeparatorChar);
            return string.Equals(folder, InstallFolder(fileName).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ProgramFiles\Jalmetro\{Name}; where there is no ProgramFiles (Mono), LocalApplicationData
        /// instead. On a case-sensitive system the folder is lower-case, because the manager
        /// lower-cases the Path and EXE values before it checks that the file exists.
        /// </summary>
        private static string InstallFolder(string name)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }

            if (OnCaseSensitiveSystem())
            {
                return Path.Combine(root, VendorFolder.ToLowerInvariant(), name.ToLowerInvariant());
            }

            return Path.Combine(root, VendorFolder, name);
        }

        private static bool OnCaseSensitiveSystem()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
        }

        #endregion
    }
}
