/*
 * Looks up the local machine account by the computer name and returns its security identifier in
 * string form.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Object_Desktop_Manager
{
    public static class SIDManager
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountName(string systemName, string accountName, byte[] sid, ref int sidLength, StringBuilder domainName, ref int domainLength, out int use);

        /// <summary>
        /// The SID of the local machine account, the per-machine key that stored values are
        /// encrypted with.
        /// </summary>
        public static string GetMachineSID()
        {
            int sidLength = 0, domainLength = 0, use;
            // The first call passes null buffers only to learn the needed SID and domain sizes;
            // its result is ignored.
            LookupAccountName(null, Environment.MachineName, null, ref sidLength, null, ref domainLength, out use);

            var sid = new byte[sidLength];
            var domain = new StringBuilder(domainLength);
            // A failure of the sized call throws a Win32Exception carrying the last error code.
            if (!LookupAccountName(null, Environment.MachineName, sid, ref sidLength, domain, ref domainLength, out use))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

            // Converts the binary SID to its S-1-5-... text form.
            return new SecurityIdentifier(sid, 0).ToString();
        }
    }
}
