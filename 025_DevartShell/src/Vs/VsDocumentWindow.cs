/*
 * Hosts a shell document inside a Visual Studio document window frame. The constructor links the
 * document to this window, wraps it in a VsDocumentEditor, and resolves the managed hierarchy and
 * node from the native hierarchy. Unless told not to, it asks IVsUIShell for a frame that hosts
 * the editor. Once a frame is set, OnWindowFrameCreated opens the document's visible views and
 * pushes the selection to the property browser. OnDocumentStateChanged keeps the running document
 * table, the caption and the dirty marker in step with the document's moniker, name and modified
 * state. Dispose closes the frame.
 */
namespace Devart.Shell.Vs
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Runtime.InteropServices;
  using System.Reflection;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.OLE.Interop;
  using IServiceProvider = System.IServiceProvider;
  using Devart.Shell;

  [CLSCompliant(false)]
  internal sealed class VsDocumentWindow : IDocumentWindow, IVsDocumentWindow
  {
    /// <summary>
    /// Property IDs read in UpdateNativeHierarchyItem: the root item yields the managed IHierarchy,
    /// and the given item yields its INode.
    /// </summary>
    private const int RootHierarchyPropertyId = -4011;
    private const int NodePropertyId = -4012;

    private IVsServiceProvider serviceProvider;
    private IVsWindowFrame windowFrame;
    private IVsTrackSelectionEx trackSelection;
    /// <summary>
    /// Null until a selection is first set; it is built by WindowService.SetSelectedObjects and
    /// handed to the property browser.
    /// </summary>
    private ArrayList selectedObjects;
    private IDocument document;
    private VsDocumentEditor editor;
    private IHierarchy hierarchy;
    private INode node;

    /// <summary>
    /// When true, OnDocumentStateChanged does not rename the document in the running document table
    /// after a moniker change.
    /// </summary>
    public bool IgnoreDocumentNameChanges;
    private VsHelpContext helpContext;
    /// <summary>
    /// Command UI GUID taken from the editor controller, or Guid.Empty when there is none; it is
    /// passed by reference when the frame is created.
    /// </summary>
    private Guid guidCmdUI;

    internal Guid GuidCmdUI
    {
      get { return guidCmdUI; }
    }

    /// <summary>
    /// Changes nothing when there is no document, no frame or an empty document name.
    /// </summary>
    internal void UpdateCaption()
    {
      if (document != null && windowFrame != null)
      {
        string caption = document.Name;
        if (!string.IsNullOrEmpty(caption))
          windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, caption);
      }
    }

    public VsDocumentWindow(IVsServiceProvider serviceProvider, IDocument document, IVsUIHierarchy hier, uint itemId, bool fDontCreateWindow, IEditorController controller)
    {
      this.serviceProvider = serviceProvider;
      this.document = document;
      // The document is linked to this window before the frame exists, and the link is undone
      // again if frame creation fails.
      document.Window = this;
      editor = new VsDocumentEditor(document, controller);
      editor.Dock = DockStyle.Fill;
      this.UpdateNativeHierarchyItem(hier, itemId);
      guidCmdUI = controller != null ? controller.GetCmdUIGuid(this) : Guid.Empty;

      if (!fDontCreateWindow)
      {
        Guid guidEditorType;
        editor.GetGuidEditorType(out guidEditorType);
        // GetIUnknownForObject adds a reference, which is released once CreateDocumentWindow has
        // returned. The editor is passed as both document view and document data.
        IntPtr unknownEditor = Marshal.GetIUnknownForObject(editor);
        int[] visibility = new int[1] { 1 };

        uint windowSettings = 0x8000;
        if (!VsDocumentService.IsDocumentFileBased(document))
          windowSettings |= 0x10088;

        string documentMoniker = document.Moniker;
        int hr = ((IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell))).CreateDocumentWindow(windowSettings, documentMoniker,
          hier, itemId, unknownEditor, unknownEditor, ref guidEditorType,
          null, ref guidCmdUI, serviceProvider, document.Name, null, visibility, out windowFrame);

        Marshal.Release(unknownEditor);

        // On failure the document is unlinked and the editor dropped before the throw, so the
        // half-built window is not used.
        if (hr != VsHresultsCodes.S_OK)
        {
          visibility = null;
          document.Window = null;
          editor = null;
          throw new InvalidOperationException("Couldn't create window frame. The same document probably allready exists.");
        }
      }
    }

    /// <summary>
    /// The as casts leave hierarchy or node null when the native properties hold other types. If
    /// only the node is found, its parent hierarchy is used instead.
    /// </summary>
    internal void UpdateNativeHierarchyItem(IVsUIHierarchy hier, uint itemId)
    {
      object value;

      hier.GetProperty((uint)VSConstants.VSITEMID.Root, RootHierarchyPropertyId, out value);
      hierarchy = value as IHierarchy;
      hier.GetProperty(itemId, NodePropertyId, out value);
      node = value as INode;

      if (node != null && hierarchy == null)
        hierarchy = node.ParentHierarchy;
    }

    /// <summary>
    /// Does nothing until the frame, editor, document and views all exist. The editor is marked as
    /// loading while the views open, and the finally block clears that mark even if OpenView
    /// throws.
    /// </summary>
    public void OnWindowFrameCreated()
    {
      if (windowFrame == null || editor == null || document == null || document.Views == null)
        return;

      editor.IsLoading = true;
      try
      {
        for (int i = 0; i < document.Views.Count; i++)
        {
          IDocumentView view = document.Views[i];
          if (view.Visible && view.Control != null)
          {
            editor.OpenView(view);
            // The opened view whose name matches InitialView becomes the active view.
            if (document.InitialView == view.Name)
              this.ActiveView = view;
          }
        }
      }
      finally
      {
        editor.IsLoading = false;
      }

      VsPropertyBrowserService.UpdateSelectionContainer(windowFrame, selectedObjects);
    }

    public IVsWindowFrame Frame
    {
      get { return windowFrame; }
      set
      {
        // Assigning a different frame reruns OnWindowFrameCreated, while assigning the same frame
        // does nothing.
        if (windowFrame != value)
        {
          windowFrame = value;
          OnWindowFrameCreated();
        }
      }
    }

    public Microsoft.VisualStudio.Shell.Interop.IVsTrackSelectionEx TrackSelection
    {
      get
      {
        return trackSelection;
      }
      set
      {
        if (trackSelection != value)
        {
          trackSelection = value;
          // The user context is pushed from here and from the HelpContext setter, so it reaches
          // the tracker whichever of the two is set last.
          if (trackSelection != null && helpContext != null)
            trackSelection.OnElementValueChange((uint)VSConstants.VSSELELEMID.SEID_UserContext, 0, helpContext.UserContext);
        }
      }
    }

    public IDocument Document
    {
      get { return document; }
    }

    public IDocumentView ActiveView
    {
      get
      {
        if (editor != null)
          return editor.ActiveView;
        return null;
      }
      set
      {
        if (editor.ActiveView != value)
        {
          // Null is rejected only when it differs from the current view.
          if (value == null)
            throw new ArgumentException("The active document view cannot be NULL.", "value");

          // Views that are hidden or have no control are opened through the document first.
          if (!value.Visible || value.Control == null)
            document.OpenView(value);

          editor.ActiveView = value;
        }
      }
    }

    public bool Visible
    {
      get
      {
        // True only when a frame exists and IsVisible returns S_OK.
        if (windowFrame == null || (windowFrame.IsVisible() != VSConstants.S_OK))
          return false;

        return true;
      }
      set
      {
        if (value)
        {
          if (windowFrame != null)
            windowFrame.ShowNoActivate();
        }
        else
        {
          if (windowFrame != null)
            windowFrame.Hide();
        }
      }
    }

    public object SelectedObject
    {
      get 
      {
        if (selectedObjects != null && selectedObjects.Count > 0)
          return selectedObjects[0];
        return null; 
      }
      // A single object is stored here, while the SelectedObjects setter passes true so that its
      // value is handled as a collection.
      set { SetSelectedObjects(value, false); }
    }

    public ICollection SelectedObjects
    {
      get { return selectedObjects; }
      set { SetSelectedObjects(value, true); }
    }

    public string Caption
    {
      get 
      {
        // Gives the frame caption, or the document name when there is no frame, or an empty string
        // when neither exists.
        object caption = String.Empty;
        if (windowFrame != null)
          windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out caption);
        else if (this.document != null)
          caption = this.document.Name;
        return (string)caption;
      }
      set 
      {
        if (windowFrame != null)
          windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, value);
      }
    }

    public IWin32Window Editor
    {
      get { return editor; }
    }

    public void Activate()
    {
      if (windowFrame != null)
        windowFrame.Show();
    }

    public void ShowNoActivate()
    {
      if (windowFrame != null)
        windowFrame.ShowNoActivate();
    }

    public void Close()
    {
      // Modified documents are force-saved and unmodified ones are closed without saving. A false
      // result from CloseDocument surfaces as OperationAbortedException.
      if (!ServiceManager.Documents.CloseDocument(document,
          document.Modified ? SaveOptions.ForceSave : SaveOptions.SilentlyDiscardChanges))
        throw new OperationAbortedException();
    }

    public IHelpContext HelpContext
    {
      get
      {
        return helpContext;
      }
      set
      {
        if (helpContext != value)
        {
          // The cast requires a VsHelpContext or null.
          helpContext = (VsHelpContext)value;
          if (helpContext != null && trackSelection != null)
            trackSelection.OnElementValueChange((uint)VSConstants.VSSELELEMID.SEID_UserContext, 0, helpContext.UserContext);
        }
      }
    }

    public IHierarchy Hierarchy
    {
      get
      {
        return hierarchy;
      }
      set
      {
        hierarchy = value;
      }
    }

    public INode Item
    {
      get
      {
        return node;
      }
      set
      {
        node = value;
      }
    }

    public bool DrawBorders
    {
      // Always true, and the setter ignores the value.
      get { return true; }
      set
      {
        /*Here VS does not care about border*/
      }
    }

    // IDocumentWindowHost members
    public void OnViewOpen(IDocumentView view)
    {
      if (editor != null)
        editor.OpenView(view);
    }

    public void CloseView(IDocumentView view)
    {
      if (editor != null)
        editor.CloseView(view);
    }

    public void OnDocumentStateChanged()
    {
      IVsRunningDocumentTable docTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));
      IVsUIShell uiShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));

      string oldName = string.Empty;
      // Comparing the frame's moniker with the document's current moniker detects a rename or a
      // save-as.
      string newName = document.Moniker;
      // If this is a rename or a save-as scenario then we have to tell the RDT
      if (windowFrame != null)
      {
        object value;
        windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, out value);
        oldName = (string)value;
      }

      // An empty old moniker, which is the case when there is no frame, skips the rename.
      if (oldName != string.Empty && oldName != newName && !this.IgnoreDocumentNameChanges)
      {
        IntPtr docData = new IntPtr(-1);
        docTable.RenameDocument(oldName, newName, docData, 0xFFFFFFFF);
      }

      // Change the caption in accordance with document name and dirty state.
      string name = document.Name;
      if (!string.IsNullOrEmpty(name))
      {
        string caption = this.Caption;
        // Example with the name "Diagram1": a modified document with the caption "Diagram1*" keeps
        // it, while the caption "Diagram1" or "Other" is reset to "Diagram1". An unmodified
        // document with the caption "Diagram1*" is reset to "Diagram1".
        if (string.IsNullOrEmpty(caption) ||
            (document.Modified && (caption.IndexOf(name) != 0 || caption.Length - name.Length != 1 || caption[name.Length] != '*'))
            || (!document.Modified && caption != name))
          this.Caption = document.Name;
      }

      // The dirty flag and the dirty feedback are both sent under the editor's document cookie, so
      // the editor must exist at this point.
      uint documentFlags = (uint)(document.Modified
                ? __VSRDTATTRIB.RDTA_DocDataIsDirty
                : __VSRDTATTRIB.RDTA_DocDataIsNotDirty);

      docTable.NotifyDocumentChanged(editor.DocumentCookie, documentFlags);
      uiShell.UpdateDocDataIsDirtyFeedback(editor.DocumentCookie, document.Modified ? 1 : 0);
      // Refreshes command states, which can depend on the dirty state that was just reported.
      uiShell.UpdateCommandUI(0);
    }

    public void OnDocumentClosed()
    {
    }

    public void SwapViews(IDocumentView view1, IDocumentView view2)
    {
    }

    public void Dispose()
    {
      // The help context is disposed before the frame is closed.
      if (helpContext != null)
        ((IDisposable)helpContext).Dispose();
      if (windowFrame != null)
      {
        // 66048 - (FRMCLOSE_SaveOptions - 66304) is a reason of the exception on opening and closing diagrams several times
        windowFrame.CloseFrame(66048u);
      }
      // After this the frame and the tracker are gone, so Visible returns false and Activate,
      // ShowNoActivate and the Caption setter do nothing.
      windowFrame = null;
      trackSelection = null;
    }

    private void SetSelectedObjects(object selection, bool addAsCollection)
    {
      // The selection list is replaced through the ref parameter, and the property browser is then
      // told about it. This also happens before any frame exists.
      WindowService.SetSelectedObjects(ref selectedObjects, selection, addAsCollection);

      VsPropertyBrowserService.UpdateSelectionContainer(windowFrame, selectedObjects);
    }
  }
}
