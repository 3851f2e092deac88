/*
 * Activates a product license by running an external tool from the application directory and
 * turning the tool's exit code into a ValidationResult. ActivateProduct checks the product's id,
 * email and serial, then resolves the activation path through ProcessActivationPath or falls back
 * to the post-service product's data. A path ending in License.sig goes to SasActivation and any
 * other path goes to LegacyActivation. Both runners build the command line with QuoteSafe or
 * TokenSafe, mask the serial for logging with MaskSecret, and wait for the tool to exit. A missing
 * tool or an empty path yields NotNeeded rather than an error.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace Object_Desktop_Manager
	{
	public static class ActivationManager
		{
		/// <summary>
		/// Shell folder ids passed to SHGetFolderPath to expand the all-users documents and
		/// programs tokens.
		/// </summary>
		private const int CSIDL_COMMON_DOCUMENTS = 46;
		private const int CSIDL_COMMON_PROGRAMS = 23;

		/// <summary>
		/// Without an id above zero, an email and a serial, no tool runs and NotNeeded is returned.
		/// </summary>
		public static ValidationResult ActivateProduct(Model.Product prod, Model.Product postServiceProd, bool replaceLicense)
			{
			if (prod.ProductId > 0 &&
				!string.IsNullOrEmpty(prod.InstallInfo.EmailAddress) &&
				!string.IsNullOrEmpty(prod.InstallInfo.SerialNumber))
				{
				// The product's own path wins over the post-service product's path. The last
				// fallback builds sig.bin beside the post-service install location, unexpanded.
				if (!string.IsNullOrEmpty(prod.InstallInfo.ActivationPath))
					{
					prod.InstallInfo.ActivationPath = ProcessActivationPath(prod.InstallInfo.ActivationPath, postServiceProd);
					}
				else if (postServiceProd != null && !string.IsNullOrEmpty(postServiceProd.InstallInfo.ActivationPath))
					{
					prod.InstallInfo.ActivationPath = ProcessActivationPath(postServiceProd.InstallInfo.ActivationPath, postServiceProd);
					}
				else if (postServiceProd != null && !string.IsNullOrEmpty(postServiceProd.InstallInfo.CurrentInstallLocation))
					{
					prod.InstallInfo.ActivationPath = Path.Combine(Path.GetDirectoryName(postServiceProd.InstallInfo.CurrentInstallLocation), "sig.bin");
					}

				Logger.Error.Log(Logger.LoggerTypes.Info, "Activation Path: " + prod.InstallInfo.ActivationPath);

				// ProcessActivationPath returns an empty string for a base-relative path with no
				// install location, so that case also ends in NotNeeded.
				if (!string.IsNullOrEmpty(prod.InstallInfo.ActivationPath))
					{
					// The newer activation scheme uses a "License.sig" file; older products use sdActivate.exe.
					if (prod.InstallInfo.ActivationPath.EndsWith("License.sig", StringComparison.InvariantCultureIgnoreCase))
						{
						return SasActivation(prod, replaceLicense);
						}
					else
						{
						return LegacyActivation(prod);
						}
					}
				else
					{
					Logger.Error.Log(Logger.LoggerTypes.Info, "Activation not required");
					return ValidationResult.NotNeeded;
					}
				}

			Logger.Error.Log(Logger.LoggerTypes.Info, "Activation not Required");
			return ValidationResult.NotNeeded;
			}

		/// <summary>
		/// Requires a non-null activation path, which ActivateProduct ensures.
		/// </summary>
		private static ValidationResult SasActivation(Model.Product prod, bool replaceLicense)
			{
			if (!File.Exists(Path.Combine(Application.StartupPath, "SasUpgrade.exe")))
				{
				Logger.Error.Log(Logger.LoggerTypes.Info, "Activation Not Required");
				return ValidationResult.NotNeeded;
				}

			// An existing license file is kept unless replaceLicense asks for a new one.
			if (!replaceLicense && File.Exists(prod.InstallInfo.ActivationPath))
				{
				Logger.Error.Log(Logger.LoggerTypes.Info, "License file already exists.");
				return ValidationResult.NotNeeded;
				}

			string[] segments = prod.InstallInfo.ActivationPath.Split(new[] { '\\', '/' });
			// Company and product name come from the two folders above the file. For
			// C:\ProgramData\Vendor\App\License.sig there are five segments, so company is Vendor
			// and prodName is App.
			if (segments == null || segments.Length == 0 || segments.Length < 4)
				{
				return ValidationResult.Invalid;
				}
			string company = segments[segments.Length - 3];
			string prodName = segments[segments.Length - 2];

			Process process = null;
			ProcessStartInfo runOptions = new ProcessStartInfo()
				{
				WorkingDirectory = Application.StartupPath,
				FileName = "SasUpgrade.exe",
				Arguments = string.Format("-prodId={0} -prodName=\"{1}\" -company=\"{2}\" -ver=\"{3}\" -email=\"{4}\" -serial=\"{5}\"",
					prod.ProductId, QuoteSafe(prodName), QuoteSafe(company), QuoteSafe(prod.InstallInfo.LatestVersion),
					QuoteSafe(prod.InstallInfo.EmailAddress), QuoteSafe(prod.InstallInfo.SerialNumber))
				};
			// The mask must be the QuoteSafe form of the serial, the same text placed in
			// Arguments, or Replace would find nothing to hide.
			string loggedArguments = MaskSecret(runOptions.Arguments, QuoteSafe(prod.InstallInfo.SerialNumber));

			try
				{
				process = Process.Start(runOptions);
				process.WaitForExit();

				if (process.ExitCode != 0)
					{
					Logger.Error.Log(Logger.LoggerTypes.Warning, string.Format("Activation returned non-zero ExitCode {0} for {1}. Args: {2}",
						process.ExitCode, prod.Name, loggedArguments));
					}

				if (process.ExitCode == 0)
					{
					Logger.Error.Log(Logger.LoggerTypes.Info, "Activation Successful for " + prod.Name);
					}
				else
					{
					Logger.Error.Log(Logger.LoggerTypes.Warning, string.Format("Activation Failed for {0}: {1}", prod.Name, process.ExitCode));
					}

				// SAS exit codes are mapped one by one; codes not listed, and -7, become
				// GenericError.
				switch (process.ExitCode)
					{
					case 0:
						return ValidationResult.Valid;
					case -11:
						return ValidationResult.Invalid;
					case -211:
						return ValidationResult.InvalidSNFormat;
					case -206:
						return ValidationResult.InvalidEmailOrNoMatch;
					case -207:
						return ValidationResult.MaxActivationsReached;
					case -209:
						return ValidationResult.DeactivatedSerial;
					case -7:
						Logger.Error.Log(Logger.LoggerTypes.Error, "SAS activation module failed to load/validate for " + prod.Name
							+ " (exit -7 sas_InvalidModule). Verify SdAppServices.dll is present and validly signed in the application directory; see %LocalAppData%\\Jalmetro\\"
							+ prodName + "\\SasLog.txt for details.");
						return ValidationResult.GenericError;
					default:
						return ValidationResult.GenericError;
					}
				}
			catch (Exception ex)
				{
				ExceptionManager.SaveException(ex,
					"Trying to activate product: " + prod.Name + " (Version: " + prod.InstallInfo.LatestVersion + ", Path: " + Application.StartupPath
						+ ", Arguments: " + loggedArguments + ")");
				return ValidationResult.GenericError;
				}
			finally
				{
				if (process != null)
					{
					process.Close();
					}
				}
			}

		private static ValidationResult LegacyActivation(Model.Product prod)
			{
			// If there's no sdActivate.exe to run then most likely this product does not require
			// activation de-activate this step.
			if (!File.Exists(Path.Combine(Application.StartupPath, "sdActivate.exe")))
				{
				return ValidationResult.NotNeeded;
				}

			// Serials starting with "OD" need mode 2.
			string modeString = string.Empty;
			string serial = prod.InstallInfo.SerialNumber;
			// Only a serial longer than two characters that starts with OD gets -mode=2.
			if (!string.IsNullOrEmpty(serial) && serial.Length > 2 && serial.Substring(0, 2) == "OD")
				{
				modeString = " -mode=2";
				}

			Process process = null;
			ProcessStartInfo runOptions = new ProcessStartInfo()
				{
				WorkingDirectory = Application.StartupPath,
				FileName = "sdActivate.exe",
				Arguments = "-silent" +
					" -appid=" + prod.ProductId.ToString() +
					" -verbose" +
					" -email=" + TokenSafe(prod.InstallInfo.EmailAddress) +
					" -key=" + TokenSafe(prod.InstallInfo.SerialNumber) +
					" -sigpath=\"" + QuoteSafe(prod.InstallInfo.ActivationPath) + "\"" + modeString
				};
			string loggedArguments = MaskSecret(runOptions.Arguments, TokenSafe(prod.InstallInfo.SerialNumber));

			try
				{
				process = Process.Start(runOptions);
				process.WaitForExit();

				// The legacy tool reports success as 1, which matches ValidationResult.Valid.
				if (process.ExitCode != 1)
					{
					Logger.Error.Log(Logger.LoggerTypes.Warning, string.Format("Activation returned unexpected ExitCode {0} for {1}. Args: {2}",
						process.ExitCode, prod.Name, loggedArguments));
					}

				// The exit code is cast straight to the enum. For example, 6 becomes
				// MaxActivationsReached, and a code with no named member still comes back as that
				// number.
				return (ValidationResult)process.ExitCode;
				}
			catch (Exception ex)
				{
				ExceptionManager.SaveException(ex,
					"Trying to activate product: " + prod.Name + " (Version: " + prod.InstallInfo.LatestVersion + ", Path: " + Application.StartupPath
						+ ", Arguments: " + loggedArguments + ")");
				return ValidationResult.GenericError;
				}
			finally
				{
				if (process != null)
					{
					process.Close();
					}
				}
			}

		/// <summary>
		/// Removes double quotes so a value cannot close its quoted argument early. It also trims
		/// trailing backslashes, because under Windows command-line parsing a backslash before the
		/// closing quote escapes it. Null passes through.
		/// </summary>
		private static string QuoteSafe(string value)
			{
			if (value == null)
				{
				return value;
				}
			return value.Replace("\"", string.Empty).TrimEnd('\\');
			}

		private static string TokenSafe(string value)
			{
			if (value == null)
				{
				return value;
				}
			var builder = new StringBuilder(value.Length);
			foreach (char character in value)
				{
				if (character != '"' && !char.IsWhiteSpace(character))
					{
					builder.Append(character);
					}
				}
			return builder.ToString();
			}

		private static string MaskSecret(string text, string secret)
			{
			// String.Replace throws on an empty search value, so an empty secret returns the text
			// unchanged.
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(secret))
				{
				return text;
				}
			return text.Replace(secret, "********");
			}

		/// <summary>
		/// Callers pass only non-empty strings. A path that ends in neither License.sig nor bin is
		/// treated as a folder and gets sig.bin appended. At most one leading token is expanded,
		/// because after one replacement the string no longer starts with a percent sign.
		/// </summary>
		private static string ProcessActivationPath(string source, Model.Product product)
			{
			string s = source;

			if (!s.ToLower().EndsWith("License.sig", StringComparison.InvariantCultureIgnoreCase) &&
				!s.ToLower().EndsWith("bin"))
				{
				if (s.EndsWith(@"\"))
					{
					s = s + "sig.bin";
					}
				else
					{
					s = s + @"\sig.bin";
					}
				}

			// A path starting with base or %BASE% is placed in the directory of the product's
			// install location.
			if (s != null && ((s.ToLower().StartsWith("base") || (s.ToUpper().StartsWith("%BASE%")))))
				{
				if (product != null && !string.IsNullOrEmpty(product.InstallInfo.CurrentInstallLocation))
					{
					// Dropping the markers and every backslash turns %BASE%\sig.bin into sig.bin,
					// so only a bare file name is combined with the directory.
					string fileName = s.Replace("%BASE%", "").Replace("base", "").Replace(@"\", "");
					s = Path.Combine(Path.GetDirectoryName(product.InstallInfo.CurrentInstallLocation), fileName);
					}
				else
					{
					// Without an install location there is nothing to resolve against, so the path
					// is cleared.
					s = string.Empty;
					}
				}

			if (s.StartsWith("%ALLUSERAPPDATA%"))
				{
				s = s.Replace("%ALLUSERAPPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
				}

			if (s.StartsWith(@"%ALLUSERSDOCUMENTS%"))
				{
				// SHGetFolderPath writes the folder path into this buffer, which then replaces the
				// token.
				var szPath = new System.Text.StringBuilder(255);
				ShellLib.ShellApi.SHGetFolderPath(System.IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, szPath);
				s = s.Replace("%ALLUSERSDOCUMENTS%", szPath.ToString());
				}

			if (s.StartsWith(@"%ALLUSERSPROFILE%"))
				{
				s = s.Replace("%ALLUSERSPROFILE%", Environment.ExpandEnvironmentVariables("%ALLUSERSPROFILE%"));
				}

			if (s.StartsWith(@"%ALLUSERSPROGRAMS%"))
				{
				var szPath = new System.Text.StringBuilder(255);
				ShellLib.ShellApi.SHGetFolderPath(System.IntPtr.Zero, CSIDL_COMMON_PROGRAMS, IntPtr.Zero, 0, szPath);
				s = s.Replace(@"%ALLUSERSPROGRAMS%", szPath.ToString());
				}

			return s;
			}

		/// <summary>
		/// NotNeeded marks that no tool ran. The values from 0 upward are counted so that the
		/// legacy tool's exit codes cast directly, and Redirected is fixed at 15.
		/// </summary>
		public enum ValidationResult
			{
			NotNeeded = -1,
			GenericError = 0,
			Valid,
			NoAppID,
			InvalidSNFormat,
			NoCustID,
			Invalid,
			MaxActivationsReached,
			MaxIPRequests,
			InvalidRequest,
			OldKeyVersion,
			OldActivationVersion,
			RequestVARInfo,
			InvalidEmailOrNoMatch,
			DeactivatedSerial,
			Redirected = 15
			}
		}
	}
