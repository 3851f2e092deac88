// Stand-in for the ToastNotifications / ToastNotifications.Messages NuGet packages,
// written from the calls made by ObjectDesktopManager; provides only what it uses.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    /// <summary>Settings filled in by the callback passed to the <see cref="Notifier"/> constructor.</summary>
    public class NotifierConfiguration
    {
        public PositionProvider PositionProvider { get; set; }

        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }

        public Dispatcher Dispatcher { get; set; }
    }

    /// <summary>Shows short text messages in small topmost windows stacked from a corner.</summary>
    public class Notifier
    {
        private const double ToastWidth = 320;
        private const double Spacing = 6;

        private readonly PositionProvider positionProvider;
        private readonly TimeSpan lifetime;
        private readonly int maximumCount;
        private readonly Dispatcher dispatcher;
        private readonly List<Window> openWindows = new List<Window>();

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            if (configureAction == null)
            {
                throw new ArgumentNullException(nameof(configureAction));
            }

            var configuration = new NotifierConfiguration();
            configureAction(configuration);

            positionProvider = configuration.PositionProvider ?? new PrimaryScreenPositionProvider(Corner.BottomRight, 10, 10);
            lifetime = configuration.LifetimeSupervisor != null ? configuration.LifetimeSupervisor.NotificationLifetime : TimeSpan.FromSeconds(5);
            maximumCount = configuration.LifetimeSupervisor != null ? configuration.LifetimeSupervisor.MaximumCount : 5;
            dispatcher = configuration.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        /// <summary>Queues a message window with the given background colour on the configured dispatcher.</summary>
        internal void ShowMessage(string message, Color background)
        {
            dispatcher.BeginInvoke(new Action(() => Show(message, background)));
        }

        private void Show(string message, Color background)
        {
            while (openWindows.Count >= maximumCount)
            {
                Window oldest = openWindows[0];
                openWindows.RemoveAt(0);
                oldest.Close();
            }

            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Width = ToastWidth,
                SizeToContent = SizeToContent.Height,
                Background = new SolidColorBrush(background),
                Content = new TextBlock
                {
                    Text = message ?? string.Empty,
                    Foreground = Brushes.White,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(12, 10, 12, 10)
                }
            };

            var timer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher) { Interval = lifetime };
            timer.Tick += (sender, e) => window.Close();
            window.Closed += (sender, e) =>
            {
                timer.Stop();
                openWindows.Remove(window);
                Arrange();
            };
            window.MouseLeftButtonUp += (sender, e) => window.Close();
            window.SizeChanged += (sender, e) => Arrange();

            openWindows.Add(window);
            window.Show();
            Arrange();

            if (lifetime > TimeSpan.Zero)
            {
                timer.Start();
            }
        }

        /// <summary>Places the newest window at the corner and stacks older ones upward.</summary>
        private void Arrange()
        {
            Rect bounds = positionProvider.GetBounds();
            double bottom = bounds.Bottom - positionProvider.OffsetY;

            for (int i = openWindows.Count - 1; i >= 0; i--)
            {
                Window window = openWindows[i];
                double width = window.ActualWidth > 0 ? window.ActualWidth : ToastWidth;
                double height = window.ActualHeight;

                window.Left = positionProvider.Corner == Corner.BottomCenter
                    ? bounds.Left + (bounds.Width - width) / 2
                    : bounds.Right - positionProvider.OffsetX - width;
                window.Top = bottom - height;
                bottom -= height + Spacing;
            }
        }
    }
}
