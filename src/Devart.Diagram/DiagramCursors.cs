using System.Windows.Forms;

namespace Devart.Diagram
{
  public static class DiagramCursors
  {
    public static Cursor SizeAll { get { return Cursors.SizeAll; } }
    public static Cursor Default { get { return Cursors.Default; } }
    public static Cursor Link { get { return Cursors.Cross; } }
  }
}
