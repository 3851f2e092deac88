/*
 * Gathers application entries from the local machine registry. It walks each configured vendor
 * root depth-first and turns every key holding an "exe" value into an entry. Each entry records
 * whether its executable exists on disk, and the caller can ask for only the entries that exist.
 * GetApplicationRegistry creates the thread-static list that RecursiveParseRegistry appends to, so
 * the parse methods depend on that list having been set first. Access-denied errors on any key are
 * logged as warnings and that branch is skipped, so one locked subtree does not stop the rest of
 * the scan.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Object_Desktop_Manager
{
    public static class ApplicationRegistryManager
    {

        // Each thread fills its own list, so scans that run side by side do not mix.
        [ThreadStatic]
        static List<InstallServices.JalmetroRegistryEntry> registryList;

        /// <summary>
        /// Returns every entry found under the scanned roots: one root on a 32-bit OS and three on
        /// a 64-bit OS. When validateExecutables is true, entries whose IsInstalled flag is false
        /// are removed from the returned list.
        /// </summary>
        public static List<InstallServices.JalmetroRegistryEntry> GetApplicationRegistry(bool validateExecutables)
        {
            // The recursive parser appends to this field, so it must be replaced before any root
            // is opened. Creating a new list on each call also means a list returned earlier is
            // not changed by a later scan on the same thread.
            registryList = new List<InstallServices.JalmetroRegistryEntry>();

            OpenAndParse(@"SOFTWARE\Jalmetro");
            // The Wow6432Node paths hold the 32-bit registry view on a 64-bit system. The DorraNor
            // root is read only in that view.
            if (Program.Common.Is64BitOS())
            {
                OpenAndParse(@"SOFTWARE\Wow6432Node\Jalmetro");
                OpenAndParse(@"SOFTWARE\Wow6432Node\DorraNor");
            }

            if (validateExecutables)
            {
                // The entries are copied so that items can be removed from the copy while
                // registryList is enumerated. Removing from the enumerated list inside foreach
                // would throw InvalidOperationException.
                List<InstallServices.JalmetroRegistryEntry> validRegList = new List<InstallServices.JalmetroRegistryEntry>();
                validRegList.AddRange(registryList);
                foreach (InstallServices.JalmetroRegistryEntry entry in registryList)
                {
                    if (!entry.IsInstalled)
                    {
                        validRegList.Remove(entry);
                    }
                }

                return validRegList;
            }
            else
            {
                // This unfiltered list also holds entries whose executable is missing or whose
                // path check threw.
                return registryList;
            }
        }

        /// <summary>
        /// OpenSubKey with a single argument opens the key read-only and returns null for a missing
        /// root, which adds nothing. Only security and unauthorized-access errors are caught here;
        /// any other exception reaches the caller.
        /// </summary>
        private static void OpenAndParse(string subKeyPath)
        {
            try
            {
                RegistryKey openSubKey = Registry.LocalMachine.OpenSubKey(subKeyPath);
                if (openSubKey != null)
                {
                    RecursiveParseRegistry(openSubKey);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry access denied (skipped): " + subKeyPath, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry access denied (skipped): " + subKeyPath, ex);
            }
        }

        private static void RecursiveParseRegistry(RegistryKey registryKey)
        {
            // Each key with a value named "exe" adds exactly one entry, and then its subkeys are
            // visited. The name compare ignores case and surrounding spaces.
            if (registryKey == null) return;

            string[] valueNames;
            string[] subKeyNames;
            try
            {
                // If the value names cannot be read, the method returns early, so the subkeys of
                // this key are skipped as well.
                valueNames = registryKey.ValueCount > 0 ? registryKey.GetValueNames() : new string[0];
            }
            catch (System.Security.SecurityException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry values unreadable (skipped): " + registryKey.Name, ex);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry values unreadable (skipped): " + registryKey.Name, ex);
                return;
            }

            if (valueNames.Length > 0)
            {
                for (int i = 0; i < valueNames.Length; i++)
                {
                    try
                    {
                        if (valueNames[i].Trim().ToLower() == "exe")
                        {
                            InstallServices.JalmetroRegistryEntry appInfo = new InstallServices.JalmetroRegistryEntry();

                            // Registry value lookups ignore case, so the "exe" name matched above
                            // is fetched here as "EXE". Every field is stored lowercased and
                            // trimmed, and a missing value leaves the entry's default in place.
                            object EXE = registryKey.GetValue("EXE");
                            if (EXE != null)
                                appInfo.EXE = EXE.ToString().ToLower().Trim();

                            object Path = registryKey.GetValue("Path");
                            if (Path != null)
                                appInfo.Path = Path.ToString().ToLower().Trim();

                            object Type = registryKey.GetValue("Type");
                            if (Type != null)
                                appInfo.Type = Type.ToString().ToLower().Trim();

                            if (registryKey.GetValue("Updated") != null)
                                appInfo.Updated = registryKey.GetValue("Updated").ToString().ToLower().Trim();

                            object Version = registryKey.GetValue("Version");
                            if (Version != null)
                                appInfo.Version = Version.ToString().ToLower().Trim();

                            try
                            {
                                // If either Path or EXE is null, Path.Combine throws and the catch
                                // below marks the entry as not installed. For example, Path
                                // "c:\apps\tool" with EXE "tool.exe" is checked as
                                // "c:\apps\tool\tool.exe".
                                string filePath = System.IO.Path.Combine(appInfo.Path, appInfo.EXE);
                                appInfo.IsInstalled = File.Exists(filePath);
                                if (appInfo.IsInstalled)
                                {
                                    // FileVersion is read only for files that exist, so entries
                                    // that are not installed keep the default value.
                                    FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(filePath);
                                    appInfo.FileVersion = fileInfo.FileVersion;
                                }
                            }
                            catch (System.Exception)
                            {
                                appInfo.IsInstalled = false;
                            }

                            // The entry is added whether or not it is installed; filtering happens
                            // only in GetApplicationRegistry.
                            registryList.Add(appInfo);
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // A failure while building one entry is saved and the loop moves to the
                        // next value name, so the subkeys of this key are still scanned.
                        ExceptionManager.SaveException(ex, "Registry Error");
                    }
                }
            }

            try
            {
                // If the subkeys cannot be listed, the subtree is skipped, but the entry for this
                // key has already been recorded.
                subKeyNames = registryKey.SubKeyCount > 0 ? registryKey.GetSubKeyNames() : new string[0];
            }
            catch (System.Security.SecurityException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry subkeys unreadable (skipped): " + registryKey.Name, ex);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry subkeys unreadable (skipped): " + registryKey.Name, ex);
                return;
            }

            if (subKeyNames.Length > 0)
            {
                for (int i = 0; i < subKeyNames.Length; i++)
                {
                    // A subkey whose name contains "mycolors", in any case, is skipped along with
                    // its whole subtree.
                    if (!subKeyNames[i].ToLower().Contains("mycolors"))
                    {
                        try
                        {
                            // The child is opened read-only. An access failure is logged and the
                            // loop moves on to the next sibling.
                            RegistryKey regSubKey = registryKey.OpenSubKey(subKeyNames[i]);
                            if (regSubKey != null)
                            {
                                RecursiveParseRegistry(regSubKey);
                            }
                        }
                        catch (System.Security.SecurityException ex)
                        {
                            Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry access denied (skipped): " + subKeyNames[i], ex);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            Object_Desktop_Manager.Logger.Error.Log(Logger.LoggerTypes.Warning, "Registry access denied (skipped): " + subKeyNames[i], ex);
                        }
                    }
                }
            }
        }
    }
}
