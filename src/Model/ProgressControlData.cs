/*
 * Holds the bindable state of a progress overlay: visibility (collapsed at first), progress value,
 * message and whether closing is allowed. DefaultActionCommand is built lazily on first read. It
 * raises CancelEvent to subscribers only while CloseButtonIsEnabled is true.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Object_Desktop_Manager.Model
{
	public class ProgressControlData : ObservableObject
	{
		private Visibility _Visibility = Visibility.Collapsed;
		private int _ProgressValue = 0;
		private string _ContentMessage = String.Empty;
		private bool _CloseButtonIsEnabled = true;
		private RelayCommand _DefaultActionCommand;

		public event EventHandler CancelEvent;

		protected virtual void OnCancel(EventArgs e)
		{
			// The delegate is copied to a local so that the null check and the call use the same
			// subscriber list.
			var handler = CancelEvent;
			handler?.Invoke(this, e);
		}

		public Visibility Visibility
		{
			get { return _Visibility; }
			set { Set(ref _Visibility, value); }
		}

		public int ProgressValue
		{
			get { return _ProgressValue; }
			set { Set(ref _ProgressValue, value); }
		}

		public string ContentMessage
		{
			get { return _ContentMessage; }
			set { Set(ref _ContentMessage, value); }
		}

		public bool CloseButtonIsEnabled
		{
			get { return _CloseButtonIsEnabled; }
			set { Set(ref _CloseButtonIsEnabled, value); }
		}

		/// <summary>
		/// CanExecute reads CloseButtonIsEnabled, so disabling the close button also blocks
		/// cancellation through this command.
		/// </summary>
		public RelayCommand DefaultActionCommand => _DefaultActionCommand ?? (_DefaultActionCommand = new RelayCommand(ExecuteDefaultActionCommand, CanExecuteDefaultActionCommand));

		private bool CanExecuteDefaultActionCommand()
		{
			return CloseButtonIsEnabled;
		}

		private void ExecuteDefaultActionCommand()
		{
			OnCancel(EventArgs.Empty);
		}
	}
}
