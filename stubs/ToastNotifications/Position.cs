// Stand-in for the ToastNotifications / ToastNotifications.Messages NuGet packages,
// written from the calls made by ObjectDesktopManager; provides only what it uses.
using System.Windows;

namespace ToastNotifications.Position
{
    /// <summary>Corner of the target area where notifications are placed.</summary>
    public enum Corner
    {
        BottomRight,
        BottomCenter
    }

    /// <summary>Common base of the position providers held by the notifier configuration.</summary>
    public abstract class PositionProvider
    {
        internal PositionProvider(Corner corner, double offsetX, double offsetY)
        {
            Corner = corner;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        internal Corner Corner { get; }

        internal double OffsetX { get; }

        internal double OffsetY { get; }

        /// <summary>Area (in device-independent pixels) whose corner the notifications are anchored to.</summary>
        internal abstract Rect GetBounds();
    }

    /// <summary>Places notifications in a corner of the primary screen's work area.</summary>
    public class PrimaryScreenPositionProvider : PositionProvider
    {
        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
            : base(corner, offsetX, offsetY)
        {
        }

        internal override Rect GetBounds()
        {
            return SystemParameters.WorkArea;
        }
    }

    /// <summary>Places notifications in a corner of a parent window.</summary>
    public class WindowPositionProvider : PositionProvider
    {
        private readonly Window parentWindow;

        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
            : base(corner, offsetX, offsetY)
        {
            this.parentWindow = parentWindow;
        }

        internal override Rect GetBounds()
        {
            if (parentWindow == null || !parentWindow.IsVisible || parentWindow.WindowState == WindowState.Minimized)
            {
                return SystemParameters.WorkArea;
            }

            if (parentWindow.WindowState == WindowState.Maximized)
            {
                // Left/Top hold the restore bounds while maximized.
                return SystemParameters.WorkArea;
            }

            return new Rect(parentWindow.Left, parentWindow.Top, parentWindow.ActualWidth, parentWindow.ActualHeight);
        }
    }
}
