using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Object_Desktop_Manager.ViewModel.Dialogs;
using Object_Desktop_Manager.Views.Dialogs;
using GalaSoft.MvvmLight.Threading;
using System.Threading.Tasks;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Holds at most one open dialog, shown in the main window's DialogPlaceholder. The Show
    /// methods await the view model's result.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Maps each dialog view model type to the view control created for it. It is filled once,
        /// in the static constructor.
        /// </summary>
        private static readonly Dictionary<Type, Type> _dialogControlMap;

        private static BaseDialogViewModel _activeDialog;

        #region Bindable Stuffs
        public static ICommand ConfirmCommand => _activeDialog?.ConfirmCommand;
        public static ICommand CancelCommand => _activeDialog?.CancelCommand;
        public static bool IsDialogOpen => _activeDialog != null;
        #endregion

        static DialogService()
        {
            _dialogControlMap = new Dictionary<Type, Type>();

            // RegisterViewType throws on a duplicate key or a wrongly derived type. A bad entry
            // here fails the static constructor, so every later use of DialogService fails.
            RegisterViewType(typeof(CustomDialogViewModel), typeof(CustomDialogView));
            RegisterViewType(typeof(LoginDialogViewModel), typeof(LoginDialogView));
            RegisterViewType(typeof(ProductLoginDialogViewModel), typeof(ProductLoginDialogView));
        }

        public static async Task<DialogResult> ShowCustomDialog(CustomDialogViewModel dialogViewModel, bool cancelActiveDialog = true)
        {
            await OpenDialog(dialogViewModel, cancelActiveDialog);
            // This waits until the dialog is confirmed or cancelled, through the view model's own
            // result task.
            return await dialogViewModel.GetDialogResult(FinalizeDialog);
        }

        public static async Task<DialogResult> ShowLoginDialog(LoginDialogViewModel dialogViewModel, bool cancelActiveDialog = true)
        {
            await OpenDialog(dialogViewModel, cancelActiveDialog);
            return await dialogViewModel.GetDialogResult(FinalizeDialog);
        }

        public static async Task<DialogResult> ShowProductLoginDialog(ProductLoginDialogViewModel dialogViewModel, bool cancelActiveDialog = true)
        {
            await OpenDialog(dialogViewModel, cancelActiveDialog);
            return await dialogViewModel.GetDialogResult(FinalizeDialog);
        }

        #region External interaction

        public static void FinalizeDialog()
        {
        }

        /// <summary>
        /// Closes the active dialog.
        /// </summary>
        public static Task CloseDialog(bool performCancel = true)
        {
            // No dialog opened
            if (_activeDialog == null)
                return Task.CompletedTask;

            Task t;

            // With performCancel, closing goes through the view model's Cancel. That path does not
            // clear _activeDialog here.
            if (performCancel)
                t = CancelDialog();
            else
            {
                t = DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    if (((MainWindow)System.Windows.Application.Current.MainWindow).DialogOverlayGrid != null)
                    {
                        VisualStateManager.GoToElementState(((MainWindow)System.Windows.Application.Current.MainWindow).DialogOverlayGrid, "Hidden", true);
                    }
                })).Task;

                // Remove the active dialog
                _activeDialog = null;
            }

            return t;

        }

        public static Task ConfirmDialog()
        {
            if (_activeDialog == null)
                return Task.CompletedTask;

            return _activeDialog.Confirm();
        }

        public static Task CancelDialog()
        {
            if (_activeDialog == null)
                return Task.CompletedTask;

            return _activeDialog.Cancel();
        }

        /// <summary>
        /// Registers a View Control type linked to a View Model type. This controls how a View Model should visually be represented.
        /// </summary>
        /// <param name="viewModelType">The type of ViewModel to register as the data context.</param>
        /// <param name="viewType">The type of the Control inside the registered View.</param>
        public static void RegisterViewType(Type viewModelType, Type viewType)
        {
            // Confirm the View Model is derived correctly
            if (!typeof(BaseDialogViewModel).IsAssignableFrom(viewModelType))
                throw new TypeLoadException(string.Format("The \"{0}\" View Model type must derive from {1}", viewModelType.FullName, typeof(BaseDialogViewModel)));

            // Confirm the View Control is derived correctly
            Type baseViewType = typeof(BaseDialogView<>).MakeGenericType(viewModelType);
            // The view must derive from BaseDialogView of exactly this view model type.
            // CreateDialogView casts to that type.
            if (!baseViewType.IsAssignableFrom(viewType))
                throw new TypeLoadException("The \"" + viewType.FullName + "\" View type must derive from " + baseViewType.FullName);

            _dialogControlMap.Add(viewModelType, viewType);
        }

        /// <summary>
        /// Opens the new dialog.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dialogViewModel">The dialog view model.</param>
        /// <param name="cancelActiveDialog">if set to <c>true</c> [cancel active dialog]. [Cancels the active dialog]</param>
        /// <returns></returns>
        public static async Task OpenDialog<T>(T dialogViewModel, bool cancelActiveDialog = true)
            where T : BaseDialogViewModel
        {
            // Cancel the active dialog and wait for its close, so that close cannot hide the new one.
            if (cancelActiveDialog && _activeDialog != null)
                await CancelDialog();

            var t = DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                // Get the Dialog control placeholder.
                var placeholder = ((MainWindow)System.Windows.Application.Current.MainWindow).DialogPlaceholder;

                // Create the new dialog for the supplied view model
                var dialogView = CreateDialogView(dialogViewModel);
                
                // Associate the Dialog with new View/ViewModel.
                placeholder.Content = dialogView;



                // Show the Dialog Overlay
                if (((MainWindow)System.Windows.Application.Current.MainWindow).DialogOverlayGrid != null)
                {
                    VisualStateManager.GoToElementState(((MainWindow)System.Windows.Application.Current.MainWindow).DialogOverlayGrid,
                                                        "Visible",
                                                        true);
                }
            })).Task;

            // The active dialog is set before the UI work runs, so IsDialogOpen is true at once.
            _activeDialog = dialogViewModel;

            await t;
        }

        #endregion

        #region Internal Functionality

        /// <summary>
        /// Instantiates an instance of the control associated with the given View Model type.
        /// </summary>
        /// <typeparam name="T">The view model type</typeparam>
        /// <param name="dialogViewModel">An instance of the given view model type</param>
        /// <returns>An instance of the associated control</returns>
        private static BaseDialogView<T> CreateDialogView<T>(T dialogViewModel)
            where T : BaseDialogViewModel
        {
            Type controlType;
            // Lookup uses the static type T, not the runtime type. A subclass passed as its base
            // type gets the base type's view.
            if (!_dialogControlMap.TryGetValue(typeof(T), out controlType))
                throw new TypeLoadException(string.Format("A View type is not registered with the DialogService for the \"{0}\" View Model type.", typeof(T)));

            // Create an instance of the control
            // Pass the dialog view model to the View's DataContext
            return (BaseDialogView<T>)Activator.CreateInstance(controlType, dialogViewModel);
        }

        #endregion
    }
}
