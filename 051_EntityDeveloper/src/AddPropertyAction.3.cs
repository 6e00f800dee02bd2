/*
 * Adds a new property to the complex type shown by the primary-selected controller and selects it.
 * The IsNullable flag starts true and is passed to the provider. After a successful add with the
 * flag false, the EditAction runs next.
 */
using Devart.Diagram;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
    internal class AddPropertyAction : PrimarySelectionAction<ComplexTypeController>
    {
        public AddPropertyAction(ControllerService controllerService) : base(controllerService)
        {
            this.IsNullable = true;
        }

        public bool IsNullable { get; set; }

        protected override bool ExecuteOnModel(ComplexTypeController model, ContextModel context, ModelActionProvider provider, ModelDialogProvider dialogProvider)
        {
            ComplexType newEntity = model.ClassModel;
            Property newProperty = provider.AddNewProperty(newEntity, this.IsNullable);
            // A null result from the provider leaves the selection unchanged and reports failure.
            if(newProperty != null)
                context.GetSelectionService().SelectObject(null, newProperty);
            return newProperty != null;
        }

        public override string Caption
        {
            get { return "Add Property..."; }
        }

        protected override bool InternalExecute(Controller controller)
        {
            bool result = base.InternalExecute(controller);

            // The EditAction follows only a successful add made with IsNullable false.
            if (result && !IsNullable)
            {
                this.controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            }
            return result;
        }
   }
}
