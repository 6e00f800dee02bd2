namespace Devart.Diagram
{
  // Copy, then delete the selection.
  public class CutAction : CopyAction
  {
    public CutAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Cut"; } }

    protected override bool InternalExecute(Controller controller)
    {
      // Deletes only if the copy succeeded. DeleteAction.Execute opens its own undo transaction
      // inside the cut's one.
      if (!base.InternalExecute(controller)) return false;
      return controllerService.InteractionService.ActionService.GetAction<DeleteAction>().Execute(controller);
    }
  }
}
