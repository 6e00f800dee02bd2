using System.Collections;

namespace Devart.Shell
{
  // An option group of editor styles: ColoredElement values keyed by element name, and the font.
  public interface IEditorStylesOptionGroup
  {
    IDictionary Styles { get; }
    string FontName { get; set; }
    float FontSize { get; set; }
    // A fresh dictionary of the default styles, with the default font.
    IDictionary GetDefaults(out string fontName, out float fontSize);
  }
}
