/*
 * Holds the application's settings as static properties: a few are switches kept only in memory,
 * and most persist per user in the registry through the two private helpers near the end. Setters
 * go through CreateRegistrySubKey, which creates the key if needed and writes one value. Getters
 * go through GetRegistrySubKey, which opens the key read-only or yields null, then convert the
 * stored value and substitute their own default. The registry keeps bools, dates and enum names as
 * text and ints as numbers. Two properties use the shell's Run and Personalize keys instead, and
 * the Run entry depends on WindowsStartup being saved first.
 */
using Object_Desktop_Manager.InstallServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Object_Desktop_Manager
{
	/// <summary>
	/// Static settings backed by HKCU\SOFTWARE\Jalmetro\ObjectDesktop. Each getter opens the key
	/// afresh on every read and falls back to a fixed default when the key or value is missing or
	/// fails to parse, so a read never throws for bad stored data.
	/// </summary>
	public static class Options
	{
		/// <summary>
		/// Known-folder id used by DownloadLocation; it is a field because SHGetKnownFolderPath
		/// takes it by ref.
		/// </summary>
		private static Guid FolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");

		/// <summary>
		/// Returns 0 on success with an out pointer to a Unicode path in COM-allocated memory,
		/// which the caller must release with Marshal.FreeCoTaskMem.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath", CharSet = CharSet.Auto)]
		private static extern int SHGetKnownFolderPath(ref Guid id, int flags, IntPtr token, out IntPtr path);

		/// <summary>
		/// These switches and AllowSaveState below live only for the current process; nothing here
		/// writes them to the registry, so each launch starts from the initializers.
		/// </summary>
		public static bool IsUACDeleteTask { get; set; } = false;
		public static bool IsUACRestart { get; set; } = false;
		public static bool IsSilentStart { get; set; } = false;
		public static bool IsUninstall { get; set; } = false;
		public static bool IsManualLaunch { get; set; } = false;
		public static int AutoInstallProductId { get; set; } = 0;
		public static bool DisableInitialLogin { get; set; } = false;

		public static bool AllowSaveState { get; set; } = true;

		/// <summary>
		/// A missing key, an empty value or text that bool.Parse rejects all read as true. The
		/// setter stores the bool as the text True or False, which bool.Parse reads back.
		/// </summary>
		public static bool AutoCheckForUpdates
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(AutoCheckForUpdates));

					if (string.IsNullOrEmpty(registryValue)) return true;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return true;
				}

			}
			set
			{
				CreateRegistrySubKey(nameof(AutoCheckForUpdates), value);
			}
		}
		/// <summary>
		/// Has no setter. Enum.Parse takes the stored value's text, so a member name or its number
		/// both parse; anything else falls back to the ObjectDesktop member.
		/// </summary>
		public static ProductInstallInfoRequest.UserClient ClientMode
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return ProductInstallInfoRequest.UserClient.ObjectDesktop;

				try
				{
					var registryValue = registryKey.GetValue(nameof(ClientMode));

					if (registryValue == null) return ProductInstallInfoRequest.UserClient.ObjectDesktop;

					return (ProductInstallInfoRequest.UserClient)Enum.Parse(typeof(ProductInstallInfoRequest.UserClient), registryValue.ToString());
				}
				catch (Exception)
				{
					return ProductInstallInfoRequest.UserClient.ObjectDesktop;
				}
			}
		}

		/// <summary>
		/// The setter stores an int, which the registry keeps as a number. The getter reads it back
		/// through ToString and int.Parse, so a text value such as 5 also parses, while 0 stands
		/// for missing or unparsable.
		/// </summary>
		public static int UpdateFrequency
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return 0;

				try
				{
					var registryValue = registryKey.GetValue(nameof(UpdateFrequency));

					if (registryValue == null) return 0;

					return int.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(UpdateFrequency), value);
			}
		}

		/// <summary>
		/// Same pattern as AutoCheckForUpdates, but missing or malformed data reads as false.
		/// </summary>
		public static bool AutoDownloadUpdates
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return false;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(AutoDownloadUpdates));

					if (string.IsNullOrEmpty(registryValue)) return false;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return false;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(AutoDownloadUpdates), value);
			}
		}

		/// <summary>
		/// A missing or empty value is not only defaulted but written back. The first read
		/// therefore fixes the folder, and later reads return the stored path.
		/// </summary>
		public static string DownloadLocation
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				var registryValue = default(string);

				if (registryKey != null)
				{
					try
					{
						registryValue = (string)registryKey.GetValue(nameof(DownloadLocation));
					}
					catch (Exception ex)
					{
						// A failed read is logged and treated as empty, which sends it down the
						// default path below.
						ExceptionManager.SaveException(ex, nameof(DownloadLocation));
						
						registryValue = string.Empty;
					}
				}

				if (string.IsNullOrEmpty(registryValue))
				{
					// XP and older go straight to a Downloads folder inside Documents; later
					// systems ask the shell for the known folder first.
					if (Program.Common.WindowsVersion() == Program.Common.OSVersion.WinXP || Program.Common.WindowsVersion() == Program.Common.OSVersion.OlderThanWinXP)
					{
						var directory = System.IO.Path.Combine("Downloads", "Jalmetro");

						registryValue = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), directory);
					} else
					{
						if (SHGetKnownFolderPath(ref FolderDownloads, 0, IntPtr.Zero, out var pathPtr) == 0)
						{
							// The path is copied into a managed string before the native buffer is
							// freed.
							var downloadsDirectory = Marshal.PtrToStringUni(pathPtr);

							Marshal.FreeCoTaskMem(pathPtr);

							registryValue = System.IO.Path.Combine(downloadsDirectory, "Jalmetro");
						}
						else
						{
							// If the shell call fails, this falls back to
							// Documents\Downloads\Jalmetro, the same path used on XP and older.
							var directory = System.IO.Path.Combine("Downloads", "Jalmetro");

							registryValue = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), directory);
						}
					}

					// Persist the computed default; CreateRegistrySubKey creates the key if it is
					// absent.
					CreateRegistrySubKey(nameof(DownloadLocation), registryValue);
				}


				return registryValue;
			}
			set => CreateRegistrySubKey(nameof(DownloadLocation), value);
		}
		/// <summary>
		/// Always returns a non-null string: a missing key, a missing value or a failed cast all
		/// give an empty string.
		/// </summary>
		public static string Token
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				var registryValue = string.Empty;

				if (registryKey != null)
				{
					try
					{
						registryValue = (string)registryKey.GetValue(nameof(Token));
					}
					catch (Exception)
					{
						return string.Empty;
					}
				}

				return registryValue ?? string.Empty;
			}
			set
			{
				CreateRegistrySubKey(nameof(Token), value);
			}
		}
		/// <summary>
		/// Kept only in memory; nothing here fills it from Token.
		/// </summary>
		public static string MachineDecryptedToken { get; set; }

		/// <summary>
		/// Saved window position; 0 is also the default when nothing is stored, so a window at the
		/// origin looks the same as no saved position.
		/// </summary>
		public static int AppLocationX
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return 0;

				try
				{
					var registryValue = registryKey.GetValue(nameof(AppLocationX));
					
					if (registryValue == null) return 0;

					return int.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(AppLocationX), value);
			}
		}
		public static int AppLocationY
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return 0;

				try
				{
					var registryValue = registryKey.GetValue(nameof(AppLocationY));

					if (registryValue == null) return 0;

					return int.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(AppLocationY), value);
			}
		}
		/// <summary>
		/// The value is read twice, once for the null test and again inside the try. A missing
		/// value defaults to true, as a malformed one does.
		/// </summary>
		public static bool HideIncompatibleProducts
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null || registryKey.GetValue(nameof(HideIncompatibleProducts)) == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(HideIncompatibleProducts));

					if (string.IsNullOrEmpty(registryValue)) return true;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return true;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(HideIncompatibleProducts), value);
			}
		}

		/// <summary>
		/// Set once from application settings when the class is first used; later changes to that
		/// setting are not reread here.
		/// </summary>
		public static string IconUrl { get; set; } = Object_Desktop_Manager.Properties.Settings.Default.URL_ICON_IMAGEFOLDER;
		public static string IconExtension { get; set; } = "png";

		/// <summary>
		/// Returned as stored, with no parsing; an empty string means not set.
		/// </summary>
		public static string UpdateTime
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return string.Empty;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(UpdateTime));
					
					if (string.IsNullOrEmpty(registryValue)) return string.Empty;

					return registryValue;
				}
				catch (Exception)
				{
					return string.Empty;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(UpdateTime), value);
			}
		}
		/// <summary>
		/// Same int round trip as UpdateFrequency, with 0 for missing or unparsable; UpdateDay
		/// below works the same way.
		/// </summary>
		public static int UpdateWeekday
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return 0;

				try
				{
					var registryValue = registryKey.GetValue(nameof(UpdateWeekday));

					if (registryValue == null) return 0;

					return int.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(UpdateWeekday), value);
			}
		}
		public static int UpdateDay
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return 0;

				try
				{
					var registryValue = registryKey.GetValue(nameof(UpdateDay));

					if (registryValue == null) return 0;

					return int.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(UpdateDay), value);
			}
		}
		/// <summary>
		/// Defaults to true when unset or malformed.
		/// </summary>
		public static bool SilentlyInstallNewProducts
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(SilentlyInstallNewProducts));

					if (string.IsNullOrEmpty(registryValue)) return true;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return true;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(SilentlyInstallNewProducts), value);
			}
		}
		/// <summary>
		/// The setter stores DateTime.ToString in the current culture and the getter uses
		/// DateTime.Parse. A value written under one culture may not parse under another, and then
		/// it reads as MinValue, which also means never checked.
		/// </summary>
		public static DateTime LastUpdateCheck
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return DateTime.MinValue;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(LastUpdateCheck));

					if (string.IsNullOrEmpty(registryValue)) return DateTime.MinValue;

					return DateTime.Parse(registryValue);
				}
				catch (Exception)
				{
					return DateTime.MinValue;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(LastUpdateCheck), value);
			}
		}
		/// <summary>
		/// Assigning null stores an empty string through CreateRegistrySubKey, and the getter maps
		/// empty back to null, so null round-trips.
		/// </summary>
		public static DateTime? SuppressLogonDate
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return null;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(SuppressLogonDate));

					if (string.IsNullOrEmpty(registryValue)) return null;

					return DateTime.Parse(registryValue);
				}
				catch (Exception)
				{
					return null;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(SuppressLogonDate), value);
			}
		}
		/// <summary>
		/// The setter stores the enum name under the value named Theme, not the property name.
		/// </summary>
		public static Skin Skin
		{
			get
			{
				// When the application setting names a defined skin other than Default, the
				// assignment below runs the setter and writes that skin to the registry. The
				// setting thus overrides whatever was stored, and the registry is then read as
				// usual.
				if (Properties.Settings.Default.THEME != null
					&& Enum.IsDefined(typeof(Skin), Properties.Settings.Default.THEME)
					&& !Properties.Settings.Default.THEME.Equals("Default", StringComparison.CurrentCultureIgnoreCase))
				{
					Skin = (Skin)Enum.Parse(typeof(Skin), Properties.Settings.Default.THEME);
				}

				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return Skin.Default;

				try
				{
					var registryValue = (string)registryKey.GetValue("Theme");

					if (string.IsNullOrEmpty(registryValue)) return Skin.Default;

					// Enum.Parse is case-sensitive here, so a stored name with different casing
					// throws and falls back to Default.
					return (Skin)Enum.Parse(typeof(Skin), registryValue);
				}
				catch (Exception)
				{
					return Skin.Default;
				}
			}
			set
			{
				CreateRegistrySubKey("Theme", value.ToString());
			}
		}
		/// <summary>
		/// Defaults to true, as DoNotMinimize below does. These bool getters differ only in their
		/// default, which AutoDownloadUpdates and WindowsStartup set to false.
		/// </summary>
		public static bool ShowBeta
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(ShowBeta));

					if (string.IsNullOrEmpty(registryValue)) return true;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return true;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(ShowBeta), value);
			}
		}
		public static bool DoNotMinimize
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(DoNotMinimize));

					if (string.IsNullOrEmpty(registryValue)) return true;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return true;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(DoNotMinimize), value);
			}
		}
		/// <summary>
		/// Builds a new list on each read, so callers can change the returned list without
		/// affecting the defaults.
		/// </summary>
		public static List<string> DefaultHiddenApplications => new List<string> { "2620", "2276", "2635" };
		/// <summary>
		/// Stored as one semicolon-joined string; for example, ids 2620 and 2276 are written as
		/// 2620;2276 and split back into two entries. A missing value yields the defaults, but a
		/// read error yields an empty list, and an empty stored string splits into one empty entry.
		/// </summary>
		public static List<string> HiddenApplications
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return DefaultHiddenApplications;

				try
				{
					var registryValue = registryKey.GetValue(nameof(HiddenApplications));
					
					if (registryValue == null) return DefaultHiddenApplications;

					return new List<string>(registryValue.ToString().Split(';'));
				}
				catch (Exception)
				{
					return new List<string>();
				}
			}
			set
			{
				// The list must not be null, and ids must not contain semicolons, because the next
				// read splits on them.
				var appIds = string.Join(";", value.ToArray());

				CreateRegistrySubKey(nameof(HiddenApplications), appIds);
			}
		}
		public static bool WindowsStartup
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return false;

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(WindowsStartup));

					if (string.IsNullOrEmpty(registryValue)) return false;

					return bool.Parse(registryValue);
				}
				catch (Exception)
				{
					return false;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(WindowsStartup), value);
			}
		}
		/// <summary>
		/// Uses the per-user Run key rather than the settings key. The getter reports true when the
		/// startup entry is absent, empty or contains /s.
		/// </summary>
		public static bool WindowsStartupMinimized
		{
			get
			{
				var registryHive = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
				var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryHive, true);

				if (registryKey == null) return true;

				try
				{
					var registryValue = (string)registryKey.GetValue("Object Desktop");

					if (string.IsNullOrEmpty(registryValue)) return true;

					if (registryValue.Contains("/s")) return true;

					return false;
				}
				catch (Exception)
				{
					return true;
				}
			}
			set
			{
				var registryHive = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
				var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryHive, true);

				if (registryKey == null) return;

				// Reads WindowsStartup from the registry, so that setting must be saved before
				// this one. When it is false, the startup entry is removed instead; passing false
				// means an absent value raises no error.
				if (WindowsStartup)
				{
					// The executable path is quoted so that spaces survive. /s is appended for a
					// minimized start, and the getter looks for exactly that.
					if (value)
						registryKey.SetValue("Object Desktop", "\"" + System.Windows.Forms.Application.ExecutablePath.ToString() + "\" /s");
					else
						registryKey.SetValue("Object Desktop", "\"" + System.Windows.Forms.Application.ExecutablePath.ToString() + "\"");
				}
				else
				{
					registryKey.DeleteValue("Object Desktop", false);
				}
			}
		}
		/// <summary>
		/// An empty or missing name reads as the placeholder text Not logged in.
		/// </summary>
		public static string Username
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return "Not logged in";

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(Username));

					if (string.IsNullOrEmpty(registryValue)) return "Not logged in";

					return registryValue;
				}
				catch (Exception)
				{
					return "Not logged in";
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(Username), value);
			}
		}
		/// <summary>
		/// Falls back to a relative asset path when unset.
		/// </summary>
		public static string AvatarUrl
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return "/assets/avatar.png";

				try
				{
					var registryValue = (string)registryKey.GetValue(nameof(AvatarUrl));

					if (string.IsNullOrEmpty(registryValue)) return "/assets/avatar.png";

					return registryValue;
				}
				catch (Exception)
				{
					return "/assets/avatar.png";
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(AvatarUrl), value);
			}
		}
		/// <summary>
		/// The registry read happens outside the try, so only parsing failures are caught and
		/// mapped to MinValue.
		/// </summary>
		public static DateTime LastAccountInfoCheck
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return DateTime.MinValue;

				var registryValue = registryKey.GetValue(nameof(LastAccountInfoCheck));

				if (registryValue == null) return DateTime.MinValue;

				try
				{
					return DateTime.Parse(registryValue.ToString());
				}
				catch (Exception)
				{
					return DateTime.MinValue;
				}
			}
			set
			{
				CreateRegistrySubKey(nameof(LastAccountInfoCheck), value);
			}
		}
		/// <summary>
		/// Stored under the value name Serial, encrypted with the machine SID. Both directions trim
		/// and upper-case the key, and any failure reads as empty.
		/// </summary>
		public static string ProductKey
		{
			get
			{
				var registryKey = GetRegistrySubKey();

				if (registryKey == null) return string.Empty;

				try
				{
					var key = (string)registryKey.GetValue("Serial");

					if (string.IsNullOrEmpty(key)) return string.Empty;

					return EncryptionManager.DecryptString(key, SIDManager.GetMachineSID()).Trim().ToUpper();
				}
				catch (Exception)
				{
					return string.Empty;
				}
			}
			set
			{
				try
				{
					// A null value throws on Trim and, like an encryption failure, is only logged
					// as a warning, leaving the stored key unchanged.
					CreateRegistrySubKey("Serial", EncryptionManager.EncryptString(value.Trim().ToUpper(), SIDManager.GetMachineSID()));
				}
				catch (Exception ex)
				{
					Logger.Error.Log(Logger.LoggerTypes.Warning, "Unable to store product key (non-fatal)", ex);
				}
			}
		}

		/// <summary>
		/// CreateSubKey opens the key for writing and creates it if it is absent. Null becomes an
		/// empty string because SetValue rejects null, and the getters treat empty as unset.
		/// </summary>
		private static void CreateRegistrySubKey(string name, object value)
		{
			var registryHive = @"SOFTWARE\Jalmetro\ObjectDesktop";
			var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryHive);

			registryKey.SetValue(name, value ?? string.Empty);
			registryKey.Close();
		}
		/// <summary>
		/// Opens the key read-only and returns null when it does not exist; every getter that uses
		/// it checks for that null first.
		/// </summary>
		private static Microsoft.Win32.RegistryKey GetRegistrySubKey()
		{
			var registryHive = @"SOFTWARE\Jalmetro\ObjectDesktop";
			return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryHive);
		}
		/// <summary>
		/// Reads the system's app theme flag: a value of 0 means dark and any other number means
		/// light. A missing key or value, or a non-integer value that fails the cast, reads as
		/// light.
		/// </summary>
		public static bool WindowsUseLightTheme
		{
			get
			{
				try
				{
					var registryHive = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize";
					using (var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryHive, true))
					{
						if(registryKey == null) return true;

						var registryValue = registryKey.GetValue("AppsUseLightTheme");

						if (registryValue == null) return true;

						if ((int)registryValue == 0) return false; // 0 = dark mode

						return true;
					}
				}
				catch (Exception)
				{
					return true;
				}
			}
		}
	}
}
