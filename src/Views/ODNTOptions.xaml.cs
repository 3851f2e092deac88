/*
 * Edits the application options panel: on construction and on Cancel it copies the current Options
 * values into checkboxes and a colour combo box. Apply writes them back through SaveProperties,
 * which also notes whether a change affects the product list and swaps the skin when it differs.
 * Apply_Click then asks the main window's view model to refresh product data if needed, and both
 * buttons close the panel through ToggleODNTOptions. InitializeProperties and SaveProperties must
 * use the same combo index for each Skin.
 */
using Object_Desktop_Manager.Program;
using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views
{
  /// <summary>
  /// Interaction logic for ODNTOptions.xaml
  /// </summary>
  public partial class ODNTOptions : UserControl
  {
    /// <summary>
    /// Set by SaveProperties when a setting that changes the product list differs; Apply_Click
    /// resets it to false once the product data refresh is started.
    /// </summary>
    private bool RefreshProductInfo { get; set; } = false;

    public ODNTOptions()
    {
      this.InitializeComponent();
      this.InitializeProperties();
    }

    /// <summary>
    /// Shared by the constructor and Cancel_Click, so Cancel discards unsaved edits by reloading
    /// from Options.
    /// </summary>
    private void InitializeProperties()
    {
      this.SilentInstall.IsChecked = Options.SilentlyInstallNewProducts;
      this.MinimizeInstall.IsChecked = Options.DoNotMinimize;
      this.ShowBeta.IsChecked = Options.ShowBeta;
      this.LaunchOnstartup.IsChecked = Options.WindowsStartup;
      this.LaunchInSystray.IsChecked = Options.WindowsStartupMinimized;
      this.HideIncompatibleProducts.IsChecked = Options.HideIncompatibleProducts;

      // The index to skin mapping here must match SaveProperties; for example MidnightBlue shows
      // as index 3 and index 3 saves back as MidnightBlue. Any unlisted skin shows as index 0.
      switch (Options.Skin)
      {
        case Skin.Dark:
          this.comboBoxWindowsColorMode.SelectedIndex = 2;
          break;
        case Skin.Light:
          this.comboBoxWindowsColorMode.SelectedIndex = 1;
          break;
        case Skin.MidnightBlue:
          this.comboBoxWindowsColorMode.SelectedIndex = 3;
          break;
        case Skin.OceanBreeze:
          this.comboBoxWindowsColorMode.SelectedIndex = 4;
          break;
        case Skin.SunsetPro:
          this.comboBoxWindowsColorMode.SelectedIndex = 5;
          break;
        case Skin.Default:
        default:
          this.comboBoxWindowsColorMode.SelectedIndex = 0;
          break;
      }
    }

    private void SaveProperties()
    {
      // Parsed as (Options.ShowBeta != IsChecked) == true, so the flag is set when the checkbox
      // differs from the stored value. These checks must run before the writes below, which would
      // make both sides equal.
      if (Options.ShowBeta != this.ShowBeta.IsChecked == true)
        this.RefreshProductInfo = true;

      if (Options.HideIncompatibleProducts != this.HideIncompatibleProducts.IsChecked == true)
        this.RefreshProductInfo = true;

      Options.SilentlyInstallNewProducts = (bool)this.SilentInstall.IsChecked;
      Options.DoNotMinimize = (bool)this.MinimizeInstall.IsChecked;
      Options.ShowBeta = (bool)this.ShowBeta.IsChecked;
      Options.WindowsStartup = (bool)this.LaunchOnstartup.IsChecked;
      Options.WindowsStartupMinimized = (bool)this.LaunchInSystray.IsChecked;
      Options.HideIncompatibleProducts = (bool)this.HideIncompatibleProducts.IsChecked;

      // Indices outside 1 to 5, including -1 for no selection, fall back to Skin.Default.
      Skin skin = Skin.Default;

      if (this.comboBoxWindowsColorMode.SelectedIndex == 2)
        skin = Skin.Dark;
      else if (this.comboBoxWindowsColorMode.SelectedIndex == 1)
        skin = Skin.Light;
      else if (this.comboBoxWindowsColorMode.SelectedIndex == 3)
        skin = Skin.MidnightBlue;
      else if (this.comboBoxWindowsColorMode.SelectedIndex == 4)
        skin = Skin.OceanBreeze;
      else if (this.comboBoxWindowsColorMode.SelectedIndex == 5)
        skin = Skin.SunsetPro;
      else
        skin = Skin.Default;

      // ChangeSkin runs only when the selection actually differs from the stored skin.
      if (skin != Options.Skin)
      {
        Options.Skin = skin;
        ((App)(Application.Current)).ChangeSkin(skin);
      }
    }

    #region Command Implementation

    /// <summary>
    /// SaveProperties runs first so RefreshProductInfo reflects this Apply.
    /// </summary>
    private void Apply_Click(object sender, RoutedEventArgs e)
    {
      this.SaveProperties();
      var window = Common.GetMainWindow();

      // With no main window, the method returns before the refresh and before the flag is cleared,
      // so RefreshProductInfo stays set for a later Apply.
      if (window == null)
        return;

      if (this.RefreshProductInfo)
      {
        // Vm is null-checked, but the flag is cleared and the toast shown either way.
        window.Vm?.Task_UpdateInstallerInfo(false);
        this.RefreshProductInfo = false;

        Common.ShowToast_Information("Refreshing product data");
      }

      window.ToggleODNTOptions();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      this.InitializeProperties();
      Common.GetMainWindow()?.ToggleODNTOptions();
    }

    #endregion
  }
}
