/*
 * Reuses the inherited comment-adding handling unchanged; the constructor only passes both
 * services to the base.
 */
namespace EntityDeveloper
{
	using Devart.Diagram;

	internal class AddBaseClassCommentCommandHandler : AddCommentCommandHandler
	{
		public AddBaseClassCommentCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{
		}
	}
}
