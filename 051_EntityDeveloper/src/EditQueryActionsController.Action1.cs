/*
 * Provides the "Add Property..." action for a primary-selected ClassController. It asks the model
 * provider to add a new property to the class, then selects that property. When IsRepeatable is
 * false, a successful add is followed by EditAction.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class AddPropertyAction2 : PrimarySelectionAction<ClassController>
    {
        private bool isRepeatable;

        #region .ctor

        public AddPropertyAction2(ControllerService controllerService) : base(controllerService)
        {
            // Defaults to true; ClassController.CreateAction overwrites it with showTextEditor.
            IsRepeatable = true;
        }

        #endregion

        #region Properties

        public bool IsRepeatable
        {
            get { return isRepeatable; }
            set { isRepeatable = value; }
        }

        #endregion

        #region Methods

        public override string GetCaption()
        {
            return "Add Property...";
        }

        protected override bool Apply(ClassController controller, ContextModel context, 
            ModelActionProvider modelProvider, ModelDialogProvider dialogProvider)
        {
            var classModel = controller.ClassModel;
            // IsRepeatable is passed to the provider as well; a null result means no property was
            // added.
            var par = modelProvider.AddNewProperty((BaseClass)classModel, IsRepeatable);
            if (par != null)
                Services.GetSelectionService(context).SelectObject(null, par);
            // Success is reported only when a property was created, and InternalExecute depends on
            // that result.
            return par != null;
        }

        protected override bool InternalExecute(Controller contr)
        {
            if (base.InternalExecute(contr))
            {
                // EditAction runs only after a successful add, and only in non-repeatable mode.
                if (!IsRepeatable)
                    controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
                return true;
            }
            return false;
        }

        #endregion
    }
}
