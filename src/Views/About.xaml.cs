using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : UserControl
    {
        public About()
        {
            InitializeComponent();

            ProductVersion.Content = "Version " + Program.Common.GetProductInformationalVersion();
            FileVersion.Text = Program.Common.GetFileVersion();
            // "hh" is a 12-hour clock with no AM/PM marker, so morning and evening times look the
            // same.
            FileDate.Text = Program.Common.GetFileDate().ToString("yyyy/MM/dd hh:mm:ss");
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Program.Common.GetMainWindow()?.ToggleAbout();
        }
    }
}
