using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell
{
  /// <summary>
  /// The outcome carried by ProjectUpdateDoneEventArgs.
  /// </summary>
  public enum ProjectUpdateResult
  {
    Succeded,
    Canceled,
    Erroneous,
  }
}

namespace Devart.Shell.Vs
{
  // The hosted shell's own sides of its services (the same instances as the public services).
  public interface IVsWindowService
  {
    IDocumentWindow CreateDocumentWindow(IDocument document, IVsHierarchy hierarchy, uint itemId, bool fDontCreateWindow);
    IVsWindowFrame GetWindowFrame(IDocumentWindow window);
    void RegisterEditorController(Guid editorFactoryId, IEditorController controller);
    bool CreatingDocumentDialog { get; }
  }

  public interface IVsDocumentService
  {
    /// <summary>
    /// This overload hands back the hierarchy and item id the document was added under.
    /// </summary>
    int AddDocument(IDocument document, out IVsUIHierarchy hier, out uint itemId);
    int AddDocument(IDocument document, IVsHierarchy hier, uint itemId);
    int RemoveDocument(IDocument document);
  }

  public interface IVsOutputService
  {
    void RedirectThreadOutput(string paneName, IVsOutputWindowPane pane);
  }

  public interface IVsDocumentWindow
  {
    IVsWindowFrame Frame { get; }
    System.Windows.Forms.IWin32Window Editor { get; }
  }
}
