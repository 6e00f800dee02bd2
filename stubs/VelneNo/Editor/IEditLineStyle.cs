// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Editor
{
  // A named colour pair that text markers (line styles) paint with.
  public interface IEditLineStyle
  {
    string Name { get; }
    Color ForeColor { get; set; }
    Color BackColor { get; set; }
  }
}
