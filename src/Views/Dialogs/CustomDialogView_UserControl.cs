/*
 * Abstract base that ties a dialog view to CustomDialogViewModel, passing any supplied view model
 * to BaseDialogView as its DataContext.
 */
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views.Dialogs
{
  /// <summary>
  /// Interaction logic for CustomDialogView.xaml
  /// </summary>
  public abstract class CustomDialogView_UserControl : BaseDialogView<ViewModel.Dialogs.CustomDialogViewModel>
  {
    public CustomDialogView_UserControl()
    {
    }

    public CustomDialogView_UserControl(ViewModel.Dialogs.CustomDialogViewModel viewModel)
        : base(viewModel)
    {
    }
  }
}
