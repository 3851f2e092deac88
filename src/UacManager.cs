using System.Security.Principal;
using Microsoft.Win32;

namespace Object_Desktop_Manager
{
    public static class UacManager
    {
        /// <summary>
        /// UAC is on unless the EnableLUA policy value is present and zero.
        /// </summary>
        public static bool IsUacEnabled
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System"))
                {
                    var value = key?.GetValue("EnableLUA");
                    return value == null || value.ToString() != "0";
                }
            }
        }

        /// <summary>
        /// With UAC on, only an elevated token holds the Administrators role.
        /// </summary>
        public static bool IsProcessElevated
        {
            get
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }
    }
}
