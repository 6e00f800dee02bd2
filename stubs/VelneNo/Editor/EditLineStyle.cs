// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Editor
{
  public class EditLineStyle : IEditLineStyle
  {
    public EditLineStyle(string name, Color foreColor, Color backColor)
    {
      Name = name;
      ForeColor = foreColor;
      BackColor = backColor;
    }

    public string Name { get; private set; }
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }
  }
}
