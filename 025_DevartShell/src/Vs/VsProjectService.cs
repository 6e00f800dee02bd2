/*
 * Bridges Visual Studio's solution, build and selection events into the shell's project service.
 * Initialize registers this object as a sink with the build manager, the solution and the
 * selection monitor, and keeps the cookies that Unload later uses to unregister it. Projects
 * opened or closed in the solution update the inherited project list, and selection changes raise
 * current-project notifications. Build callbacks become UpdateStarting calls, which may cancel,
 * and UpdateDone events. StartUpdateProject builds, cleans, deploys or rebuilds one project or the
 * whole solution, and records the settings that later callbacks report.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using VsShell = Microsoft.VisualStudio.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
	internal sealed class VsProjectService : AbstractProjectService, IProjectUpdateManager, IVsSolutionEvents, IVsUpdateSolutionEvents2, IVsUpdateSolutionEvents, IVsSelectionEvents
	{
		private uint selSinkCookie;
		private IVsMonitorSelection monitor;
		private uint solutionEventsCookie;
		private IVsSolution solution;

		private uint updateEventsCookie;
		private IVsServiceProvider serviceProvider;
		private IVsSolutionBuildManager2 buildManager;
		/// <summary>
		/// Backing list for UpdateStarting, kept explicitly so OnUpdateStarting can stop at the
		/// first handler that cancels; null while no handler is registered.
		/// </summary>
		private List<EventHandler<ProjectUpdateStartingEventArgs>> updateStartingDelegates;
		/// <summary>
		/// Settings from the last StartUpdateProject call, passed on in the arguments built by
		/// UpdateProjectCfg_Begin.
		/// </summary>
		private int updateSettings;

		public VsProjectService()
		{
		}

		protected override void Initialize()
		{
			this.serviceProvider = ServiceManager.Globals[Constants.ServiceProvider] as IVsServiceProvider;
			this.window = new VsSolutionExplorerWindow(this.serviceProvider, ToolWindows.ProjectManager, null, null);
			((VsWindowService)ServiceManager.Windows).AddWindow(this.window);
			base.Initialize();

			// advise build manager
			this.buildManager = ((System.IServiceProvider)serviceProvider).GetService(typeof(SVsSolutionBuildManager)) as IVsSolutionBuildManager2;
			// Each Advise call stores a cookie in a field, and Unload hands the same cookie back,
			// so these fields must stay unchanged while the sink is advised.
			this.buildManager.AdviseUpdateSolutionEvents(this, out updateEventsCookie);

			this.solution = serviceProvider.GetService(typeof(SVsSolution).GUID) as IVsSolution;
			this.solution.AdviseSolutionEvents(this, out this.solutionEventsCookie);

			this.monitor = serviceProvider.GetService(typeof(SVsShellMonitorSelection).GUID) as IVsMonitorSelection;
			this.monitor.AdviseSelectionEvents(this, out this.selSinkCookie);
			((ICommandTarget)ServiceManager.Shell).RegisterCommandHandlers("ConfigurationManager", "Project", new CommandHandler(ShowCfgManager_Invoke), null);
		}

		public override void Unload()
		{
			// Sinks are unadvised in the reverse order of Initialize, each behind a null check, so
			// calling Unload a second time does nothing.
			if (this.monitor != null)
			{
				this.monitor.UnadviseSelectionEvents(this.selSinkCookie);
				this.monitor = null;
			}

			if (this.solution != null)
			{
				this.solution.UnadviseSolutionEvents(this.solutionEventsCookie);
				solutionEventsCookie = 0;
				this.solution = null;
			}

			if (this.buildManager != null)
			{
				this.buildManager.UnadviseUpdateSolutionEvents(this.updateEventsCookie);
				updateEventsCookie = 0;
				this.buildManager = null;
			}

			if (projects != null)
			{
				projects.Clear();
				projects = null;
			}
		}

		/// <summary>
		/// Counts the selected items that report a name, or returns 1 for a single ordinary item;
		/// returns 0 when no service or selection is available.
		/// </summary>
		internal int GetSelectedNodesCount()
		{
			if (this.serviceProvider == null)
				return 0;
			IVsMonitorSelection monitorSelection = ((System.IServiceProvider)this.serviceProvider).GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
			if (monitorSelection == null)
				return 0;

			IntPtr hierPtr = System.IntPtr.Zero;
			IntPtr selectionContainerPtr = System.IntPtr.Zero;
			uint selectedItem = uint.MaxValue;
			IVsMultiItemSelect mis = null;

			if (monitorSelection.GetCurrentSelection(out hierPtr, out selectedItem, out mis, out selectionContainerPtr) != Constants.S_OK)
				return 0;

			// The raw pointers are released right away; hierPtr is only compared with zero
			// afterwards and is never dereferenced.
			if (selectionContainerPtr != IntPtr.Zero)
				Marshal.Release(selectionContainerPtr);
			if (hierPtr != IntPtr.Zero)
				Marshal.Release(hierPtr);

			int res = 0;

			if (mis != null)
			{
				uint count = 0;
				int isSingleHier;
				mis.GetSelectionInfo(out count, out isSingleHier);
				if (count > 0)
				{
					VSITEMSELECTION[] selection = new VSITEMSELECTION[(int)count];
					mis.GetSelectedItems(0, count, selection);
					// Items with no hierarchy or no name are skipped; for example, three selected
					// entries of which one lacks a name give 2.
					for (uint i = 0; i < count; i++)
					{
						object keyObj;
						if (selection[i].pHier != null && selection[i].pHier.GetProperty(selection[i].itemid, (int)__VSHPROPID.VSHPROPID_Name, out keyObj) >= Constants.S_OK && keyObj != null)
							res++;
					}
				}
			}

			// A single selection counts as one unless its item id is unset, the hierarchy root or
			// the multi-selection marker.
			if (res == 0 &&
				hierPtr != IntPtr.Zero &&
				selectedItem != uint.MaxValue &&
				selectedItem != unchecked(VSConstants.VSITEMID_ROOT) &&
				selectedItem != unchecked(VSConstants.VSITEMID_SELECTION))
			{
				res = 1;
			}

			return res;
		}


		/// <summary>
		/// Calls handlers in registration order and returns true as soon as one sets e.Cancel, so
		/// later handlers are not called.
		/// </summary>
		private bool OnUpdateStarting(ProjectUpdateStartingEventArgs e)
		{
			if (updateStartingDelegates == null)
				return false;

			foreach (EventHandler<ProjectUpdateStartingEventArgs> handler in updateStartingDelegates)
			{
				handler(this, e);

				if (e.Cancel)
					return true;
			}

			return false;
		}

		private void OnUpdateDone(ProjectUpdateDoneEventArgs e)
		{
			if (UpdateDone != null)
				UpdateDone(this, e);
		}

		public override IProject CurrentProject
		{
			get
			{
				IntPtr pHier = IntPtr.Zero;
				uint itemid = 0;
				IVsMultiItemSelect mis = null;
				IntPtr ppSC = IntPtr.Zero;


				// The multi-select object and the selection container are dropped. Only the
				// hierarchy pointer is used, and it is released after Hier2Proj has read the
				// project from it.
				monitor.GetCurrentSelection(out pHier, out itemid, out mis, out ppSC);

				mis = null;
				if (ppSC != IntPtr.Zero)
					Marshal.Release(ppSC);

				if (pHier == IntPtr.Zero)
					return null;

				IProject project = VsProjUtil.Hier2Proj((IVsHierarchy)Marshal.GetObjectForIUnknown(pHier));
				Marshal.Release(pHier);

				return project;
			}
		}

		public bool SaveProject(IProject project, SaveOptions saveOptions)
		{
			if (project == null)
				return false;

			// Discard reports success without saving anything.
			if (saveOptions == SaveOptions.Discard)
				return true;

			IVsHierarchy hier = VsProjUtil.Proj2Hier(project, serviceProvider);
			// Without a hierarchy the project saves itself: always for Ignore, and for NoPrompt
			// only when it is not new; any other option returns false.
			if (hier == null)
			{
				if (saveOptions == SaveOptions.Ignore || (!project.IsNew && (saveOptions == SaveOptions.NoPrompt)))
				{
					project.Save(project.ProjectPath);
					return true;
				}
				else
					return false;
			}

			// SaveIfDirty saves only a dirty project, NoPrompt passes no flag and Ignore asks the
			// shell to prompt. OnProjectSaved fires only when SaveSolutionElement returns S_OK.
			uint options = 0;
			if (saveOptions == SaveOptions.SaveIfDirty)
				options |= (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty;
			else if (saveOptions == SaveOptions.NoPrompt)
				options |= 0;
			else if (saveOptions == SaveOptions.Ignore)
				options |= (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_PromptSave;

			int result = this.solution.SaveSolutionElement(options, hier, 0);

			if (result == Constants.S_OK)
				OnProjectSaved(project);

			return (result == Constants.S_OK);
		}

		public bool CanCancelProjectUpdate
		{
			get
			{
				int canCancel = 0;
				this.buildManager.CanCancelUpdateSolutionConfiguration(out canCancel);
				return canCancel != 0;
			}
		}

		public ProjectUpdateOperation ExecutingOperation
		{
			get { return ProjectUpdateOperation.None; }
		}

		public bool IsBusy
		{
			get
			{
				int bBusy = 0;
				this.buildManager.QueryBuildManagerBusy(out bBusy);

				return bBusy != 0;
			}
		}

		public void StartUpdateProject(IProject project, string configurationName, ProjectUpdateOperation operation, int updateSettings)
		{
			// This is stored before the operation is validated, so UpdateProjectCfg_Begin reports
			// it even if this call throws.
			this.updateSettings = updateSettings;

			uint updateActionFlags = 0;

			switch (operation)
			{
				// Each operation maps to the action flag that UpdateProjectCfg_Begin and
				// UpdateProjectCfg_Done decode back; any other operation, None included, throws.
				case ProjectUpdateOperation.Build: updateActionFlags = 0x10000; break;
				case ProjectUpdateOperation.Clean: updateActionFlags = 0x100000; break;
				case ProjectUpdateOperation.Deploy: updateActionFlags = 0x20000; break;
				case ProjectUpdateOperation.Rebuild: updateActionFlags = 0x400000; break;
				default: throw new ArgumentException("Invalid update operation.", "operation");
			}

			int hResult;
			// A null project updates the whole solution.
			if (project == null)
				hResult = this.buildManager.StartSimpleUpdateSolutionConfiguration(updateActionFlags, 0, 0);
			else
			{
				IVsHierarchy hier = VsProjUtil.Proj2Hier(project, this.serviceProvider);
				if (hier == null)
					throw new ArgumentException("Specified project is not linked with any IVsHierarchy", "project");

				IVsCfgProvider2 cfgProvider = null;			
				object oHier = null;
				// The configuration provider comes from the root's ConfigurationProvider property,
				// falling back to IVsGetCfgProvider when that yields no IVsCfgProvider2.
				hier.GetProperty(Constants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ConfigurationProvider, out oHier);
				cfgProvider = oHier as IVsCfgProvider2;
				
				if (cfgProvider == null && hier is IVsGetCfgProvider)
				{
					IVsCfgProvider provider = null;
					((IVsGetCfgProvider)hier).GetCfgProvider(out provider);
					cfgProvider = provider as IVsCfgProvider2;
				}

                if (cfgProvider == null)
                    throw new InvalidOperationException("An update operation cannot be performed on specified project, because it does not support any.");
				
				IVsCfg config = null;
				// An empty or null name selects the project's active configuration.
				if (string.IsNullOrEmpty(configurationName))
					configurationName = project.Configurations.ActiveConfiguration.Name;
				
				cfgProvider.GetCfgOfName(configurationName, null, out config);

				if (config == null)
					throw new InvalidOperationException("No configuration to update.");

				// Updates one hierarchy with one configuration; the first flag array adds bit 1 to
				// updateSettings, while the other two pass updateSettings unchanged.
				hResult = this.buildManager.StartUpdateSpecificProjectConfigurations(1,
					new IVsHierarchy[] { hier },
					new IVsCfg[] { config },
                    new uint[] { (uint)(1 | updateSettings) },
					new uint[] { (uint)updateSettings },
					new uint[] { (uint)updateSettings },
					updateActionFlags,
					0);
			}

			// A failing HRESULT from either start call becomes an exception here.
			Marshal.ThrowExceptionForHR(hResult);
		}

		public void CancelUpdateProject()
		{
			Marshal.ThrowExceptionForHR(this.buildManager.CancelUpdateSolutionConfiguration());
		}

		public void ShowConfigurationDialog()
		{
			// show configuration dialog
			IVsUIShell uishell = ((System.IServiceProvider)this.serviceProvider).GetService(typeof(SVsUIShell)) as IVsUIShell;
			Guid g = VSConstants.GUID_VSStandardCommandSet97;
			object obj = null;
			uishell.PostExecCommand(ref g, (uint)VSConstants.VSStd97CmdID.SlnCfgMgr, 0, ref obj);
		}

		public event EventHandler<ProjectUpdateStartingEventArgs> UpdateStarting
		{
			// Removing the last handler resets the list to null, which lets OnUpdateStarting
			// return false at once.
			add
			{
				if (updateStartingDelegates == null)
					updateStartingDelegates = new List<EventHandler<ProjectUpdateStartingEventArgs>>();

				updateStartingDelegates.Add(value);
			}
			remove
			{
				updateStartingDelegates.Remove(value);

				if (updateStartingDelegates.Count == 0)
					updateStartingDelegates = null;
			}
		}

		public event EventHandler<ProjectUpdateDoneEventArgs> UpdateDone;

		#region IVsSolutionEvents Members

		int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
		{
			IProject existProject = VsProjUtil.Hier2Proj(pHierarchy);

			// Only hierarchies that carry a project object are tracked, and a project already in
			// the list is neither added nor announced again.
			if ((existProject != null) && (!projects.Contains(existProject)))
			{
				projects.Add(existProject);
				base.OnProjectAdded(existProject);
			}

			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
		{
			IProject existProject = VsProjUtil.Hier2Proj(pHierarchy);

			// The project is dropped from the list before OnProjectRemoved is raised.
			if (existProject != null && projects.Contains(existProject))
			{
				projects.Remove(existProject);
			}
			OnProjectRemoved(existProject);
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
		{
			return Constants.S_OK;
		}

		int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
		{
			return Constants.S_OK;
		}

		#endregion

		#region IVsUpdateSolutionEvents2 Members

		public int OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
		{
			return Constants.S_OK;
		}

		public int UpdateProjectCfg_Begin(IVsHierarchy pHierProj, IVsCfg pCfgProj, IVsCfg pCfgSln, uint dwAction, ref int pfCancel)
		{
			IProject project = VsProjUtil.Hier2Proj(pHierProj);

			if (project != null)
			{
				ProjectUpdateOperation operation;

				// Only the upper 16 bits of dwAction choose the operation; for example, 0x10005
				// masks to 0x10000 and maps to Build, and an unlisted value maps to None.
				int action = (int)dwAction & unchecked((int)0xffff0000);

				switch (action)
				{
					case 0x10000: operation = ProjectUpdateOperation.Build; break;
					case 0x20000: operation = ProjectUpdateOperation.Deploy; break;
					case 0x100000: operation = ProjectUpdateOperation.Clean; break;
					case 0x400000: operation = ProjectUpdateOperation.Rebuild; break;
					default: operation = ProjectUpdateOperation.None; break;
				}

				string configurationName;
				pCfgProj.get_DisplayName(out configurationName);

				IProjectConfiguration config = project.Configurations.FindConfiguration(configurationName);

				// A cancelling handler stops this project's update through pfCancel. Otherwise the
				// project is saved with Ignore, which makes the shell prompt when the project has
				// a hierarchy.
				if (OnUpdateStarting(new ProjectUpdateStartingEventArgs(project, config, operation, this.updateSettings)))
					pfCancel = 1;
				else
					this.SaveProject(project, SaveOptions.Ignore);
			}
			return Constants.S_OK;
		}

		public int UpdateProjectCfg_Done(IVsHierarchy pHierProj, IVsCfg pCfgProj, IVsCfg pCfgSln, uint dwAction, int fSuccess, int fCancel)
		{
			IProject project = VsProjUtil.Hier2Proj(pHierProj);

			if (project != null)
			{
				ProjectUpdateOperation operation;

				int action = (int)dwAction & unchecked((int)0xffff0000);

				switch (action)
				{
					case 0x10000: operation = ProjectUpdateOperation.Build; break;
					case 0x20000: operation = ProjectUpdateOperation.Deploy; break;
					case 0x100000: operation = ProjectUpdateOperation.Clean; break;
					case 0x400000: operation = ProjectUpdateOperation.Rebuild; break;
					default: operation = ProjectUpdateOperation.None; break;
				}

				string configurationName;
				pCfgProj.get_DisplayName(out configurationName);

				IProjectConfiguration config = project.Configurations.FindConfiguration(configurationName);

				// Success wins over cancel: fSuccess=1 with fCancel=1 reports Succeded, and only
				// when both are 0 is the result Erroneous.
				ProjectUpdateResult result = ProjectUpdateResult.Erroneous;
				if (fSuccess != 0)
					result = ProjectUpdateResult.Succeded;
				else if (fCancel != 0)
					result = ProjectUpdateResult.Canceled;

				OnUpdateDone(new ProjectUpdateDoneEventArgs(project, config, operation, result));
			}

			return Constants.S_OK;
		}

		public int UpdateSolution_Begin(ref int pfCancelUpdate)
		{
			return Constants.S_OK;
		}

		public int UpdateSolution_Cancel()
		{
			return Constants.S_OK;
		}

		public int UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
		{
			// Here cancel is checked last and wins: fSucceeded=1 with fCancelCommand=1 gives
			// Canceled, and values of 0 or below leave Erroneous.
			ProjectUpdateResult result = ProjectUpdateResult.Erroneous;

			if (fSucceeded > 0)
				result = ProjectUpdateResult.Succeded;

			if (fCancelCommand > 0)
				result = ProjectUpdateResult.Canceled;

			// The solution-level result is reported with no project, configuration or operation.
			OnUpdateDone(new ProjectUpdateDoneEventArgs(null, (IProjectConfiguration)null, ProjectUpdateOperation.None, result));

			return Constants.S_OK;
		}

		public int UpdateSolution_StartUpdate(ref int pfCancelUpdate)
		{
			// The solution-level start passes no project and settings of 0; any cancelling handler
			// sets pfCancelUpdate.
			if (OnUpdateStarting(new ProjectUpdateStartingEventArgs(null, (IProjectConfiguration)null, ProjectUpdateOperation.None, 0)))
				pfCancelUpdate = 1;

			return Constants.S_OK;
		}

		#endregion

		#region IVsSelectionEvents Members

		public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
		{
			return Constants.S_OK;
		}

		public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
		{
			return Constants.S_OK;
		}

		public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
		{
			// The old project comes from the callback's hierarchy and the new one from the current
			// selection. The event fires only when they differ and the new one is not null, so
			// clearing the selection raises nothing.
			IProject projectOld = VsProjUtil.Hier2Proj(pHierOld);
			IProject projectNew = this.CurrentProject;
			if (projectNew != projectOld && projectNew != null)
				OnCurrentProjectChanged(projectNew);


			return Constants.S_OK;
		}

		/// <summary>
		/// Command handler registered in Initialize; it posts the standard Configuration Manager
		/// command, so the dialog opens after this handler returns rather than inside it.
		/// </summary>
		private void ShowCfgManager_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// show configuration manager dialog
			IVsUIShell uishell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell).GUID);
			Guid g = Microsoft.VisualStudio.Shell.VsMenus.guidStandardCommandSet97;
			object obj = null;
			uishell.PostExecCommand(ref g, (uint)VSConstants.VSStd97CmdID.SlnCfgMgr, 0, ref obj);
		}

		#endregion
	}
}
