/*
 * Holds product constants and locates Entity Developer's shared files and registry keys, switching
 * paths on StartupInfo.Is64Bit. OpenConfiguration maps EntityDeveloper.exe.config from the common
 * directory as an exe configuration; the EF Core wizard reads package versions from it.
 */
using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace EntityDeveloper
{
	public class ProductInfo
	{
		public const string ProductName = "Entity Developer";
		public const string Version = "7.2.10.0";

		public const string Copyright = "Copyright © 2008-2024 Devart. All rights reserved.";

		public static string GetCommonDirectory()
		{
			// When StartupInfo.Is64Bit is true the x86 Common Files folder is used. The registry
			// key properties below likewise add WOW6432Node in that case.
			if (StartupInfo.Is64Bit)
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), @"Devart\EntityDeveloper");
			else
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"Devart\EntityDeveloper");
		}

		public static Configuration OpenConfiguration()
		{
			var commonDirectory = GetCommonDirectory();
			return ConfigurationManager.OpenMappedExeConfiguration(
				new ExeConfigurationFileMap() { ExeConfigFilename = Path.Combine(commonDirectory, "EntityDeveloper.exe.config") }, ConfigurationUserLevel.None);
		}

		public static string ProductRegKey
		{
			get
			{
				if (StartupInfo.Is64Bit)
					return @"Software\WOW6432Node\Devart\Entity Developer";
				return @"Software\Devart\Entity Developer";
			}
		}

		public static string InstalledProductsRegKey
		{
			get
			{
				if (StartupInfo.Is64Bit)
					return @"SOFTWARE\WOW6432Node\Devart\Installed Products\dotConnect\";
				return @"SOFTWARE\Devart\Installed Products\dotConnect\";
			}
		}

		public static string InstalledProductsNet2RegKey
		{
			get
			{
				if (StartupInfo.Is64Bit)
					return @"SOFTWARE\WOW6432Node\Devart\Installed Products\dotConnect\Net2\";
				return @"SOFTWARE\Devart\Installed Products\dotConnect\Net2\";
			}
		}
	}
}
