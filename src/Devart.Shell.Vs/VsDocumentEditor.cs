using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  // The IDE's document view and document data of a shell document: shows the document's views (one at a
  // time) and answers the IDE's save, reload and close requests through the document.
  [ComVisible(true)]
  public class VsDocumentEditor : UserControl, IVsWindowPane, IVsPersistDocData
  {
    // The last search text and options of a tool window pane.
    public sealed class FindContext
    {
      public string FindWhat;
      public uint Options;
    }

    // What the IDE's find dialog keeps between searches in one target.
    public sealed class FindState
    {
      public ISearchable Target;
      public TextSearchOptions Options;
      public bool FirstSearch;
      public string CurrentText;
      public string Moniker;
      public string View;
      public Rectangle Selection;
    }

    private readonly IDocument document;
    private readonly IEditorController controller;
    private IDocumentView activeView;

    public VsDocumentEditor(IDocument document, IEditorController controller)
    {
      this.document = document;
      this.controller = controller;
    }

    public bool IsLoading { get; set; }
    public uint DocumentCookie { get; set; }

    public IDocumentView ActiveView
    {
      get { return activeView; }
      set
      {
        // Setting the same view again does nothing and raises no notice.
        if (activeView == value)
          return;
        // The document may cancel, and then the active view stays as it was. While loading, the
        // document is neither asked nor told.
        bool cancel = false;
        if (!IsLoading && document != null)
          document.OnActiveViewChanging(value, ref cancel);
        if (cancel)
          return;
        activeView = value;
        Control control = value == null ? null : value.Control as Control;
        // Only the new view's control stays visible. A null view, or one whose control is not a
        // WinForms Control, hides them all.
        SuspendLayout();
        foreach (Control c in Controls)
          c.Visible = c == control;
        // A view never passed to OpenView gets its control added on first activation.
        if (control != null && !Controls.Contains(control))
        {
          control.Dock = DockStyle.Fill;
          Controls.Add(control);
        }
        ResumeLayout();
        if (!IsLoading && document != null)
          document.OnActiveViewChanged(value);
      }
    }

    /// <summary>
    /// Adds the view's control hidden. The first view opened while none is active becomes active. A
    /// view without a Control is ignored.
    /// </summary>
    public void OpenView(IDocumentView view)
    {
      Control control = view == null ? null : view.Control as Control;
      if (control == null)
        return;
      if (!Controls.Contains(control))
      {
        control.Dock = DockStyle.Fill;
        control.Visible = false;
        Controls.Add(control);
      }
      if (activeView == null)
        ActiveView = view;
    }

    /// <summary>
    /// Clears the field directly, bypassing the setter, so the document gets no changing or changed
    /// notice and no other view is shown.
    /// </summary>
    public void CloseView(IDocumentView view)
    {
      Control control = view == null ? null : view.Control as Control;
      if (control != null && Controls.Contains(control))
        Controls.Remove(control);
      if (activeView == view)
        activeView = null;
    }

    #region IVsWindowPane

    int IVsWindowPane.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// The control itself is the pane window. Reading Handle creates the window handle if it does
    /// not exist yet.
    /// </summary>
    int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
    {
      SetBounds(x, y, cx, cy);
      hwnd = Handle;
      return VSConstants.S_OK;
    }

    int IVsWindowPane.GetDefaultSize(SIZE[] pSize)
    {
      if (pSize != null && pSize.Length > 0)
      {
        pSize[0].cx = Width;
        pSize[0].cy = Height;
      }
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Disposes this control, so the editor cannot be shown again afterwards.
    /// </summary>
    int IVsWindowPane.ClosePane()
    {
      Dispose();
      return VSConstants.S_OK;
    }

    int IVsWindowPane.LoadViewState(IStream pStream)
    {
      return VSConstants.S_OK;
    }

    int IVsWindowPane.SaveViewState(IStream pStream)
    {
      return VSConstants.S_OK;
    }

    int IVsWindowPane.TranslateAccelerator(MSG[] lpmsg)
    {
      // S_FALSE tells the IDE the message was not handled here.
      return VSConstants.S_FALSE;
    }

    #endregion

    #region IVsPersistDocData

    public int GetGuidEditorType(out Guid pClassID)
    {
      // Guid.Empty when there is no document.
      pClassID = document == null ? Guid.Empty : document.EditorFactoryId;
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.IsDocDataDirty(out int pfDirty)
    {
      pfDirty = document != null && document.Modified ? 1 : 0;
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.SetUntitledDocPath(string pszDocDataPath)
    {
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.LoadDocData(string pszMkDocument)
    {
      document.Load(pszMkDocument);
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
    {
      // The moniker is read before saving and returned unchanged, so the save never renames the
      // document. The save is never reported as canceled.
      pbstrMkDocumentNew = document.Moniker;
      pfSaveCanceled = 0;
      document.Save();
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.Close()
    {
      if (document != null)
        document.OnClose();
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
    {
      // The cookie the IDE registered this document data under.
      DocumentCookie = docCookie;
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
    {
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.IsDocDataReloadable(out int pfReloadable)
    {
      // A virtual document, or no document, is reported as not reloadable.
      pfReloadable = document != null && !document.Virtual ? 1 : 0;
      return VSConstants.S_OK;
    }

    int IVsPersistDocData.ReloadDocData(uint grfFlags)
    {
      // Reloads from the document's own moniker, not from a path passed in.
      document.Reload(document.Moniker);
      return VSConstants.S_OK;
    }

    #endregion
  }
}
