/*
 * Base view model for dialogs that follow a confirm or cancel sequence. Commands or direct calls
 * enter Confirm or Cancel, which check the CanConfirm or CanCancel gate and run the overridable
 * OnConfirm or OnCancel hook. They then run the caller-supplied ConfirmAction or CancelAction on
 * the application dispatcher, and finally call DialogService.CloseDialog and Reset. Subclasses
 * change the behaviour by overriding the gates and hooks, or by assigning the action delegates in
 * their constructors.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Object_Desktop_Manager.ViewModel.Dialogs
{
    public abstract class BaseDialogViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Both visibilities start at the enum default, Visible, until a subclass or binding sets
        /// them.
        /// </summary>
        private Visibility _cancelButtonVisibility;
        private Visibility _confirmButtonVisibility;

        private ICommand _confirmCommand;
        private ICommand _cancelCommand;

        private string _cancelButtonText = "Cancel";
        private string _confirmButtonText = "OK";

        #endregion Fields

        #region Properties     
        
        public string CancelButtonText
        {
            get => _cancelButtonText;
            set => Set(() => CancelButtonText, ref _cancelButtonText, value);
        }

        public Visibility CancelButtonVisibility
        {
            get => _cancelButtonVisibility;
            set => Set(() => CancelButtonVisibility, ref _cancelButtonVisibility, value);
        }

        public string ConfirmButtonText
        {
            get => _confirmButtonText;
            set => Set(() => ConfirmButtonText, ref _confirmButtonText, value);
        }

        public Visibility ConfirmButtonVisibility
        {
            get => _confirmButtonVisibility;
            set => Set(() => ConfirmButtonVisibility, ref _confirmButtonVisibility, value);
        }

        // Command that implements if the dialog IS NOT modal or is NOT awaitable.
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is created on first read and then cached, so bindings share one
                // instance. Its can-execute check reads CanConfirm each time it is queried.
                if (_confirmCommand == null)
                    _confirmCommand = new RelayCommand(async () => { await Confirm(); }, () => CanConfirm);

                return _confirmCommand;
            }
        }

        public virtual bool CanConfirm => true;

        // Command that implements if the dialog IS NOT modal or is NOT awaitable.
        public ICommand CancelCommand
        {
            get
            {
                // This command is created lazily and cached in the same way as ConfirmCommand, and
                // it is gated by CanCancel.
                if (_cancelCommand == null)
                    _cancelCommand = new RelayCommand(async () => { await Cancel(); }, () => CanCancel);

                return _cancelCommand;
            }
        }

        public virtual bool CanCancel => true;

        public Action ConfirmAction { get; set; }

        public Action CancelAction { get; set; }

        /// <summary>
        /// When this is true, a successful Confirm runs its action but leaves the dialog open and
        /// skips Reset. Cancel ignores the flag and always closes.
        /// </summary>
        public bool KeepDialogOpenOnConfirm { get; set; }

        #endregion Properties

        #region Constructors & Methods

        protected BaseDialogViewModel()
        {
        }

        protected BaseDialogViewModel(Action confirmAction, Action cancelAction = null)
        {
            this.ConfirmAction = confirmAction;
            this.CancelAction = cancelAction;
        }

        
        public async Task<bool> Confirm()
        {
            // If the gate or the OnConfirm hook refuses, Confirm returns false and does nothing
            // else: the action does not run and the dialog stays open.
            if (!CanConfirm)
                return false;

            if (await OnConfirm() == false)
                return false;

            // Execute/call method/action menthod passed to ViewModel
            if (ConfirmAction != null)
                await Application.Current.Dispatcher.BeginInvoke(ConfirmAction);

            // The awaited BeginInvoke means ConfirmAction has finished on the UI thread before
            // CloseDialog and Reset run.
            if (KeepDialogOpenOnConfirm == false)
            {
                await DialogService.CloseDialog(false);
                Reset();
            }

            return true;
        }      

        public async Task<bool> Cancel()
        {
            if (!CanCancel)
                return false;

            // Cancel refuses in the same way as Confirm. Once it gets past the gate and hook, it
            // always closes and resets after CancelAction completes.
            if (await OnCancel() == false)
                return false;

            // Execute/call method/action menthod passed to ViewModel
            if (CancelAction != null)
                await Application.Current.Dispatcher.BeginInvoke(CancelAction);

            await DialogService.CloseDialog(false);
            Reset();

            return true;
        }

        // Executes/computes any necessary work before confirming.
        protected virtual Task<bool> OnConfirm()
        {
            return Task.FromResult(true);
        }

        // Executes/computes any necessary work before cancelling.
        protected virtual Task<bool> OnCancel()
        {
            return Task.FromResult(true);
        }               

        #endregion
    }
}
