namespace Devart.Shell.Vs
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using IServiceProvider = System.IServiceProvider;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.OLE.Interop;
  using System.Windows.Forms.Design;
  using System.Runtime.InteropServices;
  using Devart.Shell;
  using Devart.Shell.Utils;
  using System.ComponentModel;
  using Devart.Shell.Controls.Design;
  using Devart.Shell.Utils.Design;

  /// <summary>
  /// Implements a service that manages application tabbed windows and provides access to the document currently focused.
  /// </summary>
  [CLSCompliant(false)]
  internal class VsWindowService : WindowService, IVsSelectionEvents, IVsWindowService
  {
    /// <summary>
    /// Tracks shell selection events to work out which registered window and document are active.
    /// Editor controllers are kept per editor factory id.
    /// </summary>
    private IVsServiceProvider serviceProvider;
    private IVsUIShell uishell;
    private IVsMonitorSelection monitorSelectionService;
    private uint selSinkCookie;
    private IWindow lastActiveMDIWindow;
    private Dictionary<Guid, IEditorController> editorControllers = new Dictionary<Guid, IEditorController>();

    public VsWindowService(IVsServiceProvider serviceProvider)
    {
      if (serviceProvider == null)
        throw new ArgumentNullException("serviceProvider");

      this.serviceProvider = serviceProvider;

      uishell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
      monitorSelectionService = serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
      // Subscribes to selection events, and Unload unsubscribes using the stored cookie.
      monitorSelectionService.AdviseSelectionEvents(this, out selSinkCookie);
    }

    /// <summary>
    /// Registers a document window in this service.
    /// </summary>
    /// <remarks>The action is performed automatically as windows are created.
    /// Call this method when an unregistered window is passed to your package.
    /// </remarks>
    /// <param name="window">A document window to register.</param>
    public bool AddWindow(IWindow window)
    {
      // Null and already registered windows are ignored, so repeated calls do not duplicate
      // entries.
      if (window == null || List.Contains(window))
        return false;

      this.List.Add(window);
      return true;
    }

    /// <summary>
    /// Gets a document window that is currently active (focused) among all registered document windows.
    /// </summary>
    public override IWindow ActiveDocumentWindow
    {
      get
      {
        IWindow window = base.ActiveDocumentWindow;

        if (window != null)
          return window;

        // When no window is active, for example while a tool window has focus, the last active MDI
        // window is returned instead.
        return this.lastActiveMDIWindow;
      }
    }

    /// <summary>
    /// Find the tool window.
    /// </summary>
    /// <param name="id">The id of the tool window.</param>
    /// <returns>Found tool window</returns>
    public override IToolWindow FindToolWindow(Guid id)
    {
      IToolWindow toolwindow = base.FindToolWindow(id);
      if (toolwindow == null)
      {
        // Unknown ids produce a stub tool window that is registered immediately, so later lookups
        // return the same instance.
        toolwindow = new VsToolWindow(serviceProvider, Guid.Empty, id, null, null);
        InnerList.Add(toolwindow);
      }
      return toolwindow;
    }

    /// <summary>
    /// Creates new page associated with the document specified.
    /// </summary>
    /// <param name="document">The document to associate the page with.</param>
    /// <returns>A new page instance.</returns>
    public override IDocumentWindow CreateDocumentWindow(IDocument document)
    {
      if (document == null)
        return null;

      IDocumentWindow window = document.Window;
      if (window == null)
      {
        // Find item Id as VS is very picky about it when dealing with drag-and-drop.
        uint itemId;
        IVsUIHierarchy hierarchy = null;

        // If the document's node cannot be mapped to an item of the same project, the document
        // service registers the document and supplies the hierarchy and item id.
        if (!(document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, serviceProvider) && VsProjUtil.Hier2Proj(hierarchy) == (IProject)document.Hierarchy))
          ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);

        window = CreateDocumentWindow(document, hierarchy /*as IVsHierarchy*/, itemId, false);
      }
      else
      {
        // This code is necessary to associate the moniker of the document with the Node added to the project hierarchy.
        // This way the document can be opened through the run-time document tree of VS.
        IVsUIHierarchy hierarchy = null;
        uint itemId;
        // For an existing window, a stale node association or a failed mapping clears the window's
        // hierarchy and node before re-registering.
        if ((window.Item != null && document.Item == null)
            || !(document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, serviceProvider) &&
            VsProjUtil.Hier2Proj(hierarchy) == (IProject)document.Hierarchy))
        {
          ((VsDocumentWindow)window).Hierarchy = null;
          ((VsDocumentWindow)window).Item = null;
          ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);
        }

        // RenameDocument needs a raw IVsHierarchy pointer. Both the IUnknown and the queried
        // pointer are released afterwards to keep reference counts balanced.
        IntPtr pUnk = Marshal.GetIUnknownForObject((object)hierarchy);
        IntPtr ptrHier;
        Guid iid = typeof(IVsHierarchy).GUID;
        Marshal.QueryInterface(pUnk, ref iid, out ptrHier);
        Marshal.Release(pUnk);
        ((IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable).GUID)).
          RenameDocument(document.Moniker, document.Moniker, ptrHier, itemId);
        Marshal.Release(ptrHier);
      }
      return window;
    }

    public IDocumentWindow CreateDocumentWindow(IDocument document, IVsHierarchy hierarchy, uint itemId, bool fDontCreateWindow)
    {
      VsDocumentWindow window = (VsDocumentWindow)document.Window;

      if (window == null)
      {
        IVsRunningDocumentTable docTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));
        uint docCookie = 0;
        IntPtr unk = IntPtr.Zero;
        IVsHierarchy foundHierarchy;
        uint foundItemId;

        // If the moniker is already in the running document table, its hierarchy and item replace
        // the caller's, and the existing cookie is reused for the editor.
        if (docTable.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, document.Moniker, out foundHierarchy, out foundItemId, out unk, out docCookie) == VSConstants.S_OK)
        {
          hierarchy = foundHierarchy;
          itemId = foundItemId;
        }

        ((VsDocumentService)ServiceManager.Documents).AddDocument(document, hierarchy, itemId);

        // Construction failures are only traced. The window then stays null and the document
        // registration is undone in the else branch below.
        try
        {
          IEditorController editorController = null;

          editorControllers.TryGetValue(document.EditorFactoryId, out editorController);

          window = new VsDocumentWindow(serviceProvider, document, hierarchy as IVsUIHierarchy, itemId, fDontCreateWindow, editorController);

          List.Add(window);

          if (docCookie != 0)
            ((VsDocumentEditor)window.Editor).DocumentCookie = docCookie;
        }
        catch (Exception e)
        {
          Tracer.WriteException(e);
        }
      }
      
      if (window != null)
      {
        // As this is a new document, give it the focus

        window.Activate();

        // This code is necessary to associate the moniker of the document with the Node added to the project hierarchy.
        // This way the document can be opened through the run-time document tree of VS.

        if (!document.Virtual && ServiceManager.Documents.IsFileDocument(document.Moniker) && !(document.Hierarchy is IProject) && 
          window.Frame != null && hierarchy.ParseCanonicalName(document.Moniker, out itemId) != 0)
        {
          IVsServiceProvider siteProvider = (IVsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider]; ;
          IVsExternalFilesManager fileManager = siteProvider.GetService(typeof(SVsExternalFilesManager)) as IVsExternalFilesManager;

          if (fileManager.TransferDocument(document.Moniker, document.Moniker, window.Frame) == VSConstants.S_OK)
          {

            IVsRunningDocumentTable docTable = (IVsRunningDocumentTable)siteProvider.GetService(typeof(SVsRunningDocumentTable));
            uint docCookie = 0;
            IntPtr unk = IntPtr.Zero;
            if (docTable.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, document.Moniker, out hierarchy, out itemId, out unk, out docCookie) == VSConstants.S_OK)
            {
              hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem, document.IsNew);
              hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_SaveName, document.Moniker);
              hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Name, document.Moniker);
              hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Caption, document.Name);
              document.Window.OnDocumentStateChanged();
            }
            // FindAndLockDocument returns an AddRef'd document data pointer that must be released.
            if (unk != IntPtr.Zero)
            {
              Marshal.Release(unk);
              unk = IntPtr.Zero;
            }
          }
        }
        OnWindowCreated(window);
      }
      else
        ((VsDocumentService)ServiceManager.Documents).RemoveDocument(document);

      return window;
    }

    /// <summary>
    /// Ungregisteres this service.
    /// </summary>
    public override void Unload()
    {
      if (selSinkCookie != 0 && monitorSelectionService != null)
      {
        monitorSelectionService.UnadviseSelectionEvents(selSinkCookie);
        selSinkCookie = 0;
        monitorSelectionService = null;
      }
      base.Unload();
    }

    internal void OnWindowFrameClosed(IVsWindowFrame frame, IWindow window)
    {
      /*
       * We need to check for ActiveWindow because the last active window in 
       * non-modal environment may still be active and won't be set to null when
       * closed
       */
      IVsWindowFrame lastActive = null;

      // Compares frames rather than window objects because both window kinds expose their own
      // frame.
      if (lastActiveMDIWindow is VsToolWindow )
        lastActive = ((VsToolWindow)lastActiveMDIWindow).Frame;
      else if (lastActiveMDIWindow is VsDocumentWindow )
        lastActive = ((VsDocumentWindow)lastActiveMDIWindow).Frame;


      if (lastActive == frame)
      {
        lastActiveMDIWindow = null;
        if (window == this.ActiveWindow)
          this.ActiveWindow = null;
      }
      // Closing a window for the active document clears the active document whether or not it was
      // the last active window.
      if (window is IDocumentWindow && ((IDocumentWindow)window).Document == ServiceManager.Documents.ActiveDocument)
        ServiceManager.Documents.ActiveDocument = null;

      OnTabbedWindowClosed(window);
    }

    protected override IToolWindow CreateToolWindow(Guid windowId, Guid moduleId, string caption, System.Drawing.Image icon)
    {
      VsToolWindow window = new VsToolWindow(serviceProvider, moduleId, windowId, caption, icon);
      List.Add(window);
      return window;
    }

    internal event UIContextChangedHandler UIContextChanged;

    public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
    {
      // Forwards the change only for a context whose cookie matches, and only the first match.
      if (UIContextChanged != null)
        foreach (VsUIContext context in ServiceManager.UIContexts.Contexts)
          if (context.Cookie == dwCmdUICookie)
          {
            UIContextChanged(context, fActive != 0);
            break;
          }

      return VSConstants.S_OK;
    }

    public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
      if(ServiceManager.Documents == null)
        return VSConstants.S_OK;

      if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame ||
          elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
      {
        if (varValueNew is IVsWindowFrame)
        {
          IVsWindowFrame frame = (IVsWindowFrame)varValueNew;

          // If the last active window is a tool window that is not an MDI child, forget it.
          if (lastActiveMDIWindow is VsToolWindow && !((VsToolWindow)lastActiveMDIWindow).IsMDIChild)
            lastActiveMDIWindow = null;

          // A null frame clears the active document and window, and suppressContextChange stops
          // the reset from raising a context change.
          if (frame == null)
          {
            ((VsDocumentService)ServiceManager.Documents).ActiveDocument = null;

            this.suppressContextChange = true;
            this.ActiveWindow = null;
            this.suppressContextChange = false;
            return VSConstants.S_OK;
          }

          // If the new frame is an MDI child, the last active MDI window is reset.
          object value;
          if (frame.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out value) == VSConstants.S_OK && (VsToolWindow.FRAMEMODE)value == VsToolWindow.FRAMEMODE.MdiChild)
            lastActiveMDIWindow = null;

          // discover whether the frame is a document frame
          bool isDocumentFrame = false;
          // A frame type of 1 is treated here as a document frame.
          if (frame.GetProperty((int)__VSFPROPID.VSFPROPID_Type, out value) == VSConstants.S_OK && (int)value == 1)
            isDocumentFrame = true;

          // look for IWindow object registered
          foreach (IWindow window in this)
          {
            VsToolWindow vsw = window as VsToolWindow;
            if (vsw != null)
            {
              if (frame == vsw.Frame)
              {
                // Only tool windows that are MDI children are remembered as the last active MDI
                // window. Document windows always are.
                if (vsw.IsMDIChild)
                  this.lastActiveMDIWindow = window;
                this.ActiveWindow = window;
                return VSConstants.S_OK;
              }
              continue;
            }
            VsDocumentWindow vdw = window as VsDocumentWindow;
            if (vdw != null)
            {
              if (frame == vdw.Frame)
              {
                this.lastActiveMDIWindow = window;

                if (string.IsNullOrEmpty(window.Caption))
                  vdw.UpdateCaption();
                this.ActiveWindow = window;
                IDocument document = vdw.Document;

                // set active document
                ((VsDocumentService)ServiceManager.Documents).ActiveDocument = document;

                // Activation is forwarded only when the document already has an active view.
                if (document.Window.ActiveView != null)
                  document.OnActivate();

                return VSConstants.S_OK;
              }
              continue;
            }
          }

          // No registered window found
          if (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
          {
            this.lastActiveMDIWindow = null;
            ((VsDocumentService)ServiceManager.Documents).ActiveDocument = null;

            this.ActiveWindow = null;
          }
          else if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame)
          {
            // With no registered frame matched, a non-document window frame clears the active
            // window without raising a context change.
            if (!isDocumentFrame)
              this.suppressContextChange = true;
            this.ActiveWindow = null;
            if (!isDocumentFrame)
              this.suppressContextChange = false;
          }
        }
      }
      return VSConstants.S_OK;
    }

    public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
    {
      return VSConstants.S_OK;
    }

    public bool CreatingDocumentDialog
    {
      get { return creatingDocumentDialog; }
    }

    public IVsWindowFrame GetWindowFrame(IDocumentWindow window)
    {
      if (window == null)
        return null;
      // The cast throws for document windows that are not VsDocumentWindow.
      return ((VsDocumentWindow)window).Frame;
    }

    public void RegisterEditorController(Guid editorFactoryId, IEditorController controller)
    {
      if (editorFactoryId == Guid.Empty)
        throw new ArgumentException("editorFactoryId");
      if (controller == null)
        throw new ArgumentNullException("controller");

      // Dictionary.Add throws if the same factory id is registered twice.
      editorControllers.Add(editorFactoryId, controller);
    }
  }

}
