/*
 * Same flow as the class-shape property action, for complex type shapes. The controller's complex
 * type is cast to BaseClass and given a new property through the action provider, and the property
 * is selected. When base execution returns true and OpenEditor is false, EditAction is executed.
 */
using Devart.Diagram;
using EntityDeveloper.Common;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Studio;
using EntityDeveloper.Studio.Model;

namespace EntityDeveloper
{
  internal class ComplexTypeSyncAction : PrimarySelectionAction<ComplexTypeShapeController>
  {
    private bool openEditor;

    public ComplexTypeSyncAction(ControllerService service) : base(service)
    {
      OpenEditor = true;
    }

    public bool OpenEditor
    {
      get { return openEditor; }
      set { openEditor = value; }
    }

    protected override bool TryAddProperty(ComplexTypeShapeController controller, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
    {
      ComplexType complexType = controller.ModelClass;
      // OpenEditor is handed to the provider; a null property means nothing was added and leads to
      // a false return.
      Property property = actionProvider.AddNewProperty((BaseClass)complexType, OpenEditor);
      if (property != null)
        Services.GetSelectionService(context).SelectObject(null, (object)property);
      return property != null;
    }

    public override string Caption
    {
      get { return "Add Property..."; }
    }

    protected override bool InternalExecute(Controller controller)
    {
      bool executed = base.InternalExecute(controller);
      // Only a true base result with OpenEditor cleared triggers EditAction; with the default of
      // true, the method just passes the result through.
      if (executed && !OpenEditor)
      {
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
      }
      return executed;
    }
  }
}
