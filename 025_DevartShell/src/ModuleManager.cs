/*
 * Finds modules under the machine-wide Modules registry key, keeps a per-user skip flag under the
 * current-user key, orders the entries by LoadPriority, and later creates each module and calls
 * SetupUI in that order. Each value stored directly on the Modules key is added as a shared
 * directory. When loading fails in Normal GUI mode, the error form is shown, and it can mark the
 * module as skipped. Registry errors are written to Tracer, not thrown.
 */
namespace Devart.Shell
{
	using System;
	using System.Reflection;
	using Wintellect.PowerCollections;

	using Devart.Common;
	using Devart.Shell.Utils;
	using Microsoft.Win32;

	internal class ModuleManager : ModuleManagerBase
	{
		#region Fields

		/// <summary>
		/// Holds the same entries as the modules dictionary, in ascending LoadPriority.
		/// </summary>
		private System.Collections.Generic.List<ModuleEntry> sortedModules = new System.Collections.Generic.List<ModuleEntry>();

		#endregion

		public void SetupUI()
		{
			for (int i = 0; i < sortedModules.Count; i++)
			{
				ModuleEntry entry = sortedModules[i];
				// Each module is wrapped separately, so one failure is traced and the remaining
				// modules still set up.
				try
				{
					LoadModuleInstance(entry);
					if (entry.Module != null)
						entry.Module.SetupUI();
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
		}

		internal void ResetModulesLoading()
		{
			// Clears the skip flag for every skipped module, both in memory and in the registry.
			foreach (ModuleEntry entry in modules.Values)
				if (entry.SkipLoading)
					SkipModuleLoading(entry, false);
		}

		protected override void DetectModules()
		{
			RegistryKey modulesKey = null;
			string modulesKeyPath = ServiceManager.Shell.RegistryRoot + "Modules";
			try
			{
				modulesKey = Registry.LocalMachine.OpenSubKey(modulesKeyPath);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (modulesKey == null)
				return;
			string[] subKeys = null;
			string[] valueNames = null;
			try
			{
				subKeys = modulesKey.GetSubKeyNames();
				valueNames = modulesKey.GetValueNames();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			try
			{
				if (valueNames != null)
				{
					foreach (string valueName in valueNames)
						sharedDirectories.Add(modulesKey.GetValue(valueName).ToString());
				}

				if (subKeys != null)
				{
					foreach (string subKeyName in subKeys)
					{
						RegistryKey subKey = null;
						try
						{
							subKey = modulesKey.OpenSubKey(subKeyName);
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
						}

						if (subKey != null)
						{
							try
							{
								// A subkey name that is not a GUID throws here; the error is
								// traced and that entry is dropped.
								Guid id = new Guid(subKeyName);

								ModuleEntry entry = new ModuleEntry(id);
								entry.Name = subKey.GetValue(null, string.Empty) as string;
								entry.AssemblyName = subKey.GetValue("Assembly", string.Empty) as string;
								entry.CodeBase = subKey.GetValue("CodeBase", string.Empty) as string;
								entry.ClassName = subKey.GetValue("Class", string.Empty) as string;
								entry.DescriptionResource = subKey.GetValue("DescriptionResourceName", string.Empty) as string;
								// A LoadPriority value that is not an int drops the whole entry,
								// while a bad LoadBehavior value is ignored and stays 0.
								entry.LoadPriority = (int)subKey.GetValue("LoadPriority", 0);
								try
								{
									entry.LoadBehavior = (int)subKey.GetValue("LoadBehavior", 0);
								}
								catch
								{}
								entry.SkipLoading = GetModuleSkipped(id);

								sortedModules.Add(entry);
								modules[id] = entry;
							}
							catch (Exception ex)
							{
								Tracer.WriteException(ex);
							}
							finally
							{
								subKey.Close();
							}
						}
					}
					// The stable sort keeps registry order among equal priorities: priorities 5,
					// 0, 5 become 0, 5 (first), 5 (second).
					Algorithms.StableSortInPlace(sortedModules, CompareModuleEntries);
				}
			}
			finally
			{
				modulesKey.Close();
			}
		}

		protected override void ReportModuleLoadingError(ModuleEntry entry, bool notExists)
		{
			if (ServiceManager.UIShell != null && ServiceManager.UIShell.GUIMode == GUIMode.Normal)
			{
				// A module that does not exist gets a MessageException, so the form always has an
				// exception to show.
				if (notExists)
					entry.LoadingFailedException = new MessageException();
				ShowModuleLoadingErrorForm(entry);
			}
			base.ReportModuleLoadingError(entry, notExists);
		}

		private int CompareModuleEntries(ModuleEntry x, ModuleEntry y)
		{
			return x.LoadPriority - y.LoadPriority;
		}

		private void ShowModuleLoadingErrorForm(ModuleEntry entry)
		{
			// An OperationAbortedException anywhere in the inner-exception chain stops the dialog
			// from being shown.
			for (Exception ex = entry.LoadingFailedException; ex != null; ex = ex.InnerException)
				if (ex is OperationAbortedException)
					return;
			try
			{
				ModuleLoadingErrorForm form = new ModuleLoadingErrorForm(entry.Id, entry.LoadingFailedException);
				form.ShowDialog(ServiceManager.Windows.DialogOwner);
				if (form.DisableModuleLoading)
					SkipModuleLoading(entry, true);
			}
			catch (InvalidOperationException)
			{
				// InvalidOperationException is swallowed only while this module's id is in
				// loadingModules; otherwise it is rethrown.
				if (!loadingModules.Contains(entry.Id))
					throw;
			}
		}

		private bool GetModuleSkipped(Guid moduleId)
		{
			RegistryKey moduleKey = null;
			try
			{
				moduleKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Modules\\" + moduleId.ToString("B"));
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (moduleKey == null)
				return false;
			try
			{
				// A missing value defaults to "False"; SkipModuleLoading writes a bool, which the
				// registry stores as text, matching this bool.Parse.
				return bool.Parse((string)moduleKey.GetValue("Skip", "False"));
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			moduleKey.Close();
			return false;
		}

		private void SkipModuleLoading(ModuleEntry entry, bool skip)
		{
			// The in-memory flag is set first, so this session follows it even if the registry
			// write fails.
			entry.SkipLoading = skip;
			RegistryKey moduleKey = null;
			try
			{
				moduleKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Modules\\" + entry.Id.ToString("B"));
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (moduleKey == null)
				return;
			try
			{
				moduleKey.SetValue("Skip", skip);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			moduleKey.Close();
		}
	}
}
