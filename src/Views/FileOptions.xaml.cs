/*
 * Edits the download folder kept in Options.DownloadLocation. The text box is reloaded on
 * construction and each time the control becomes visible, and only Apply writes it back. Closing
 * with Cancel, or hiding the control, therefore discards any edits.
 */
using Microsoft.Win32;
using Object_Desktop_Manager.Program;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views
{
    /// <summary>
    /// Interaction logic for FileOptions.xaml
    /// </summary>
    public partial class FileOptions : UserControl
    {
        public FileOptions()
        {
            InitializeComponent();
            InitializeProperties();
            // Reloading on each show keeps the box in step with any change made to Options
            // elsewhere since the panel was last open.
            IsVisibleChanged += (s, e) => { if (IsVisible) InitializeProperties(); };
        }

        private void InitializeProperties()
        {
            this.textBoxDownloadLocation.Text = Options.DownloadLocation;
        }

        private void SaveProperties()
        {
            Options.DownloadLocation = this.textBoxDownloadLocation.Text;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var folderPicker = new System.Windows.Forms.FolderBrowserDialog();
            folderPicker.SelectedPath = this.textBoxDownloadLocation.Text;

            // A cancelled dialog leaves the text unchanged.
            if (folderPicker.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.textBoxDownloadLocation.Text = folderPicker.SelectedPath;
            }
            folderPicker.Dispose();
        }

        private void OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            var folder = this.textBoxDownloadLocation.Text;

            if (!string.IsNullOrEmpty(folder))
            {
                Process prc = new Process();
                prc.StartInfo.FileName = Path.Combine(Environment.GetEnvironmentVariable("WINDIR"), "explorer.exe");
                // Quotes are stripped and the path is wrapped in one pair, so a path with spaces
                // reaches explorer as a single argument.
                prc.StartInfo.Arguments = "\"" + folder.Replace("\"", string.Empty) + "\"";
                prc.Start();
                prc.Dispose();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Restores the saved value before hiding, so the next show starts from Options.
            InitializeProperties();
            Program.Common.GetMainWindow()?.ToggleFileOptions();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            SaveProperties();
            Program.Common.GetMainWindow()?.ToggleFileOptions();
        }
    }
}
