/*
 * Builds editor instances for the shell's editor-factory contract. CreateEditorInstance accepts
 * only open-file or open-as-new requests that carry no existing document data. It takes the
 * factory id from the hierarchy item's EditorFactory property when that is set, and from
 * GetEditorFactoryId otherwise. For existing files it asks ChooseFileEncoding for an encoding,
 * creates the document through ServiceManager.Documents, and opens a document window whose editor
 * is returned as both view and data. SetSite stores the service provider in a protected field for
 * subclasses.
 */
using System;
using System.Text;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;

using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.Shell.Vs
{
  public class VsBaseEditorFactory : IVsEditorFactory
  {
    /// <summary>
    /// Default moniker-to-factory mapping; CreateEditorInstance replaces it whenever the hierarchy
    /// item reports a non-empty EditorFactory GUID.
    /// </summary>
    protected virtual Guid GetEditorFactoryId(string moniker)
    {
      return Guid.Empty;
    }
    #region IVsEditorFactory

    protected IServiceProvider serviceProvider;

    /// <summary>
    /// Encoding hook for existing files. Returning false cancels the open quietly, and the base
    /// returns true with a null encoding, which reaches CreateDocument unchanged.
    /// </summary>
    protected virtual bool ChooseFileEncoding(string filePath, bool silent, out Encoding encoding)
    {
      encoding = null;
      return true;
    }

    int IVsEditorFactory.CreateEditorInstance(uint createFlags, string docName, string physicalView,
      IVsHierarchy hier, uint itemid, IntPtr punkDocDataExisting, out IntPtr ppunkDocView, out IntPtr ppunkDocData,
      out string editorCaption, out Guid cmdUI, out int pgrfCDW)
    {
      ppunkDocView = IntPtr.Zero;
      ppunkDocData = IntPtr.Zero;
      editorCaption = string.Empty;
      cmdUI = Guid.Empty;
      pgrfCDW = 0;

      // Existing document data is never reused; such calls get VS_E_INCOMPATIBLEDOCDATA.
      if (punkDocDataExisting != IntPtr.Zero)
        return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

      // Requests carrying neither CEF_OPENFILE nor CEF_OPENASNEW are rejected the same way.
      if ((createFlags & (uint)(__VSCREATEEDITORFLAGS.CEF_OPENFILE | __VSCREATEEDITORFLAGS.CEF_OPENASNEW)) == 0)
        return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

      bool isSilent = (createFlags & (uint)(__VSCREATEEDITORFLAGS.CEF_SILENT)) != 0;
      var factoryId = GetEditorFactoryId(docName);
      Guid createdFactoryId;
      // A non-negative HRESULT together with a non-empty GUID overrides the moniker-based id.
      if (hier.GetGuidProperty(itemid, (int)VsHIProperty.EditorFactory, out createdFactoryId) >= 0 && createdFactoryId != Guid.Empty)
      {
        factoryId = createdFactoryId;
      }

      IDocument doc = null;
      bool isNew = (createFlags & (uint)__VSCREATEEDITORFLAGS.CEF_OPENASNEW) != 0;
      INode node = VsProjUtil.HierItemId2Node(hier, itemid);

      // choose file encoding

      Encoding encoding = null;

      // New documents skip encoding selection, so their encoding stays null.
      if (!isNew)
      {
        try
        {
          // A false result, an OperationAbortedException or an OperationCanceledException all set
          // pgrfCDW to 1 and return 0, which marks the open as canceled. Any other exception is
          // handed to ServiceManager and yields E_FAIL.
          if (!ChooseFileEncoding(docName, isSilent, out encoding))
          {
            pgrfCDW = 1;
            return 0;
          }
        }
        catch (OperationAbortedException)
        {
          pgrfCDW = 1;
          return 0;
        }
        catch (System.OperationCanceledException)
        {
          pgrfCDW = 1;
          return 0;
        }
        catch (Exception exception)
        {
          Devart.Shell.ServiceManager.HandleException(this, exception);
          return VSConstants.E_FAIL;
        }
      }

      // create document

      doc = ServiceManager.Documents.CreateDocument(docName, null, factoryId, isNew, encoding,
        node == null ? null : node.ParentHierarchy, node);
      if (doc == null)
      {
        pgrfCDW = 1;
        return 0;
      }

      // A new document that persists to a file is saved once to its own FileName and is then
      // flagged as new by reflection.
      if (isNew && doc is IPersistFileFormat)
      {
        (doc as IPersistFileFormat).Save((doc as IPersistFileFormat).FileName, 0, false);
        SetDocumentNewFlag(doc);
      }

      // A document that already has a window is not given a second one; the call returns the fixed
      // failure code instead.
      if (doc.Window != null)
        return unchecked((int)0x80041FE0);
      
      // create document window

      IVsDocumentWindow window = ((IVsWindowService)ServiceManager.Windows).CreateDocumentWindow(doc, hier, itemid, true) as IVsDocumentWindow;
      if (window == null || window.Editor == null)
      {
        doc = null;
        return VSConstants.E_FAIL;
      }

      // Both out pointers receive the IUnknown of the same editor object. GuidCmdUI is read
      // through a cast to the concrete VsDocumentWindow type.
      IntPtr unkDocView = Marshal.GetIUnknownForObject(window.Editor);
      ppunkDocView = unkDocView;
      ppunkDocData = Marshal.GetIUnknownForObject(window.Editor);
      cmdUI = ((VsDocumentWindow)window).GuidCmdUI;

      return VSConstants.S_OK;
    }
   
    int IVsEditorFactory.SetSite(IServiceProvider sp)
    {
      serviceProvider = sp;
      return VSConstants.S_OK;
    }

    int IVsEditorFactory.Close()
    {
      return VSConstants.S_OK;
    }

    int IVsEditorFactory.MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
    {
      pbstrPhysicalView = string.Empty;
      return VSConstants.S_OK;
    }

    #endregion

    /// <summary>
    /// Sets an IsNew property through reflection when the runtime type exposes one; document types
    /// without it are left untouched.
    /// </summary>
    internal static void SetDocumentNewFlag(IDocument document)
    {
      var p = document.GetType().GetProperty("IsNew");
      if (p != null)
        p.SetValue(document, true, null);
    }

  }

}
