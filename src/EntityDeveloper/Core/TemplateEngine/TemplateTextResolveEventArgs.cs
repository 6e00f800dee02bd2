using System;

namespace EntityDeveloper.TemplateEngine
{
  // Asks for the text of an included template named FileName.
  public class TemplateTextResolveEventArgs : EventArgs
  {
    public TemplateTextResolveEventArgs(string fileName) { FileName = fileName; }

    public string FileName { get; private set; }
  }
}
