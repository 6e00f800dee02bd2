using System.Windows.Forms;

namespace EntityDeveloper
{
  // The base of the designer's editing frames (connection, mapping and type frames).
  public class FixedUserControl : UserControl
  {
  }
}
