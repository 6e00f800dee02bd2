/*
 * Adds a new property to a class element and selects it once it exists. The flag set in the
 * constructor is passed to the property creation and also decides whether the edit action runs
 * after a successful add.
 */
using Devart.Diagram;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
  #region Actions

  internal class AddPropertyAction : ModelAction<ClassContext>
  {
    private bool _propertyGridValue;

    public AddPropertyAction(ControllerService service) : base(service)
    {
      // Defaults to true, so InternalExecute skips the follow-up edit action unless a caller
      // clears this flag.
      this.QuickActionOnPropertyGridPageSelect = true;
    }

    public override string Name
    {
      get { return "Add Property..."; }
    }

    public bool QuickActionOnPropertyGridPageSelect
    {
      get { return _propertyGridValue; }
      set { _propertyGridValue = value; }
    }

    protected override bool AddPropertyTo(ClassContext item, ContextModel context, ModelActionProvider modelActionProvider, ModelDialogProvider modelDialogProvider)
    {
      Class classObject = item.Element;
      // A null result means no property was created: nothing is selected and the method returns
      // false.
      var newProperty = modelActionProvider.AddNewProperty((BaseClass)classObject, QuickActionOnPropertyGridPageSelect);
      if (newProperty != null)
      {
        var selection = Services.GetSelectionService(context);
        selection.SelectObject((ISelectionProvider)null, newProperty);
      }
      return newProperty != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      // The base result is returned unchanged, and only a true result can trigger the edit action.
      bool result = base.InternalExecute(controller);

      // open window
      if (result && !QuickActionOnPropertyGridPageSelect)
      {
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
      }

      return result;
    }
  }
  #endregion
}
