/*
 * Code-behind for a dialog view that loads its XAML content, either with no view model or after
 * passing a CustomDialogViewModel to the CustomDialogView_UserControl base constructor.
 */
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomDialogView.xaml
    /// </summary>
    public partial class CustomDialogView : CustomDialogView_UserControl
    {
        public CustomDialogView()
        {
            InitializeComponent();
        }

        public CustomDialogView(ViewModel.Dialogs.CustomDialogViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
