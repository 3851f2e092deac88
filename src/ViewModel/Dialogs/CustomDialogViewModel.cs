/*
 * Dialog view model whose result can be awaited. GetDialogResult parks the caller on a
 * TaskCompletionSource. The confirm and cancel actions wired up in the constructor complete that
 * source with Affirmative or Canceled when the base Confirm or Cancel sequence runs them.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.Program;

namespace Object_Desktop_Manager.ViewModel.Dialogs
{
    public class CustomDialogViewModel : BaseDialogViewModel
    {
        #region Fields

        /// <summary>
        /// A new source replaces this field on every GetDialogResult call. It is null before the
        /// first call, so the ?. in the Execute methods makes completion a no-op.
        /// </summary>
        internal TaskCompletionSource<object> tcs;

        private string _title = "";
        private string _message = "";
        private string _confirmButtonLink = "";

        #endregion Fields

        #region Properties

        public string Title
        {
            get => _title;
            set => Set(() => Title, ref _title, value);
        }

        public string Message
        {
            get => _message;
            set => Set(() => Message, ref _message, value);
        }

        public string ConfirmButtonLink
        {
            get => _confirmButtonLink;
            set => Set(() => ConfirmButtonLink, ref _confirmButtonLink, value);
        }

        #endregion Properties

        #region ConstructorS

        public CustomDialogViewModel()
        {
            ConfirmAction = ExecuteConfirmCommand;
            CancelAction = ExecuteCancelCommand;
        }

        #endregion ConstructorS

        #region Methods

        protected override void ResetProperties()
        {
            // Message values are not reset here; they are reset only when the dialog service reopens.
        }

        protected virtual void ExecuteCancelCommand()
        {
            // TrySetResult ignores any later completion, so whichever of confirm or cancel runs
            // first decides the result.
            tcs?.TrySetResult(DialogResult.Canceled);
        }

        protected virtual void ExecuteConfirmCommand()
        {
            tcs?.TrySetResult(DialogResult.Affirmative);

            // The link is opened only after the result has been set, and only when
            // ConfirmButtonLink is non-empty.
            if (!String.IsNullOrEmpty(ConfirmButtonLink))
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ConfirmButtonLink));
        }

        public virtual async Task<DialogResult> GetDialogResult(Action callback)
        {
            try
            {
                tcs = new TaskCompletionSource<object>();
                return (DialogResult)await tcs.Task;
            }
            finally
            {
                // Because this runs in finally, the callback is dispatched to the UI thread and
                // awaited before the result is returned to the caller.
                if (callback != null)
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(callback);
            }
        }

        #endregion Methods
    }
}
