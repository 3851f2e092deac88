// Stand-in for the vendor's account, install, update-check and exception web services: answers
// the operations the manager calls, computed from products.xml and the request. Sign-in with a
// user name and password always works (tokens live in memory only); no product key is ever
// accepted and nothing is ever paid for.

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Object_Desktop_Manager.AccountServices;
using Object_Desktop_Manager.InstallServices;
using AccountError = Object_Desktop_Manager.AccountServices.ServiceError;
using InstallError = Object_Desktop_Manager.InstallServices.ServiceError;

namespace ServiceStandIn
{
    public static class Services
    {
        /// <summary>Tokens issued by GetUserToken, with the user name each stands for.</summary>
        private static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();
        private static readonly object LogGate = new object();

        #region Account service (/AccountServices/Service.svc)

        public static void GetUserToken(SoapCall call)
        {
            string user = call.Text("userNameOrEmailAddress");
            var response = new UserTokenResponse { StatusCode = 1, LastError = new AccountError { Message = "Missing user name or password." } };
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(call.Text("password")))
            {
                response = new UserTokenResponse { StatusCode = 0, UserToken = Guid.NewGuid().ToString("N") };
                Tokens[response.UserToken] = user;
            }
            call.ReplyDataContract(response);
        }

        /// <summary>
        /// The product-key sign-in never succeeds. A missing value is 1; a key shaped like
        /// "XXXX-XXXX-XXXX-XXXX" (four or more letter/digit groups) is 1011, not associated to the
        /// email; anything else is 1012, not a valid key.
        /// </summary>
        public static void GetODNTUserToken(SoapCall call)
        {
            string email = call.Text("emailAddress");
            string key = call.Text("productKey");
            int status = 1012;
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(key))
            {
                status = 1;
            }
            else if (Regex.IsMatch(key.Trim(), @"^[A-Za-z0-9]+(-[A-Za-z0-9]+){3,}$"))
            {
                status = 1011;
            }
            call.ReplyDataContract(new UserTokenResponse { StatusCode = status, LastError = new AccountError { Message = "Product keys are not accepted." } });
        }

        public static void GetSDCAccountInfo(SoapCall call)
        {
            string token = call.Text("userToken") ?? string.Empty;
            string user;
            call.ReplyDataContract(Tokens.TryGetValue(token, out user)
                ? new SDCAccountInfoResponse { Nick = user, AvatarUrl = Program.BaseUrl + "icons/avatar.png" }
                : null);
        }

        #endregion

        #region Install service (/InstallServices/Service.svc)

        public static void GetProductInstallInfo(SoapCall call)
        {
            var request = call.Read<ProductInstallInfoRequest>("request") ?? new ProductInstallInfoRequest();
            Catalog catalog = Catalog.Load(Program.DataFile);
            InstallerFile installer = InstallerFile.Describe(catalog.InstallerPath);
            call.ReplyDataContract(new ProductInstallInfoResponse
            {
                ResponseCode = 0,
                ApplicationInstallInfos = catalog.Products
                    .Where(p => request.ShowBeta || !p.HasCategory("Beta"))
                    .Select(p => Describe(p, request.RegistryEntries ?? new JalmetroRegistryEntry[0], installer))
                    .ToArray()
            });
        }

        /// <summary>
        /// One product as the install service describes it: Installed when the registry entry for
        /// its exe is at the latest version, Unknown at any other version, else Available. Nothing
        /// is paid for: no serial number, expiration date or email address.
        /// </summary>
        private static ProductInstallInfo Describe(CatalogProduct product, JalmetroRegistryEntry[] entries, InstallerFile installer)
        {
            var info = new ProductInstallInfo
            {
                ProductID = product.Id,
                ProductName = product.Name,
                ShortDescription = product.Description,
                ProductPageUrl = product.PageUrl,
                ForumUrl = product.ForumUrl,
                PurchaseUrl = product.PurchaseUrl,
                Categories = product.Categories,
                SilentInstall = product.SilentInstall,
                HasTrialSupport = product.HasTrial,
                LatestVersion = product.Version,
                VersionType = product.VersionType,
                InstallerUrl = Program.BaseUrl + "files/product" + product.Id + "_" + Uri.EscapeDataString(product.Version) + ".exe",
                InstallerSize = installer == null ? 0 : installer.Length,
                ChunkedMD5 = installer == null ? new string[0] : installer.ChunkedMD5,
                Type = ProductInstallInfo.InstallType.Available
            };

            JalmetroRegistryEntry entry = entries.FirstOrDefault(e => e != null && e.IsInstalled
                && string.Equals(e.EXE, product.ExeName, StringComparison.OrdinalIgnoreCase));
            if (entry != null)
            {
                bool isLatest = Catalog.CompareVersions(entry.Version, product.Version) == 0;
                info.Type = isLatest ? ProductInstallInfo.InstallType.Installed : ProductInstallInfo.InstallType.Unknown;
                info.CurrentVersion = entry.Version;
                info.CurrentInstallLocation = Path.Combine(entry.Path ?? string.Empty, entry.EXE);
            }
            return info;
        }

        public static void GetSubscriptionInfo(SoapCall call)
        {
            var request = call.Read<SubscriptionInfoRequest>("request");
            bool isKnown = request != null && request.UserToken != null && Tokens.ContainsKey(request.UserToken);
            call.ReplyDataContract(isKnown
                ? new SubscriptionInfoResponse { ResponseCode = 0, SubscriptionInfos = new SubscriptionInfo[0] }
                : new SubscriptionInfoResponse { ResponseCode = 410, LastError = new InstallError { Message = "Unknown user token." } });
        }

        #endregion

        #region Update-check service (/ODService/Service.asmx)

        /// <summary>StatusCode 1 with the version and a download address when products.xml names a newer manager than the caller's User-Agent ("Object Desktop v1.2.3").</summary>
        public static void CheckForUpdates(SoapCall call, string userAgent)
        {
            string latest = Catalog.Load(Program.DataFile).ManagerVersion;
            Match caller = Regex.Match(userAgent ?? string.Empty, @"v(\d+(?:\.\d+)*)");
            if (caller.Success && Catalog.CompareVersions(latest, caller.Groups[1].Value) > 0)
            {
                string url = Program.BaseUrl + "files/manager_" + Uri.EscapeDataString(latest) + ".exe";
                call.ReplyFields("StatusCode", "1", "CurrentVersion", latest, "Url", url);
            }
            else
            {
                call.ReplyFields("StatusCode", "0");
            }
        }

        #endregion

        #region Exception service (/ExceptionService/Service.asmx)

        /// <summary>Appends the time and every field of the report, by element name, to exceptions.log.</summary>
        public static void LogException(SoapCall call)
        {
            var report = new StringBuilder("==== " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
            XmlElement exception = call.Parameter("Exception");
            foreach (XmlElement field in exception?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
            {
                report.AppendLine(field.LocalName + ": " + field.InnerText);
            }
            lock (LogGate)
            {
                File.AppendAllText(Path.Combine(Program.Folder, "exceptions.log"), report.ToString());
            }
            call.ReplyFields("ErrorCode", "0");
        }

        #endregion
    }
}
