/*
 * Builds the product login dialog: an abstract base bound to ProductLoginDialogViewModel, plus the
 * partial view class whose code-behind exposes three commands. Each command hands the view itself
 * to the matching method on Model and awaits it. The commands can always execute. When the view is
 * loaded it moves keyboard focus to the product key box.
 */
using Object_Desktop_Manager.Program;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Object_Desktop_Manager.Views.Dialogs
{
  public abstract class ProductLoginDialogView_UserControl : BaseDialogView<ViewModel.Dialogs.ProductLoginDialogViewModel>
  {
    public ProductLoginDialogView_UserControl()
    {
    }

    public ProductLoginDialogView_UserControl(ViewModel.Dialogs.ProductLoginDialogViewModel viewModel)
        : base(viewModel)
    {
    }
  }

  /// <summary>
  /// Interaction logic for ProductLoginDialogView.xaml
  /// </summary>
  public partial class ProductLoginDialogView
  {
    // Custom implementation
    public GalaSoft.MvvmLight.Command.RelayCommand LoginCommand
    {
      // A new RelayCommand is built on each read, so every binding that reads this property gets
      // its own instance; each one is passed to Common.RegistrationInitializingMessages before
      // being returned.
      get
      {
        var command = new GalaSoft.MvvmLight.Command.RelayCommand(() => Execute_LoginCommand(), () => CanExecute_LoginCommand(), false);
        Common.RegistrationInitializingMessages(command);
        return command;
      }
    }

    /// <summary>
    /// Being async void, this returns to the command at the first await, so the command cannot
    /// observe when the model's LoginCommand finishes.
    /// </summary>
    private async void Execute_LoginCommand()
    {
      await this.Model.LoginCommand(this);
    }

    /// <summary>
    /// Always true, so the login button is never disabled by this command.
    /// </summary>
    private bool CanExecute_LoginCommand()
    {
      return true;
    }

    // Custom implementation
    public GalaSoft.MvvmLight.Command.RelayCommand LoginCancelCommand
    {
      // Same pattern as LoginCommand: a fresh command per read, registered through Common before
      // return.
      get
      {
        var command = new GalaSoft.MvvmLight.Command.RelayCommand(() => Execute_LoginCancelCommand(), () => CanExecute_LoginCancelCommand(), false);
        Common.RegistrationInitializingMessages(command);
        return command;
      }
    }

    /// <summary>
    /// Passes this view to the model's cancel handler; completion is not reported back to the
    /// command.
    /// </summary>
    private async void Execute_LoginCancelCommand()
    {
      await this.Model.LoginCancelCommand(this);
    }

    private bool CanExecute_LoginCancelCommand()
    {
      return true;
    }

    // Custom implementation
    public GalaSoft.MvvmLight.Command.RelayCommand AccountLoginCommand
    {
      // Same pattern as LoginCommand, routing to the model's AccountLoginCommand.
      get
      {
        var command = new GalaSoft.MvvmLight.Command.RelayCommand(() => Execute_AccountLoginCommand(), () => CanExecute_AccountLoginCommand(), false);
        Common.RegistrationInitializingMessages(command);
        return command;
      }
    }

    private async void Execute_AccountLoginCommand()
    {
      await this.Model.AccountLoginCommand(this);
    }

    private bool CanExecute_AccountLoginCommand()
    {
      return true;
    }

    /// <summary>
    /// Both constructors run InitializeComponent before Init, so the named XAML elements exist when
    /// the Loaded handler runs.
    /// </summary>
    public ProductLoginDialogView()
    {
      this.InitializeComponent();
      this.Init();
    }

    public ProductLoginDialogView(ViewModel.Dialogs.ProductLoginDialogViewModel viewModel)
        : base(viewModel)
    {
      this.InitializeComponent();
      this.Init();
    }

    private void Init()
    {
      // Loaded can fire again if the view is re-added to the visual tree, and focus is reapplied
      // each time.
      this.Loaded += this.ProductLoginDialogView_Loaded;
    }

    private void ProductLoginDialogView_Loaded(object sender, RoutedEventArgs e)
    {
      // Fixes an issue where the first textbox could not be focused on for the user to type the product key in.
      Keyboard.Focus(this.ProductkeyTextBox);
    }
  }
}
