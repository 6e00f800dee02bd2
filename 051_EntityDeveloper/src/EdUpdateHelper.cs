/*
 * Checks for a newer product version at most once every seven days, and shows a dialog when one
 * exists. CheckUpdatesStartup reads the last check date from the GeneralOptions store. If that
 * date is missing, cannot be parsed or is at least seven days old, it calls CheckUpdates, which
 * saves today's date and then starts a BackgroundWorker. The worker's DoWork handler sends
 * product, locale and licensing details, plus a bitmask of installed editions read from the
 * registry, to HttpHandler.GetLatestVersion. The completion handler then either reports the error
 * or compares the returned version with the running one.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Common;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EntityDeveloper
{
	[Obfuscation]
	internal class EdUpdateHelper
	{
		/// <summary>
		/// Each member is a single distinct bit, so any set of editions ORs into one mask. Members
		/// from dcDynamicsProfessional (0x100000000) upward need more than 32 bits, so the
		/// underlying type is long.
		/// </summary>
		[Flags]
		internal enum EntityDeveloperEditions : long
		{
			Professional = 0x1,
			NHibernate = 0x2,
			EntityFramework = 0x4,
			LINQtoSQL = 0x8,
			Trial = 0x10,
			Express = 0x20,
			LinqConnectProfessional = 0x40,
			LinqConnectTrial = 0x80,
			LinqConnectStandard = 0x100,
			LinqConnectExpress = 0x200,
			LinqConnectWindowsPhone = 0x400,
			LinqConnectWindowsPhoneTrial = 0x800,
			LinqConnectSilverlight = 0x1000,
			LinqConnectSilverlightTrial = 0x2000,
			LinqConnectMetro = 0x4000,
			LinqConnectMetroTrial = 0x8000,
			dcMySQLProfessional = 0x10000,
			dcMySQLTrial = 0x20000,
			dcOracleProfessional = 0x40000,
			dcOracleTrial = 0x80000,
			dcPostgreSQLProfessional = 0x100000,
			dcPostgreSQLTrial = 0x200000,
			dcSQLiteProfessional = 0x400000,
			dcSQLiteTrial = 0x800000,
			dcSalesforceProfessional = 0x1000000,
			dcSalesforceTrial = 0x2000000,
			dcDB2Professional = 0x4000000,
			dcDB2Trial = 0x8000000,
			dcZohoProfessional = 0x10000000,
			dcZohoTrial = 0x20000000,
			dcSugarProfessional = 0x40000000,
			dcSugarTrial = 0x80000000,
			dcDynamicsProfessional = 0x100000000,
			dcDynamicsTrial = 0x200000000,
			dcMailChimpProfessional = 0x400000000,
			dcMailChimpTrial = 0x800000000,
			dcMagentoProfessional = 0x1000000000,
			dcMagentoTrial = 0x2000000000,
			dcExactTargetProfessional = 0x4000000000,
			dcExactTargetTrial = 0x8000000000,
			dcFreshBooksProfessional = 0x10000000000,
			dcFreshBooksTrial = 0x20000000000,
			dcQuickBooksProfessional = 0x40000000000,
			dcQuickBooksTrial = 0x80000000000,
			dcBigcommerceProfessional = 0x100000000000,
			dcBigcommerceTrial = 0x200000000000,
		}

#region Methods

		/// <summary>
		/// Decides whether a check is due. If the stored date is six days old, the difference is
		/// under seven days and nothing runs. If it is eight days old, CheckUpdates runs.
		/// </summary>
		public static void CheckUpdatesStartup(IProductInfo productInfo)
		{
			bool checkUpdates = true;

			// CheckUpdates stores this value as a short date string, so it has no time of day.
			string propValue = (string)ServiceManager.Options.GetValue("GeneralOptions", "LastCheckUpdates");

			if (!string.IsNullOrEmpty(propValue))
			{
				DateTime? lastCheck = null;
				// DateTime.Parse uses the current culture. A value it cannot read leaves lastCheck
				// null, which counts as "never checked", so a check runs.
				try
				{
					lastCheck = DateTime.Parse(propValue);
				}
				catch (FormatException) { }

				// The stored date parses as midnight, so the seven days are counted from the start
				// of the day of the last check.
				if (lastCheck != null && DateTime.Now - lastCheck < TimeSpan.FromDays(7.0))
					checkUpdates = false;
			}

			if (checkUpdates) CheckUpdates();
		}

		private static void CheckUpdates()
		{
			// The date is saved before the request is made. A check that fails or is cancelled
			// still delays the next one by seven days, which is what the warning text in the
			// completion handler tells the user.
			ServiceManager.Options.SetValue("GeneralOptions", "LastCheckUpdates", DateTime.Now.ToShortDateString());

			// BackgroundWorker raises RunWorkerCompleted on the synchronization context of the
			// thread that called RunWorkerAsync. When that is the Windows Forms UI thread, the
			// completion handler can safely show dialogs.
			BackgroundWorker worker = new BackgroundWorker();

			worker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);

			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs after DoWork ends. It returns at once when the work was cancelled or the shell is
		/// unloading, so no message or dialog appears during shutdown.
		/// </summary>
		private static void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled || ServiceManager.IsUnloading)
				return;

			// An exception thrown in DoWork arrives here as e.Error instead of ending the process.
			// The error is added as a warning to the error list when one exists; otherwise it is
			// shown in a message box titled with the product's short name.
			if (e.Error != null)
			{
				if (ServiceManager.ErrorList != null)
				{
					StringBuilder errorMessageFormat = new StringBuilder(e.Error.Message);
					errorMessageFormat.AppendLine();
					errorMessageFormat.AppendLine("The next update check will be done in 7 days.");

					// The warning has no source object and an empty text span, because it is not
					// tied to any document position.
					Error error = new Error(null, ErrorCategory.Warning, errorMessageFormat.ToString(), string.Empty, new TextSpan());
					ServiceManager.ErrorList.Add(error);
				}
				else
					ServiceManager.Messages.ShowError(ServiceManager.MainWindow, e.Error.Message,
						ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.ShortName));
			}
			else
			{
				// e.Result is read only in this branch, because reading it when Error is set
				// throws. For example, if the server returns "6.2.100" and the running version is
				// 6.1, a newer version exists and the dialog opens. An equal version shows
				// nothing.
				string latestVersionString = (string)e.Result;
				Version latestVersion = new Version(latestVersionString);
				if (latestVersion > ServiceManager.Shell.ProductInfo.Version)
					new EntityDeveloper.Dialogs.CheckProductVersionsForm().ShowDialog(ServiceManager.MainWindow);
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. Whatever GetLatestVersion returns becomes e.Result, and
		/// any exception becomes e.Error for the completion handler.
		/// </summary>
		private static void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			ShellBase shell = ServiceManager.Shell as ShellBase;
			ILaysenseInfo laysense = ServiceManager.Shell.ProductInfo as ILaysenseInfo;
			// True only when the product info implements ILaysenseInfo and its status is something
			// other than None.
			bool checkLaysenseProduct = (laysense != null && laysense.LaysenseStatus != LaysenseStatus.None);

			string ver = ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.Version);
			var http = new HttpHandler();
			// The editions mask is sent as a decimal string. For example, Professional |
			// EntityFramework is 0x1 | 0x4 = 5, sent as "5". ProductID is passed as null when the
			// shell is not a ShellBase.
			e.Result = http.GetLatestVersion(ver, ServiceManager.Shell.ProductInfo.BuildType,
				ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.Company),
				ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.ProductVersion), checkLaysenseProduct,
				ServiceManager.Shell.LocaleInfo, ServiceManager.Shell.ProductInfo.Version.ToString(),
				shell != null ? shell.ProductID : null, GetInstalledEditions().ToString());
		}

		/// <summary>
		/// Builds the edition mask from the names of the subkeys under the installed-products key
		/// in HKLM, which is opened read-only. A missing key gives 0. Unknown names are ignored,
		/// and a repeated name changes nothing because the bits are ORed.
		/// </summary>
		private static long GetInstalledEditions()
		{
			RegistryKey key = null;
			EntityDeveloperEditions result = 0;

			try
			{
				key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Devart\Installed Products\dotConnect\Net2\EntityDeveloper",
					false);
				if (key != null)
				{
					string[] subkeys = key.GetSubKeyNames();

					if (subkeys != null && subkeys.Length > 0)
					{
						foreach (string s in subkeys)
						{
							// Matching is case-insensitive because the name is lowered with the
							// invariant culture. For example, subkeys "Professional" and
							// "dotConnect for MySQL Trial" give 0x1 | 0x20000 = 0x20001.
							switch (s.ToLowerInvariant())
							{
								case "professional":
									result |= EntityDeveloperEditions.Professional;
									break;
								case "nhibernate":
									result |= EntityDeveloperEditions.NHibernate;
									break;
								case "entity framework":
									result |= EntityDeveloperEditions.EntityFramework;
									break;
								case "linq to sql":
									result |= EntityDeveloperEditions.LINQtoSQL;
									break;
								case "trial":
									result |= EntityDeveloperEditions.Trial;
									break;
								case "express":
									result |= EntityDeveloperEditions.Express;
									break;
								case "linqconnect professional":
									result |= EntityDeveloperEditions.LinqConnectProfessional;
									break;
								case "linqconnect trial":
									result |= EntityDeveloperEditions.LinqConnectTrial;
									break;
								case "linqconnect standard":
									result |= EntityDeveloperEditions.LinqConnectStandard;
									break;
								case "linqconnect express":
									result |= EntityDeveloperEditions.LinqConnectExpress;
									break;
								case "linqconnect windows phone":
									result |= EntityDeveloperEditions.LinqConnectWindowsPhone;
									break;
								case "linqconnect windows phone trial":
									result |= EntityDeveloperEditions.LinqConnectWindowsPhoneTrial;
									break;
								case "linqconnect silverlight":
									result |= EntityDeveloperEditions.LinqConnectSilverlight;
									break;
								case "linqconnect silverlight trial":
									result |= EntityDeveloperEditions.LinqConnectSilverlightTrial;
									break;
								case "linqconnect metro":
									result |= EntityDeveloperEditions.LinqConnectMetro;
									break;
								case "linqconnect metro trial":
									result |= EntityDeveloperEditions.LinqConnectMetroTrial;
									break;
								case "dotconnect for mysql professional":
									result |= EntityDeveloperEditions.dcMySQLProfessional;
									break;
								case "dotconnect for mysql trial":
									result |= EntityDeveloperEditions.dcMySQLTrial;
									break;
								case "dotconnect for oracle professional":
									result |= EntityDeveloperEditions.dcOracleProfessional;
									break;
								case "dotconnect for oracle trial":
									result |= EntityDeveloperEditions.dcOracleTrial;
									break;
								case "dotconnect for postgresql professional":
									result |= EntityDeveloperEditions.dcPostgreSQLProfessional;
									break;
								case "dotconnect for postgresql trial":
									result |= EntityDeveloperEditions.dcPostgreSQLTrial;
									break;
								case "dotconnect for sqlite professional":
									result |= EntityDeveloperEditions.dcSQLiteProfessional;
									break;
								case "dotconnect for sqlite trial":
									result |= EntityDeveloperEditions.dcSQLiteTrial;
									break;
								case "dotconnect for db2 professional":
									result |= EntityDeveloperEditions.dcDB2Professional;
									break;
								case "dotconnect for db2 trial":
									result |= EntityDeveloperEditions.dcDB2Trial;
									break;
								case "dotconnect for salesforce professional":
									result |= EntityDeveloperEditions.dcSalesforceProfessional;
									break;
								case "dotconnect for salesforce trial":
									result |= EntityDeveloperEditions.dcSalesforceTrial;
									break;
								case "dotconnect for zoho professional":
									result |= EntityDeveloperEditions.dcZohoProfessional;
									break;
								case "dotconnect for zoho trial":
									result |= EntityDeveloperEditions.dcZohoTrial;
									break;
								case "dotconnect for sugar professional":
									result |= EntityDeveloperEditions.dcSugarProfessional;
									break;
								case "dotconnect for sugar trial":
									result |= EntityDeveloperEditions.dcSugarTrial;
									break;
								case "dotconnect for dynamics professional":
									result |= EntityDeveloperEditions.dcDynamicsProfessional;
									break;
								case "dotconnect for dynamics trial":
									result |= EntityDeveloperEditions.dcDynamicsTrial;
									break;
								case "dotconnect for mailchimp professional":
									result |= EntityDeveloperEditions.dcMailChimpProfessional;
									break;
								case "dotconnect for mailchimp trial":
									result |= EntityDeveloperEditions.dcMailChimpTrial;
									break;
								case "dotconnect for magento professional":
									result |= EntityDeveloperEditions.dcMagentoProfessional;
									break;
								case "dotconnect for magento trial":
									result |= EntityDeveloperEditions.dcMagentoTrial;
									break;
								case "dotconnect for exacttarget professional":
									result |= EntityDeveloperEditions.dcExactTargetProfessional;
									break;
								case "dotconnect for exacttarget trial":
									result |= EntityDeveloperEditions.dcExactTargetTrial;
									break;
								case "dotconnect for freshbooks professional":
									result |= EntityDeveloperEditions.dcFreshBooksProfessional;
									break;
								case "dotconnect for freshbooks trial":
									result |= EntityDeveloperEditions.dcFreshBooksTrial;
									break;
								case "dotconnect for quickbooks professional":
									result |= EntityDeveloperEditions.dcQuickBooksProfessional;
									break;
								case "dotconnect for quickbooks trial":
									result |= EntityDeveloperEditions.dcQuickBooksTrial;
									break;
								case "dotconnect for bigcommerce professional":
									result |= EntityDeveloperEditions.dcBigcommerceProfessional;
									break;
								case "dotconnect for bigcommerce trial":
									result |= EntityDeveloperEditions.dcBigcommerceTrial;
									break;
							}
						}
					}
				}
			}
			catch
			{
				// Any exception, for example denied registry access, yields an empty mask. The
				// finally block still runs after this return and closes the key.
				return 0;
			}
			finally
			{
				if (key != null)
					key.Close();
			}
			return (long)result;
		}

#endregion
	}
}
