// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.IO;

namespace VelneNo.Syntax.DataSources
{
  // The lines of a text, as a parser reads them.
  public class StringList : List<string>
  {
    public void LoadFile(string fileName)
    {
      Clear();
      AddRange(File.ReadAllLines(fileName));
    }

    public string Text { get { return string.Join("\n", this); } }
  }
}
