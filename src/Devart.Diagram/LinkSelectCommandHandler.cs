using System.Collections.Generic;
using System.Drawing;

namespace Devart.Diagram
{
  // While a link is selected, shows handles on its ends and on each bend.
  public class LinkSelectCommandHandler : SelectCommandHandler
  {
    /// <summary>
    /// Handles for the two ends; both are null while the response is hidden, and DisplayResponse
    /// and EraseResponse create or clear them together.
    /// </summary>
    protected BendHandleController inHandleController;
    protected BendHandleController outHandleController;
    /// <summary>
    /// One handle per entry of LinkShape.Bends, kept in the same order.
    /// </summary>
    private readonly List<BendHandleController> bendHandles = new List<BendHandleController>();

    public LinkSelectCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    protected LinkController LinkController { get { return (LinkController)Controller; } }

    public override void DisplayResponse(Command command)
    {
      // End handles are created only on the first display, so repeated DisplayResponse calls reuse
      // them and just move them.
      if (inHandleController == null)
      {
        inHandleController = AddHandle(BendHandleKind.In);
        outHandleController = AddHandle(BendHandleKind.Out);
      }
      ValidateResponse(command);
    }

    public override void EraseResponse(Command command)
    {
      // Disposes every handle and resets the end handles to null, so the next DisplayResponse
      // builds a fresh set.
      foreach (var h in All()) h.Dispose();
      bendHandles.Clear();
      inHandleController = outHandleController = null;
      Controller.Shape.Invalidate();
    }

    private IEnumerable<BendHandleController> All()
    {
      if (inHandleController != null) yield return inHandleController;
      if (outHandleController != null) yield return outHandleController;
      foreach (var h in bendHandles) yield return h;
    }

    protected virtual BendHandleController CreateHandleController()
    {
      return new BendHandleController(ControllerService, LinkController);
    }

    /// <summary>
    /// Builds a handle of the given kind parented to this link's controller and hosted on its
    /// shape.
    /// </summary>
    private BendHandleController AddHandle(BendHandleKind kind)
    {
      var h = CreateHandleController();
      h.Kind = kind;
      h.Parent = Controller;
      h.Init();
      h.SetHostShape(Controller.Shape);
      return h;
    }

    // Puts the handles where the link's points are now.
    protected virtual void ValidateResponse(Command command)
    {
      // Does nothing while the link has fewer than two points or the handles are not shown.
      var shape = LinkController.LinkShape;
      var pts = shape.Points;
      if (pts.Length < 2 || inHandleController == null) return;
      inHandleController.PlaceAt(pts[0]);
      outHandleController.PlaceAt(pts[pts.Length - 1]);
      int bends = shape.Bends.Count;
      while (bendHandles.Count < bends) bendHandles.Add(AddHandle(BendHandleKind.Bend));
      while (bendHandles.Count > bends) { bendHandles[bendHandles.Count - 1].Dispose(); bendHandles.RemoveAt(bendHandles.Count - 1); }
      for (int i = 0; i < bends; i++) { bendHandles[i].BendIndex = i; bendHandles[i].PlaceAt(shape.Bends[i]); }
      shape.Invalidate();
    }
  }
}
