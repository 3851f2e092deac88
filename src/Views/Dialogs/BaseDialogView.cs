/*
 * Base for dialog views whose view model is a BaseDialogViewModel, binding it through DataContext.
 */
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views.Dialogs
{
  public abstract class BaseDialogView<T> : BaseView<T> where T : ViewModel.Dialogs.BaseDialogViewModel
  {
    protected BaseDialogView()
    {
    }

    protected BaseDialogView(T viewModel)
    {
      // The view model becomes the DataContext, so XAML bindings in derived dialogs resolve
      // against it.
      this.DataContext = viewModel;
    }
  }
}
