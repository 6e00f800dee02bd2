using System;
using System.Drawing;

namespace Devart.Diagram
{
  // Zooms so that the whole diagram fits the view, never above the given scale.
  public class ShowAllAction : Action
  {
    public ShowAllAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Show All"; } }

    public override bool IsEnabled(Controller controller) { return controllerService.RootController != null; }

    protected override bool InternalExecute(Controller controller) { return Execute(1f); }

    public bool Execute(float maxScale)
    {
      var diagram = controllerService.Diagram;
      RectangleF all = diagram.GetContentBounds();
      // With no content it returns false and leaves scale and scroll as they were.
      if (all.IsEmpty) return false;
      var client = diagram.ClientSize;
      // Fits the content's right and bottom edges plus a 10 margin into the client size less 20.
      // For example, client width 520 and content right 490 give 500 / 500 = 1 along x.
      float s = Math.Min(maxScale, Math.Min((client.Width - 20) / (all.Right + 10), (client.Height - 20) / (all.Bottom + 10)));
      // Never below 0.1, the same floor the Scale setter keeps.
      diagram.Scale = Math.Max(0.1f, s);
      diagram.AutoScrollPosition = Point.Empty;
      return true;
    }
  }
}
