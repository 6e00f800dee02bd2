/*
 * Hosts the shell framework inside Visual Studio by wrapping the IDE's OLE service provider and
 * registering factories that build IDE-backed versions of each shell service. Documents and
 * projects are opened and closed through the IDE's open-document, running-document-table and
 * solution interfaces, and user settings travel as XML bytes through the IDE's settings reader and
 * writer. The constructor validates the registry root, hooks assembly resolution, aborts during
 * setup runs, picks a GUI mode, locates the main IDE window and registers for idle time. Start
 * must run afterwards, and Dispose revokes the idle registration before the base teardown.
 * VsInitParameters derives the version data, registry root and config folder the shell is built
 * from.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;

using Devart.Common;
using Devart.XBars;
using DevExpress.XtraBars;
using Devart.Shell.Utils;
using Devart.Shell;
using Devart.Shell.ErrorReport;
using Devart.Shell.OptionDialog;
using Devart.Shell.Projects;
using Devart.Shell.TextEditor;
using ShellSR = Devart.Shell.SR;
using Devart.Shell.ObjectOptions;
using Devart.Shell.Tools;
using IVsServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// Implements IOleComponent so the IDE's component manager delivers idle callbacks once the
	/// constructor has registered it; Dispose revokes that registration.
	/// </summary>
	public class VsShell : Shell, IUIShell, IVsUserSettings, IOleComponent
	{
		/// <summary>
		/// Every IDE service lookup in this class, and most of the service factories below, go
		/// through this wrapper around the provider passed in the init parameters.
		/// </summary>
		private VsServiceProvider serviceProvider;
		/// <summary>
		/// Cookie from FRegisterComponent; zero means not registered, so RegisterForIdleTime
		/// registers at most once and Dispose only revokes a live registration.
		/// </summary>
		private uint componentID;
		/// <summary>
		/// These two ids are captured before EnumWindows runs so that EnumWindowsCallbackProcVs10
		/// can match windows owned by this process and UI thread.
		/// </summary>
		private int currentProcessId;
		private int currentThreadId;
		/// <summary>
		/// Stays Normal unless the constructor detects a setup run (Automation) or migration mode
		/// (ExternalResources).
		/// </summary>
		private GUIMode guiMode = GUIMode.Normal;
		/// <summary>
		/// Lets FDoIdle perform its one-time initialization on the first idle call only.
		/// </summary>
		private bool firstIdle = true;

		public VsShell(VsInitParameters parameters)
			: base(parameters)
		{
			// Checked first, so an aborted construction has not yet hooked events or created
			// services that would need undoing.
			if (String.IsNullOrEmpty(parameters.RegistryRoot))
				throw new OperationAbortedException();
			// Resolution only succeeds for assemblies already loaded in this domain whose full
			// name matches exactly.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			serviceProvider = new VsServiceProvider(parameters.ServiceProvider);
			InitializeCore();

			// Set the title of the main window
			Application.SafeTopLevelCaptionFormat = parameters.ProductInfo.GetString(ProductInfoString.FullName);

			// When the "setup" switch is present, the IDE is running an install step: the UI cache
			// is created without loading, the shell disposes itself, and construction aborts with
			// OperationAbortedException.
			IVsAppCommandLine commandLine = (IVsAppCommandLine)serviceProvider.GetService(typeof(SVsAppCommandLine));
			int silentMode;
			string silent;
			if (commandLine != null && commandLine.GetOption("setup", out silentMode, out silent) >= 0 && silentMode != 0)
			{
				guiMode = GUIMode.Automation;
				CreateUICache(false); // We are instaling. Do not need to load UI Cache.
				Dispose();
				throw new OperationAbortedException();
			}

			// We allow installed plug-ins to work but don't save their settings
			IVsShell shell = (IVsShell)serviceProvider.GetService(typeof(SVsShell));
			object value;

			// The migration-mode property can come back boxed as bool, int or long, so each type
			// is tested; true or any non-zero value selects ExternalResources.
			if (shell.GetProperty((int)__VSSPROPID2.VSSPROPID_ShellInMigrationMode, out value) == 0 &&
				((value is bool && (bool)value) || (value is int && 0 != (int)value) ||
				(value is long && 0 != (long)value)))
				guiMode = GUIMode.ExternalResources;

			// EnumWindows stops at the first top-level window the callback accepts; when none is
			// accepted hWndOut stays null and MainWindow is left unchanged.
			object hWndOut = null;
			currentThreadId = UnsafeNativeMethods.GetCurrentThreadId();
			currentProcessId = Process.GetCurrentProcess().Id;
			UnsafeNativeMethods.EnumWindows(new UnsafeNativeMethods.EnumWindowsCallback2(EnumWindowsCallbackProcVs10), ref hWndOut);
			if (hWndOut != null)
				ServiceManager.MainWindow = (IWin32Window)(Win32Window)hWndOut;

			Tracer.WriteLine("Registering VsShell as OLE component...");
			// Without this registration FDoIdle is never called, so its one-time initialization
			// would never run.
			this.RegisterForIdleTime();
		}

		public override void Start()
		{
			// The UI cache is loaded before core settings, and the command and command-bar
			// services are created before startup modules load, so modules find them ready;
			// command handlers are registered last.
			LoadUICache();

			InitializeCoreSettings();

			// Initialize services
			ServiceManager.GetService(typeof(ICommandService));
			ServiceManager.GetService(typeof(ICommandBarService));

			// Load shell extensions
			((ModuleManager)ServiceManager.Modules).LoadStartupModules();

			// Register command handlers
			RegisterCommandHandlers();
		}

		public override void Dispose()
		{
			// The bar manager is read from Globals before base.Dispose and disposed only after it,
			// so the base teardown still runs while the bar manager is alive.
			BarManager barManager = null;
			if (ServiceManager.Globals != null && ServiceManager.Globals.GetVariableExists("BarManager"))
				barManager = (BarManager)ServiceManager.Globals["BarManager"];
			// The idle registration is revoked before base teardown so the component manager stops
			// calling into this object first.
			if (componentID != 0)
			{
				IOleComponentManager componentManager = serviceProvider.GetService(typeof(SOleComponentManager)) as IOleComponentManager;
				if (componentManager != null)
					componentManager.FRevokeComponent(componentID);
				componentID = 0;
			}
			base.Dispose();

			if (barManager != null)
				barManager.Dispose();
		}

		public override void InitializeCoreSettings()
		{
			base.InitializeCoreSettings();

			// Create BarManager
			BarManager barManager = new BarManager();
			// The bar manager gets a bare Control as its host form and the shell's shared image
			// list, and is published in Globals together with the IDE service provider for other
			// code to fetch.
			barManager.Form = new Control();
			barManager.Images = ServiceManager.Images.ImageList;
			ServiceManager.Globals["BarManager"] = barManager;
			ServiceManager.Globals[Constants.ServiceProvider] = serviceProvider;

			string localRegistryRoot;
			ILocalRegistry2 registry = serviceProvider.GetService(typeof(SLocalRegistry)) as ILocalRegistry2;
			registry.GetLocalRegistryRoot(out localRegistryRoot);
			// For example, a local root of R and a UserSettingsFolder of F give the key path
			// R\UserSettings\F.
			VsUserSettingsManager.RegistryKeyPath = localRegistryRoot +
				@"\UserSettings\" + ((VsInitParameters)InitParameters).UserSettingsFolder;
		}

		protected override void RegisterCoreServices()
		{
			base.RegisterCoreServices();

			// Requesting the option service here forces it to be created as soon as core services
			// are registered.
			ServiceManager.GetService(typeof(IOptionService));
		}

		public GUIMode GUIMode
		{
			get { return guiMode; }
		}

		#region UI Operations

		public bool OpenFile(string filePath, Encoding encoding)
		{
			// Opens with the primary view, the standard editor and no owning node; success is
			// judged afterwards by whether the running document table holds the file.
			OpenEditor(filePath, null, Guid.Empty, encoding, null, null);

			IVsRunningDocumentTable documentTable = (IVsRunningDocumentTable)serviceProvider.GetService(
				typeof(SVsRunningDocumentTable));

			uint cookie = 0;
			IVsHierarchy project;
			uint itemId;
			IntPtr documentData = IntPtr.Zero;

			// RDT_NoLock looks the document up without adding a lock, so the check leaves the
			// document's lock count unchanged.
			int hr = documentTable.FindAndLockDocument((uint)(_VSRDTFLAGS.RDT_NoLock), filePath,
				out project, out itemId, out documentData, out cookie);

			// True only when the file is registered in the running document table after the open
			// attempt.
			return (hr == VSConstants.S_OK);
		}

		public bool OpenProject(string projectFilePath)
		{
			int hr;

			IVsSolution solution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
			object oTemp = null;
			hr = solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out oTemp);
			// Any open solution is closed before the new project is created; if closing fails the
			// method returns false and nothing is opened.
			if ((bool)oTemp)
			{
				// A solution is already open so close it.
				hr = solution.CloseSolutionElement(1u, (IVsHierarchy)null, 0);
				if (hr != VSConstants.S_OK)
					return false;
			}

			IVsExternalFilesManager extFilesMan = serviceProvider.GetService(
				typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager;
			IVsProject invisibleProject;
			hr = extFilesMan.GetExternalFilesProject(out invisibleProject);
			Guid projectFileGuid = Guid.Empty;
			IntPtr pHierarchy = IntPtr.Zero;
			// The empty project-type GUID leaves the IDE to choose the project type from the file
			// itself.
			hr = solution.CreateProject(ref projectFileGuid, projectFilePath, null,
				null, 2, ref projectFileGuid, out pHierarchy);

			return hr == VSConstants.S_OK;
		}

		public bool OpenProject(IProject project)
		{
			throw new NotImplementedException("This method should not be called under VS.");
		}

		public IDocumentWindow OpenEditor(string moniker, string view, Guid factoryId, Encoding encoding,
			IHierarchy hierarchy, INode node)
		{
			// The moniker is the document's key in every lookup below, so it is required.
			if (String.IsNullOrEmpty(moniker))
				throw new ArgumentException("Document moniker must be specified.", "moniker");

			int hr;
			IVsUIShellOpenDocument openDocument = serviceProvider.GetService(typeof(SVsUIShellOpenDocument))
				as IVsUIShellOpenDocument;

			// Determine special view.
			Guid logicalView = VSConstants.LOGVIEWID_Primary;
			// A null or unrecognized view name keeps the primary logical view.
			switch (view)
			{
				case PredefinedView.Text:
					logicalView = VSConstants.LOGVIEWID_TextView;
					break;
				case PredefinedView.Code:
					logicalView = VSConstants.LOGVIEWID_Code;
					break;
				case PredefinedView.Design:
					logicalView = VSConstants.LOGVIEWID_Designer;
					break;
			}

			// Try to open document by using its moniker.
			IVsUIHierarchy projectWithOpenDoc;
			uint[] itemIdWithOpenDocArr = new uint[] { VSConstants.VSITEMID_NIL };
			int openedInProjectIndex;
			IVsWindowFrame windowFrame;
			// IDO_IgnoreLogicalView finds the document open in any view; a zero
			// openedInProjectIndex means it is not open at all.
			hr = openDocument.IsDocumentOpen(null, VSConstants.VSITEMID_NIL, moniker, ref logicalView,
				(uint)(__VSIDOFLAGS.IDO_IgnoreLogicalView), out projectWithOpenDoc, itemIdWithOpenDocArr,
				out windowFrame, out openedInProjectIndex);

			// Get the invisible project from the DocumentService and ensure that it is created.
			VsInvisibleProject invisibleProject = ((VsDocumentService)ServiceManager.Documents).DefaultProject;
			// The invisible project must exist because documents with no owning project are opened
			// against it further down.
			invisibleProject.EnsureSolutionExists(true);

			IVsUIHierarchy projectWithTargetDoc;
			uint itemIdWithTargetDoc;
			int relativeToDoc;
			// Determine if the file belongs to some project if it is opened explicitly.
			IOleServiceProvider oleProvider;
			// Finds the project that owns the file, if any; the caller's node, when supplied,
			// overrides this owner.
			hr = openDocument.IsDocumentInAProject(moniker, out projectWithTargetDoc, out itemIdWithTargetDoc,
				out oleProvider, out relativeToDoc);

			IVsUIHierarchy hierarchyToOpen = null;
			uint itemIdToOpen = VSConstants.VSITEMID_NIL;
			// A caller-supplied node is translated into the hierarchy and item id that take
			// priority when opening.
			if (node != null)
				VsProjUtil.Node2HierItemId(node, out hierarchyToOpen, out itemIdToOpen, this.serviceProvider);

			IVsWindowFrame newWindowFrame = null;
			// Check if the document is closed.
			if (openedInProjectIndex == 0)
			{
				// Only file documents get a standard editor factory and a physical view; for other
				// monikers the caller's factory id and an empty physical view are passed on as
				// they are.
				bool isFileDocument = ServiceManager.Documents.IsFileDocument(moniker);
				Guid invariantEditor = Guid.Empty;
				string editor = String.Empty;
				if (isFileDocument)
				{
					IVsEditorFactory editorFactory;
					hr = openDocument.GetStandardEditorFactory(0, ref invariantEditor, moniker, ref logicalView,
						out editor, out editorFactory);
				}

				Guid targetEditor = factoryId;
				string physicalView = String.Empty;
				if (isFileDocument)
				{
					// The caller's factory is tried first, falling back to the standard editor
					// when it cannot map the logical view; if the standard editor cannot map it
					// either, the method returns null without opening anything.
					if (targetEditor == Guid.Empty)
						targetEditor = invariantEditor;
					hr = openDocument.MapLogicalView(ref targetEditor, ref logicalView, out physicalView);
					if (hr < 0 && targetEditor != invariantEditor)
					{
						targetEditor = invariantEditor;
						hr = openDocument.MapLogicalView(ref targetEditor, ref logicalView, out physicalView);
					}

					if (hr < 0)
						return null;
				}

				if (hierarchyToOpen == null)
				{
					hierarchyToOpen = projectWithTargetDoc;
					itemIdToOpen = itemIdWithTargetDoc;
				}

				// When a hierarchy is known, the project opens the document: with the specific
				// editor if one other than the standard editor was chosen, otherwise with its
				// default editor.
				if (hierarchyToOpen != null)
				{
					if (targetEditor != invariantEditor)
						hr = openDocument.OpenDocumentViaProjectWithSpecific(moniker, 0, ref targetEditor,
							physicalView, ref logicalView, out oleProvider, out projectWithTargetDoc,
							out itemIdWithTargetDoc, out newWindowFrame);
					else
						hr = openDocument.OpenDocumentViaProject(moniker, ref logicalView, out oleProvider,
							out projectWithTargetDoc, out itemIdWithTargetDoc, out newWindowFrame);
				}
				else
				{
					hierarchyToOpen = invisibleProject;
					// With no owner, the file is added to the invisible project only long enough
					// to open the editor under the "%3" caption format; the frame is then handed
					// to the external files manager and the item is removed.
					itemIdToOpen = invisibleProject.AddItem(moniker);
					if (targetEditor != invariantEditor)
						hr = openDocument.OpenSpecificEditor(0, moniker, ref targetEditor, physicalView,
							ref logicalView, "%3", (IVsUIHierarchy)invisibleProject, itemIdToOpen,
							IntPtr.Zero, (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProvider,
							out newWindowFrame);
					else
						hr = openDocument.OpenStandardEditor((uint)__VSOSEFLAGS.OSE_ChooseBestStdEditor,
							moniker, ref logicalView, "%3",
							hierarchyToOpen, itemIdToOpen, IntPtr.Zero,
							(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProvider, out newWindowFrame);

					if (newWindowFrame != null)
					{
						IVsExternalFilesManager extFilesMan = serviceProvider.GetService(
							typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager;
						hr = extFilesMan.TransferDocument(moniker, moniker, newWindowFrame);
					}
					
					invisibleProject.RemoveItem(itemIdToOpen);
				}
			}
			else
			{
				// The document is already open: a warning is shown when the caller asked for a
				// node in a different hierarchy than the owner, and the existing frame is reused
				// instead of opening a second one.
				if (hierarchyToOpen != null && hierarchyToOpen != projectWithTargetDoc)
					ServiceManager.Messages.ShowWarning(null, ShellSR.DocumentOpenedByAnotherProject);
				newWindowFrame = windowFrame;
			}

			// Show the window to the user
			if (newWindowFrame != null)
				newWindowFrame.Show();

			// Return document instance
			IDocument document = ServiceManager.Documents.FindDocument(moniker);
			// The returned window comes from the shell's document service, not from the IDE frame,
			// and is null when that service does not know the moniker; a named view is activated
			// only if the document has it.
			if (document != null)
			{
				IDocumentWindow window = document.Window;
				if (!String.IsNullOrEmpty(view))
				{
					IDocumentView documentView = document.Views[view];
					if (window != null && documentView != null)
						window.ActiveView = documentView;
				}
				return window;
			}
			return null;
		}

		public bool SaveProject(IProject project, SaveOptions saveOptions)
		{
			// Project saving is delegated to the project service only when project support is
			// enabled; otherwise it reports false.
			if (((VsInitParameters)InitParameters).Features.ProjectSupport)
				return ((VsProjectService)ServiceManager.Projects).SaveProject(project, saveOptions);
			else
				return false;
		}

		public bool CloseProject(IProject project, SaveOptions saveOptions)
		{
            // A null project leaves the hierarchy null, so the whole solution is closed; a project
            // that cannot be mapped to a hierarchy returns false.
            IVsHierarchy projectHier = null;
            if (project != null)
            {
                projectHier = VsProjUtil.Proj2Hier(project, serviceProvider);
                if (projectHier == null)
                    return false;
            }

            int hr;

            IVsSolution solution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
            // After masking, only exactly SaveIfDirty, None or PromptSave is accepted; a
            // combination such as SaveIfDirty with PromptSave, or DirectorySave, stays outside the
            // three cases and throws ArgumentException.
            saveOptions = saveOptions & (SaveOptions.SaveIfDirty | SaveOptions.PromptSave |
               SaveOptions.DirectorySave);
            uint closeOptions;
            switch (saveOptions)
            {
                case SaveOptions.SaveIfDirty:
                    closeOptions = 30;
                    break;
                case SaveOptions.None:
                    closeOptions = 1;
                    break;
                case SaveOptions.PromptSave:
                    closeOptions = 32;
                    break;
                default:
                    throw new ArgumentException("Invalid save option.", "saveOptions");
            }
            hr = solution.CloseSolutionElement(closeOptions, projectHier, 0);

            return hr == VSConstants.S_OK;
		}

		public bool ShowNewItemDialog(string[] groups, IProject project, INode folder)
		{
			if (project != null)
			{
				// The node from project.GetChild(null, 0) is resolved to an IDE hierarchy, and the
				// standard AddNewItem command is executed against it, so the IDE shows its own
				// dialog.
				Guid cmdGroup = typeof(VSConstants.VSStd97CmdID).GUID;
				IVsUIHierarchy ivsHierarchy;
				uint itemId;
				VsProjUtil.Node2HierItemId(project.GetChild(null, 0), out ivsHierarchy, out itemId,
					serviceProvider);
				if (ivsHierarchy != null)
					((IOleCommandTarget)ivsHierarchy).Exec(ref cmdGroup, (uint)VSConstants.VSStd97CmdID.AddNewItem,
						0, IntPtr.Zero, IntPtr.Zero);
			}
			return false;
		}

		public string[] SelectDocumentFilesViaOpenDialog(string initialDirectory, out Encoding encoding,
			string defaultFileFilter)
		{
			encoding = Encoding.Default;
			IVsUIShell shell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
			int maxlen = 4096;
			// 4096 UTF-16 characters need 8192 bytes; zeroing the first four bytes starts the
			// dialog with an empty file name.
			IntPtr filenames = Marshal.AllocCoTaskMem(maxlen * 2);
			Marshal.WriteInt32(filenames, 0);

			VSOPENFILENAMEW[] openName = new VSOPENFILENAMEW[1];
			openName[0].lStructSize = (uint)Marshal.SizeOf(openName[0]);
			openName[0].hwndOwner = ServiceManager.Windows.DialogOwner.Handle;
			openName[0].dwFlags = (uint)__VSOFNFLAGS.OFN_ALLOWMULTISELECT;
			openName[0].pwzDlgTitle = ShellSR.OpenFileDialogCaption;
			openName[0].nMaxFileName = (uint)maxlen;
			openName[0].pwzFileName = filenames;
			openName[0].pwzInitialDir = initialDirectory;
			openName[0].nFileExtension = 0;
			openName[0].nFileOffset = 0;
			openName[0].dwHelpTopic = 0;

			string filter = ((AbstractDocumentService)ServiceManager.Documents).
				GetOpenDialogFilter(FilterUsages.Project);

			// The shell's filters use '|' between items, while the native dialog wants null
			// separators and an extra trailing null, hence the replace and the appended
			// terminator.
			openName[0].pwzFilter = filter.Replace('|', '\0') + "\0";
			uint filterIndex = 0;
			// The pattern part of defaultFileFilter selects the initial pair: with "Text|*.txt",
			// "*.txt" is compared case-insensitively with the patterns at odd indexes, and a match
			// at index 3 yields pair index 1.
			if (!String.IsNullOrEmpty(defaultFileFilter))
			{
				string[] parts = defaultFileFilter.Split('|');
				if (parts.Length > 1)
				{
					string[] filterItems = filter.Split('|');

					for (uint i = 1; i < filterItems.Length; i += 2)
						if (String.Compare(filterItems[i], parts[1], true, CultureInfo.InvariantCulture) == 0)
						{
							filterIndex = (uint)i / 2;
							break;
						}
				}
			}
			openName[0].nFilterIndex = filterIndex; //Index of the filter pair, starting from 0.

			int hr = shell.GetOpenFileNameViaDlg(openName);

			List<String> result = new List<String>();
			// Did the user press the cancel button?
			if (ErrorHandler.Succeeded(hr))
			{
				// The buffer holds null-terminated strings ending with an empty one; a
				// multi-select result begins with the directory, followed by bare file names.
				long pointer = 0;
				string dir = string.Empty;
				while (true)
				{
					// Each string is read at a byte offset; an existing directory that is not a
					// file becomes the base for later names, and Path.Combine with an empty base
					// leaves a full single-selection path unchanged.
					string name = Marshal.PtrToStringUni(new IntPtr(filenames.ToInt64() + pointer));
					if (String.IsNullOrEmpty(name))
						break;
					else if (!File.Exists(name) && Directory.Exists(name))
						dir = name;
					else
						result.Add(Path.Combine(dir, name));
					// The offset advances by the characters plus the terminator, two bytes each:
					// "a.txt" moves it by 12 bytes.
					pointer += (name.Length + 1) * 2;
				}
			}
			// Freed only after parsing; on a cancelled or failed dialog the result is an empty
			// array, and encoding is always Encoding.Default.
			Marshal.FreeCoTaskMem(filenames);

			string[] res = new string[result.Count];
			result.CopyTo(res);
			return res;
		}

		public void OpenFilesViaOpenDialog(string initialDirectory, out Encoding encoding, string defaultFileFilter)
		{
			string[] files = SelectDocumentFilesViaOpenDialog(null, out encoding, defaultFileFilter);
			if (files != null)
			{
				// UI context changes are suspended while files open and resumed in finally, even
				// if an open throws; opening stops at the first file that fails.
				ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
				try
				{
					foreach (string file in files)
						if (!OpenFile(file, encoding))
							break;
				}
				finally
				{
					ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
				}
			}
		}

		#endregion

		#region UI Setup

		public override void SetupUI()
		{
			// The project service is created first, and the two command groups are registered
			// before base.SetupUI adds commands to them.
			ServiceManager.GetService(typeof(IProjectService));

			ICommandService commandService = ServiceManager.Commands;
			ICommandBarService commandBarService = ServiceManager.CommandBars;
			IUIContextsService uiContextsService = ServiceManager.UIContexts;
			commandService.RegisterCommandGroup(CommandGroups.TextEditor, typeof(Shell).GUID);
			commandService.RegisterCommandGroup(CommandGroups.Project, typeof(Shell).GUID);

			// Register commands
			base.SetupUI();
			// These UI contexts are registered after the base commands and before the IDE-specific
			// and text editor UI setup.
			uiContextsService.RegisterUIContext("VsCoreEditor", VSConstants.GUID_TextEditorFactory);
			uiContextsService.RegisterUIContext(UIContexts.VsDocument, new Guid("44CCAC47-4BB9-4cac-9C0F-4AE71348EE8E"));

			VsStandardCommands.SetupUI();

			TextEditorUI.SetupUI();

			// The unload, reload and set-as-startup project commands exist only when project
			// support is enabled.
			if (((VsInitParameters)InitParameters).Features.ProjectSupport)
			{
				commandService.AddCommand(StandardCommands.ProjectUnload, CommandGroups.Project,
					null, ProjectsSR.CmdProjectUnloadText, ProjectsSR.CmdProjectUnloadToolTip,
					-1, CommandBehaviour.None);
				commandService.AddCommand(StandardCommands.ProjectReload, CommandGroups.Project,
					null, ProjectsSR.CmdProjectReloadText, ProjectsSR.CmdProjectReloadToolTip,
					-1, CommandBehaviour.None);
				commandService.AddCommand(StandardCommands.ProjectSetAsStartup, CommandGroups.Project,
					null, ProjectsSR.CmdProjectSetAsStartupText, ProjectsSR.CmdProjectSetAsStartupToolTip,
					-1, CommandBehaviour.None);

				ProjectUI.SetupUI();
			}
		}

		protected override void RegisterCommandHandlers()
		{
			// The command table is initialized before any handler registration, including the base
			// class's handlers.
			VsCommandTable.InitializeTable();
			base.RegisterCommandHandlers();

			IShellFeatures features = ((VsInitParameters)InitParameters).Features;

			VsStandardCommands.RegisterCommandHandlers(this, features.ProjectSupport);

			if (features.ProjectSupport)
			{
				ProjectUI.RegisterCommandHandlers(this);
			}
		}

		private static bool EnumWindowsCallbackProc(IntPtr hWnd, ref object objOut)
		{
			StringBuilder className = new StringBuilder(128);
			UnsafeNativeMethods.GetClassName((int)hWnd, className, 127);
			if (className.ToString() == "wndclass_desked_gsk")
			{
				objOut = new Win32Window(hWnd);
				return false;
			}
			return true;
		}

		private bool EnumWindowsCallbackProcVs10(IntPtr hWnd, ref object hWndOut)
		{
			int processId;
			int threadId = UnsafeNativeMethods.GetWindowThreadProcessId(hWnd, out processId);
			// Only windows owned by this process and the same UI thread that has the system menu
			// style are accepted; returning false ends the enumeration at the first one.
			if (processId == currentProcessId && threadId == currentThreadId)
			{
				int windowStyle = UnsafeNativeMethods.GetWindowLong(hWnd, UnsafeNativeMethods.GWL_STYLE);
				if ((windowStyle & 0x00080000) != 0) // WS_SYSMENU
				{
					hWndOut = new Win32Window(hWnd);
					return false;
				}
			}
			return true;
		}

		public override IOptionGroup CreateOptionGroup(string id)
		{
			// The "Shell" and "Text" ids get host-specific option groups; every other id falls
			// through to the base implementation.
			switch (id)
			{
				case "Shell":
					return new ShellOptionGroup();
				case "Text":
					return new TextOptionGroup();
				default:
					return base.CreateOptionGroup(id);
			}
		}

		#endregion

		#region Services

		protected override object CreateModuleManager()
		{
			return new VsModuleManager(serviceProvider);
		}

		protected override void RegisterObjectsWithGuid()
		{
			base.RegisterObjectsWithGuid();

			// Each interface GUID is mapped to one of the factory methods below; the project
			// service and object view are added only with project support.
			RegisterObjectWithGuid(typeof(ICommandService).GUID, new ObjectCreator(CreateCommandService));
			RegisterObjectWithGuid(typeof(ICommandBarService).GUID, new ObjectCreator(CreateCommandBarService));
			RegisterObjectWithGuid(typeof(IUIContextsService).GUID, new ObjectCreator(CreateUIContextsService));
			RegisterObjectWithGuid(typeof(IWindowService).GUID, new ObjectCreator(CreateWindowService));
			RegisterObjectWithGuid(typeof(IPropertyBrowserService).GUID, new ObjectCreator(CreatePropertyBrowserService));
			RegisterObjectWithGuid(typeof(IStatusBarService).GUID, new ObjectCreator(CreateStatusBarService));
			RegisterObjectWithGuid(typeof(ITextEditorService).GUID, new ObjectCreator(CreateTextEditorService));
			RegisterObjectWithGuid(typeof(IDocumentService).GUID, new ObjectCreator(CreateDocumentService));
			RegisterObjectWithGuid(typeof(IOutputService).GUID, new ObjectCreator(CreateOutputService));
			RegisterObjectWithGuid(typeof(IErrorListService).GUID, new ObjectCreator(CreateErrorListService));
			RegisterObjectWithGuid(typeof(IFileChangeService).GUID, new ObjectCreator(CreateFileChangeService));
			RegisterObjectWithGuid(typeof(IProjectUpdateManager).GUID, new ObjectCreator(CreateProjectUpdateManager));
			RegisterObjectWithGuid(typeof(IHelpService).GUID, new ObjectCreator(CreateHelpService));
			RegisterObjectWithGuid(typeof(IOptionService).GUID, new ObjectCreator(CreateOptionService));

			// Register Project & Tools services and objects.
			if (((VsInitParameters)InitParameters).Features.ProjectSupport)
			{
				RegisterObjectWithGuid(typeof(IProjectService).GUID, new ObjectCreator(CreateProjectService));
				RegisterObjectWithGuid(ToolWindows.ObjectView, new ObjectCreator(CreateObjectViewControl));
			}

			// Register System Projects Common services.
			ServiceManager.RegisterService(typeof(IVsCommandService).GUID, new ServiceCreatorCallback(GetVsService));
			// These four interface ids share GetVsService, which answers with the shell service
			// registered under the matching generic interface.
			ServiceManager.RegisterService(typeof(IVsWindowService).GUID, new ServiceCreatorCallback(GetVsService));
			ServiceManager.RegisterService(typeof(IVsDocumentService).GUID, new ServiceCreatorCallback(GetVsService));
			ServiceManager.RegisterService(typeof(IVsOutputService).GUID, new ServiceCreatorCallback(GetVsService));
		}

		private object GetVsService(Guid serviceId)
		{
			// An id outside the four handled ones yields null.
			if (serviceId == typeof(IVsCommandService).GUID)
				return ServiceManager.GetService<ICommandService>();
			else if (serviceId == typeof(IVsWindowService).GUID)
				return ServiceManager.GetService<IWindowService>();
			else if (serviceId == typeof(IVsDocumentService).GUID)
				return ServiceManager.GetService<IDocumentService>();
			else if (serviceId == typeof(IVsOutputService).GUID)
				return ServiceManager.GetService<IOutputService>();
			else
				return null;
		}

		private object CreateCommandService()
		{
			return new VsCommandService();
		}

		private object CreateCommandBarService()
		{
			return new VsCommandBarService(serviceProvider);
		}

		private object CreateUIContextsService()
		{
			return new VsUIContextsService(serviceProvider);
		}

		private object CreateWindowService()
		{
			return new VsWindowService(serviceProvider);
		}

		private object CreatePropertyBrowserService()
		{
			return new VsPropertyBrowserService(serviceProvider);
		}

		private object CreateStatusBarService()
		{
			return new VsStatusBarService(serviceProvider);
		}

		private object CreateTextEditorService()
		{
			return new VsTextEditorService();
		}

		private object CreateDocumentService()
		{
			return new VsDocumentService(serviceProvider);
		}

		private object CreateOutputService()
		{
			return new VsOutputService(serviceProvider);
		}

		private object CreateErrorListService()
		{
			return new VsErrorListService(serviceProvider);
		}

		private object CreateFileChangeService()
		{
			return new VsFileChangeService(serviceProvider);
		}

		private object CreateProjectService()
		{
			return new VsProjectService();
		}

		private object CreateProjectUpdateManager()
		{
			// The project update manager is the project service itself, not a separate object.
			return ServiceManager.Projects;
		}

		private object CreateHelpService()
		{
			return new VsHelpService(serviceProvider);
		}

		private object CreateOptionService()
		{
			return new VsOptionService();
		}

		private object CreateObjectViewControl()
		{
			return new ObjectViewControl();
		}

		#endregion

		#region IVsUserSettings implementation.

		// VS invokes this on export
		public int ExportSettings(string categoryID, IVsSettingsWriter writer)
		{
			// Settings are written as Unicode XML under a single Settings root into memory, and
			// the bytes go to the IDE under the category id; any exception is traced and reported
			// as E_FAIL, and the writer is closed in every case.
			int hr = VSConstants.S_OK;
			XmlTextWriter xmlWriter = null;
			try
			{
				MemoryStream ms = new MemoryStream(512);
				xmlWriter = new XmlTextWriter(ms, Encoding.Unicode);
				xmlWriter.WriteStartElement("Settings");
				VsUserSettingsManager.ExportSettings(categoryID, xmlWriter);
				xmlWriter.WriteEndElement();
				xmlWriter.Flush();
				byte[] buffer = ms.ToArray();
				hr = writer.WriteSettingBytes(categoryID, buffer, buffer.Length);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				hr = VSConstants.E_FAIL;
			}
			finally
			{
				if (xmlWriter != null)
					xmlWriter.Close();
			}
			return hr;
		}

		// VS invokes this on import
		public int ImportSettings(string categoryID, IVsSettingsReader reader, uint flags, ref int restartRequired)
		{
			// No restart is ever requested; reads of up to 1 MB are accepted, and a read of zero
			// bytes counts as failure.
			restartRequired = 0;  // FALSE
			int hr = VSConstants.S_OK;
			XmlTextReader xmlReader = null;
			try
			{
				int bytesRead = 0;
				byte[] buffer = new byte[1 << 20];  // 1MB
				reader.ReadSettingBytes(categoryID, ref buffer[0], out bytesRead, buffer.Length);
				if (bytesRead > 0)
				{
					MemoryStream ms = new MemoryStream(buffer);
					xmlReader = new XmlTextReader(ms);
					// A null resolver keeps external references in the imported XML from being
					// fetched.
					xmlReader.XmlResolver = null;
					// MoveToContent lands on the root element and Read steps past it, so the
					// settings manager starts at the root's first child.
					xmlReader.MoveToContent();
					xmlReader.Read();
					VsUserSettingsManager.ImportSettings(categoryID, xmlReader);
				}
				else
					hr = VSConstants.E_FAIL;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				hr = VSConstants.E_FAIL;
			}
			finally
			{
				if (xmlReader != null)
					xmlReader.Close();
			}
			return hr;
		}

		#endregion

		#region IOleComponent implementation

		private void RegisterForIdleTime()
		{
			IOleComponentManager componentManager = serviceProvider.GetService(typeof(SOleComponentManager)) as IOleComponentManager;
			if (componentID == 0 && componentManager != null)
			{
				// Asks for both idle and periodic idle calls, with a 1000 ms interval between
				// periodic ones.
				OLECRINFO[] crinfo = new OLECRINFO[1];
				crinfo[0].cbSize = (uint)Marshal.SizeOf(typeof(OLECRINFO));
				crinfo[0].grfcrf = (uint)_OLECRF.olecrfNeedIdleTime |
					(uint)_OLECRF.olecrfNeedPeriodicIdleTime;
				crinfo[0].grfcadvf = (uint)_OLECADVF.olecadvfModal |
					(uint)_OLECADVF.olecadvfRedrawOff |
					(uint)_OLECADVF.olecadvfWarningsOff;
				crinfo[0].uIdleTimeInterval = 1000;
				int hr = componentManager.FRegisterComponent(this, crinfo, out componentID);
			}
		}

		#region IOleComponent Members

		public int FContinueMessageLoop(uint uReason, IntPtr pvLoopData, MSG[] pMsgPeeked)
		{
			// Returning 1 lets any modal message loop keep running.
			return 1;
		}

		public int FDoIdle(uint grfidlef)
		{
			// Unhandled-exception handling is set up on the first idle call, once the IDE is
			// running; returning 0 tells the manager no further idle work is pending.
			if (firstIdle)
			{
				firstIdle = false;
				UnhandledExceptionHelper.Initialize(false);
			}
			return 0;
		}

		public int FPreTranslateMessage(MSG[] pMsg)
		{
			// Returning 0 leaves every message to normal processing.
			return 0;
		}

		public int FQueryTerminate(int fPromptUser)
		{
			// Returning 1 never blocks the host from shutting down.
			return 1;
		}

		public int FReserved1(uint dwReserved, uint message, IntPtr wParam, IntPtr lParam)
		{
			return 1;
		}

		public IntPtr HwndGetWindow(uint dwWhich, uint dwReserved)
		{
			return IntPtr.Zero;
		}

		public void OnActivationChange(IOleComponent pic, int fSameComponent, OLECRINFO[] pcrinfo, int fHostIsActivating, OLECHOSTINFO[] pchostinfo, uint dwReserved)
		{
		}

		public void OnAppActivate(int fActive, uint dwOtherThreadID)
		{
		}

		public void OnEnterState(uint uStateID, int fEnter)
		{
		}

		public void OnLoseActivation()
		{
		}

		public void Terminate()
		{
		}
		#endregion

		#endregion

		#region Assembly resolver

		/// <summary>
		/// Matches only on the exact full name, so a request for another version or culture of a
		/// loaded assembly returns null.
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly asm in assemblies)
				if (asm.FullName == args.Name) return asm;
			return null;
		}

		#endregion
	}

	#region VsInitParameters

	/// <summary>
	/// Builds the shell's start-up parameters from the IDE's service provider and the product's
	/// company and product names.
	/// </summary>
	public class VsInitParameters : ShellInitParameters
	{
		public IVsServiceProvider ServiceProvider;
		public string UserSettingsFolder;

		public VsInitParameters(IProductInfo productInfo, IVsServiceProvider serviceProvider)
		{
			ServiceProvider = serviceProvider;
			ProductInfo = productInfo;
			// Version data comes from the IDE executable reported by DTE, or from this process's
			// main module when DTE is unavailable; a ProductVersion that Version cannot parse
			// makes the constructor throw.
			DTE dte = (DTE)VsServiceProvider.GetService(serviceProvider, typeof(DTE).GUID);     
		    string ed = dte != null ? dte.FileName : Process.GetCurrentProcess().MainModule.FileName;
		    var vi = FileVersionInfo.GetVersionInfo(ed);
			IdeType = IdeType.VS10;
			
			ApplicationName = vi.FileDescription;
			IdeVersion = new Version(vi.ProductVersion);
			if (dte != null) 
				IdeEdition = dte.Edition;
			
			string companyName = productInfo.GetString(ProductInfoString.CompanyName);
			string productName = productInfo.GetString(ProductInfoString.ProductName);
			// In a 64-bit process the root goes under WOW6432Node: company C and product P give
			// Software\WOW6432Node\C\P, against Software\C\P in a 32-bit process.
			if (IntPtr.Size > 4)
				RegistryRoot = String.Format(CultureInfo.CurrentCulture, @"Software\WOW6432Node\{0}\{1}",
					companyName, productName);
			else
				RegistryRoot = String.Format(CultureInfo.CurrentCulture, @"Software\{0}\{1}",
					companyName, productName);

			// The config folder uses the same company and product pair as a relative path, such as
			// C\P.
			ConfigFolderName = Path.Combine(companyName, productName);
		}
	}

	#endregion
}
