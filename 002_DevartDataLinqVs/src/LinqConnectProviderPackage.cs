/*
 * Sets up a Visual Studio package that loads in the background, gets the DTE automation object,
 * maps menu command IDs to actions on a DteHelper, and listens to shell broadcast messages.
 * InitializeAsync sets the static Dte and Instance fields, and the AddinHelper property rebuilds
 * them whenever the helper reports no DTE. BroadcastMessageListener waits for a broadcast at which
 * the package can supply a DTE, then calls SubscribeBuildEvents once. That call initializes the
 * helper, checks references and attaches a build-begin handler. The dbml edit command is shown or
 * hidden from the current selection, and product details are reported through IVsInstalledProduct.
 */
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using EnvDTE;
using Microsoft.VisualStudio;

namespace Devart.Data.Linq.Vs
{
	[ComVisible( true )]
	[ProvideMenuResource(2000, 1)]
	[Guid("0513593D-0C4D-468B-BF9B-A0D4B926454A")]
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	internal class LinqConnectProviderPackage : AsyncPackage, IVsInstalledProduct
	{

		/// <summary>
		/// Cookie from AdviseBroadcastMessages; Dispose passes it back to unadvise, and it is used
		/// only when m_shell was obtained.
		/// </summary>
		uint m_broadcastMessagesCookie = 0;
		private IVsShell m_shell;

		/// <summary>
		/// Static, so every package instance and any other code in the assembly share the same DTE
		/// and helper.
		/// </summary>
		internal static DTE Dte;
		static DteHelper Instance;
        /// <summary>
        /// Keeps the BuildEvents object alive; EnvDTE event sources stop raising events once their
        /// wrapper is collected.
        /// </summary>
        private BuildEvents m_buildEvents;

        public LinqConnectProviderPackage()
		{
		}

		protected async override Task InitializeAsync(System.Threading.CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
		{
			await base.InitializeAsync(cancellationToken, progress);

			// DTE and the menu service are COM objects of the UI thread, so the rest of
			// initialization runs on the main thread.
			await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
			Dte = (DTE)await GetServiceAsync(typeof(DTE));
			Instance = new DteHelper(Dte);

			// The "as" cast gives null when the service is missing or of another type, and then no
			// command is registered.
			OleMenuCommandService mcs = await GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (null != mcs)
			{
				MenuCommand cmd;
				// Menu item Register assembly in the GAC
				cmd = new MenuCommand(GACRegAssemblyHandler, new CommandID(GuidVsPackageCmdSet, 256));
				mcs.AddCommand(cmd);
				cmd = new MenuCommand(GACRegAssemblyFrameworkHandler, new CommandID(GuidVsPackageCmdSet, 512));
				mcs.AddCommand(cmd);
				cmd = new MenuCommand(AboutHandler, new CommandID(GuidVsPackageCmdSet, 2048));
				mcs.AddCommand(cmd);

				cmd = new MenuCommand(PropertiesHandler, new CommandID(GuidVsPackageCmdSet, 768));
				// This command and the class-prefix command test the same CheckVsExpress result in
				// opposite ways, so exactly one of the two is visible.
				if (!Devart.Common.Utility.CheckVsExpress())
					cmd.Visible = false;
				mcs.AddCommand(cmd);
				cmd = new MenuCommand(RefreshClassHandler, new CommandID(GuidVsPackageCmdSet, 1024));
				mcs.AddCommand(cmd);

				// Menu item <UseClassPrefix>
				cmd = new MenuCommand(ToggleClassPrefixHandler, new CommandID(GuidVsPackageCmdSet, 1280));
				if (Devart.Common.Utility.CheckVsExpress())
					cmd.Visible = false;
				mcs.AddCommand(cmd);

				// Menu item <ExportSqlMetadata>
				cmd = new MenuCommand(ExportSqlMetadataHandler, new CommandID(GuidVsPackageCmdSet, 1536));
				mcs.AddCommand(cmd);

				// Menu item Edit with LinqConnect
				var  dbmlEditCmdId = new CommandID(GuidVsPackageCmdSet, 1792);
				// An OleMenuCommand is used instead of MenuCommand because only it raises
				// BeforeQueryStatus, which sets visibility per selection.
				var dbmlEditCmd = new OleMenuCommand(DbmlEditHandler, dbmlEditCmdId);
				dbmlEditCmd.BeforeQueryStatus += DbmqEditCmd_BeforeQueryStatus;
				mcs.AddCommand(dbmlEditCmd);
			}
			m_shell = await GetServiceAsync(typeof(IVsShell)) as IVsShell;
			// The listener keeps a reference to this package so it can subscribe to build events
			// later.
			if (m_shell != null)
				m_shell.AdviseBroadcastMessages(new BroadcastMessageListener(this), out m_broadcastMessagesCookie);
		}

		protected override void Dispose(bool disposing)
		{
			if (null != m_shell)
			{
				// Unadvised before base.Dispose so the shell stops calling a listener whose
				// package is being torn down.
				m_shell.UnadviseBroadcastMessages(m_broadcastMessagesCookie);
				m_shell = null;
			}

			base.Dispose(disposing);
		}

		internal void SubscribeBuildEvents()
		{
			IUIService uiService = (IUIService)GetService(typeof( IUIService ));
			AddinHelper.Initialize(uiService);
			AddinHelper.COMCheckReferences();
            m_buildEvents = AddinHelper.GetDte().Events.BuildEvents;
			// The factory may return null, and then no build-begin handler is attached.
			_dispBuildEvents_OnBuildBeginEventHandler buildEventsHandler = BuildBeginHandlerFactory.GetBuildEventsHandler(AddinHelper.GetDte());
            if (buildEventsHandler != null)
                m_buildEvents.OnBuildBegin += buildEventsHandler;
        }

		private void RefreshClassHandler(object sender, EventArgs e)
		{
			AddinHelper.COMRefreshClasses();
		}

		private void DbmlEditHandler(object sender, EventArgs e)
		{
			var cmd = sender as OleMenuCommand;
			if (cmd != null)
			{
                IntPtr hierarchyPtr, selectionContainerPtr;
                Object selectedObject = null;
                IVsMultiItemSelect multiItemSelect;
                uint projectItemId;

                // Reads the current selection; the hierarchy pointer is zero when the selection
                // has no hierarchy, and the command then does nothing.
                IVsMonitorSelection monitorSelection =
	                (IVsMonitorSelection)Package.GetGlobalService(typeof(SVsShellMonitorSelection));
                monitorSelection.GetCurrentSelection(
                    out hierarchyPtr, 
                    out projectItemId, 
                    out multiItemSelect, 
                    out selectionContainerPtr);

                IVsHierarchy selectedHierarchy = hierarchyPtr == IntPtr.Zero ? null : Marshal.GetTypedObjectForIUnknown(
                    hierarchyPtr,
                    typeof(IVsHierarchy)) as IVsHierarchy;
                if (selectedHierarchy != null)
                {
	                // VSHPROPID_ExtObject returns the automation object for the selected item,
	                // which is a ProjectItem for files in a project.
	                selectedHierarchy.GetProperty(
		                projectItemId,
		                (int)__VSHPROPID.VSHPROPID_ExtObject,
		                out selectedObject
	                );
                    var projectItem = selectedObject as ProjectItem;
                    // The suffix test is case-sensitive: "Model.dbml" passes but "Model.DBML" does
                    // not.
                    if (projectItem != null && !String.IsNullOrEmpty(projectItem.Name) && projectItem.Name.EndsWith(".dbml"))
                    {
                        AddinHelper.DbmlEdit(projectItem);
                    }
                }
			}
		}

		private void ExportSqlMetadataHandler(object sender, EventArgs e)
		{
			AddinHelper.ExportSqlMetadata();
		}

		private void AboutHandler(object sender, EventArgs e)
		{
			AddinHelper.GACOptionAbout();
		}

		private void GACRegAssemblyHandler(object sender, EventArgs e)
		{
			AddinHelper.GACRegAssembly();
		}

		private void GACRegAssemblyFrameworkHandler(object sender, EventArgs e)
		{
			AddinHelper.GACRegAssemblyFramework();
		}

		private void PropertiesHandler(object sender, EventArgs e)
		{
			AddinHelper.COMActionProperties();
		}

		private void ToggleClassPrefixHandler(object sender, EventArgs e)
		{
			AddinHelper.COMTogleUsePrefix();
		}

		/// <summary>
		/// Runs before the command is shown. It tests the item's name through VSHPROPID_Name rather
		/// than its automation object. When no hierarchy is selected, Visible keeps its previous
		/// value.
		/// </summary>
		private void DbmqEditCmd_BeforeQueryStatus(object sender, EventArgs e)
		{
			var cmd = sender as OleMenuCommand;
			if (cmd != null)
			{
				IntPtr hierarchyPtr, selectionContainerPtr;
				Object selectedObject = null;
				IVsMultiItemSelect multiItemSelect;
				uint projectItemId;

				IVsMonitorSelection monitorSelection =
					(IVsMonitorSelection)Package.GetGlobalService(typeof(SVsShellMonitorSelection));
				monitorSelection.GetCurrentSelection(
					out hierarchyPtr,
					out projectItemId,
					out multiItemSelect,
					out selectionContainerPtr);

				IVsHierarchy selectedHierarchy = hierarchyPtr == IntPtr.Zero ? null : Marshal.GetTypedObjectForIUnknown(
					hierarchyPtr,
					typeof(IVsHierarchy)) as IVsHierarchy;
				if (selectedHierarchy != null)
				{
					selectedHierarchy.GetProperty(
						projectItemId,
						(int)__VSHPROPID.VSHPROPID_Name,
						out selectedObject);

					if (selectedObject != null && selectedObject.ToString().EndsWith(".dbml"))
					{
						cmd.Visible = true;
						return;
					}
					cmd.Visible = false;
				}
			}
		}

		/// <summary>
		/// Rebuilds the helper with a synchronous GetService when the helper's DTE is null. This
		/// needs Instance to be set already, so InitializeAsync must run first.
		/// </summary>
		internal DteHelper AddinHelper
		{
			get
			{
				if (Instance.GetDte() == null)
				{
					Dte = (DTE)GetService(typeof(DTE));
					Instance = new DteHelper(Dte);
				}
				return Instance;
			}
		}

		/// <summary>
		/// IVsInstalledProduct members hand back fixed values and always return S_OK.
		/// </summary>
		public int IdBmpSplash(out uint pIdBmp)
		{
			pIdBmp = 301;
			return VSConstants.S_OK;
		}

		public int IdIcoLogoForAboutbox(out uint pIdIco)
		{
			pIdIco = 301;
			return VSConstants.S_OK;
		}

		public int OfficialName(out string pbstrName)
		{
			pbstrName = ProviderName;
			return VSConstants.S_OK;
		}

		public int ProductDetails(out string pbstrProductDetails)
		{
			pbstrProductDetails = ProviderDetails;
			return VSConstants.S_OK;
		}

		public int ProductID(out string pbstrPID)
		{
			pbstrPID = ProviderID;
			return VSConstants.S_OK;
		}

		internal string ProviderName
		{
			get
			{
				return "LinqConnect";
			}
		}

		internal string ProviderDetails
		{
			get { return "Devart LinqConnect\r\nCopyright © 2010 - 2024 Devart. All rights reserved.\r\nWeb: www.vendor.example/linqconnect" +
				"\r\nSupport: support@vendor.example"; }
		}

		internal string ProviderID
		{
			get { return "5.1.10.0"; }
		}

		/// <summary>
		/// Each CommandID in InitializeAsync pairs this GUID with a numeric id, so every command
		/// belongs to one command set.
		/// </summary>
		internal Guid GuidVsPackageCmdSet
		{
			get { return (PackageGuids.guidVsPackageCmdSetGuid); }
		}
	}

	/// <summary>
	/// Uses shell broadcasts as a trigger to subscribe to build events after the DTE becomes
	/// available.
	/// </summary>
	internal class BroadcastMessageListener : IVsBroadcastMessageEvents
	{
		LinqConnectProviderPackage m_Package;
		/// <summary>
		/// Set once the subscription is done; it is checked both outside and inside the lock.
		/// </summary>
		private bool eventAttached = false;
		object lockObject = new object();

		public BroadcastMessageListener(LinqConnectProviderPackage linqConnectPackage)
		{
			m_Package = linqConnectPackage;
		}

		/// <summary>
		/// Ignores the message content. While no DTE service is returned, each broadcast retries.
		/// The second check inside the lock makes SubscribeBuildEvents run only once, even for
		/// concurrent calls.
		/// </summary>
		public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
		{
			if(!eventAttached)
			{
				IServiceProvider packageServices = m_Package;
				// The null-conditional makes d null when there is no package, so isDteLoaded is
				// false.
				var d = packageServices?.GetService(typeof(DTE));
				bool isDteLoaded = d is EnvDTE.DTE;
				if (isDteLoaded)
				{
					lock (lockObject)
					{
						if (!eventAttached)
						{
							eventAttached = true;
							m_Package.SubscribeBuildEvents();
						}
					}
				}
			}
			// Always reports success to the shell, whether or not the subscription happened.
			return VSConstants.S_OK;
		}
	}
}
