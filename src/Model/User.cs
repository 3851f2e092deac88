/*
 * Holds the signed-in account's identity and subscription state as a bindable model, and writes
 * its name, token and avatar through to Options on every set. LoadUserFromRegistry builds an
 * instance from Options. Login or ProductLogin gets a token from the account service, stores it
 * encrypted in Token and in plain form in Options.MachineDecryptedToken, then fills the name and
 * avatar from the account info call. GetUserInfo and GetSubscriptionInfo rely on that plain token.
 * Logout clears both the model and those Options values.
 */
using Object_Desktop_Manager.AccountServices;
using Object_Desktop_Manager.InstallServices;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace Object_Desktop_Manager.Model
{
    public class User : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Default shown before any login; LoadUserFromRegistry and Logout put in their own default
        /// path when Options has none.
        /// </summary>
        private string _AvatarUrl = "/Assets/avatar.png";
        public string AvatarUrl
        {
            get
            {
                return _AvatarUrl;
            }
            set
            {
                // Writes through to Options before Set, so Options is updated on every assignment,
                // even when the value is unchanged and Set raises no PropertyChanged.
                Options.AvatarUrl = value;
                Set(ref this._AvatarUrl, value);
            }
        }

        private string _UserName;
        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                Options.Username = value;
                Set(ref this._UserName, value);
            }
        }

        private string _Token;
        public string Token
        {
            get
            {
                return this._Token;
            }
            set
            {
                // The login methods assign the encrypted token here, so Options.Token holds
                // ciphertext while the plain token lives in Options.MachineDecryptedToken.
                Options.Token = value;
                Set(ref this._Token, value);
            }
        }

        /// <summary>
        /// Not persisted to Options; GetSubscriptionInfo rebuilds it on the UI dispatcher and
        /// Logout resets it to null.
        /// </summary>
        private Registration _ObjectDesktopRegistration;
        public Registration ObjectDesktopRegistration
        {
            get
            {
                return this._ObjectDesktopRegistration;
            }
            set
            {
                Set(ref this._ObjectDesktopRegistration, value);
                // ODNTExpirationLabel is computed from this field, so bindings to it are told to
                // re-read here; without this the label would keep its old text.
                RaisePropertyChanged("ODNTExpirationLabel");
            }
        }

        private Registration _WinCustomizeRegistration;
        public Registration WinCustomizeRegistration
        {
            get
            {
                return this._WinCustomizeRegistration;
            }
            set
            {
                Set(ref this._WinCustomizeRegistration, value);
                RaisePropertyChanged("WCExpirationLabel");
            }
        }

        /// <summary>
        /// GetSubscriptionInfo maps a missing expiration date to DateTime.MinValue, so that value,
        /// like a null registration, yields "No Subscription"; any other date is formatted with the
        /// current culture's short date pattern.
        /// </summary>
        public string ODNTExpirationLabel
        {
            get
            {
                if (_ObjectDesktopRegistration == null || _ObjectDesktopRegistration.ExpirationDate == DateTime.MinValue) return "No Subscription";
                return this._ObjectDesktopRegistration.ExpirationDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Same rule as ODNTExpirationLabel, applied to WinCustomizeRegistration.
        /// </summary>
        public string WCExpirationLabel
        {
            get
            {
                if (_WinCustomizeRegistration == null || _WinCustomizeRegistration.ExpirationDate == DateTime.MinValue) return "No Subscription";
                return this._WinCustomizeRegistration.ExpirationDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Each initializer goes through a setter, so the values read from Options are written
        /// straight back to it.
        /// </summary>
        public static User LoadUserFromRegistry()
        {
            var user = new User()
            {
                UserName = Options.Username,
                Token = Options.Token,
                AvatarUrl = Options.AvatarUrl
            };

            // The placeholder "Login" is used only when both name and token are empty, so a stored
            // token with no name leaves UserName empty; the setter also writes "Login" into
            // Options.Username.
            if (string.IsNullOrEmpty(user.UserName) && string.IsNullOrEmpty(user.Token)) user.UserName = "Login";
            // An empty stored avatar falls back to the bundled image path, which the setter then
            // persists to Options.
            if (string.IsNullOrEmpty(user.AvatarUrl)) user.AvatarUrl = "/assets/avatar.png";

            return user;
        }

        /// <summary>
        /// Signs in with an email and product key. On success it stores the token, the product key
        /// and the account details and returns true; on any failure it shows a toast and returns
        /// false, so callers need only check the result. An empty email or key is thrown as an
        /// exception and ends in the general catch below, which shows the connection-problem toast.
        /// </summary>
        public async Task<bool> ProductLogin(string email, string productKey)
        {
            try
            {
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(productKey))
                {
                    throw new Exception("Email and ProductKey cannot be empty");
                }

                var accountService = new AccountServices.ServiceClient();

                var response = await accountService.GetODNTUserTokenAsync(email, productKey);

                // A non-zero StatusCode means the token request failed. Each known code gets its
                // own log line and toast, 1000 shows the server's own message when one is present,
                // and every branch falls through to return false.
                if (response.StatusCode != 0)
                {
                    switch (response.StatusCode)
                    {
                        case 1:
                            Logger.Error.Log("Login missing username/password");
                            Program.Common.ShowToast_Error("Login failed: Missing username or password.");
                            break;
                        case 5: //bad password
                            Logger.Error.Log("Login failed: invalid password");
                            Program.Common.ShowToast_Error("Logon failed. The password you have entered is incorrect.");
                            break;
                        case 103:
                            Logger.Error.Log("Login failed: Invalid email");
                            Program.Common.ShowToast_Error("Logon failed. The email you have entered is not a valid email address.");
                            break;
                        case 1011:
                            Logger.Error.Log("Login failed: Invalid product key");
                            Program.Common.ShowToast_Error("Logon failed. The product key you have entered is not associated to " + email + ".");
                            break;
                        case 1012:
                            Logger.Error.Log("Login failed: Invalid product key");
                            Program.Common.ShowToast_Error("Logon failed. The product key you have entered is not a valid Object Desktop key.");
                            break;
                        case 1026:
                            Logger.Error.Log("Login failed: Invalid product key");
                            Program.Common.ShowToast_Error("Logon failed. The product key you have entered is no longer valid.");
                            break;
                        case 1000:
                            if (response.LastError != null && !string.IsNullOrEmpty(response.LastError.Message))
                            {
                                Logger.Error.Log("Login failed: custom error " + response.LastError.Message);
                                await Program.Common.ShowCustomMessage(response.LastError.Message);
                            }
                            else
                            {
                                Logger.Error.Log("Login failed: custom error (missing message)");
                                Program.Common.ShowToast_Error("Login failed.");
                            }
                            break;
                        default:
                            Logger.Error.Log(string.Format("Login failed: unhandled error code {0}", response.StatusCode));
                            Program.Common.ShowToast_Error("Login failed.");
                            break;
                    }

                    return false;
                }

                var token = response.UserToken;

                // The token is encrypted using the machine SID before it becomes Token; the plain
                // copy goes to Options.MachineDecryptedToken for later service calls.
                var machineSID = SIDManager.GetMachineSID();
                var tokenEnc = EncryptionManager.EncryptString(token, machineSID);
                this.Token = tokenEnc;

                Options.MachineDecryptedToken = token;
                // Stored in upper case; GetSubscriptionInfo sends it as ODNTSerial and may replace
                // it with the serial the server returns.
                Options.ProductKey = productKey.ToUpper();

                // Reuses the same service client; the plain token, not the encrypted one, goes
                // with this call.
                var userResponse = await accountService.GetSDCAccountInfoAsync(token);

                if (userResponse != null)
                {
                    this.UserName = userResponse.Nick;
                    this.AvatarUrl = userResponse.AvatarUrl;
                }
                else
                {
                    // Without account info the email becomes the display name, so the header shows
                    // the email rather than the previous name.
                    this.UserName = email;
                }

                // Recorded only on success; every failure path returns before reaching this line.
                Options.LastAccountInfoCheck = DateTime.Now;

                return true;

            }
            catch (System.Threading.ThreadAbortException)
            {
                // ignore this exception
            }
            catch (WebException ex)
            {
                // WebException is caught before Exception, so network failures go to the logger
                // rather than to ExceptionManager; both show the same toast.
                Logger.Error.Log(Logger.LoggerTypes.Error, ex);
                Program.Common.ShowToast_Error("Login failed: There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
            }
            catch (Exception ex)
            {
                // Also receives the empty-input exception thrown at the top of the method.
                ExceptionManager.SaveException(ex, "User Authenticate");
                Program.Common.ShowToast_Error("Login failed: There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
            }

            return false;
        }

        /// <summary>
        /// Follows the same flow as ProductLogin but with a user name and password. Code 6 reports
        /// a missing account, no product key is stored, and a null account info reply leaves
        /// UserName unchanged.
        /// </summary>
        public async Task<bool> Login(string userName, string password)
        {
            try
            {
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                {
                    throw new Exception("Username and password cannot be empty");
                }

                var accountService = new AccountServices.ServiceClient();

                var response = await accountService.GetUserTokenAsync(userName, password);

                if (response.StatusCode != 0)
                {
                    switch (response.StatusCode)
                    {
                        case 1:
                            Logger.Error.Log("Login missing username/password");
                            Program.Common.ShowToast_Error("Login failed: Missing username or password.");
                            break;
                        case 5: //bad password
                            Logger.Error.Log("Login failed: invalid password");
                            Program.Common.ShowToast_Error("Logon failed. The password you have entered is incorrect.");
                            break;
                        case 6:
                            Logger.Error.Log("Login failed: account does not exist " + userName);
                            Program.Common.ShowToast_Error("Logon failed. There is no account for " + userName + ".  Please try a differnt account.");
                            break;
                        case 1000:
                            if (response.LastError != null && !string.IsNullOrEmpty(response.LastError.Message))
                            {
                                Logger.Error.Log("Login failed: custom error " + response.LastError.Message);
                                await Program.Common.ShowCustomMessage(response.LastError.Message);
                            }
                            else
                            {
                                Logger.Error.Log("Login failed: custom error (missing message)");
                                Program.Common.ShowToast_Error("Login failed.");
                            }
                            break;
                        default:
                            Logger.Error.Log(string.Format("Login failed: unhandled error code {0}", response.StatusCode));
                            Program.Common.ShowToast_Error("Login failed.");
                            break;
                    }

                    return false;
                }

                var token = response.UserToken;

                var machineSID = SIDManager.GetMachineSID();
                var tokenEnc = EncryptionManager.EncryptString(token, machineSID);
                this.Token = tokenEnc;

                // Options.ProductKey is left as it was; GetSubscriptionInfo may later fill it from
                // the server's serial.
                Options.MachineDecryptedToken = token;

                var userResponse = await accountService.GetSDCAccountInfoAsync(token);

                if (userResponse != null)
                {
                    this.UserName = userResponse.Nick;
                    this.AvatarUrl = userResponse.AvatarUrl;
                }

                Options.LastAccountInfoCheck = DateTime.Now;

                return true;

            }
            catch (System.Threading.ThreadAbortException)
            {
                // ignore this exception
            }
            catch (WebException ex)
            {
                Logger.Error.Log(Logger.LoggerTypes.Error, ex);
                Program.Common.ShowToast_Error("Login failed: There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "User Authenticate");
                Program.Common.ShowToast_Error("Login failed: There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
            }

            return false;
        }

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions; every exception is caught
        /// and saved here. It sends Options.MachineDecryptedToken as it is, even when empty.
        /// </summary>
        public async void GetUserInfo()
        {
            try
            {
                var accountService = new AccountServices.ServiceClient();
                var userResponse = await accountService.GetSDCAccountInfoAsync(Options.MachineDecryptedToken);

                // A null reply is treated as a rejected session: the user is logged out and the
                // main window's view model is asked, on the UI thread, to show its login state.
                if (userResponse == null)
                {
                    Program.Common.ShowToast_Error("AutoLogin failed: Please re-enter your credentials.");
                    Logout();

                    // Invoke runs the work synchronously on the UI dispatcher, where the main
                    // window and its view model are touched; the cast expects the application's
                    // main window to be a MainWindow.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(new System.Action(() =>
                    {
                        var window = (MainWindow)Application.Current.MainWindow;

                        if (window.Vm != null)
                        {
                            window.Vm.ShowLoginLogout();
                        }
                    }));
                }
                else
                {
                    this.UserName = userResponse.Nick;
                    this.AvatarUrl = userResponse.AvatarUrl;
                }

            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "GetUserInfo");
            }
        }

        /// <summary>
        /// Fetches subscription data for the stored token and product key, rebuilds the
        /// registrations and Options.ProductKey, then optionally refreshes installer info. The
        /// callback is dispatched to the UI thread on every path except the empty-token return,
        /// including after a caught exception.
        /// </summary>
        public async void GetSubscriptionInfo(bool updateInstallerInfoOnComplete, Action callback)
        {
            try
            {

                // This return skips the callback at the end, so a caller waiting on the callback
                // gets no call when no token is stored.
                if (string.IsNullOrEmpty(Options.MachineDecryptedToken)) return;

                var installService = new InstallServices.ServiceClient();

                var request = new SubscriptionInfoRequest()
                {
                    UserToken = Options.MachineDecryptedToken,
                    ODNTSerial = Options.ProductKey
                };

                var subscriptionResponse = await installService.GetSubscriptionInfoAsync(request);

                // Code 1000 only shows the server's message; processing continues with whatever
                // subscription data came back.
                if (subscriptionResponse.ResponseCode == 1000)
                {
                    if (subscriptionResponse.LastError != null && !string.IsNullOrEmpty(subscriptionResponse.LastError.Message))
                    {
                        await Program.Common.ShowCustomMessage(subscriptionResponse.LastError.Message);
                    }
                }

                // Code 410 ends the session; the callback runs here because the return skips the
                // one at the end.
                if (subscriptionResponse.ResponseCode == 410)
                {
                        Logout();
                        Logger.Error.Log(Logger.LoggerTypes.Warning, string.Format(
                            "Subscription data unavailable: logon token rejected (code {0}); signed out.",
                            subscriptionResponse.ResponseCode));
                        if (callback != null)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(callback);
                        }
                        return;
                }

                if (subscriptionResponse.SubscriptionInfos != null)
                {
                    // The key is cleared first, so it stays empty unless an "object desktop" entry
                    // carries a serial number.
                    Options.ProductKey = string.Empty;

                    foreach (var subscriptionInfo in subscriptionResponse.SubscriptionInfos)
                    {
                        // Names are lowercased before comparison, so the match ignores case;
                        // entries with any other name are skipped.
                        if (subscriptionInfo.Name.ToLower() == "object desktop")
                        {
                            if (!string.IsNullOrEmpty(subscriptionInfo.SerialNumber))
                            {
                                Options.ProductKey = subscriptionInfo.SerialNumber.ToUpper();
                            }

                            // The registration setter raises PropertyChanged for bound UI, so the
                            // assignment runs on the UI dispatcher; Invoke waits for it to finish
                            // before the log line runs.
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(new System.Action(() =>
                            {
                                // A null ExpirationDate becomes DateTime.MinValue, which the
                                // expiration label shows as "No Subscription" and AccountInfo
                                // treats as expired.
                                this.ObjectDesktopRegistration = new Registration()
                                {
                                    ProductName = subscriptionInfo.Name,
                                    PurchaseUrl = subscriptionInfo.RenewUrl,
                                    ExpirationDate = subscriptionInfo.ExpirationDate ?? DateTime.MinValue,
                                    ProductKey = subscriptionInfo.SerialNumber
                                };

                            }));

                            Logger.Error.Log(Logger.LoggerTypes.Info, string.Format("Object Desktop Expiration - {0}", subscriptionInfo.ExpirationDate));
                        }
                        else if (subscriptionInfo.Name.ToLower() == "wincustomize")
                        {
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(new System.Action(() =>
                            {
                                this.WinCustomizeRegistration = new Registration()
                                {
                                    ProductName = subscriptionInfo.Name,
                                    PurchaseUrl = subscriptionInfo.RenewUrl,
                                    ExpirationDate = subscriptionInfo.ExpirationDate ?? DateTime.MinValue,
                                    ProductKey = subscriptionInfo.SerialNumber
                                };

                            }));

                            Logger.Error.Log(Logger.LoggerTypes.Info, string.Format("WinCustomize Subscription Expiration - {0}", subscriptionInfo.ExpirationDate));
                        }

                    }
                }

                // Raised even though Token may not have changed, so listeners such as
                // AccountInfo's PropertyChanged handler recompute after a refresh.
                RaisePropertyChanged("Token");

                if (updateInstallerInfoOnComplete)
                {
                    Program.Common.UpdateInstallerInfo();
                }
            }
            catch (WebException ex)
            {
                ExceptionManager.SaveException(ex, "GetSubscriptionInfo");              
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "GetSubscriptionInfo");
            }

            // Awaiting the DispatcherOperation waits until the callback has run on the UI thread.
            if (callback != null)
            {
                await Application.Current.Dispatcher.BeginInvoke(callback);
            }
        }

        /// <summary>
        /// The setters write the empty token, "Login" and the default avatar back to Options; the
        /// registration setters also switch both expiration labels to "No Subscription".
        /// </summary>
        public void Logout()
        {
            this.Token = "";
            this.UserName = "Login";
            this.AvatarUrl = "/assets/avatar.png";
            this.ObjectDesktopRegistration = null;
            this.WinCustomizeRegistration = null;
            Options.MachineDecryptedToken = string.Empty;
            Options.ProductKey = string.Empty;
        }

        /// <summary>
        /// The UserName setter also writes "SampleNick" into Options.Username.
        /// </summary>
        public static User GetSampleUser()
        {
            return new User { UserName = "SampleNick" };
        }

    }
}
