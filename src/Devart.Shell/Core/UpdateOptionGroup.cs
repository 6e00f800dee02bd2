using System;
using System.IO;
using Microsoft.Win32;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	// The options of the product update dialog and the address of the update service
	// (UpdateServiceUrl, read at start). They are kept under the user's
	// <RegistryRoot>Options\Update key, where the option service keeps an "Update" group.
	public class UpdateOptionGroup : SimpleOptionGroup
	{
		public const string GroupId = "Update";

		public UpdateOptionGroup()
		{
			AddOption("ProductUpdateFolder", Path.GetTempPath());
			AddOption("CanAutoUpdate", true);
			AddOption("ProductSaveInstallation", false);
			AddOption("ProductJustDownload", false);
			AddOption("ProductSaveLoginInfo", false);
			AddOption("ProductUserLogin", string.Empty);
			AddOption("ProductUserPassword", string.Empty);
			AddOption("ProductUpdatePath", string.Empty);
			AddOption("DownloadedProductVersion", string.Empty);
			AddOption("IsRegisteredProduct", false);
			AddOption("UpdateServiceUrl", string.Empty);
		}

		public static UpdateOptionGroup LoadUpdateOptions()
		{
			UpdateOptionGroup options = new UpdateOptionGroup();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + Constants.RegKeyOptions + GroupId))
				if (key != null)
					options.Load(key);
			return options;
		}

		public static void SaveUpdateOptions(UpdateOptionGroup options)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + Constants.RegKeyOptions + GroupId))
				options.Save(key);
		}
	}
}
