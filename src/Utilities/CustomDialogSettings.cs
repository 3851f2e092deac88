/*
 * Holds a dialog's title, message and the labels for its confirm and cancel buttons.
 */
using System.Windows;

namespace Object_Desktop_Manager.Utilities
{
    public class CustomDialogSettings
    {
        #region Properties

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }        

        #endregion Properties
    }
}
