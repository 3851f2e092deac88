/*
 * Abstract base that ties a dialog view to LoginDialogViewModel; its constructors only forward to
 * BaseDialogView, which stores a supplied view model as DataContext.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views.Dialogs
{
  /// <summary>
  /// Interaction logic for LoginDialogView.xaml
  /// </summary>
  public abstract class LoginDialogView_UserControl : BaseDialogView<ViewModel.Dialogs.LoginDialogViewModel>
  {
    public LoginDialogView_UserControl()
    {
    }

    public LoginDialogView_UserControl(ViewModel.Dialogs.LoginDialogViewModel viewModel)
        : base(viewModel)
    {
    }
  }
}
