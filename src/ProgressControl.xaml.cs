/*
 * WPF user control with no logic of its own; its look comes entirely from the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            // Loads the XAML layout; without this call the control renders empty and named
            // elements stay null.
            InitializeComponent();
        }
    }
}
