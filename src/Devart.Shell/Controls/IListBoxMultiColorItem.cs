using System.Collections.Generic;

namespace Devart.Shell.Controls
{
  // A ListBox row drawn as consecutive text pieces, each in its own colour.
  public interface IListBoxMultiColorItem : IListBoxItem
  {
    List<ColorizedItem> ColorInfo { get; }
  }
}
