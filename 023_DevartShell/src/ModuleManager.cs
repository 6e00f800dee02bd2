/*
 * Reads module registrations from the machine-wide registry and orders them by load priority. It
 * later creates each module and sets up its UI. Per-user Skip flags under the current user's hive
 * mark modules to bypass. They are set when the user ticks the checkbox on the loading-error
 * dialog and cleared by ResetModulesLoading. Registry failures are traced and passed over rather
 * than thrown, so one bad entry does not stop the rest. SetupUI depends on DetectModules having
 * filled sortedModules.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using Devart.Shell.Utils;
using Wintellect.PowerCollections;

namespace Devart.Shell
{
	internal class ModuleManager : ModuleManagerBase
	{
		#region Fields
		/// <summary>
		/// Holds the same entries as the modules map, but in ascending LoadPriority order; SetupUI
		/// walks this list.
		/// </summary>
		private List<ModuleEntry> sortedModules = new List<ModuleEntry>();
		#endregion

		#region Public
		public void SetupUI()
		{
			for (int i = 0; i < sortedModules.Count; i++)
			{
				ModuleEntry entry = sortedModules[i];
				// An exception from one module is traced and the loop moves on to the next module.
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
			// Clears each persisted Skip flag and writes False back to the registry.
			foreach (ModuleEntry entry in modules.Values)
				if (entry.SkipLoading)
					SkipModuleLoading(entry, false);
		}
		#endregion

		#region Protected
		protected override void DetectModules()
		{
			RegistryKey key = null;
			try
			{
                // If the key is missing, the result is null and detection ends quietly with no
                // modules.
                key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Modules", false);
            }
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (key == null)
				return;

			string[] subKeyNames = null;
			string[] valueNames = null;
			try
			{
				subKeyNames = key.GetSubKeyNames();
				valueNames = key.GetValueNames();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}

			try
			{
				if (valueNames != null)
				{
					// Values stored directly on the Modules key are collected as shared
					// directories; subkeys describe modules.
					foreach (string valueName in valueNames)
						sharedDirectories.Add(key.GetValue(valueName).ToString());
				}

				if (subKeyNames != null)
				{
					foreach (string subKeyName in subKeyNames)
					{
						RegistryKey moduleKey = null;
						try
						{
							moduleKey = key.OpenSubKey(subKeyName, false);
						}
						catch (Exception exception)
						{
							Tracer.WriteException(exception);
						}
						if (moduleKey == null)
						{
							continue;
						}
						try
						{
							try
							{
								// A subkey name must parse as a GUID. Any failure here is traced
								// and the subkey is skipped, including a LoadPriority value that
								// is not an integer.
								Guid moduleId = new Guid(subKeyName);
								ModuleEntry entry = new ModuleEntry(moduleId);
								entry.Name = moduleKey.GetValue(null, string.Empty) as string;
								entry.AssemblyName = moduleKey.GetValue("Assembly", string.Empty) as string;
								entry.CodeBase = moduleKey.GetValue("CodeBase", string.Empty) as string;
								entry.ClassName = moduleKey.GetValue("Class", string.Empty) as string;
								entry.DescriptionResource = moduleKey.GetValue("DescriptionResourceName", string.Empty) as string;
								entry.LoadPriority = (int)moduleKey.GetValue("LoadPriority", 0);
								try
								{
									// A LoadBehavior value of the wrong type is ignored, and the
									// entry is not assigned one here.
									entry.LoadBehavior = (int)moduleKey.GetValue("LoadBehavior", 0);
								}
								catch
								{
								}
								entry.SkipLoading = GetModuleSkipped(moduleId);
								sortedModules.Add(entry);
								modules[moduleId] = entry;
							}
							catch (Exception ex)
							{
								Tracer.WriteException(ex);
								continue;
							}
						}
						finally
						{
							moduleKey.Close();
						}
					}
					// The stable sort keeps registry enumeration order among modules with equal
					// priority.
					Algorithms.StableSortInPlace(sortedModules, CompareModuleEntries);
				}
			}
			finally
			{
				key.Close();
			}
		}

		protected override void ReportModuleLoadingError(ModuleEntry entry, bool notExists)
		{
			// The dialog appears only in normal GUI mode, while base reporting runs in all cases.
			if (ServiceManager.UIShell != null && ServiceManager.UIShell.GUIMode == GUIMode.Normal)
			{
				if (notExists)
					entry.LoadingFailedException = new MessageException();
				ShowModuleLoadingErrorForm(entry);
			}
			base.ReportModuleLoadingError(entry, notExists);
		}
		#endregion

		#region Private
		private int CompareModuleEntries(ModuleEntry x, ModuleEntry y)
		{
			// A negative result puts x first; priorities 1 and 5 give -4, so the priority 1 module
			// loads earlier.
			return x.LoadPriority - y.LoadPriority;
		}

		private void ShowModuleLoadingErrorForm(ModuleEntry entry)
		{
			// Walks the inner-exception chain; an OperationAbortedException anywhere in it
			// suppresses the dialog.
			for (Exception ex = entry.LoadingFailedException; ex != null; ex = ex.InnerException)
			{
				if (ex is OperationAbortedException)
					return;
			}

			try
			{
				ModuleLoadingErrorForm form = new ModuleLoadingErrorForm(entry.Id,
					entry.LoadingFailedException);
				form.ShowDialog(ServiceManager.Windows.DialogOwner);
				if (form.DisableModuleLoading)
					SkipModuleLoading(entry, true);
			}
			catch (InvalidOperationException)
			{
				// An InvalidOperationException from showing the dialog is swallowed only while
				// this module's id is in loadingModules; otherwise it propagates.
				if (!loadingModules.Contains(entry.Id))
					throw;
			}
		}

		private bool GetModuleSkipped(Guid moduleId)
		{
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot +
					"Modules\\" + moduleId.ToString("B"), false);
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
			}
			if (key == null)
				return false;
			bool result;
			try
			{
				// Skip is read as a string; a missing value defaults to "False", and unparsable
				// text is traced and taken as false.
				result = bool.Parse((string)key.GetValue("Skip", "False"));
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
				result = false;
			}
			finally
			{
				key.Close();
			}
			return result;
		}

		private void SkipModuleLoading(ModuleEntry entry, bool skip)
		{
			// The in-memory flag changes even if the registry write below fails.
			entry.SkipLoading = skip;
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Modules\\" + entry.Id.ToString("B"));
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
			}
			if (key == null)
				return;
			try
			{
				// A bool value is stored as its string form, "True" or "False", which
				// GetModuleSkipped parses back.
				key.SetValue("Skip", skip);
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
			}
			key.Close();
		}
		#endregion
	}
}
