/*
 * Code-behind for a panel where each checkbox is bound to a Product. Checking a box adds that
 * product's ProductId string to Options.HiddenApplications, and unchecking it removes the string.
 * In both cases the list is then assigned back to the property. Closing the panel toggles it on
 * the main window and refreshes the installer info. The list view hands mouse-wheel scrolling up
 * to its parent.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Object_Desktop_Manager.Model;

namespace Object_Desktop_Manager.Views
{
    public partial class HideOptions : UserControl
    {
        /// <summary>
        /// Hide Options Constructor
        /// </summary>
        public HideOptions()
        {
            InitializeComponent();
        }

        //When close is clicked
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            var mw = Program.Common.GetMainWindow();

            if (mw == null)
            {
                return;
            }

            mw.ToggleHideOptions();

            // The refresh is skipped when the main window has no view model.
            mw.Vm?.Task_UpdateInstallerInfo(false);
        }

        private void CheckBoxHIdden_Checked(object sender, RoutedEventArgs e)
        {
            if (!(((CheckBox)sender).DataContext is Product productInfo))
            {
                return;
            }

            var currentHiddenApplications = Options.HiddenApplications;

            // The Any check stops the same id from being added twice when a product is checked
            // again.
            if (!currentHiddenApplications.Any(x => (x == productInfo.ProductId.ToString())))
            {
                currentHiddenApplications.Add(productInfo.ProductId.ToString());
            }

            // The list is written back through the property setter instead of relying only on the
            // in-place change.
            Options.HiddenApplications = currentHiddenApplications;
        }

        private void CheckBoxHidden_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!(((CheckBox)sender).DataContext is Product productInfo))
            {
                return;
            }

            var currentHiddenApplications = Options.HiddenApplications;

            currentHiddenApplications.Remove(productInfo.ProductId.ToString());

            Options.HiddenApplications = currentHiddenApplications;
        }

        private void ListView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;

                // The original wheel event is marked handled so the list view does not scroll. A
                // copy is then raised on the parent, so the outer container scrolls instead.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };

                (((Control)sender).Parent as UIElement)?.RaiseEvent(eventArg);
            }
        }
    }
}
