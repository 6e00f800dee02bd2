using System;

namespace Devart.Shell
{
  // What the hosted shell's document service and windows (025, 026) ask of a document.
  internal static class DocumentExtensions
  {
    public static void Dispose(this IDocument document)
    {
      IDisposable disposable = document as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }

    // The document's window became the IDE's active frame: its active view becomes the document's.
    public static void OnActivate(this IDocument document)
    {
      if (document.Window != null)
        document.OnActiveViewChanged(document.Window.ActiveView);
    }
  }
}
