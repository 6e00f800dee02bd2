/*
 * Handles keys for a collapsible shape through the action service: Insert or Alt+P runs its
 * add-child action, Right, Down and Shift+Period expand it, Left collapses it and Return opens its
 * editor. When the shape has focus, only Alt+Left, Alt+Right, F2 and Return get through. Other
 * keys not handled here go to the property-level base handler.
 */
namespace EntityDeveloper
{
	using System.Windows.Forms;

	using Devart.Diagram;

	internal class BaseClassKeyCommandHandler : PropertyKeyCommandHandler
	{
		public BaseClassKeyCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{
		}

		protected override void OnKeyDown(KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.Insert ||
				(eventArgs.Alt && eventArgs.KeyCode == Keys.P))
			{
				ShapeObjectControllerBase controller = (ShapeObjectControllerBase)Controller;
                // Insert passes false and Alt+P passes true.
                controller.GetAddChildAction(!(eventArgs.KeyCode == Keys.Insert)).Execute(Controller);
				eventArgs.Handled = true;
				return;
			}

			if (Controller.IsFocused && !(
				((eventArgs.Alt) &&
				(eventArgs.KeyCode == Keys.Left || eventArgs.KeyCode == Keys.Right)) ||
				(eventArgs.KeyCode == Keys.F2 || eventArgs.KeyCode == Keys.Return)))
			{
				return;
			}

			switch (eventArgs.KeyCode)
			{
				case Keys.Right:
				case Keys.Down:
				case Keys.OemPeriod:
				{
					// An already expanded shape ignores these keys and also skips the base
					// handler. Only Right is marked handled after expanding, so Down and period
					// stay unconsumed.
					if ((eventArgs.KeyCode == Keys.OemPeriod && !eventArgs.Shift) ||
						!((ICollapsableModel)Controller.Model).IsCollapsed)
						return;

					this.ControllerService.InteractionService.ActionService.GetAction(typeof(ExpandAction)).Execute(Controller);
					if (eventArgs.KeyCode == Keys.Right)
					{
						eventArgs.Handled = true;
					}
					return;
				}

				case Keys.Up:
				case Keys.End:
				{
					if (((ICollapsableModel)Controller.Model).IsCollapsed)
					{
						eventArgs.Handled = true;
					}
					return;
				}

				case Keys.Left:
				{
					if (!((ICollapsableModel)Controller.Model).IsCollapsed)
					{
						this.ControllerService.InteractionService.ActionService.GetAction(typeof(CollapseAction)).Execute(Controller);
						eventArgs.Handled = true;
					}
					return;
				}

				case Keys.Return:
				{
					this.ControllerService.InteractionService.ActionService.GetAction(typeof(ShapeObjectEditAction)).Execute(Controller);
					eventArgs.Handled = true;
					return;
				}
			}

			base.OnKeyDown(eventArgs);
		}
	}
}
