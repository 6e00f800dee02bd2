/*
 * Represents one document node in a hierarchy, identified by its moniker and backed by an
 * IDocument that may be created later. Assigning Document copies the document's name, moniker, new
 * and modified state, and icon onto the node. The ExtObject property reads and writes that same
 * document; setting it to anything that is not an IDocument clears the window frame and removes
 * the node from its root. OpenEditor creates the document and its window on demand and stores the
 * window's frame. Save maps the shell's save flags to document save options.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace Devart.Shell.Vs
{
  public class VsInvProjItem : VsHierarchyNode
  {
    protected IDocument document = null;
    /// <summary>
    /// The moniker passed to CreateDocument on the first open; it is replaced by the document's own
    /// moniker once one is assigned.
    /// </summary>
    protected string documentMoniker = string.Empty;

    public VsInvProjItem(string moniker)
    {
      Name = moniker;
      documentName = moniker;
      documentMoniker = moniker;
    }

    public IDocument Document
    {
      get { return document; }
      set
      {
        document = value;
        if (document != null)
        {
          Name = document.Name;
          documentName = document.Moniker;
          NewUnsaved = document.IsNew;
          Dirty = document.Modified;
          // A negative ImageId leaves the node's current icon unchanged.
          if (document.ImageId >= 0)
            Icon = new IconDesc(ServiceManager.Images.GetImageIndex(document.ImageId));
          documentMoniker = document.Moniker;
        }
      }
    }

    public override bool GetProperty(VsHIProperty propId, out object pvar)
    {
      if (propId == VsHIProperty.ExtObject)
      {
        pvar = Document;
        return true;
      }

      return base.GetProperty(propId, out pvar);
    }

    public override bool SetProperty(VsHIProperty propId, object var)
    {
      if (propId == VsHIProperty.ExtObject)
      {
        Document = var as IDocument;
        if (document == null)
        {
          WindowFrame = null;
          Root.RemoveItem(this, false);
        }
        return true;
      }

      return base.SetProperty(propId, var);
    }

    public override bool Save(VSSAVEFLAGS saveFlags)
    {
      if (document == null)
        return false;

      SaveOptions options = SaveOptions.None;

      // SaveAs prompts and shows the result, SaveCopyAs saves silently, and SilentSave throws
      // NotImplementedException. Any other flag saves with no options.
      if (saveFlags == VSSAVEFLAGS.VSSAVE_SaveAs)
        options = SaveOptions.Prompt | SaveOptions.ShowResult;
      else if (saveFlags == VSSAVEFLAGS.VSSAVE_SaveCopyAs)
        options = SaveOptions.Silent;
      else if (saveFlags == VSSAVEFLAGS.VSSAVE_SilentSave)
        throw new System.NotImplementedException();

      return ServiceManager.Documents.SaveDocument(document, options, null);
    }

    public override bool OpenEditor(Guid logicalView)
    {
      if (document == null)
      {
        // The requested view becomes the view name CreateDocument takes. Views other than text,
        // designer, code or debugging become an empty string.
        Document = ServiceManager.Documents.CreateDocument(documentMoniker,
        LogicalViewToString(logicalView));
      }

      if (document == null)
        throw new Exception(string.Format(ErrorsRes.CannotOpenEditor, documentMoniker));

      // A window the document already has is reused rather than created again.
      if (document.Window == null)
        document.Window = ServiceManager.Windows.CreateDocumentWindow(document);

      if (document.Window == null)
        return false;
      WindowFrame = ServiceManager.GetService<IVsWindowService>().GetWindowFrame(document.Window);
      return true;
    }

    protected virtual string LogicalViewToString(Guid logViewId)
    {
      if (logViewId == VSConstants.LOGVIEWID_TextView)
        return "Text";
      else if (logViewId == VSConstants.LOGVIEWID_Designer)
        return "Design";
      else if ((logViewId == VSConstants.LOGVIEWID_Code) || (logViewId == VSConstants.LOGVIEWID_Debugging))
        return "Code";
      return string.Empty;
    }
  }
}
