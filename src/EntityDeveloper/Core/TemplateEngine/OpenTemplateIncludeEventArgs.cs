using System;

namespace EntityDeveloper.NetShell
{
  // Asks to open the included template file FileName.
  public class OpenTemplateIncludeEventArgs : EventArgs
  {
    public OpenTemplateIncludeEventArgs(string fileName) { FileName = fileName; }

    public string FileName { get; private set; }
  }
}
