using System;

namespace Devart.Shell.Utils
{
  // Which parts of a form's layout are kept in the registry.
  [Flags]
  public enum LayoutInfo
  {
    None = 0,
    Moving = 1,
    Sizing = 2,
    Bounds = Moving | Sizing,
    Scaling = 4,
    WindowState = 8,
    All = Bounds | Scaling | WindowState,
    AlignAll = All,
    AutoSizeMode = Moving | Scaling,
    MacroLocationsResizeableMode = Moving | Sizing | Scaling
  }
}
