using System.Windows.Forms;

namespace Devart.Diagram
{
  // Gives access to the control the diagram is drawn on.
  public class DrawService
  {
    public DrawService(Control diagramControl) { DiagramControl = diagramControl; }
    public Control DiagramControl { get; }
  }
}
