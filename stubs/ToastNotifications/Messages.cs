// Stand-in for the ToastNotifications / ToastNotifications.Messages NuGet packages,
// written from the calls made by ObjectDesktopManager; provides only what it uses.
using System.Windows.Media;

namespace ToastNotifications.Messages
{
    /// <summary>Shows plain text notifications of the four message kinds.</summary>
    public static class NotifierExtensions
    {
        public static void ShowInformation(this Notifier notifier, string message)
        {
            notifier.ShowMessage(message, Color.FromRgb(0x1E, 0x6F, 0xB0));
        }

        public static void ShowSuccess(this Notifier notifier, string message)
        {
            notifier.ShowMessage(message, Color.FromRgb(0x2E, 0x7D, 0x32));
        }

        public static void ShowWarning(this Notifier notifier, string message)
        {
            notifier.ShowMessage(message, Color.FromRgb(0xC7, 0x6A, 0x00));
        }

        public static void ShowError(this Notifier notifier, string message)
        {
            notifier.ShowMessage(message, Color.FromRgb(0xB7, 0x1C, 0x1C));
        }
    }
}
