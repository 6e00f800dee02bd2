/*
 * Detects NuGet by looking for a NuGetPackage subkey under the Visual Studio instance's
 * InstalledProducts key in HKLM. Packages are installed through NuGetNewExecutor from
 * VsVersion.v16 on and through NuGetOldExecutor before that. Installing first brings the Output
 * window forward, swallows any executor exception, and then shows the window without activating
 * it; Application.DoEvents lets pending UI messages run around the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Debugger = System.Diagnostics.Debugger;
using System.Windows.Forms;
using Devart.Common;
using Microsoft.Win32;
using EnvDTE;
using EnvDTE80;
using Devart.Common.Design;

namespace Devart.EntityDeveloper.Vs
{
	using EntityDeveloper = global::EntityDeveloper;

	static class NuGetLoader
	{
		public static bool IsAvailable(DTE dte)
		{
			string registryRoot = dte.RegistryRoot;
			var key = Registry.LocalMachine.OpenSubKey(registryRoot + "\\InstalledProducts", false);
			if (key == null)
				return false;
			string[] subKeys = key.GetSubKeyNames();
			return subKeys.Any(r => r == "NuGetPackage");
		}
		public static void InstallPackage(DTE dte, List<EntityDeveloper.AssemblyItem> packages, string targetProject, string rootName = null)
		{ 
			Shell.ServiceManager.Output.Window.Activate();
			Application.DoEvents();

			try
			{
				if (Converter.GetCurrentVersion() >= VsVersion.v16)
					NuGetNewExecutor.InstallPackage(dte, packages, targetProject, rootName);
				else
					NuGetOldExecutor.InstallPackage(packages, targetProject);
			}
			catch
			{
			}

			Shell.ServiceManager.Output.Window.ShowNoActivate();
			Application.DoEvents();
		}
	}
}
