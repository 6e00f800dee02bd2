/*
 * Adds a property to the class behind a diagram class shape through the model action provider,
 * then selects the new property. The editAfterAdd flag is passed to the provider and also decides
 * whether an EditAction follows a successful run.
 */
namespace EntityDeveloper
{
	using Devart.Diagram;

	internal class AddPropertyAction : ModelActionBase<ClassShape>
	{
		/// <summary>
		/// Set to true by the constructor; changeable afterwards through SetEditAfterAdd.
		/// </summary>
		private bool editAfterAdd;

		public AddPropertyAction(ControllerService controllerService)
			: base(controllerService)
		{
			this.SetEditAfterAdd(true);
        }

		public override string Name { get { return "Add Property..."; } }

		public bool GetEditAfterAdd() {
            return editAfterAdd;
        }

        public void SetEditAfterAdd(bool z)
        {
            editAfterAdd = z;
        }

		protected override bool AddProperty(ClassShape controller, EntityDeveloper.ModelServices.ContextModel Model, EntityDeveloper.ModelServices.ModelActionProvider Provider, EntityDeveloper.ModelServices.ModelDialogProvider dp)
        {
            Class c = controller.c();
            // A null result means no property was added, so nothing is selected and false is
            // returned.
            EntityDeveloper.Property nq = Provider.AddNewProperty(c, this.GetEditAfterAdd());
            if (nq != null)
            {
                Services.GetSelectionService(Model).SelectObject((EntityDeveloper.ModelServices.ISelectionProvider)null, nq);
            }
            return nq != null;
        }

		protected override bool InternalExecute(Controller controller) {
            bool z = base.InternalExecute(controller);
            // The EditAction runs only when the base execution succeeded and editAfterAdd is
            // false.
            if (z && !this.GetEditAfterAdd())
            {
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            }
            return z;
        }
	}
}
