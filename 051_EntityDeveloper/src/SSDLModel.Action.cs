/*
 * Diagram action captioned "Add Property..." for class shapes: TryAddProperty asks the action
 * provider for a new property on the controller's model class and selects it. InternalExecute
 * follows a run that the base reports as executed with EditAction, but only when OpenEditor is
 * off.
 */
using Devart.Diagram;
using EntityDeveloper.Common;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Studio;
using EntityDeveloper.Studio.Model;

namespace EntityDeveloper
{
  internal class ClassSyncAction : PrimarySelectionAction<ClassShapeController>
  {
    private bool openEditor;

    public ClassSyncAction(ControllerService service) : base(service)
    {
      // New instances start with OpenEditor on, so no follow-up EditAction runs unless a caller
      // clears it.
      OpenEditor = true;
    }

    public override string Caption
    {
      get { return "Add Property..."; }
    }

    public bool OpenEditor
    {
      get { return openEditor; }
      set { openEditor = value; }
    }

    protected override bool TryAddProperty(ClassShapeController controller, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
    {
      Class modelClass = controller.ModelClass;
      // A null result counts as failure: nothing is selected and false is returned.
      Property property = actionProvider.AddNewProperty((BaseClass)modelClass, OpenEditor);
      if (property != null)
        Services.GetSelectionService(context).SelectObject(null, (object)property);
      return property != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      bool executed = base.InternalExecute(controller);
      if (executed && !OpenEditor)
      {
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
      }
      return executed;
    }
  }
}
