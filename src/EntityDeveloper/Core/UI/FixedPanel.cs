using System.Windows.Forms;

namespace EntityDeveloper
{
  // The panel the designer's dialogs and wizard pages lay their frames out on.
  public class FixedPanel : Panel
  {
  }
}
