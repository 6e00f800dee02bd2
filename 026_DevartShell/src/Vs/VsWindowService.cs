/*
 * Tracks Visual Studio tool and document windows for the shell and keeps the shell's active window
 * and active document in step with Visual Studio selection events. The constructor subscribes to
 * the selection monitor, and Unload must be called to end that subscription. OnElementValueChanged
 * maps each newly focused frame back to a tracked VsToolWindow or VsDocumentWindow. It also
 * remembers the last MDI window, so ActiveDocumentWindow can fall back to it. CreateDocumentWindow
 * ties each document to a hierarchy item through the running document table and the document
 * service. VsCustomSyntaxEdit wraps an editor pane with selection, position, line access and file
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Runtime.InteropServices;
using IOLEServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using Devart.Shell.Utils;
using System.Windows.Forms;

namespace Devart.Shell.Vs
{
  #region type VsWindowService
  internal class VsWindowService : WindowService, IVsSelectionEvents, IVsWindowService
  {
    /// <summary>
    /// Registers this object for selection events and keeps the returned cookie in selSinkCookie.
    /// Unload uses that cookie to unregister.
    /// </summary>
    public VsWindowService(IVsServiceProvider serviceProvider)
    {
      if (serviceProvider == null)
        throw new ArgumentNullException("serviceProvider");
      this.serviceProvider = serviceProvider;
      uishell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
      monitorSelectionService = serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
      monitorSelectionService.AdviseSelectionEvents(this, out selSinkCookie);
    }

    #region property

    /// <summary>
    /// Returns false for null or for a window already in List, so a window is never added twice.
    /// </summary>
    public bool AddWindow(IWindow window)
    {
      if (window == null || List.Contains(window))
        return false;
      List.Add(window);
      return true;
    }

    /// <summary>
    /// When the base has no active document window, this returns the last MDI window recorded by
    /// the selection handlers. That keeps a document reported as active while focus sits in a tool
    /// window.
    /// </summary>
    public override IWindow ActiveDocumentWindow
    {
      get
      {
        var wnd = base.ActiveDocumentWindow;
        if (wnd != null)
          return wnd;
        return lastActiveMDIWindow;
      }
    }

    #endregion

    #region function

    /// <summary>
    /// On a miss, this creates a VsToolWindow for the id with an empty module id and no caption or
    /// icon, and adds it to InnerList.
    /// </summary>
    public override IToolWindow FindToolWindow(Guid id)
    {
      var window = base.FindToolWindow(id);
      if (window == null)
      {
        window = new VsToolWindow(serviceProvider, Guid.Empty, id, null, null);
        InnerList.Add(window);
      }
      return window;
    }

    /// <summary>
    /// Makes sure the document is bound to a hierarchy item. It then either creates a new window
    /// through the four-argument overload or rebinds the existing window.
    /// </summary>
    public override IDocumentWindow CreateDocumentWindow(IDocument document)
    {
      if (document == null)
        return null;
      IDocumentWindow window = document.Window;
      if (window == null)
      {
        uint itemId;
        IVsUIHierarchy hierarchy = null;
        // Falls back to registering the document with the document service when the document does
        // not belong to an IProject, when its item cannot be mapped to a hierarchy item, or when
        // the mapped hierarchy belongs to a different project. Evaluation short-circuits, so
        // Hier2Proj runs only after a successful mapping.
        if (!(document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, serviceProvider)) || (VsProjUtil.Hier2Proj(hierarchy) != (IProject)document.Hierarchy))
          ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);
        return CreateDocumentWindow(document, hierarchy, itemId, false);
      }
      else
      {
        uint itemId;
        IVsUIHierarchy hierarchy = null;
        // Also rebinds when the window still points at an item that the document no longer has. In
        // that case the window's old hierarchy and item are cleared first.
        if ((window.Item != null && document.Item == null) || !(document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, serviceProvider)) || (VsProjUtil.Hier2Proj(hierarchy) != (IProject)document.Hierarchy))
        {
          ((VsDocumentWindow)window).Hierarchy = null;
          ((VsDocumentWindow)window).Item = null;
          ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);
        }
        // Renaming the document to its own moniker only moves its running document table entry to
        // the new hierarchy and item id. The hierarchy must be passed as a raw IVsHierarchy
        // pointer. Both COM references taken here are released.
        var pUnkHierarchy = Marshal.GetIUnknownForObject(hierarchy);
        IntPtr pHierarchy;
        Guid iid = typeof(IVsHierarchy).GUID;
        Marshal.QueryInterface(pUnkHierarchy, ref iid, out pHierarchy);
        Marshal.Release(pUnkHierarchy);
        IVsRunningDocumentTable DocTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable).GUID);
        int nRes = DocTable.RenameDocument(document.Moniker, document.Moniker, pHierarchy, itemId);
        Marshal.Release(pHierarchy);
        return window;
      }
    }

    /// <summary>
    /// If the moniker is already in the running document table, its hierarchy and item id replace
    /// the arguments, so the existing entry is reused.
    /// </summary>
    public IDocumentWindow CreateDocumentWindow(IDocument document, IVsHierarchy hierarchy, uint itemId, bool fDontCreateWindow)
    {
      VsDocumentWindow window = (VsDocumentWindow)document.Window;
      if (window == null)
      {
        // Get the doc table from the service provider
        IVsRunningDocumentTable docTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));

        // We need to determine if this file is already open
        // If it is, then we need to re-use the same IVsWindowFrame
        uint cookie = 0;
        IntPtr docData = IntPtr.Zero;
        IVsHierarchy docHierarchy;
        uint docItemId;
        int hr = docTable.FindAndLockDocument(0, document.Moniker, out docHierarchy, out docItemId, out docData, out cookie);
        if (hr == VSConstants.S_OK)
        {
          hierarchy = docHierarchy;
          itemId = docItemId;
        }
        ((VsDocumentService)ServiceManager.Documents).AddDocument(document, hierarchy, itemId);

        // A failure while constructing the window is traced instead of thrown. If window is still
        // null, the document is then removed from the document service.
        try
        {
          IEditorController controller = null;
          // Documents whose editor factory has no registered controller get a null controller.
          editorControllers.TryGetValue(document.EditorFactoryId, out controller);
          window = new VsDocumentWindow(serviceProvider, document, hierarchy as IVsUIHierarchy, itemId, fDontCreateWindow, controller);
          List.Add(window);
          // A non-zero cookie means the document was found open above, so the editor takes over
          // that table entry.
          if (cookie != 0)
            ((VsDocumentEditor)window.Editor).DocumentCookie = cookie;
        }
        catch (Exception ex)
        {
          Tracer.WriteException(ex);
        }
      }

      if (window != null)
      {
        window.Activate();
        // This applies to non-virtual file documents outside any project that have a frame. If the
        // hierarchy does not recognise the moniker, the document is handed to the external files
        // manager. The hierarchy and item id it is then filed under are read back, and its unsaved
        // flag, names and caption are set there.
        if (!document.Virtual && ServiceManager.Documents.IsFileDocument(document.Moniker)
          && (!(document.Hierarchy is IProject)) && window.Frame != null)
        {
          uint inode;
          if (hierarchy.ParseCanonicalName(document.Moniker, out inode) != VSConstants.S_OK)
          {
            var prov = (IVsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider];
            var externalMgr = prov.GetService(typeof(SVsExternalFilesManager)) as IVsExternalFilesManager;
            int hr = externalMgr.TransferDocument(document.Moniker, document.Moniker, window.Frame);
            if (hr == VSConstants.S_OK)
            {
              var docTable = (IVsRunningDocumentTable)prov.GetService(typeof(SVsRunningDocumentTable));
              uint cookie = 0;
              IntPtr docData = IntPtr.Zero;
              hr = docTable.FindAndLockDocument(0, document.Moniker, out hierarchy, out itemId, out docData, out cookie);
              if (hr == VSConstants.S_OK)
              {
                hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem, document.IsNew);
                hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_SaveName, document.Moniker);
                hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Name, document.Moniker);
                hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Caption, document.Name);
                document.Window.OnDocumentStateChanged();
              }
              if (docData != IntPtr.Zero)
              {
                Marshal.Release(docData);
                docData = IntPtr.Zero;
              }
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
    /// Clears the remembered MDI window, the active window and the active document when they belong
    /// to the closed frame. Then OnTabbedWindowClosed runs.
    /// </summary>
    internal void OnWindowFrameClosed(IVsWindowFrame frame, IWindow window)
    {
      IVsWindowFrame lastFrame = null;
      if (lastActiveMDIWindow is VsToolWindow)
        lastFrame = ((VsToolWindow)lastActiveMDIWindow).Frame;
      else if (lastActiveMDIWindow is VsDocumentWindow)
        lastFrame = ((VsDocumentWindow)lastActiveMDIWindow).Frame;
      if (lastFrame == frame)
      {
        lastActiveMDIWindow = null;
        if (window == ActiveWindow)
          ActiveWindow = null;
      }
      if (window is IDocumentWindow)
      {
        if (((IDocumentWindow)window).Document == ServiceManager.Documents.ActiveDocument)
          ServiceManager.Documents.ActiveDocument = null;
      }
      OnTabbedWindowClosed(window);
    }

    /// <summary>
    /// Unregisters at most once: zeroing the cookie and the service makes a second call skip this
    /// block.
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

    #endregion

    #region IVsSelectionEvents implementation
    public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, 
      IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Raises UIContextChanged for the first context whose cookie matches, if any. When nobody is
    /// subscribed, the search is skipped.
    /// </summary>
    public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
    {
      if (UIContextChanged != null)
      {
        foreach (VsUIContext context in ServiceManager.UIContexts.Contexts)
          if (context.Cookie == dwCmdUICookie)
          {
            UIContextChanged(context, fActive != 0);
            break;
          }
      }
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Handles only window-frame and document-frame changes whose new value is a frame. The frame
    /// is matched against tracked windows to update ActiveWindow, the active document and
    /// lastActiveMDIWindow.
    /// </summary>
    public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
      if (ServiceManager.Documents == null)
        return VSConstants.S_OK;

      if ((elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame
        || elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
        && varValueNew is IVsWindowFrame)
      {
        IVsWindowFrame frame = varValueNew as IVsWindowFrame;

        // A remembered tool window that is not an MDI child is dropped before the new frame is
        // examined.
        if (lastActiveMDIWindow is VsToolWindow && !((VsToolWindow)lastActiveMDIWindow).IsMDIChild)
          lastActiveMDIWindow = null;
        if (frame == null)
        {
          ((VsDocumentService)(ServiceManager.Documents)).ActiveDocument = null;
          suppressContextChange = true;
          ActiveWindow = null;
          suppressContextChange = false;
          return VSConstants.S_OK;
        }

        object frameMode;
        // A frame that reports its mode as MdiChild clears the remembered MDI window. A matching
        // tracked window can set it again below.
        if (frame.GetProperty(-3008, out frameMode) == VSConstants.S_OK
          && (VsToolWindow.FRAMEMODE)frameMode == VsToolWindow.FRAMEMODE.MdiChild)
          lastActiveMDIWindow = null;

        bool isFloating = false;
        // isFloating becomes true when the property read here equals 1. Below, it decides whether
        // suppressContextChange is set.
        if (frame.GetProperty(-3000, out frameMode) == VSConstants.S_OK)
        {
          if ((int)frameMode == 1)
            isFloating = true;
        }

        // A matching tool window becomes active but is remembered only when it is an MDI child. A
        // matching document window is always remembered, gets its caption filled if empty, and
        // also becomes the active document.
        foreach (IWindow window in this)
        {
          VsToolWindow toolWindow = window as VsToolWindow;
          if (toolWindow != null)
          {
            if (frame != toolWindow.Frame)
              continue;
            if (toolWindow.IsMDIChild)
              lastActiveMDIWindow = window;
            ActiveWindow = window;
            return VSConstants.S_OK;
          }
          VsDocumentWindow documentWindow = window as VsDocumentWindow;
          if (documentWindow != null)
          {
            if (frame != documentWindow.Frame)
              continue;
            lastActiveMDIWindow = window;
            if (string.IsNullOrEmpty(window.Caption))
              documentWindow.UpdateCaption();

            ActiveWindow = window;
            IDocument doc = documentWindow.Document;
            ((VsDocumentService)(ServiceManager.Documents)).ActiveDocument = doc;
            if (doc.Window.ActiveView != null)
              doc.OnActivate();
            return VSConstants.S_OK;
          }
        }
        // No tracked window owns the frame. For a document frame, everything is cleared. For a
        // window frame, only ActiveWindow is cleared, with suppressContextChange held true around
        // it unless the frame is floating.
        if (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
        {
          lastActiveMDIWindow = null;
          ((VsDocumentService)(ServiceManager.Documents)).ActiveDocument = null;
          ActiveWindow = null;
        }
        else if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame)
        {
          if (!isFloating)
            suppressContextChange = true;
          ActiveWindow = null;
          if (!isFloating)
            suppressContextChange = false;
        }
      }
      return VSConstants.S_OK;
    }

    #endregion

    #region IDTShellWindowServices members

    internal event UIContextChangedHandler UIContextChanged;

    IVsServiceProvider serviceProvider;
    IVsUIShell uishell;
    IVsMonitorSelection monitorSelectionService;
    uint selSinkCookie;
    IWindow lastActiveMDIWindow;
    /// <summary>
    /// Keyed by editor factory id. It is filled only by RegisterEditorController and read when
    /// document windows are created.
    /// </summary>
    Dictionary<Guid, IEditorController> editorControllers = new Dictionary<Guid, IEditorController>();

    /// <summary>
    /// Adds the new window to List, so later lookups and selection events can find it.
    /// </summary>
    protected override IToolWindow CreateToolWindow(Guid windowId, Guid moduleId, string caption, Image icon)
    {
      VsToolWindow window = new VsToolWindow(serviceProvider, moduleId, windowId, caption, icon);
      List.Add(window);
      return window;
    }

    public bool CreatingDocumentDialog
    {
      get { return creatingDocumentDialog; }
    }

    /// <summary>
    /// Casts to VsDocumentWindow, so any other IDocumentWindow implementation throws
    /// InvalidCastException.
    /// </summary>
    public IVsWindowFrame GetWindowFrame(IDocumentWindow window)
    {
      if (window == null)
        return null;
      return ((VsDocumentWindow)window).Frame;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException when the same factory id is registered twice.
    /// </summary>
    public void RegisterEditorController(Guid editorFactoryId, IEditorController controller)
    {
      if (editorFactoryId == Guid.Empty)
        throw new ArgumentException("editorFactoryId");
      if (controller == null)
        throw new ArgumentNullException("controller");
      editorControllers.Add(editorFactoryId, controller);
    }
    #endregion
  }
  #endregion
  #region type VsTextEdit

  #region type VsCustomSyntaxEdit
  /// <summary>
  /// Summary description for VsSyntaxTextEdit.
  /// </summary>
  internal class VsCustomSyntaxEdit: VsCoreEditorPane
  {
    public bool AcceptTabs;
    private SelectionControl selectionControl = new SelectionControl();
    public VelneNo.Common.EditBorderStyle BorderStyle = (VelneNo.Common.EditBorderStyle)3;
    public SyntaxStrings Lines = null;

    /// <summary>
    /// Lines is built here because it wraps this editor instance.
    /// </summary>
    public VsCustomSyntaxEdit() : base((TextEditorType)0)
    {
      Lines = new SyntaxStrings(this);
    }

    /// <summary>
    /// Holds a start and length. IsEmpty is true only when the length is 0, whatever the start.
    /// </summary>
    internal sealed class SelectionControl
    {
      public int SelectionStart;
      public int SelectionLength;
      public bool IsEmpty
      {
        get
        {
          return SelectionLength == 0;
        }
      }
      public Rectangle SelectionRect = Rectangle.Empty;
      public void Cut() {}
      public void Copy() {}
      public void Paste() {}
      public void Clear() {}
    }

    /// <summary>
    /// Returns this class's own SelectionControl, not the base Selection rectangle that Position
    /// reads and writes.
    /// </summary>
    public SelectionControl Selection
    {
      get
      {
        return selectionControl;
      }
    }

    public bool Readonly
    {
      get { return ReadOnly; }
      set { ReadOnly = value; }
    }

    /// <summary>
    /// Reads the top-left of the base selection rectangle. Setting it collapses the selection to a
    /// zero-size rectangle at that point.
    /// </summary>
    public Point Position
    {
      get { return new Point(base.Selection.X, base.Selection.Y); }
      set { base.Selection = new Rectangle(value, Size.Empty); }
    }

    public Rectangle TextToScreen(int x, int y)
    {
      return new Rectangle();
    }

    /// <summary>
    /// Deletes any existing file, then writes Text through a StreamWriter with its default UTF-8
    /// encoding. Only IOException yields false; other exceptions propagate.
    /// </summary>
    public bool SaveFile(string fileName)
    {
      try
      {
        if (System.IO.File.Exists(fileName) == true)
          System.IO.File.Delete(fileName);
        System.IO.StreamWriter SW = new System.IO.StreamWriter(fileName);
        SW.Write(Text);
        SW.Close();
      }
      catch(System.IO.IOException)
      {
        return false;
      }
      return true;
    }
    internal sealed class SyntaxStrings
    {
      public int Count
      {
        get { return editor.LinesCount; }
      }

      public string this[int index]
      {
        get
        {
          return editor.GetLine(index);
        }
      }

      /// <summary>
      /// True with no DocData, with zero lines, or with a single line of length 0. For example, "a"
      /// gives one line of length 1 and is not empty. A lone line break gives two lines and is not
      /// empty either.
      /// </summary>
      public bool IsEmpty
      {
        get
        {
          IVsTextBuffer docData = editor.DocData;
          if (docData == null)
            return true;
          int nLines;
          docData.GetLineCount(out nLines);
          if (nLines == 0)
            return true;
          if (nLines == 1)
          {
            int nLength;
            docData.GetLengthOfLine(0, out nLength);
            return nLength == 0;
          }
          return false;
        }
      }

      VsCustomSyntaxEdit editor = null;
      public SyntaxStrings(VsCustomSyntaxEdit editor)
      {
        this.editor = editor;
      }
    }
  }
  #endregion
  #endregion
}
