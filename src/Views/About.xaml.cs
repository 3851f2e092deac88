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
            // "HH" is a 24-hour clock, so morning and evening times differ.
            FileDate.Text = Program.Common.GetFileDate().ToString("yyyy/MM/dd HH:mm:ss");
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Program.Common.GetMainWindow()?.ToggleAbout();
        }
    }
}
