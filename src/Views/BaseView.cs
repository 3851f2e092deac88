/*
 * Gives derived views typed access to their DataContext as view model T; a DataContext of another
 * type throws when Model is read.
 */
using Object_Desktop_Manager.ViewModel;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views
{
    public abstract class BaseView<T> : UserControl where T : BaseViewModel
    {
        public T Model
        {
            get { return (T)this.DataContext; }
        }
    }
}
