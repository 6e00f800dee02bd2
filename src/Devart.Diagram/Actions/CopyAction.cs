using System.Linq;

namespace Devart.Diagram
{
  // Copies the selected models to the diagram clipboard, from where paste takes them.
  public class CopyAction : Action
  {
    public CopyAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Copy"; } }

    public static IModel[] CopiedModels { get; private set; }

    // The controller service of the diagram the models were copied on.
    public static ControllerService CopiedFrom { get; private set; }

    public override bool IsEnabled(Controller controller) { return controller != null && controller.Model != null && controller != controllerService.RootController; }

    protected override bool InternalExecute(Controller controller)
    {
      var sel = controllerService.SelectionService.Selections;
      if (!sel.Contains(controller)) sel = new[] { controller };
      CopiedModels = sel.Where(c => c.Model != null).Select(c => c.Model).ToArray();
      CopiedFrom = controllerService;
      return CopiedModels.Length > 0;
    }
  }
}
