using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  // A value that keeps its own check state; check columns and check editors toggle it in place.
  public interface ICheckable
  {
    CheckState CheckState { get; set; }
    bool Enabled { get; }
  }
}
