// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;

namespace VelneNo.Editor
{
  // The styles of an edit, found by index or by name.
  public class EditLineStyles
  {
    private readonly List<IEditLineStyle> styles = new List<IEditLineStyle>();

    public int Count { get { return styles.Count; } }

    public IEditLineStyle this[int index] { get { return styles[index]; } }

    public int Add(string name, Color foreColor, Color backColor)
    {
      styles.Add(new EditLineStyle(name, foreColor, backColor));
      return styles.Count - 1;
    }

    public int IndexOfName(string name)
    {
      return styles.FindIndex(s => s.Name == name);
    }
  }
}
