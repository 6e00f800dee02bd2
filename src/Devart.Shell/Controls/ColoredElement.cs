using System.Drawing;

namespace Devart.Shell
{
  // One named display element of an editor style group (keyword, comment, ...) with its colours.
  public class ColoredElement
  {
    public string DisplayName { get; set; }
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }

    // A copy an options page can edit without touching the group's element.
    public virtual ColoredElement Clone()
    {
      return (ColoredElement)MemberwiseClone();
    }
  }
}
