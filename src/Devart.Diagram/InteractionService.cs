namespace Devart.Diagram
{
  // Runs the current mouse interaction (move, resize, link) and owns the action service.
  public class InteractionService
  {
    private readonly ControllerService controllerService;

    public InteractionService(ControllerService controllerService)
    {
      this.controllerService = controllerService;
      ActionService = new ActionService(controllerService);
    }

    public ActionService ActionService { get; }
    public InteractionHandler CurrentHandler { get; private set; }

    public void Start(InteractionHandler handler)
    {
      if (CurrentHandler != null) CurrentHandler.Close();
      CurrentHandler = handler;
      if (handler != null) handler.Init();
    }

    internal void Closed(InteractionHandler handler)
    {
      if (CurrentHandler == handler) CurrentHandler = null;
    }
  }
}
