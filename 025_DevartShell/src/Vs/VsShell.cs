/*
 * Hosts the shell framework inside Visual Studio. VsShell wraps the host's COM service provider
 * and creates Visual Studio–backed shell services on demand. It routes file, project and editor
 * requests to the host's solution, document and UI shell interfaces. The constructor works out the
 * run mode, finds the host main window and registers an idle-time OLE component; Start then loads
 * the UI cache, settings, command services and startup modules. The BarManager kept in
 * ServiceManager.Globals and the OLE component cookie are shared between setup and Dispose, and
 * VsInitParameters derives registry, configuration and host version data.
 */
namespace Devart.Shell.Vs
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;
    using Color = System.Drawing.Color;

    using Devart.Common;
    using Devart.Shell;
    using Devart.Shell.Controls;
    using Devart.Shell.Debugging;
    using Constants = Devart.Shell.Constants;
    using Devart.Shell.Help;
    using Devart.Shell.Options;
    using Devart.Shell.Projects;
    using Devart.Shell.Vs.Debugging;
    using Devart.Shell.Utils;

    using DevExpress.XtraBars;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.TextManager.Interop;

	using MsVsShell = Microsoft.VisualStudio.Shell;

	using Debugger = EnvDTE.Debugger;

    #region VsShell class

	public class VsShell : Shell,
		IUIShell, IVsUserSettings, IOleComponent
	{
		#region Constructor, destructor

		/// <summary>
		/// The constructor can abort by throwing OperationAbortedException in two cases. One is an
		/// empty RegistryRoot. The other is a host launched with a nonzero "setup" command-line
		/// option, in which case the UI cache is still built and the shell is disposed before the
		/// throw.
		/// </summary>
		public VsShell(VsInitParameters parameters)
			: base(parameters)
		{
			if (string.IsNullOrEmpty(parameters.RegistryRoot))
			{
                throw new OperationAbortedException();
			}

			// Hooked before InitializeCore, so load requests raised during initialization can be
			// answered from assemblies already loaded in the domain.
			AppDomain.CurrentDomain.AssemblyResolve += 
				new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            // Every service creator below, InitializeCoreSettings and the idle-time registration
            // read this field, so it is set before anything else.
            this.serviceProvider = new VsServiceProvider(parameters.ServiceProvider);

			// call base method
			this.InitializeCore();
			
			// use custom caption format
            Application.SafeTopLevelCaptionFormat = 
                parameters.ProductInfo.GetString(ProductInfoString.MainWindowCaption);

			IVsAppCommandLine appCommandLine = 
				(IVsAppCommandLine)serviceProvider.GetService(typeof(SVsAppCommandLine));

			int setup;
			string value;
			// A non-negative HRESULT means the lookup succeeded, and setup receives a nonzero
			// value only when the option is present.
			if (appCommandLine != null && 
                appCommandLine.GetOption("setup", out setup, out value) >= 0 &&
                setup != 0)
			{
				// In setup mode the shell only writes its UI cache and then tears itself down; the
				// exception tells the caller that no usable shell exists.
				this.guiMode = GUIMode.Setup;
				CreateUICache(false);
				Dispose();
				throw new OperationAbortedException();
			}

			object vsStartupAutomationMode;
			IVsShell shell = 
				(IVsShell) serviceProvider.GetService(typeof(SVsShell));
			// The property may come back as bool, int or long. Any true or nonzero value selects
			// automation mode; otherwise guiMode keeps its Normal default.
			if (shell.GetProperty(AutomationLaunchedPropertyId, 
				out vsStartupAutomationMode) == VSConstants.S_OK)
			{
				if (vsStartupAutomationMode is bool && (bool) vsStartupAutomationMode ||
					vsStartupAutomationMode is int && (int) vsStartupAutomationMode != 0 ||
					vsStartupAutomationMode is long && (long) vsStartupAutomationMode != 0)
				{
					this.guiMode = GUIMode.Automation;
				}
			}

			object hWndObj = null;
            // Both ids are captured before enumeration because EnumWindowsCallbackProcVs10
            // compares every window against them.
            currentThreadId = UnsafeNativeMethods.GetCurrentThreadId();
            currentProcessId = Process.GetCurrentProcess().Id;

            UnsafeNativeMethods.EnumWindows(
                new UnsafeNativeMethods.EnumWindowsCallback2(this.EnumWindowsCallbackProcVs10), ref hWndObj);

            // hWndObj stays null when no window matches, and MainWindow is then left unchanged.
            if (hWndObj != null)
			{
				ServiceManager.MainWindow = (Win32Window) hWndObj;
			}

			Tracer.WriteLine("Registering VsShell as OLE component...");
			// Registration happens once; the cookie stored in componentID is what Dispose later
			// revokes.
			this.RegisterForIdleTime();
		}

		#endregion

		#region Start stop

        /// <summary>
        /// InitializeCoreSettings creates the BarManager global and sets the user settings registry
        /// path. Requesting the command and command bar services runs their lazy creators before
        /// startup modules load. Command handlers are registered last.
        /// </summary>
        public override void Start()
		{
			this.LoadUICache();
			this.InitializeCoreSettings();

			// The returned instances are discarded; these calls only force creation through the
			// creators registered in RegisterObjectsWithGuid.
			ServiceManager.GetService(typeof(ICommandService));
			ServiceManager.GetService(typeof(ICommandBarService));
					
            ((ModuleManager)ServiceManager.Modules).LoadStartupModules();

		    this.RegisterCommandHandlers();
        }

		/// <summary>
		/// Teardown runs in three steps. First it revokes the idle-time component registered by the
		/// constructor, then the base disposes, then the BarManager fetched beforehand from the
		/// globals is disposed.
		/// </summary>
		public override void Dispose()
		{
            BarManager barManager = null;
			if (ServiceManager.Globals != null && 
                ServiceManager.Globals.GetVariableExists("BarManager"))
				barManager = (BarManager)ServiceManager.Globals["BarManager"];

		    // componentID is zero when registration never happened or was already revoked, so a
		    // repeated Dispose skips this block.
		    if (componentID != 0)
			{
				IOleComponentManager mgr = 
					serviceProvider.GetService(typeof(SOleComponentManager)) as IOleComponentManager;
				if (mgr != null)
					mgr.FRevokeComponent(componentID);
				componentID = 0;
			}

		    base.Dispose();

		    if (barManager != null)
                barManager.Dispose();
        }

		public override void InitializeCoreSettings()
		{
			base.InitializeCoreSettings();

			// The BarManager gets a bare Control as its form and shares the shell image list. It
			// is stored under the "BarManager" key that Dispose looks up.
			var barManager = new BarManager();
			barManager.Form = new Control();
            barManager.Images = ServiceManager.Images.ImageList;
			ServiceManager.Globals["BarManager"] = barManager;
			// The wrapped provider is also exposed through the globals under
			// Constants.ServiceProvider.
			ServiceManager.Globals[Constants.ServiceProvider] = serviceProvider;

			ILocalRegistry2 localRegistry = 
				serviceProvider.GetService(typeof(SLocalRegistry)) as ILocalRegistry2;
			string root;
			localRegistry.GetLocalRegistryRoot(out root);

			// set UserSettings registry path
			VsUserSettingsManager.RegistryKeyPath =
				string.Concat(root, @"\UserSettings\", 
                    ((VsInitParameters)InitParameters).UserSettingsFolder);
		}

		protected override void RegisterCoreServices()
		{
			base.RegisterCoreServices();
			// Requested only to force the option service's creator to run during core
			// registration.
			ServiceManager.GetService(typeof(IOptionService));
		}

        #endregion

		/// <summary>
		/// Normal unless the constructor found the automation flag. Setup is only assigned right
		/// before the constructor throws, so a constructed shell never reports it.
		/// </summary>
		public GUIMode GUIMode 
		{
			get { return this.guiMode; }
		}

		#region IUIShell Members

		/// <summary>
		/// Opens through OpenEditor with the default view and factory, ignoring its return value.
		/// The result is true only if the running document table then finds the path. An empty path
		/// throws from OpenEditor.
		/// </summary>
		public bool OpenFile(string filePath, Encoding encoding)
		{
			this.OpenEditor(filePath, null, Guid.Empty, encoding, null, null);

			IVsRunningDocumentTable rdt = 
				(IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));

			uint itemId;
			IVsHierarchy hierarchyHandle;
			uint docCookie;
			IntPtr docData = IntPtr.Zero;
			int hr = 
				rdt.FindAndLockDocument(
                    (uint)_VSRDTFLAGS.RDT_NoLock, 
                    filePath, 
                    out hierarchyHandle, 
                    out itemId, 
                    out docData,
                    out docCookie);

			return hr == VSConstants.S_OK;
		}

		/// <summary>
		/// A fully loaded solution is closed first with SolutionCloseDefaultFlags, and a failed
		/// close returns false before anything is opened. The project file is then opened with
		/// CPF_OPENFILE and an empty project type GUID, and the result is true only for S_OK.
		/// </summary>
		public bool OpenProject(string projectFilePath)
		{
			IVsSolution sol = 
				this.serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
			object pbSolutionIsFullyLoaded = null;
			sol.GetProperty(SolutionLoadedPropertyId, out pbSolutionIsFullyLoaded);

			// The property value is unboxed as bool, so the host must return a boolean here.
			if ((bool)pbSolutionIsFullyLoaded &&
				sol.CloseSolutionElement(SolutionCloseDefaultFlags, null, 0) != VSConstants.S_OK)
			{
				return false;
			}

			IVsExternalFilesManager extFilesMgr = 
				serviceProvider.GetService(typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager; 
			IVsProject extFilesProj; 
			extFilesMgr.GetExternalFilesProject(out extFilesProj); 

			Guid clsId = Guid.Empty;
			IntPtr projHandle = IntPtr.Zero;
			int hr = 
				sol.CreateProject(ref clsId, 
                    projectFilePath, 
                    null, 
                    null, 
                    (uint)__VSCREATEPROJFLAGS.CPF_OPENFILE, 
                    ref clsId,
				    out projHandle);
			
			return hr == VSConstants.S_OK;
		}

		public bool OpenProject(IProject project)
		{
			throw new NotImplementedException("This method should not be called under VS.");
		}

		/// <summary>
		/// Opens or activates a document and returns its shell window. It returns null when the
		/// document service has no entry for the moniker or when no logical view mapping succeeds.
		/// An already open document is reused. Otherwise the document opens through its owning
		/// hierarchy if one is known, or through a temporary item in the invisible default project.
		/// </summary>
		public IDocumentWindow OpenEditor(string moniker, string view, Guid factoryId, 
            Encoding encoding, IHierarchy hierarchy, INode node)
		{
			if (string.IsNullOrEmpty(moniker))
			{
                throw new ArgumentException("Document moniker must be specified.", "moniker");
			}

			int hr;
			IVsUIShellOpenDocument openUIDoc = 
				serviceProvider.GetService(typeof(SVsUIShellOpenDocument))
                    as IVsUIShellOpenDocument;

			Guid logicalView = VSConstants.LOGVIEWID_Primary;
			// Any other view name, including null, keeps the primary logical view. The name is
			// used again at the end to pick the active document view.
			switch (view)
			{
				case "Text":
                    logicalView = VSConstants.LOGVIEWID_TextView;
					break;
				case "Code":
                    logicalView = VSConstants.LOGVIEWID_Code;
					break;
				case "Design":
                    logicalView = VSConstants.LOGVIEWID_Designer;
					break;
			}

            IVsUIHierarchy isDocOpenUIHierarchy;
            uint[] isDocOpenItemId = new uint[1] { VSConstants.VSITEMID_NIL };
            int isDocOpenFound;
            IVsWindowFrame isDocOpenWindowFrame;
			// A null hierarchy with VSITEMID_NIL asks whether the moniker is open anywhere;
			// isDocOpenFound and the returned frame decide which branch runs below.
			hr = openUIDoc.IsDocumentOpen(null, 
                VSConstants.VSITEMID_NIL, 
                moniker, 
				ref logicalView, 
                IsDocumentOpenFlags, 
                out isDocOpenUIHierarchy, 
				isDocOpenItemId, 
                out isDocOpenWindowFrame, 
                out isDocOpenFound);

			// Ensured before either branch, since the not-open branch may add a temporary item to
			// this project.
			VsInvisibleProject invisibleProj = ((VsDocumentService)ServiceManager.Documents).DefaultProject;
			invisibleProj.EnsureSolutionExists(true);

            IVsUIHierarchy openUIHierarchy;
            uint openItemId;
            int __isExternalDoc;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider docServiceProvider;
			// The owning hierarchy found here is the fallback when no node is given.
			hr = 
				openUIDoc.IsDocumentInAProject(moniker, 
                out openUIHierarchy, 
                out openItemId, 
                out docServiceProvider, 
                out __isExternalDoc);

			IVsUIHierarchy uiHier = null;
			uint itemId = VSConstants.VSITEMID_NIL;
			// An explicit node takes priority over the hierarchy reported by IsDocumentInAProject.
			if (node != null)
			{
				VsProjUtil.Node2HierItemId(node, out uiHier, out itemId, serviceProvider);
			}

			IVsWindowFrame winFrame = null;
			if (isDocOpenFound == 0)
			{
				// For file documents, the standard editor factory GUID is fetched into gdlgGUID.
				// For other documents, gdlgGUID stays Guid.Empty and physicalView stays empty.
				bool isFileDoc = 
                    ServiceManager.Documents.IsFileDocument(moniker);

				Guid gdlgGUID = Guid.Empty;
				string dlgTitle = string.Empty;
				Guid editorFactoryId;
				string physicalView;
				if (isFileDoc)
				{
                    IVsEditorFactory factory;
					hr = openUIDoc.GetStandardEditorFactory(0, 
                        ref gdlgGUID, 
                        moniker, 
                        ref logicalView,
					    out dlgTitle, out factory);
				}

				editorFactoryId = factoryId;
				physicalView = string.Empty;

				if (isFileDoc)
				{
					// With no requested factory the standard one is used, making editorFactoryId
					// equal gdlgGUID. That equality later selects the standard open calls instead
					// of the specific-editor ones.
					if (editorFactoryId == Guid.Empty)
					{
						editorFactoryId = gdlgGUID;
					}
					hr = 
                        openUIDoc.MapLogicalView(ref editorFactoryId, 
                            ref logicalView, 
                            out physicalView);

					// If the requested factory cannot map the view, the standard factory is tried
					// once; a second failure returns null without opening anything.
					if (hr < 0 && editorFactoryId != gdlgGUID)
					{
						editorFactoryId = gdlgGUID;
						hr = 
                            openUIDoc.MapLogicalView(ref editorFactoryId, 
                                ref logicalView, 
                                out physicalView);
					}

					if (hr < 0)
					{
						return null;
					}
				}

				if (uiHier == null)
				{
					uiHier = openUIHierarchy;
					itemId = openItemId;
				}

				if (uiHier != null)
				{
					// Example: an empty factoryId makes editorFactoryId equal gdlgGUID, so
					// OpenDocumentViaProject is used. A custom factory GUID instead goes through
					// OpenDocumentViaProjectWithSpecific with the mapped physical view.
					if (editorFactoryId != gdlgGUID)
						hr = openUIDoc.OpenDocumentViaProjectWithSpecific(moniker,
							0, 
							ref editorFactoryId, 
							physicalView, 
							ref logicalView,
							out docServiceProvider, 
							out openUIHierarchy, 
							out openItemId, 
							out winFrame);
					else
						hr = openUIDoc.OpenDocumentViaProject(moniker, 
							ref logicalView, 
							out docServiceProvider,
							out openUIHierarchy, 
							out openItemId, 
							out winFrame);
				}
				else
				{
					// With no owning hierarchy, the document is added to the invisible project
					// only for the open call. It is handed to the external files manager when a
					// frame exists, and the item is then removed whether or not the open
					// succeeded.
					uiHier = invisibleProj;
					itemId = invisibleProj.AddItem(moniker);
					
					if (editorFactoryId != gdlgGUID)
						hr = openUIDoc.OpenSpecificEditor(0, moniker, 
							ref editorFactoryId, physicalView,
							ref logicalView, "%3",
                            invisibleProj,
							itemId, IntPtr.Zero, 
                            (Microsoft.VisualStudio.OLE.Interop.IServiceProvider) serviceProvider,
							out winFrame);
					else
						hr = openUIDoc.OpenStandardEditor(
							(uint)__VSOSEFLAGS.OSE_ChooseBestStdEditor,
							moniker, ref logicalView, "%3",
                            uiHier,
							itemId, IntPtr.Zero,
							(Microsoft.VisualStudio.OLE.Interop.IServiceProvider) serviceProvider,
							out winFrame);

					if (winFrame != null)
					{
						IVsExternalFilesManager extFilesMgr = serviceProvider.GetService(
							typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager;

						hr = extFilesMgr.TransferDocument(moniker, moniker, winFrame);
					}

					invisibleProj.RemoveItem(itemId);
				}
			}
			else
			{
				// The existing frame is reused. A warning is shown only when the caller's node
				// resolves to a different hierarchy than the one holding the document.
				if (uiHier != null && uiHier != openUIHierarchy)
				{
					ServiceManager.Messages.ShowWarning(null, ShellSR.DocumentOpenedByAnotherProject);
				}

				winFrame = isDocOpenWindowFrame;
			}
			
			if (winFrame != null)
			{
				winFrame.Show();
			}

			// The returned window comes from the shell document service, not from winFrame. When
			// the view name matches a document view, that view becomes active.
			IDocument doc = ServiceManager.Documents.FindDocument(moniker);
			if (doc != null)
			{
                var docWindow = doc.Window;
				if (!string.IsNullOrEmpty(view))
				{
					IDocumentView docView = doc.Views[view];
					if (docWindow != null && docView != null)
					{
						docWindow.ActiveView = docView;
					}
				}
                return docWindow;
            }
            return null;
		}

        /// <summary>
        /// Returns false without saving when project support is off in the init features.
        /// </summary>
        public bool SaveProject(IProject project, SaveOptions saveOptions)
		{
			return ((VsInitParameters)this.InitParameters).Features.ProjectSupport &&
				((VsProjectService)ServiceManager.Projects).SaveProject(project, saveOptions);
		}

		/// <summary>
		/// A null project leaves hierarchy null for the close call. A project with no matching
		/// hierarchy returns false.
		/// </summary>
		public bool CloseProject(IProject project, SaveOptions saveOptions)
		{
			IVsHierarchy hierarchy = null;
			if (project != null)
			{
				hierarchy = VsProjUtil.Proj2Hier(project, serviceProvider);
				if (hierarchy == null)
				{
					return false;
				}
			}

			IVsSolution sol = 
				this.serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;

			// Only the save-mode bits are kept, and the masked value must equal one of the three
			// modes exactly; any other combination throws ArgumentException.
			saveOptions = saveOptions & SaveOptions.SaveAllFlag;

			uint options;
			switch (saveOptions)
			{
				case SaveOptions.PromptIfUnsavedFlag:
					options = SolutionClosePromptFlags;
					break;
				case SaveOptions.NoSaveFlag:
					options = SolutionCloseDefaultFlags;
					break;
				case SaveOptions.SaveIfDirtyFlag:
					options = SolutionCloseSaveIfDirtyFlags;
					break;
				default:
                    throw new ArgumentException("Invalid save option.", "saveOptions");
			}

			return sol.CloseSolutionElement(
				options, 
				hierarchy, 0) == VSConstants.S_OK;
		}

		/// <summary>
		/// Runs the standard AddNewItem command on the hierarchy of the project's first child;
		/// nothing runs when that hierarchy is not found. The method returns false in every case.
		/// </summary>
		public bool ShowNewItemDialog(string[] groups, IProject project, INode folder)
		{
			if (project != null)
			{
				var pguidCmdGroup = 
					typeof(VSConstants.VSStd97CmdID).GUID;

                IVsUIHierarchy oUIHier;
                uint itemId;
				VsProjUtil.Node2HierItemId(project.GetChild(null, 0),
					out oUIHier, out itemId, serviceProvider); 

				if (oUIHier != null)
				{
					((IOleCommandTarget)oUIHier).Exec(
						ref pguidCmdGroup, 
                        (uint)VSConstants.VSStd97CmdID.AddNewItem,
						(uint) OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, 
						IntPtr.Zero, IntPtr.Zero);
				}
			}

			return false;
		}

		/// <summary>
		/// Shows the host open-file dialog with multi-select and returns the full paths of the
		/// chosen files. It returns an empty array when the dialog call fails. encoding is always
		/// Encoding.Default.
		/// </summary>
		public string[] SelectDocumentFilesViaOpenDialog(string initialDirectory, 
			out Encoding encoding, string defaultFileFilter)
		{
			encoding = Encoding.Default;

			IVsUIShell shell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;

			// The buffer holds 0x1000 UTF-16 characters, hence the doubled byte size; writing a
			// zero Int32 starts it with an empty file name.
			int size = 0x1000;
			IntPtr fileBuffer = Marshal.AllocCoTaskMem(size * 2);
			Marshal.WriteInt32(fileBuffer, 0);

			VSOPENFILENAMEW[] nameArray = new VSOPENFILENAMEW[1];
			nameArray[0] = new VSOPENFILENAMEW();
			nameArray[0].lStructSize = (uint)Marshal.SizeOf(nameArray[0]);
			nameArray[0].hwndOwner = ServiceManager.Windows.DialogOwner.Handle;
			nameArray[0].dwFlags = (uint)__VSOPENFILEFLAGS.OFN_ALLOWMULTISELECT;
			nameArray[0].pwzDlgTitle = ShellSR.OpenFileDialogCaption;
			nameArray[0].nMaxFileName = (uint)size;
			nameArray[0].pwzFileName = fileBuffer;
			nameArray[0].pwzInitialDir = initialDirectory;
			nameArray[0].nFileExtension = 0;
			nameArray[0].nFileOffset = 0;
			nameArray[0].dwHelpTopic = 0;

			string filter = ((AbstractDocumentService)ServiceManager.Documents).GetOpenDialogFilter(FilterUsages.AllFilters);
			// The shell filter separates descriptions and patterns with '|'. Swapping in NUL and
			// appending one more gives the NUL-separated, double-NUL-terminated form the dialog
			// reads.
			nameArray[0].pwzFilter = filter.Replace('|', '\0') + "\0";

			uint filterIndex = 0;
			if (!string.IsNullOrEmpty(defaultFileFilter))
			{
				string[] nameParts =
					defaultFileFilter.Split(new char[] { '|' });

				// Only the part of defaultFileFilter after its first '|' is compared,
				// case-insensitively, with the odd-indexed patterns of the full filter. Example:
				// filter "A|*.a|B|*.b" and default "B|*.b" match at i = 3, giving filterIndex 3 /
				// 2 = 1. No match leaves 0.
				if (nameParts.Length > 1)
				{
					string[] filterParts = filter.Split(new char[] { '|' });
					for (uint i = 1; i < filterParts.Length; i += 2)
					{
						if (string.Compare(filterParts[i], nameParts[1], true,
							CultureInfo.InvariantCulture) == 0)
						{
							filterIndex = i / 2;
							break;
						}
					}
				}
			}
			nameArray[0].nFilterIndex = filterIndex;
			int hr = shell.GetOpenFileNameViaDlg(nameArray);

			var fileNames = new List<string>();
			if (hr >= 0)
			{
				// The buffer is a run of NUL-terminated strings ending with an empty one. An entry
				// that is a directory and not a file becomes the prefix for the names after it,
				// and the others are combined with that prefix. Example: "C:\d", "a.sql", "b.sql",
				// "" yields C:\d\a.sql and C:\d\b.sql. A single full path combines with the empty
				// prefix unchanged.
				long offset = 0;
				string directory = string.Empty;
				while (true)
				{
					string fileName = 
						Marshal.PtrToStringUni(new IntPtr(fileBuffer.ToInt64() + offset));
					if (string.IsNullOrEmpty(fileName))
					{
						break;
					}
					else if (!File.Exists(fileName) && Directory.Exists(fileName))
					{
						directory = fileName;
					}
					else
					{
						fileNames.Add(Path.Combine(directory, fileName));
					}
					// The offset counts bytes: two per UTF-16 character plus two for the
					// terminator.
					offset += (fileName.Length + 1) * 2;
				}
			}

			// Freed after parsing, since every name was copied out with PtrToStringUni.
			Marshal.FreeCoTaskMem(fileBuffer);

			string[] result = new string[fileNames.Count];
			fileNames.CopyTo(result);
			return result;
		}

		/// <summary>
		/// UI context changes are suspended while the files open and are resumed in finally, even
		/// if an open throws. The loop stops at the first file that OpenFile reports as missing
		/// from the running document table.
		/// </summary>
		public void OpenFilesViaOpenDialog(string initialDirectory, out Encoding encoding, 
            string defaultFileFilter)
		{
			var names = 
				SelectDocumentFilesViaOpenDialog(null, out encoding, defaultFileFilter);
			if (names != null)
			{
                ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
                try
                {
                    foreach (string fileName in names)
                    {
                        if (!OpenFile(fileName, encoding))
                            break;
                    }
                }
                finally
                {
                    ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
                }
            }
        }
		#endregion

		/// <summary>
		/// The TextEditor and Project command groups are registered before base.SetupUI, and the
		/// custom UI contexts after it. Project commands and ProjectUI are set up only with project
		/// support, matching RegisterCommandHandlers and RegisterObjectsWithGuid.
		/// </summary>
		public override void SetupUI()
		{
			// Forces creation of the project service before any command setup runs.
			ServiceManager.GetService(typeof(IProjectService));
			ICommandService commands = ServiceManager.Commands;
			ICommandBarService cmdBars = ServiceManager.CommandBars;
			IUIContextsService contexts = ServiceManager.UIContexts;

			// Text editor commands
            commands.RegisterCommandGroup("TextEditor", typeof(Shell).GUID);

			// Project commands
			commands.RegisterCommandGroup("Project", typeof(Shell).GUID);

            base.SetupUI();

			// Set up custom UI contexts
            contexts.RegisterUIContext("VsCoreEditor",
                VSConstants.GUID_TextEditorFactory);

			contexts.RegisterUIContext("VsDocument",
				new Guid("{44CCAC47-4BB9-4cac-9C0F-4AE71348EE8E}"));

            VsStandardCommands.SetupUI();
            TextEditorUI.SetupUI();

            if (((VsInitParameters)InitParameters).Features.ProjectSupport)
            {
			    commands.AddCommand("ProjectUnload", "Project", null, 
				    ProjectsSR.CmdProjectUnloadText, ProjectsSR.CmdProjectUnloadToolTip, 
                    -1,
				    CommandBehaviour.ExecuteAfterCommandHandled);
			    commands.AddCommand("ProjectReload", "Project", null, 
				    ProjectsSR.CmdProjectReloadText, ProjectsSR.CmdProjectReloadToolTip, 
                    -1,
				    CommandBehaviour.ExecuteAfterCommandHandled);
			    commands.AddCommand("ProjectSetAsStartup", "Project", null, 
				    ProjectsSR.CmdProjectSetAsStartupText, ProjectsSR.CmdProjectSetAsStartupToolTip, 
				    -1,
				    CommandBehaviour.ExecuteAfterCommandHandled);
                ProjectUI.SetupUI();
            }
		}
        
		/// <summary>
		/// VsCommandTable is initialized before the base and standard handlers register; project
		/// handlers are added only with project support.
		/// </summary>
		protected override void RegisterCommandHandlers()
		{
			// Register commands
            VsCommandTable.InitializeTable();
            base.RegisterCommandHandlers();

            var features = ((VsInitParameters)InitParameters).Features;
		    VsStandardCommands.RegisterCommandHandlers(this,
                features.ProjectSupport);

		    if (features.ProjectSupport)
            {
                ProjectUI.RegisterCommandHandlers(this);
            }
		}

        #region Feature support

        #region DesktopSupport

        /// <summary>
        /// EnumWindows callback that stops the enumeration by returning false at the first window
        /// whose class name equals "wndclass_desked_gsk". It wraps that window's handle in objOut.
        /// The class name is read into at most 127 characters.
        /// </summary>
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

        /// <summary>
        /// EnumWindows callback used by the constructor. The first window created by this process
        /// and thread whose style has the system menu bit becomes the result, and returning false
        /// stops the enumeration; returning true moves to the next window.
        /// </summary>
        private bool EnumWindowsCallbackProcVs10(IntPtr hWnd, ref object hWndOut)
        {
            int windowProcessId;
            int windowThreadId = 
                UnsafeNativeMethods.GetWindowThreadProcessId(hWnd, out windowProcessId);
            if (windowProcessId == currentProcessId &&
                windowThreadId == currentThreadId &&
                (UnsafeNativeMethods.GetWindowLong(hWnd, (int)WindowLongFlags.GWL_STYLE) &
                 (int)SetWindowLongFlags.WS_SYSMENU) != 0)
            {
                hWndOut = new Win32Window(hWnd);
                return false;
            }
            return true;
        }

        #endregion
        
        #region OptionSupport

        /// <summary>
        /// Known ids get Visual Studio–specific option groups; every other id falls through to the
        /// base implementation.
        /// </summary>
        public override IOptionGroup CreateOptionGroup(string id)
        {
            switch (id)
            {
                case "Shell":
                    return new ShellOptionGroup();
                case "Text":
                    return new TextOptionGroup();
                case "Debugger":
                    return new Debugging.DebuggerOptionGroup();

            }
            return base.CreateOptionGroup(id);
        }

        #endregion

        #endregion

        #region Services registration

		protected override object CreateModuleManager()
		{
			return new VsModuleManager(serviceProvider);
		}

		/// <summary>
		/// Each creator runs when its service is first requested by GUID. The project service and
		/// the object view are registered only with project support.
		/// </summary>
		protected override void RegisterObjectsWithGuid()
		{
			base.RegisterObjectsWithGuid();

			RegisterObjectWithGuid(typeof(ICommandService).GUID, 
				new ObjectCreator(CreateCommandService));
			RegisterObjectWithGuid(typeof(ICommandBarService).GUID, 
				new ObjectCreator(CreateCommandBarService));
			RegisterObjectWithGuid(typeof(IUIContextsService).GUID,
				new ObjectCreator(CreateUIContextsService));
			RegisterObjectWithGuid(typeof(IWindowService).GUID,
                new ObjectCreator(CreateWindowService));
            RegisterObjectWithGuid(typeof(IPropertyBrowserService).GUID,
                new ObjectCreator(CreatePropertyBrowserService));
			RegisterObjectWithGuid(typeof(IStatusBarService).GUID, 
				new ObjectCreator(CreateStatusBarService));
			RegisterObjectWithGuid(typeof(ITextEditorService).GUID,
				new ObjectCreator(CreateTextEditorService));
			RegisterObjectWithGuid(typeof(IDocumentService).GUID, 
				new ObjectCreator(CreateDocumentService));
			RegisterObjectWithGuid(typeof(IOutputService).GUID, 
				new ObjectCreator(CreateOutputService));
			RegisterObjectWithGuid(typeof(IErrorListService).GUID, 
				new ObjectCreator(CreateErrorListService));
			RegisterObjectWithGuid(typeof(IFileChangeService).GUID,
				new ObjectCreator(CreateFileChangeService));
			RegisterObjectWithGuid(typeof(IDebuggerService).GUID, 
				new ObjectCreator(CreateDebuggerService));
            RegisterObjectWithGuid(typeof(IProjectUpdateManager).GUID,
                new ObjectCreator(CreateProjectUpdateManager));
            RegisterObjectWithGuid(typeof(IHelpService).GUID,
                new ObjectCreator(CreateHelpService));
            RegisterObjectWithGuid(typeof(IOptionService).GUID,
                new ObjectCreator(CreateOptionService));

            if (((VsInitParameters)InitParameters).Features.ProjectSupport)
            {
                RegisterObjectWithGuid(typeof(IProjectService).GUID, 
				    new ObjectCreator(CreateProjectService));
                RegisterObjectWithGuid(ToolWindows.ObjectView,
				    new ObjectCreator(CreateObjectViewControl));
            }

			// for internal use
			ServiceManager.RegisterService(typeof(IVsCommandService).GUID, 
				new ServiceCreatorCallback(this.GetVsService));
			ServiceManager.RegisterService(typeof(IVsWindowService).GUID, 
				new ServiceCreatorCallback(this.GetVsService));
			ServiceManager.RegisterService(typeof(IVsDocumentService).GUID,
				new ServiceCreatorCallback(this.GetVsService));
			ServiceManager.RegisterService(typeof(IVsOutputService).GUID, 
				new ServiceCreatorCallback(this.GetVsService));
		}

		/// <summary>
		/// Unknown ids return null.
		/// </summary>
		private object GetVsService(Guid serviceId)
		{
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

		private object CreateDebuggerService()
		{
			return new VsDebuggerService(serviceProvider);
		}

		private object CreateProjectService()
		{
			return new VsProjectService();
		}

		private object CreateProjectUpdateManager()
		{
			// No new object is built: the project update manager is whatever
			// ServiceManager.Projects returns.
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

		#region IVsUserSettings Members

		/// <summary>
		/// Settings are serialized as UTF-16 XML wrapped in a Settings element and passed to the
		/// writer as one byte blob under categoryID. Any exception is traced and reported as
		/// E_FAIL.
		/// </summary>
		public int ExportSettings(string categoryID, IVsSettingsWriter writer)
		{
			int hr = VSConstants.S_OK;
			XmlTextWriter xw1 = null;
			try
			{
				var ms = new MemoryStream(512);
				xw1 = new XmlTextWriter(ms, Encoding.Unicode);

				// write settings
				xw1.WriteStartElement("Settings");
				VsUserSettingsManager.ExportSettings(categoryID, xw1);
				xw1.WriteEndElement();

				// Flush moves the buffered XML into the stream before its bytes are taken.
				xw1.Flush();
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
				if (xw1 != null)
				{
					xw1.Close();
				}
			}
			return hr;
		}

		/// <summary>
		/// restartRequired is always reported as 0. A read of zero bytes gives E_FAIL, and
		/// exceptions are traced and also give E_FAIL.
		/// </summary>
		public int ImportSettings(string categoryID, IVsSettingsReader reader, 
			uint flags, ref int restartRequired)
		{
			restartRequired = 0;
			int hr = VSConstants.S_OK;
			XmlTextReader xtr = null;
			try
			{
				int readBytes = 0;
				// The fixed buffer size, passed as buffer.Length, limits what a single read can
				// return.
				byte[] buffer  = new byte[1024 * 1024];

				reader.ReadSettingBytes(categoryID, ref buffer[0], 
					out readBytes, buffer.Length);

				if (readBytes > 0)
				{
					xtr = new XmlTextReader(new MemoryStream(buffer));
					// Clearing XmlResolver stops the reader from resolving external resources
					// while parsing.
					xtr.XmlResolver = null;
					// MoveToContent lands on the root element and Read steps past it, so the
					// import starts at the root's first child node.
					xtr.MoveToContent();
					xtr.Read();

					// read settings
					VsUserSettingsManager.ImportSettings(categoryID, xtr);
				}
				else
				{
					hr = VSConstants.E_FAIL;
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				hr = VSConstants.E_FAIL;
			}
			finally
			{
				if (xtr != null)
				{
					xtr.Close();
				}
			}
			return hr;
		}
		#endregion

		#region IOleComponent Members

		/// <summary>
		/// Registers this shell with the OLE component manager for idle and periodic idle time at a
		/// 1000 ms interval. A nonzero componentID blocks a second registration.
		/// </summary>
		void RegisterForIdleTime()
		{
			IOleComponentManager mgr = 
				serviceProvider.GetService(typeof(SOleComponentManager)) as IOleComponentManager;

			if (componentID == 0 && mgr != null)
			{
				OLECRINFO[] crinfo = new OLECRINFO[1];
				crinfo[0].cbSize = (uint)Marshal.SizeOf(typeof(OLECRINFO));
				crinfo[0].grfcrf = (uint)_OLECRF.olecrfNeedIdleTime | 
					(uint)_OLECRF.olecrfNeedPeriodicIdleTime;
				crinfo[0].grfcadvf = (uint)_OLECADVF.olecadvfModal | 
					(uint)_OLECADVF.olecadvfRedrawOff | (uint)_OLECADVF.olecadvfWarningsOff;
				crinfo[0].uIdleTimeInterval = 1000;
				mgr.FRegisterComponent(this, crinfo, out componentID);
			}
		}

		/// <summary>
		/// Returning 1 always lets the message loop continue.
		/// </summary>
		public int FContinueMessageLoop(uint uReason, IntPtr pvLoopData, MSG[] pMsgPeeked)
		{
			return 1;
		}

		/// <summary>
		/// firstIdle makes the unhandled-exception setup run on the first idle callback only.
		/// </summary>
		bool firstIdle = true;
		public int FDoIdle(uint grfidlef)
		{
			if (firstIdle)
			{
				firstIdle = false;
                Devart.Shell.ErrorReport.UnhandledExceptionHelper.Initialize(false);
            }
            return VSConstants.S_OK;
		}

		/// <summary>
		/// Returning 0 leaves every message to normal processing.
		/// </summary>
		public int FPreTranslateMessage(MSG[] pMsg)
		{
			return 0;
		}

		/// <summary>
		/// Returning 1 always allows termination without prompting.
		/// </summary>
		public int FQueryTerminate(int fPromptUser)
		{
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

		public void OnActivationChange(IOleComponent pic, int fSameComponent, 
			OLECRINFO[] pcrinfo, int fHostIsActivating, OLECHOSTINFO[] pchostinfo, uint dwReserved)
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

        #region Private variables

        /// <summary>
        /// Raw host values. AutomationLaunchedPropertyId is read in the constructor,
        /// SolutionLoadedPropertyId in OpenProject and IsDocumentOpenFlags in OpenEditor. The close
        /// flags map save modes in CloseProject and OpenProject.
        /// </summary>
        private const int AutomationLaunchedPropertyId = -9022;
        private const int SolutionLoadedPropertyId = -8005;
        private const uint IsDocumentOpenFlags = 2;
        private const uint SolutionCloseDefaultFlags = 0x01;
        private const uint SolutionClosePromptFlags = 0x1E;
        private const uint SolutionCloseSaveIfDirtyFlags = 0x20;

        private VsServiceProvider serviceProvider;
        private GUIMode guiMode = GUIMode.Normal;
        /// <summary>
        /// Zero means the shell is not registered with the component manager.
        /// </summary>
        private uint componentID = 0;

        /// <summary>
        /// Both ids are set in the constructor before window enumeration and read by
        /// EnumWindowsCallbackProcVs10.
        /// </summary>
        private int currentProcessId;
        private int currentThreadId;

        #endregion

        /// <summary>
        /// Matches only on an exact full name among assemblies already loaded in this domain;
        /// returning null lets the load fail as usual.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(
            object sender, ResolveEventArgs args)
        {
            foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (ass.FullName == args.Name)
                {
                    return ass;
                }
            }

            return null;
        }
    }

    #endregion

    #region InitParameters

	/// <summary>
	/// Collects host data for the shell: the COM service provider, the user settings subfolder, the
	/// host name, version and edition, and registry and config locations built from the product
	/// info.
	/// </summary>
	public class VsInitParameters : ShellInitParameters
	{
        /// <summary>
        /// VsShell wraps this provider in a VsServiceProvider. UserSettingsFolder becomes the last
        /// segment of the user settings registry path.
        /// </summary>
        public Microsoft.VisualStudio.OLE.Interop.IServiceProvider ServiceProvider;
        public string UserSettingsFolder;

		public VsInitParameters(IProductInfo productInfo, 
			Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider)
		{
			ServiceProvider = serviceProvider;
			ProductInfo = productInfo;

			// Version info comes from the DTE's executable when DTE is available, otherwise from
			// the current process's main module. IdeEdition is set only when DTE is available.
			EnvDTE.DTE dte = (EnvDTE.DTE)VsServiceProvider.GetService(serviceProvider, typeof(EnvDTE.DTE).GUID);
			FileVersionInfo fileInfo = 
				FileVersionInfo.GetVersionInfo(dte != null 
					? dte.FileName 
					: Process.GetCurrentProcess().MainModule.FileName);

			IdeType = IdeType.Visual_Studio;
			ApplicationName = fileInfo.FileDescription;
			IdeVersion = new Version(fileInfo.ProductVersion);
			if (dte != null)
			{
				IdeEdition = dte.Edition;
			}

			string productName = productInfo.GetString(ProductInfoString.ProductName);
			string edition = productInfo.GetString(ProductInfoString.Edition);
			// Example: product name P and edition E give RegistryRoot Software\P\E and
			// ConfigFolderName P\E.
			RegistryRoot = string.Format(CultureInfo.CurrentCulture, "Software\\{0}\\{1}",
				productName, edition);
			ConfigFolderName = Path.Combine(productName, edition);
		}
	}
	#endregion
}
