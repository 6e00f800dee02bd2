/*
 * Adds a new property to the class in context, selects it, and runs the edit action afterwards if
 * the add call was told not to open an editor.
 */
using Devart.Diagram;
using Devart.Ole.UndoManager;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Projects;
using Devart.Shell.Studio.ED;
using EntityDeveloper.Commands;
using Devart.Shell.Interfaces.ED;
using EntityDeveloper.Common;

namespace EntityDeveloper
{
	internal class AddPropertyAction : ContextActionBase<ClassContext>
	{
		/// <summary>
		/// The constructor sets this to true, so it stays on unless SetOpenEditor(false) is called.
		/// </summary>
		private bool openEditor;

		public AddPropertyAction(ControllerService service)
			: base(service)
		{
			this.SetOpenEditor(true);
		}

		public override string Name
		{
			get { return "Add Property..."; }
		}

		public bool GetOpenEditor()
		{
			return openEditor;
		}

		public void SetOpenEditor(bool value)
		{
			openEditor = value;
		}

		protected override bool Apply(ClassContext context, ContextModel model, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
		{
			Class cls = context.c();
			Property property = actionProvider.AddNewProperty(cls, this.GetOpenEditor());
			// A null property means nothing was added, so nothing is selected and Apply reports
			// failure.
			if (property != null)
			{
				Services.GetSelectionService(model).SelectObject(null, property);
			}
			return (property != null);
		}

		protected override bool InternalExecute(Devart.Diagram.Controller controller)
		{
			bool result = base.InternalExecute(controller);
			// If AddNewProperty opened no editor, EditAction runs instead, but only after the base
			// call succeeded.
			if (result && !this.GetOpenEditor())
			{
				controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return result;
		}
	}
}
