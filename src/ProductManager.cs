/*
 * Asks the install service for product install data, builds a Product for each entry and sorts the
 * products into three lists for a callback that runs on the UI dispatcher. Both public fetches go
 * through GetProductLists, which reads the local application registry, keeps it in
 * App.RegistryEntries and sends it in a request built from Options. FetchInstallerInfo turns a
 * failure into a logged error, an error toast and a null result, then runs the licenses callback
 * and passes updatable products to HandleUpdates. UpdateProductData waits for the lists and picks
 * out a single product by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.InstallServices;
using Object_Desktop_Manager.Model;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Turns the install service's product list into the three lists the main window shows:
    /// primary, secondary (betas) and legacy.
    /// </summary>
    public static class ProductManager
    {
        #region Fetch Methods

        /// <summary>
        /// The first fetch, when no state was saved.
        /// </summary>
        public static Task FetchProducts(Action<List<List<Product>>, bool> callback)
        {
            // Passes the user read from the registry and no licenses callback.
            return FetchInstallerInfo(callback, User.LoadUserFromRegistry());
        }

        /// <summary>
        /// Hands [primary, secondary, legacy] to the callback on the UI thread, or null when the
        /// service could not be asked, then runs licensesCallback and handles available updates.
        /// </summary>
        public static async Task FetchInstallerInfo(Action<List<List<Product>>, bool> callback, User user, Action licensesCallback = null)
        {
            List<List<Product>> productLists = null;
            try
            {
                // Any failure here, including the exception GetProductLists throws for a bad
                // response code, leaves productLists null.
                productLists = await GetProductLists();
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "FetchInstallerInfo");
                Program.Common.ShowToast_Error("There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
            }

            // The callback runs even after a failure, with null; awaiting it makes it finish
            // before the licenses callback and the update handling start.
            await DispatcherHelper.UIDispatcher.InvokeAsync(() => callback(productLists, true));

            licensesCallback?.Invoke();

            // Flattens primary, secondary and legacy into one list of the products whose state is
            // UpdateAvailable.
            if (productLists != null)
                HandleUpdates(productLists.SelectMany(x => x).Where(x => x.State == Product.States.UpdateAvailable).ToList());
        }

        /// <summary>
        /// Synchronous: fetches the list and hands the product with that id (null if none) to the
        /// callback on the UI thread.
        /// </summary>
        public static void UpdateProductData(Action<Product, bool> callback, User user, int productId, bool autoRun = false)
        {
            Product product = null;
            try
            {
                // Blocks the calling thread until the async fetch completes; a product id that is
                // absent from all three lists yields null.
                product = GetProductLists().GetAwaiter().GetResult().SelectMany(x => x).FirstOrDefault(x => x.ProductId == productId);
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "UpdateProductData");
            }

            // Invoke waits for the callback, so it has run on the UI thread before this method
            // returns.
            DispatcherHelper.UIDispatcher.Invoke(() => callback(product, autoRun));
        }

        #endregion

        #region Helpers

        private static async Task<List<List<Product>>> GetProductLists()
        {
            var registryEntries = ApplicationRegistryManager.GetApplicationRegistry(true);
            // The same entries are kept in App.RegistryEntries and sent in the request below.
            App.RegistryEntries = registryEntries;

            var request = new ProductInstallInfoRequest
            {
                UserToken = Options.MachineDecryptedToken,
                Client = Options.ClientMode,
                WindowsOSVersion = Environment.OSVersion.VersionString,
                ShowBeta = Options.ShowBeta,
                RegistryEntries = registryEntries.ToArray()
            };

            var response = await new ServiceClient().GetProductInstallInfo_v4Async(request);
            // A null response or any non-zero code throws; for a null response the message ends
            // with an empty code.
            if (response == null || response.ResponseCode != 0)
                throw new Exception("Product install info request failed: code " + response?.ResponseCode);

            var hiddenApplications = Options.HiddenApplications;
            var hideIncompatible = Options.HideIncompatibleProducts;
            var primary = new List<Product>();
            var secondary = new List<Product>();
            var legacy = new List<Product>();

            // A response without install infos yields three empty lists rather than an error.
            foreach (var install in response.ApplicationInstallInfos ?? new ProductInstallInfo[0])
            {
                // Hidden ids are matched as strings, so product 42 is hidden when the option holds
                // "42"; hidden products stay in the lists but are collapsed.
                var isHidden = hiddenApplications.Contains(install.ProductID.ToString());
                var product = new Product
                {
                    ProductId = install.ProductID,
                    Description = install.ShortDescription,
                    Icon = Product.GenerateIconUrl(install.ProductID),
                    Name = install.ProductName,
                    Website = install.ProductPageUrl,
                    InstallInfo = install,
                    Url_Product = install.ProductPageUrl,
                    Url_Forum = install.ForumUrl,
                    Url_Purchase = install.PurchaseUrl,
                    Categories = install.Categories,
                    IsHidden = isHidden,
                    Visibility = isHidden ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible
                };
                // State must be set here because the incompatibility filter below reads it.
                product.State = product.InitializeState();

                if (hideIncompatible && product.State == Product.States.Incompatible)
                    continue;

                // Beta wins over Legacy: a product tagged with both goes to secondary, and one
                // with neither goes to primary.
                if (HasCategory(product, "Beta"))
                    secondary.Add(product);
                else if (HasCategory(product, "Legacy"))
                    legacy.Add(product);
                else
                    primary.Add(product);
            }

            return new List<List<Product>> { primary, secondary, legacy };
        }

        private static bool HasCategory(Product product, string category)
        {
            // Null categories count as no match; the comparison ignores case, so "beta" or "BETA"
            // also selects secondary.
            return product.Categories != null && product.Categories.Any(x => string.Equals(x, category, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Downloads the updates that are not downloaded yet when the user asked for it, and tells
        /// the user through the tray while the main window is not shown.
        /// </summary>
        private static void HandleUpdates(List<Product> updates)
        {
            if (updates.Count == 0)
                return;

            // Runs synchronously on the UI thread, since downloads are started and the main window
            // is read inside.
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                if (Options.AutoDownloadUpdates)
                {
                    // Products whose download already exists are not started again.
                    foreach (var product in updates.Where(x => !DownloadManager.IsDownloaded(x)))
                        product.DownloadAndInstall(false);
                }

                var window = Program.Common.GetMainWindow();
                // The tray balloon appears only when a main window exists but is not visible; with
                // no window nothing is shown.
                if (window != null && !window.IsVisible)
                    window.Vm.ShowTrayUpdateBallon();
            });
        }

        #endregion
    }
}
