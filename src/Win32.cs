using System;
using System.Runtime.InteropServices;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// User32 calls used to hand a "show yourself" request from a second instance to the first
    /// one, and to bring the main window back.
    /// </summary>
    public static class Win32
    {
        [Flags]
        public enum BSM
        {
            // Only BSM_APPLICATIONS selects recipients; the other two add no recipient bit.
            AllComponents = 0x00000000,
            PostMessage = 0x00000000,
            Applications = 0x00000008
        }

        [Flags]
        public enum BSF
        {
            NoTimeout = 0x00000008,
            PostMessage = 0x00000010,
            ForceIfHung = 0x00000020
        }

        public enum ShowWindowCommands
        {
            Restore = 9
        }

        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0x00C00000;

        [DllImport("user32.dll", EntryPoint = "BroadcastSystemMessage", SetLastError = true)]
        private static extern int BroadcastSystemMessageNative(BSF flags, ref int recipients, int message, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands command);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int index, int newLong);

        public static int BroadcastSystemMessage(BSF flags, ref int recipients, int message, int wParam, int lParam)
        {
            return BroadcastSystemMessageNative(flags, ref recipients, message, new IntPtr(wParam), new IntPtr(lParam));
        }

        /// <summary>
        /// Clears the caption (title bar) style of the window.
        /// </summary>
        public static void DisableCaption(IntPtr hWnd)
        {
            SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & ~WS_CAPTION);
        }
    }
}
