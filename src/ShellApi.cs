/*
 * Declares the shell32 SHGetFolderPath import, which writes a special folder's path into the
 * supplied buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ShellLib
{
    public static class ShellApi
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);
    }
}
