/*
 * Adds a new property to the complex type behind a controller and selects the new property in the
 * diagram. An edit flag, set to true by the constructor, is passed to the property-creation call.
 * When the flag is off, a successful add is followed by running the edit action.
 */
namespace EntityDeveloper
{
  using Devart.Diagram;

  internal class AddPropertyAction : ModelActionBase<ComplexTypeController>
  {
    public AddPropertyAction(ControllerService controllerService) : base(controllerService)
    {
      this.SetEditAfterAdd(true);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public bool GetEditAfterAdd()
    {
      return editAfterAdd;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public void SetEditAfterAdd(bool value)
    {
      editAfterAdd = value;
    }

    protected override bool AddProperty(ComplexTypeController controller, ContextModel contextModel, ModelActionProvider actionProvider, ModelDialogProvider modalDialogProvider)
    {
      ComplexType complexType = controller.GetComplexType();
      Property property = actionProvider.AddNewProperty((BaseClass)complexType, GetEditAfterAdd());
      // A null property counts as failure: nothing is selected and false is returned.
      if (property != null)
      {
        Services.GetSelectionService(contextModel).SelectObject((EntityDeveloper.ModelServices.ISelectionProvider)null, property);
      }
      return property != null;
    }

    public override string Name
    {
      get { return "Add Property...";}
    }

    protected override bool InternalExecute(Controller controller)
    {
      bool result = base.InternalExecute(controller);
      // The edit action runs only after a successful add while the flag is off.
      if (result && !GetEditAfterAdd())
      {
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
      }
      return result;
    }

    private bool editAfterAdd;
  }
}
