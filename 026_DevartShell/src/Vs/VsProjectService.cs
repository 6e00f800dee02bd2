/*
 * Ties the shell's project service to the Visual Studio solution, build manager and selection
 * monitor. Initialize registers this object as an event sink with all three, and Unload removes it
 * using the saved cookies. Solution events keep the inherited projects list in step with opened
 * and closed hierarchies, and selection events raise current-project changes. Builds started
 * through StartUpdateProject come back through the update callbacks. Those callbacks map the
 * action flags to ProjectUpdateOperation values, let UpdateStarting handlers cancel, save the
 * project and raise UpdateDone. The updateSettings field carries the last caller's settings into
 * those later begin events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs {	
	internal sealed class VsProjectService : AbstractProjectService, IProjectUpdateManager,
		IVsSolutionEvents, IVsUpdateSolutionEvents2, IVsSelectionEvents {
 
		#region Private Members
 
		/// <summary>
		/// The operation bits sit in the 0x00FF0000 part of a build action. The update callbacks
		/// mask dwAction with that value and compare the result against these four constants.
		/// </summary>
		private const uint OperationBuild = 0x00010000;
		private const uint OperationClean = (uint)VSSOLNBUILDUPDATEFLAGS.SBF_OPERATION_CLEAN;
		private const uint OperationDeploy = (uint)VSSOLNBUILDUPDATEFLAGS.SBF_OPERATION_DEPLOY;
		private const uint OperationRebuild = 0x00400000;
		/// <summary>
		/// This is the command id posted in the standard 97 command set to open the Configuration
		/// Manager.
		/// </summary>
		private const uint ConfigurationManagerCmdId = 771;
 
		private IVsMonitorSelection monitor = null;
		private uint selSinkCookie = 0;
		private IVsSolution solution = null;
		private uint solutionEventsCookie = 0;
		private uint updateEventsCookie = 0;
 
		private IVsServiceProvider serviceProvider = null;
		private IVsSolutionBuildManager2 buildManager = null;
		/// <summary>
		/// This list is null while no handler is subscribed. The add accessor creates it, and
		/// remove sets it back to null when the last handler leaves.
		/// </summary>
		private List<EventHandler<ProjectUpdateStartingEventArgs>> updateStartingDelegates = null;
		/// <summary>
		/// Holds the settings from the most recent StartUpdateProject call, which are reused for
		/// every later UpdateProjectCfg_Begin event.
		/// </summary>
		private int updateSettings = 0;

		#endregion
 
		#region Initialize & Unload
		
		public VsProjectService() : base() {}
		
		protected override void Initialize() {
			serviceProvider = (IVsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider];

			window = new VsSolutionExplorerWindow(serviceProvider, ToolWindows.ProjectManager, null, null);
			( (VsWindowService)ServiceManager.Windows ).AddWindow(window);
			
			base.Initialize();
			
			buildManager = serviceProvider.GetService(typeof(SVsSolutionBuildManager)) as IVsSolutionBuildManager2;
            // Each advise cookie is kept so that Unload can unadvise the matching sink.
            buildManager.AdviseUpdateSolutionEvents(this, out updateEventsCookie);
			
			solution = serviceProvider.GetService(typeof(SVsSolution).GUID) as IVsSolution;
				solution.AdviseSolutionEvents(this, out solutionEventsCookie);

			monitor = serviceProvider.GetService(typeof(SVsShellMonitorSelection).GUID) as IVsMonitorSelection;
			monitor.AdviseSelectionEvents(this, out selSinkCookie);

			ICommandTarget targetShell = (ServiceManager.Shell as ICommandTarget);
			// Binds the "ConfigurationManager" command of the "Project" group to
			// ShowCfgManager_Invoke.
			targetShell.RegisterCommandHandlers("ConfigurationManager", "Project", new CommandHandler(ShowCfgManager_Invoke), null);
		}
		
		/// <summary>
		/// Each sink is unadvised only if its service was obtained. The projects list is cleared
		/// and dropped at the end.
		/// </summary>
		public override void Unload() {		
			if (monitor != null) 
			{
				monitor.UnadviseSelectionEvents(selSinkCookie);
				monitor = null;
			}
			if (solution != null) 
			{
				solution.UnadviseSolutionEvents(solutionEventsCookie);
				solutionEventsCookie = 0;
				solution = null;
			}
			if (buildManager != null) 
			{
				buildManager.UnadviseUpdateSolutionEvents(updateEventsCookie);
				updateEventsCookie = 0;
				buildManager = null;
			}
			if (projects != null)
			{
				projects.Clear();
				projects = null;
			}			
		}
		
		#endregion

		#region Internals 
		
		/// <summary>
		/// Counts the selected items whose hierarchy answers VSHPROPID_Name with a non-null value.
		/// For example, three items where one has no name give 2. When that count is 0, a single
		/// item selection can still count as 1.
		/// </summary>
		internal int GetSelectedNodesCount() {
                  if (serviceProvider == null)
                        return 0;

                  IVsMonitorSelection vsMonitorSelection =
                  serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
                  if (vsMonitorSelection == null)
                        return 0;

                  int nRetVal;
                  IntPtr hierarchyPtr = IntPtr.Zero;
                  IntPtr selectionContainerPtr = IntPtr.Zero;
                  uint itemId = 0xffffffff;
                  IVsMultiItemSelect mis = null;
                  uint itemCount = 0;
                  uint i;

                  nRetVal = vsMonitorSelection.GetCurrentSelection(out hierarchyPtr, out itemId,
                     out mis, out selectionContainerPtr);

                  if (nRetVal != VSConstants.S_OK)
                     return 0;

                  int selectedNodes = 0;
                  if (mis != null) {
                     int b;
                     // The count from GetSelectionInfo sizes the array that GetSelectedItems then
                     // fills.
                     nRetVal = mis.GetSelectionInfo(out itemCount, out b);

                     if (itemCount > 0)
                     {
                        VSITEMSELECTION[] vsItemSelection = new VSITEMSELECTION[(int)itemCount];
                        nRetVal = mis.GetSelectedItems(0, itemCount, vsItemSelection);

                        for (i = 0; i < itemCount; i++) 
                        {
                           if (vsItemSelection[i].pHier != null) 
                           {
                              object obj = null;
                              nRetVal = vsItemSelection[i].pHier.GetProperty(vsItemSelection[i].itemid,
                                 (int)__VSHPROPID.VSHPROPID_Name, out obj);
                              if (nRetVal >= 0 && obj != null) 
                                 selectedNodes++;
                           }
                        }
                     }
                  }

                  // This is the single-item fallback. It applies only when a hierarchy is set and
                  // the item id is neither Nil (0xffffffff), Root nor Selection, so a selected
                  // project root alone gives 0.
                  if (selectedNodes == 0 && hierarchyPtr != IntPtr.Zero && itemId != 0xffffffff && 
                     itemId != (uint)VSConstants.VSITEMID.Root && itemId != (uint)VSConstants.VSITEMID.Selection) 
                        selectedNodes = 1;

                  return selectedNodes;
            }

		/// <summary>
		/// Handlers run in subscription order, and the first one that sets Cancel stops the rest. A
		/// true result means the update must be cancelled. With no handlers the result is false.
		/// </summary>
		private bool OnUpdateStarting(ProjectUpdateStartingEventArgs e)			
		{			
			if (updateStartingDelegates == null)
				return false;
			
			foreach (EventHandler<ProjectUpdateStartingEventArgs> h in updateStartingDelegates)
			{
				h(this, e);					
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
		
		#endregion

		#region IProjectService 
		
		/// <summary>
		/// Asks the selection monitor for the current selection and maps its hierarchy to a
		/// project. The result is null when nothing in a hierarchy is selected or the hierarchy
		/// carries no IProject.
		/// </summary>
		public override IProject CurrentProject 
		{
			get 
			{	
				IntPtr hierPtr;
				uint itemId;
				IVsMultiItemSelect vsMIS; 
				IntPtr container;
				int retVal = monitor.GetCurrentSelection(out hierPtr, out itemId, out vsMIS, out container);
				vsMIS = null;
				if (container != IntPtr.Zero)
					Marshal.Release(container);
				if (hierPtr == IntPtr.Zero)
					return null;
				
				IVsHierarchy hier = (IVsHierarchy)Marshal.GetObjectForIUnknown(hierPtr);				
				IProject project = VsProjUtil.Hier2Proj(hier);				
				// GetCurrentSelection hands back AddRef'd pointers. The hierarchy pointer is
				// released only after the runtime wrapper has been obtained and used.
				Marshal.Release(hierPtr);
				hier = null;
				return project;				
			}
		}
		
		public bool SaveProject(IProject project, SaveOptions saveOptions) 
		{
			if (project == null)
				return false;

			// A None option counts as success without saving anything.
			if (saveOptions == SaveOptions.None)
				return true;
				
			IVsHierarchy hier = VsProjUtil.Proj2Hier(project, serviceProvider);
			if (hier == null) 
			{
				// A project with no hierarchy is saved straight to its ProjectPath, either for
				// Save As or for Save on a project that is not new. Any other option returns
				// false.
				if (saveOptions == SaveOptions.InvokeSaveAs  || !project.IsNew && saveOptions == SaveOptions.InvokeSave)
				{
					project.Save(project.ProjectPath);					
					return true;
				}
				return false;
			}
			
			// The options map to save flags: coordinated save-all becomes SaveIfDirty, Save
			// becomes 0, and Save As passes the raw value 32.
			uint flags = 0;
			if (saveOptions == SaveOptions.InvokeSaveAllCoordinated)
				flags |= (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty;
			else if (saveOptions == SaveOptions.InvokeSave)
				flags |= 0;
			else if (saveOptions == SaveOptions.InvokeSaveAs)
				flags |= 32;

			int retVal = solution.SaveSolutionElement(flags, hier, 0);
			// The saved event is raised only when the solution reports S_OK.
			if (retVal == VSConstants.S_OK)
				OnProjectSaved(project);
			return (retVal == VSConstants.S_OK);
		}

		#endregion
				
		#region IProjectActions Members

		public bool CanCancelProjectUpdate
		{
			get			
			{				
				int canCancelUpdate = 0;
				// The HRESULT is ignored, and only the out flag decides the result.
				int hr = buildManager.CanCancelUpdateSolutionConfiguration(out canCancelUpdate);
				return (canCancelUpdate != 0);
			}
		}

		public ProjectUpdateOperation ExecutingOperation 
		{
			get			
			{
				return ProjectUpdateOperation.None;
			}
		}
		
		public bool IsBusy
		{
			get
			{
				int isBusy = 0;
				// The HRESULT is ignored here as well, so a failed query reads as not busy.
				int hr = buildManager.QueryBuildManagerBusy(out isBusy);
				return (isBusy != 0);
			}
		}
		
		public void StartUpdateProject(IProject project, String configurationName, ProjectUpdateOperation operation, int updateSettings) 
		{			
			this.updateSettings = updateSettings;
			
			uint op;
			// Any operation other than these four, including None, throws before the build manager
			// is called.
			switch (operation)
			{
				case ProjectUpdateOperation.Build:
					op = OperationBuild;
				   break;
				case ProjectUpdateOperation.Clean:
					op = OperationClean;
				   break;
				case ProjectUpdateOperation.Deploy:
					op = OperationDeploy;
				   break;
				case ProjectUpdateOperation.Rebuild:
					op = OperationRebuild;
				   break;
				default :
				   throw new ArgumentException("Invalid update operation.", "operation");

			}
			
			int hr;
			// A null project builds the whole solution with the chosen operation.
			if (project == null) 
			{
				hr = buildManager.StartSimpleUpdateSolutionConfiguration(op, 0, 0);				
			} 
			else 
			{
				IVsHierarchy hierProject = VsProjUtil.Proj2Hier(project, serviceProvider);			
				if (hierProject == null)
					throw new ArgumentException("Specified project is not linked with any IVsHierarchy", "project");
				
				IVsCfgProvider2 cfgProvider = null;
				object extProject = null;
				// The configuration provider is read from the root's
				// VSHPROPID_ConfigurationProvider first. IVsGetCfgProvider is the fallback, and if
				// neither yields IVsCfgProvider2 the method throws.
				hierProject.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ConfigurationProvider, out extProject);
				cfgProvider = extProject as IVsCfgProvider2;

				if (cfgProvider == null && hierProject is IVsGetCfgProvider)
				{
					IVsCfgProvider provider = null;
					(hierProject as IVsGetCfgProvider).GetCfgProvider(out provider);
					cfgProvider = provider as IVsCfgProvider2;
				}
				if (cfgProvider == null) 
					throw new InvalidOperationException("An update operation cannot be performed on specified project, because it does not support any.");
				
				IVsCfg cfg = null;
				// A null or empty name falls back to the project's active configuration.
				if (String.IsNullOrEmpty(configurationName))
					configurationName = project.Configurations.ActiveConfiguration.Name;
				
				cfgProvider.GetCfgOfName(configurationName, null, out cfg);
				if (cfg == null)
					throw new InvalidOperationException("No configuration to update.");

				// Starts a one-project update. The first flags array ORs 1 into the settings, so
				// an updateSettings of 0 sends {1}, {0} and {0}.
				hr = buildManager.StartUpdateSpecificProjectConfigurations( 
					1,
					new IVsHierarchy[] { hierProject },
					new IVsCfg[] { cfg },
					new uint[] { (uint)(1 | updateSettings) },
					new uint[] { (uint)updateSettings },
					new uint[] { (uint)updateSettings },
					op,
					0
					);
			}
			
			// A failing HRESULT from either branch is raised as an exception.
			Marshal.ThrowExceptionForHR(hr);
		}

		public void CancelUpdateProject()
		{
			int hr = buildManager.CancelUpdateSolutionConfiguration();
			Marshal.ThrowExceptionForHR(hr);
		}

		public void ShowConfigurationDialog()
		{
			IVsUIShell uiShell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
			Guid cfgManagerGuid = VSConstants.GUID_VSStandardCommandSet97;
			object pvaIn = null;
			// PostExecCommand queues the command rather than running it before returning.
			uiShell.PostExecCommand(ref cfgManagerGuid, ConfigurationManagerCmdId, 0, ref pvaIn);
		}

		public event EventHandler<ProjectUpdateStartingEventArgs> UpdateStarting 
		{
			add 
			{
				if (updateStartingDelegates == null)
					updateStartingDelegates = new List<EventHandler<ProjectUpdateStartingEventArgs>>();
				
				updateStartingDelegates.Add(value);
			}
			remove 
			{
				if (updateStartingDelegates == null)
					return;
				// Remove drops one matching entry per call, so a handler added twice must be
				// removed twice.
				updateStartingDelegates.Remove(value);
				if (updateStartingDelegates.Count == 0)
					updateStartingDelegates = null;
			}
		}

		public event EventHandler<ProjectUpdateDoneEventArgs> UpdateDone;				
			
		#endregion

		#region IVsSolutionEvents Members

		int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved) 
		{
			return 0;
		}

		int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy) 
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded) 
		{
			IProject project = VsProjUtil.Hier2Proj(pHierarchy);
			// A project is added and announced only once, even if the event repeats for the same
			// hierarchy.
			if (project != null && !projects.Contains(project)) 
			{
				projects.Add(project);
				OnProjectAdded(project);
			}
			return 0;
		}

		int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution) 
		{
			return 0;
		}

		int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved) 
		{
			IProject project = VsProjUtil.Hier2Proj(pHierarchy);
			if (project != null && projects.Contains(project))
				projects.Remove(project);
			// OnProjectRemoved is raised even when the project is null or was never in the list.
			OnProjectRemoved(project);
			return 0;
		}

		int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved) 
		{
			return 0;
		}

		int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy) 
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel) 
		{
			return 0;
		}

		int IVsSolutionEvents.OnQueryCloseSolution(Object pUnkReserved, ref int pfCancel) 
		{
			return 0;
		}

		int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel) 
		{
			return 0;
		}

		#endregion
		
		#region IVsUpdateSolutionEvents

		public int OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
		{			
			return 0;
		}

		/// <summary>
		/// For a project update, this maps the masked action to an operation and finds the
		/// project's configuration by display name. It then lets UpdateStarting handlers cancel. If
		/// none cancels, the project is saved with SaveIfDirty before it builds.
		/// </summary>
		public int UpdateProjectCfg_Begin(IVsHierarchy pHierProj, IVsCfg pCfgProj, IVsCfg pCfgSln, uint dwAction, ref int pfCancel)
		{	
			IProject project = VsProjUtil.Hier2Proj(pHierProj);
			if (project != null)
			{
				ProjectUpdateOperation op;
				// For example, an action of 0x00010000 with other bits set masks to 0x00010000 and
				// becomes Build. Bits outside the mask, or none of the four, give None.
				switch (((uint)dwAction & 0x00FF0000))
				{
					case OperationBuild :
						op = ProjectUpdateOperation.Build;
						break;
					case OperationDeploy :
						op = ProjectUpdateOperation.Deploy;
						break;
					case OperationRebuild :
						op = ProjectUpdateOperation.Rebuild;
						break;
					case OperationClean :	
						op = ProjectUpdateOperation.Clean;
						break;				
					default :
						op = ProjectUpdateOperation.None;
						break;
				}

				String cfgName;
				pCfgProj.get_DisplayName(out cfgName);
				IProjectConfiguration cfg = project.Configurations.FindConfiguration(cfgName);				
				if (OnUpdateStarting(new ProjectUpdateStartingEventArgs(project, cfg, op, updateSettings)))
					pfCancel = 1;
				else 
					SaveProject(project, SaveOptions.InvokeSaveAllCoordinated);
			}
			return 0;			
		}

		public int UpdateProjectCfg_Done(IVsHierarchy pHierProj, IVsCfg pCfgProj, IVsCfg pCfgSln, uint dwAction, int fSuccess, int fCancel)
		{	
			IProject project = VsProjUtil.Hier2Proj(pHierProj);
			if (project != null)
			{			
				ProjectUpdateOperation op;
				switch ((uint)dwAction & 0x00FF0000)
				{
					case OperationBuild :
						op = ProjectUpdateOperation.Build;
						break;
					case OperationDeploy :
						op = ProjectUpdateOperation.Deploy;
						break;
					case OperationRebuild :
						op = ProjectUpdateOperation.Rebuild;
						break;
					case OperationClean :	
						op = ProjectUpdateOperation.Clean;
						break;				
					default :
						op = ProjectUpdateOperation.None;
						break;
				}
				
				String cfgName;
				pCfgProj.get_DisplayName(out cfgName);
				IProjectConfiguration cfg = project.Configurations.FindConfiguration(cfgName);
				
				// Success takes precedence over cancel, and neither flag means Failed.
				ProjectUpdateResult result = ProjectUpdateResult.Failed;
				if (fSuccess != 0)
					result = ProjectUpdateResult.Succeed;
				else if (fCancel != 0)
					result = ProjectUpdateResult.UserCancel;

				OnUpdateDone(new ProjectUpdateDoneEventArgs(project, cfg, op, result));
			}
			return 0;
		}

		public int UpdateSolution_Begin(ref int pfCancelUpdate)
		{	
			return 0;
		}

		public int UpdateSolution_Cancel()		
		{	
			return 0;
		}

		public int UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
		{	
			ProjectUpdateResult result = ProjectUpdateResult.Failed;
			// Unlike the per-project case, cancel is checked after success and overrides it.
			// fSucceeded 1 with fCancelCommand 1 gives UserCancel.
			if (fSucceeded > 0)
				result = ProjectUpdateResult.Succeed;
			if (fCancelCommand > 0)
				result = ProjectUpdateResult.UserCancel;

			// A null project and configuration with None mark this as the solution-level
			// completion.
			OnUpdateDone(new ProjectUpdateDoneEventArgs(null, null, ProjectUpdateOperation.None, result));			
			return 0;
		}

		public int UpdateSolution_StartUpdate(ref int pfCancelUpdate)
		{
			// This is the solution-level starting event. It has a null project and settings of 0,
			// and any handler's Cancel stops the whole update.
			if (OnUpdateStarting(new ProjectUpdateStartingEventArgs(null, null, ProjectUpdateOperation.None, 0)))
				pfCancelUpdate = 1;
			return 0;
		}
		
		#endregion		
		
		#region IVsSelectionEvents

		public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive) 
		{	
			return 0;	
		}

		public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew) 
		{	
			return 0;	
		}

		public int OnSelectionChanged(
			IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, 
			IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew
		) 
		{	
			// The old project comes from the event's hierarchy, while the new one is queried again
			// from the monitor. The event fires only for a different, non-null project, so
			// clearing the selection raises nothing.
			IProject oldProj = VsProjUtil.Hier2Proj(pHierOld);
			IProject newProj = CurrentProject;
			if (newProj != oldProj && newProj != null)
				OnCurrentProjectChanged(newProj);
			return 0;	
		}
		
		#endregion
		
		#region EDCommandHandlers
		
		private void ShowCfgManager_Invoke(ICommand command, ref CommandStatus status, object instance) 
		{
			object pvaIn = null;
			// Posts the same Configuration Manager command as ShowConfigurationDialog, taking the
			// command set GUID from VsMenus.
			Guid cfgManagerGuid = VsMenus.guidStandardCommandSet97;
			IVsUIShell uiShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell).GUID);
			uiShell.PostExecCommand(ref cfgManagerGuid, ConfigurationManagerCmdId, 0, ref pvaIn);
		}	

		#endregion
	}

}
