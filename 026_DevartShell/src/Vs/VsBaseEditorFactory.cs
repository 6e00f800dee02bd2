/*
 * Creates editors for documents the shell asks to open. CreateEditorInstance accepts only
 * open-file or open-as-new requests. It takes the editor type from GetEditorFactoryId unless the
 * hierarchy item stores an override, and asks ChooseFileEncoding for an encoding. It then creates
 * the document through ServiceManager.Documents and wraps it in a new document window, whose
 * editor object is returned as both the view and the data. The derived class replaces the encoding
 * step with a dialog and falls back to the encoding detected in the file.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Shell.Vs
{
  public class VsBaseEditorFactory : IVsEditorFactory
  {
    /// <summary>
    /// Hierarchy property id read with GetGuidProperty so that the item can name a non-default
    /// editor type.
    /// </summary>
    const int EditorFactoryPropId = -4010;

    protected Microsoft.VisualStudio.OLE.Interop.IServiceProvider	serviceProvider;

    /// <summary>
    /// Default editor type used when the hierarchy item supplies none; the base returns Guid.Empty,
    /// which is passed on to CreateDocument unchanged.
    /// </summary>
    protected virtual Guid GetEditorFactoryId(string moniker)
    {
      return Guid.Empty;
    }

    #region IVsEditorFactory Members

    /// <summary>
    /// Returning false cancels the open; the base never cancels and leaves encoding null, so the
    /// document is created without an explicit encoding.
    /// </summary>
    protected virtual bool ChooseFileEncoding(string filePath, bool silent, out System.Text.Encoding encoding)
    {
      encoding = null;
      return true;
    }

    int IVsEditorFactory.CreateEditorInstance(
      uint createFlags,
      string docName,
      string physicalView,
      IVsHierarchy hier,
      uint itemid,
      IntPtr punkDocDataExisting,
      out IntPtr ppunkDocView,
      out IntPtr ppunkDocData,
      out string editorCaption,
      out Guid cmdUI,
      out int pgrfCDW)
    {
      // All out parameters are set first so that every early return hands back defined values.
      ppunkDocView = IntPtr.Zero;
      ppunkDocData = IntPtr.Zero;
      editorCaption = string.Empty;
      cmdUI = Guid.Empty;
      pgrfCDW = 0;

      // Existing document data cannot be reused, because this factory always creates its own
      // document.
      if (punkDocDataExisting != IntPtr.Zero)
        return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

      // At least one of the open-file or open-as-new flags must be set; any other kind of request
      // is refused as incompatible.
      if ((createFlags & (uint)(__VSCREATEEDITORFLAGS.CEF_OPENFILE | __VSCREATEEDITORFLAGS.CEF_OPENASNEW) ) == 0)
        return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

      // Determine if we're opening the document silently
      bool silent = ((createFlags & (uint)__VSCREATEEDITORFLAGS.CEF_SILENT) != 0);

      // See if the provider desired a non-default editor
      Guid rGuidEditorType = GetEditorFactoryId(docName);
      Guid guidEditor;
      // A successful HRESULT (non-negative) with a non-empty GUID overrides the default from
      // GetEditorFactoryId.
      if (hier.GetGuidProperty(itemid, EditorFactoryPropId, out guidEditor) >= 0 && guidEditor != Guid.Empty)
        rGuidEditorType = guidEditor;

      IDocument doc = null;
      bool fOpenAsNew = ((createFlags & (uint)__VSCREATEEDITORFLAGS.CEF_OPENASNEW) != 0);

      INode el = VsProjUtil.HierItemId2Node(hier, itemid);
      System.Text.Encoding encoding = null;

      // The encoding is chosen only for files that are not opened as new.
      if (!fOpenAsNew)
      {
        // A cancel from the encoding step, whether a false result or an abort or cancel exception,
        // returns S_OK with CDW_fCreateNewWindow and no view or data; any other exception is
        // reported through ServiceManager.HandleException and becomes E_FAIL.
        try
        {
          if (!ChooseFileEncoding(docName, silent, out encoding))
          {
            // cancel the operation
            pgrfCDW = (int)__VSCREATEDOCWIN.CDW_fCreateNewWindow;
            return VSConstants.S_OK;
          }
        }
        catch( OperationAbortedException )
        {
          pgrfCDW = (int)__VSCREATEDOCWIN.CDW_fCreateNewWindow;
          return VSConstants.S_OK;
        }
        catch( System.OperationCanceledException )
        {
          pgrfCDW = (int)__VSCREATEDOCWIN.CDW_fCreateNewWindow;
          return VSConstants.S_OK;
        }
        catch( System.Exception ex )
        {
          ServiceManager.HandleException(this, ex);
          return VSConstants.E_FAIL;
        }
      }

      // Create document with explicit type.
      doc = ServiceManager.Documents.CreateDocument(docName, null, rGuidEditorType, fOpenAsNew, encoding,
        el != null ? el.ParentHierarchy : null, el);

      // A null document is handled like a cancel, not as an error.
      if (doc == null)
      {
        pgrfCDW = (int)__VSCREATEDOCWIN.CDW_fCreateNewWindow;
        return VSConstants.S_OK;
      }

      // save newly created document once
      if (fOpenAsNew && doc is IPersistFileFormat) 
      {
        // A new document is saved once under its own file name and then marked new through
        // SetDocumentNewFlag.
        IPersistFileFormat p = doc as IPersistFileFormat;
        p.Save(p.FileName, 0, false);
        SetDocumentNewFlag(doc);
      }

      // The document must not have a window.

      if (doc.Window != null)
        return unchecked((int)0x80041FE0);

      IVsWindowService windowService = (IVsWindowService)ServiceManager.Windows;
      IVsDocumentWindow window = windowService.CreateDocumentWindow(doc, hier, itemid, true/*fEditor*/) as IVsDocumentWindow;

      if ((window == null) || (window.Editor == null))
      {
        doc = null;
        return VSConstants.E_FAIL;
      }

      // GetIUnknownForObject returns a pointer that already holds one reference; AddRef adds a
      // second because the same pointer is handed out twice, as view and as data, and the caller
      // releases each.
      IntPtr unk = Marshal.GetIUnknownForObject(window.Editor);
      ppunkDocView = unk;
      Marshal.AddRef(unk);
      ppunkDocData = unk;
      // The command UI GUID comes from the concrete VsDocumentWindow.
      cmdUI = (window as VsDocumentWindow).GuidCmdUI;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Sets IsNew flag for newly created document without hard dependency on concrete document implementation.
    /// </summary>
    internal static void SetDocumentNewFlag(IDocument document)
    {
      // Looks up a public property named IsNew by reflection; if the document type has none,
      // nothing is set.
      System.Reflection.PropertyInfo p = document.GetType().GetProperty("IsNew");
      if (p != null)
        p.SetValue(document, true, null);
    }

    int IVsEditorFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
    {
      // Kept in the protected field for derived factories; Close and MapLogicalView do no work and
      // report success.
      serviceProvider = sp;
      return 0;
    }

    int IVsEditorFactory.Close()
    {
      return 0;
    }

    int IVsEditorFactory.MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
    {
      pbstrPhysicalView = string.Empty;
      return 0;
    }
    #endregion
  }


  public class VsBaseEditorFactoryWithEncoding : VsBaseEditorFactory
  {
    /// <summary>
    /// Unless silent, shows ChooseFileEncodingDialog. OK takes the dialog's encoding, and Cancel
    /// returns false so CreateEditorInstance ends the open. Any other result throws
    /// InvalidOperationException, which CreateEditorInstance turns into E_FAIL.
    /// </summary>
    protected override bool ChooseFileEncoding(string filePath, bool silent, out System.Text.Encoding encoding)
    {
      encoding = null;

      if (!silent)
      {
        using (ChooseFileEncodingDialog dlg = new ChooseFileEncodingDialog())
        {
          // The dialog starts with no preset encoding, since encoding was just set to null.
          dlg.Encoding = encoding;
          dlg.FilePath = filePath;
          System.Windows.Forms.DialogResult result = dlg.ShowDialog(ServiceManager.Windows.DialogOwner);
          if (result == System.Windows.Forms.DialogResult.OK)
            encoding = dlg.Encoding;
          else if (result == System.Windows.Forms.DialogResult.Cancel)
            return false;
          else
            throw new InvalidOperationException(string.Format("Unexprected dialog result '{0}'", result));
        }
      }
      // if no encoding was chosen, use the one detected from the file
      if (encoding == null)
        encoding = Devart.Shell.Utils.FileUtils.GetFileEncoding(filePath);

      return true;
    }

  }
}
