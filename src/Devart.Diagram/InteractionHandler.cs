namespace Devart.Diagram
{
  // A mouse gesture in progress (drag to move, resize, link) started by a controller.
  public abstract class InteractionHandler
  {
    protected InteractionHandler(Controller controller, ControllerService controllerService)
    {
      Controller = controller;
      ControllerService = controllerService;
    }

    public Controller Controller { get; }
    public ControllerService ControllerService { get; }
    public bool IsClosed { get; private set; }

    public virtual void Init() { }

    public void MouseMove(DiagramMouseEventArgs e) { if (!IsClosed) OnMouseMove(e); }
    public void MouseUp(DiagramMouseEventArgs e) { if (!IsClosed) OnMouseUp(e); }

    protected virtual void OnMouseMove(DiagramMouseEventArgs e) { }
    protected virtual void OnMouseUp(DiagramMouseEventArgs e) { Close(); }

    public virtual void Close()
    {
      if (IsClosed) return;
      IsClosed = true;
      ControllerService.InteractionService.Closed(this);
      ControllerService.ViewService.Invalidate();
    }
  }
}
