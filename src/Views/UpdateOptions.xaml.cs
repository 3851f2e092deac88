/*
 * Edits the update settings panel: it fills its controls from Options, picks an update time, and
 * writes everything back on Apply. It then reschedules the update task through
 * TaskScheduleManager. The panel reloads from Options on construction, on Cancel, and every time
 * it becomes visible, so stale edits never reappear. SetDropdown drives two dependency properties
 * that show the weekday or day-of-month picker according to the chosen frequency.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using Object_Desktop_Manager.Program;
using Object_Desktop_Manager.ViewModel;
using ToastNotifications.Messages;
using System.Windows.Forms;
using Object_Desktop_Manager.Views;
using System.Windows.Controls.Primitives;
using ToastNotifications.Lifetime;

namespace Object_Desktop_Manager.Views
{
  /// <summary>
  /// Interaction logic for UpdateOptions.xaml
  /// </summary>
  public partial class UpdateOptions : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// Registered with no default metadata, so both start at Visibility.Visible until SetDropdown
    /// assigns them.
    /// </summary>
    public static DependencyProperty ShowWeeksProperty = DependencyProperty.Register("ShowWeeks", typeof(Visibility), typeof(UpdateOptions));
    public static DependencyProperty ShowDaysProperty = DependencyProperty.Register("ShowDays", typeof(Visibility), typeof(UpdateOptions));
    
    public UpdateOptions()
    {
      InitializeComponent();
      this.InitializeProperties();
      // Reloading on each show means edits left unapplied when the panel was hidden are replaced
      // by stored values.
      this.IsVisibleChanged += (s, e) => { if (this.IsVisible) this.InitializeProperties(); };
    }

    private void InitializeProperties()
    {

      this.checkBoxAutoUpdates.IsChecked = Options.AutoCheckForUpdates;
      // Frequency, weekday and day are stored as raw combo box indices, so the item order in the
      // XAML must stay matched to the stored values.
      this.comboBoxUpdateFrequency.SelectedIndex = Options.UpdateFrequency;
      this.comboBoxWeeks.SelectedIndex = Options.UpdateWeekday;
      this.comboBoxDays.SelectedIndex = Options.UpdateDay;
      this.textBoxDownloadLocation.Text = Options.DownloadLocation;

      this.SetUpdateTimePicker();


      // Both radio buttons are set explicitly, clearing one before checking the other, so exactly
      // one ends up checked.
      if (Options.AutoDownloadUpdates)
      {
        this.radioButtonDoNotDownloadUpdates.IsChecked = false;
        this.radioButtonAutoDownloadUpdates.IsChecked = true;
      }
      else
      {
        this.radioButtonAutoDownloadUpdates.IsChecked = false;
        this.radioButtonDoNotDownloadUpdates.IsChecked = true;
      }
    }

    /// <summary>
    /// Sets the update time on the dateTimePicker.
    /// </summary>
    private void SetUpdateTimePicker()
    {
      // A missing or unparsable saved time falls back to a random early-morning time, which is
      // only stored if the user presses Apply.
      if (!TryGetSavedUpdateTime(out DateTime time))
        time = GenerateDefaultUpdateTime();

      // Ensure the generated or retrieved time is within the allowed range for the DateTimePicker.
      if (time < this.dateTimePicker.MinDate)
        time = this.dateTimePicker.MinDate;
      else if (time > this.dateTimePicker.MaxDate)
        time = this.dateTimePicker.MaxDate;

      // Clamping to MinDate and MaxDate should keep the value in range; the catch still falls back
      // to MinDate if setting it throws.
      try
      {
        this.dateTimePicker.Value = time;
      }
      catch (ArgumentOutOfRangeException)
      {
        this.dateTimePicker.Value = this.dateTimePicker.MinDate;
      }
    }

    /// <summary>
    /// Tries to parse the saved update time from options.
    /// The retrieved date-time keeps the current day and month but adjusts the time.
    /// </summary>
    private static bool TryGetSavedUpdateTime(out DateTime time)
    {
      time = DateTime.MinValue;

      if (string.IsNullOrEmpty(Options.UpdateTime))
        return false;

      // DateTime.TryParse uses the current culture, matching the culture-dependent ToString used
      // when saving.
      if (!DateTime.TryParse(Options.UpdateTime, out DateTime savedTime))
        return false;

      var currentTime = DateTime.Now;
      // Only hour and minute are kept: a saved time of 02:45:30 on any date becomes today at
      // 02:45:00.
      time = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, savedTime.Hour, savedTime.Minute, 0);
      return true;
    }

    /// <summary>
    /// Generates a random default update time in the early morning of the current day.
    /// </summary>
    private static DateTime GenerateDefaultUpdateTime()
    {
      Random random = new Random();
      // Next's upper bound is exclusive, so the hour is 0 to 5 and the minute 0 to 58, giving a
      // time between 00:00 and 05:58.
      int hour = random.Next(0, 6);
      int minute = random.Next(0, 59);
      var currentTime = DateTime.Now;

      return new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hour, minute, 0);
    }

    private void SaveProperties()
    {
      Options.AutoCheckForUpdates = (bool)this.checkBoxAutoUpdates.IsChecked;
      Options.UpdateFrequency = this.comboBoxUpdateFrequency.SelectedIndex;
      Options.UpdateTime = this.dateTimePicker.Value.ToString();
      Options.UpdateWeekday = this.comboBoxWeeks.SelectedIndex;
      Options.UpdateDay = this.comboBoxDays.SelectedIndex;
      Options.DownloadLocation = this.textBoxDownloadLocation.Text;

      if (this.radioButtonAutoDownloadUpdates.IsChecked == true)
        Options.AutoDownloadUpdates = true;
      else
        Options.AutoDownloadUpdates = false;

      // Runs after every option above has been written.
      TaskScheduleManager.ScheduleTaskFromSettings(false);
    }

    public void SetDropdown()
    {
      // Index 0 (daily) hides both pickers, 1 (weekly) shows the weekday picker, 2 (monthly) shows
      // the day picker; any other index, such as -1, leaves visibility unchanged.
      switch (this.comboBoxUpdateFrequency.SelectedIndex)
      {
        // Daily
        case (0):
          this.ShowDays = Visibility.Collapsed;
          this.ShowWeeks = Visibility.Collapsed;
          break;
        // Weekly
        case (1):
          this.ShowDays = Visibility.Collapsed;
          this.ShowWeeks = Visibility.Visible;
          break;
        // Monthly
        case (2):
          this.ShowDays = Visibility.Visible;
          this.ShowWeeks = Visibility.Collapsed;
          break;
        default:
          break;
      }
    }

    public Visibility ShowWeeks
    {
      get { return (Visibility)GetValue(ShowWeeksProperty); }
      set { SetValue(ShowWeeksProperty, value); }
    }

    public Visibility ShowDays
    {
      get { return (Visibility)GetValue(ShowDaysProperty); }
      set { SetValue(ShowDaysProperty, value); }
    }

    #region Command Implementation

    private void Apply_Click(object sender, RoutedEventArgs e)
    {
      this.SaveProperties();
      Common.GetMainWindow()?.ToggleUpdateOptions();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      this.InitializeProperties();
      Common.GetMainWindow()?.ToggleUpdateOptions();
    }

    /// <summary>
    /// The dialog opens at the current download location, and the text box changes only when the
    /// user confirms with OK; the dialog is disposed after use.
    /// </summary>
    private void Browse_Click(object sender, RoutedEventArgs e)
    {
      FolderBrowserDialog infoOpenPath = new FolderBrowserDialog();
      infoOpenPath.SelectedPath = this.textBoxDownloadLocation.Text;

      if (infoOpenPath.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        this.textBoxDownloadLocation.Text = infoOpenPath.SelectedPath;
      infoOpenPath.Dispose();
    }

    #endregion

    /// <summary>
    /// Recomputes picker visibility whenever the frequency selection changes, including when
    /// InitializeProperties sets it.
    /// </summary>
    private void comboBoxUpdateFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.SetDropdown();
    }
  }
}
