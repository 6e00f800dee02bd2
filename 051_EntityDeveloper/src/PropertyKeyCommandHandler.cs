/*
 * Handles key-down and key-press commands for property rows. Insert or Alt+P asks the owning
 * shape, two tree levels up, for its add-child action. F2 and Return start editing, and Tab moves
 * selection focus to this row and passes the key on to that row's keyboard handler. A printable
 * key press starts an edit with the typed character as its initial text.
 */
namespace EntityDeveloper
{
	using System;
	using System.Windows.Forms;

	using Devart.Diagram;

	internal class PropertyKeyCommandHandler : CommandHandler
	{
		public PropertyKeyCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{ }

		public override Type[] SupportedCommands()
		{
			return new Type[] {typeof(KeyDownCommand), typeof(KeyPressCommand)};
		}

		protected virtual void OnKeyDown(KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.Insert ||
				(eventArgs.Alt && eventArgs.KeyCode == Keys.P))
			{
				if (Controller is PropertyControllerBase)
				{
					TreeItem<Controller, Controller> parent = Controller.Parent;
					// The row's grandparent in the controller tree must be a
					// ShapeObjectControllerBase; it builds the action and is also passed as the
					// action's target.
					ShapeObjectControllerBase owner = (ShapeObjectControllerBase)parent.Parent;
					Devart.Diagram.Action action = owner.GetAddChildAction(!(eventArgs.KeyCode == Keys.Insert));
					action.Execute(parent.Parent);
					eventArgs.Handled = true;
				}
				return;
			}
			switch(eventArgs.KeyCode)
			{
				case Keys.F2:
					ControllerService.InteractionService.ActionService.GetAction(typeof(EditAction)).Execute(Controller);
					eventArgs.Handled = true;
					break;
				case Keys.Return:
					if (Controller is RelationPropertyController)
					{
					    ControllerService.InteractionService.ActionService.GetAction(
							typeof(SelectRelationClassAction)).Execute(Controller);
					}
					else
					{
						ControllerService.InteractionService.ActionService.GetAction(
							((PropertyControllerBase)Controller).GetPropertyEditAction()).Execute(Controller);
					}
					eventArgs.Handled = true;
					break;
				case Keys.Tab:
				{
					SelectionService ss = this.ControllerService.SelectionService;
					if (ss.FocusedController == Controller)
					{
						break;
					}
					ss.BeginUpdate();
					ss.FocusedController = Controller;
					ControllerHelper.GetKeyboardHandler(Controller, ControllerService).OnKeyDown(eventArgs);
					eventArgs.Handled = true;
					ss.EndUpdate();
					break;
				}
			}
		}

		void OnKeyPress(KeyPressEventArgs eventArgs)
		{
			if (eventArgs.Handled)
			{
				return;
			}
			char ch = eventArgs.KeyChar;
			// Excluded and non-printable characters never start an edit. For example, typing 'a'
			// runs EditAction with "a", while '.' or a space is ignored here and left unhandled.
			if (Array.IndexOf(excludedChars, ch) >= 0)
			{
				return;
			}
			if (!char.IsLetterOrDigit(ch) &&
				!char.IsNumber(ch) && 
				!char.IsPunctuation(ch) &&
				!char.IsSeparator(ch) &&
				!char.IsSymbol(ch))
			{
				return;
			}

			EditAction editAction = (EditAction)ControllerService.InteractionService.ActionService.GetAction(typeof(EditAction));

			editAction.Execute(Controller, ch.ToString());
			eventArgs.Handled = true;
		}

		private static char[] excludedChars = new char[]{'<', '>', ',', '.', '-', '+', '\r', ' '};
	}
}
