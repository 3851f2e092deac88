/*
 * Represents one action button tied to a media link. Its command opens the link's source URL
 * through the shell, and is enabled only when a link with a non-empty URL is set.
 */
using static Object_Desktop_Manager.Model.Product;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

namespace Object_Desktop_Manager
{
	public class ActionButtonItem : ObservableObject
	{
		public Actions Type { get; set; }
		private InstallServices.Medium _MediaLink;
		public InstallServices.Medium MediaLink
		{
			get { return _MediaLink; }
			set { Set(ref _MediaLink, value); }
		}
		public ActionButtonItem()
		{

		}

		/// <summary>
		/// Each read builds and registers a new command, so two reads of this property return
		/// separate instances.
		/// </summary>
		public RelayCommand LinkCommand
		{
			get
			{
				var instance = new RelayCommand(ExecuteCommand_Link, CanExecute_LinkCommand);

				Program.Common.RegistrationInitializingMessages(instance);

				return instance;
			}
		}
		private void ExecuteCommand_Link()
		{
			System.Diagnostics.Process.Start(MediaLink.SourceUrl);
		}
		private bool CanExecute_LinkCommand()
		{
			if (MediaLink == null || string.IsNullOrEmpty(MediaLink.SourceUrl)) return false;

			return true;
		}
	}
}
