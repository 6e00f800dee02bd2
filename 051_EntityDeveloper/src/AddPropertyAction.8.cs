/*
 * Adds a new property to the class behind a diagram class shape and selects it. When the
 * select-after-add flag is off, a successful run is followed by the edit action.
 */
using System.Windows.Forms;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Command;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Properties;
using Devart.Diagram;
using Devart.Diagram.Commands;
using Devart.Diagram.Undo;
using Devart.Shell.Commands;
using Devart.Shell.Utils;

namespace EntityDeveloper {
    class AddPropertyAction : ClassShapeActionBase<ClassShape> {
        /// <summary>
        /// The constructor sets this to true. It is passed to AddNewProperty, and when false it
        /// makes a successful run open the edit action.
        /// </summary>
        private bool selectAfterAdd;

        public AddPropertyAction(ControllerService cservice) : base(cservice) { SetSelectAfterAdd(true); }
        public override string Name { get { return "Add Property..."; } }

        public bool IsSelectAfterAdd() { return this.selectAfterAdd; }
        public void SetSelectAfterAdd(bool newProperty) { this.selectAfterAdd = newProperty; }

        protected override bool ExecuteAddProperty(ClassShape classShape, ContextModel model, ModelActionProvider action, ModelDialogProvider dialog) {
            Class classModel = classShape.c();
            // создать свойство 
            Property newModel = action.AddNewProperty(classModel, IsSelectAfterAdd());
			// A null result means no property was added, so selection is skipped and false is
			// returned.
			if (newModel != null)
				Services.GetSelectionService(model).SelectObject(null, newModel);
            return newModel != null;
        }

        protected override bool InternalExecute(Controller controller) {
            bool result = base.InternalExecute(controller);
            // The edit action runs only after the base run reports success, so a failed add opens
            // nothing.
            if (result && !IsSelectAfterAdd()) {
                // запустить редактор для только что созданного элемента
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            }
            return result;
        }
    }
}
