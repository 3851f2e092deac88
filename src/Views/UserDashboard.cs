/*
 * Opens a fixed-size window hosting a web browser on an account page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Object_Desktop_Manager.Properties;

namespace Object_Desktop_Manager.Views
{
    public enum UserDashboardPath
    {
        DownloadsAndIssues
    }

    /// <summary>
    /// Shows a page of the user's account site.
    /// </summary>
    public class UserDashboard : Window
    {
        public UserDashboard(UserDashboardPath path, bool showInTaskbar)
        {
            Title = "My Account";
            Width = 1000;
            Height = 700;
            ShowInTaskbar = showInTaskbar;
            // The relative part resolves against the configured base URL: it is appended when the
            // base ends in a slash, and otherwise it replaces the last segment.
            Content = new WebBrowser { Source = new Uri(new Uri(Settings.Default.URL_ACCOUNTINFO), path == UserDashboardPath.DownloadsAndIssues ? "downloads/" : string.Empty) };
        }
    }
}
