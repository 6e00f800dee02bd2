/*
 * Places the comment added for a class at the horizontal middle of the model's top edge, after the
 * base handler fills the rest of the comment model.
 */
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
  #region Commands

  public class AddClassCommentCommandHandler : AddCommentCommandHandler
  {
    public AddClassCommentCommandHandler(Controller controller, ControllerService controllerService)
      : base(controller, controllerService)
    {
    }

    protected override void FillCommentModel(EditableCommentModel commentModel)
    {
      base.FillCommentModel(commentModel);

      // The X coordinate is half the model width, so a 200-wide model puts the port at 100.
      commentModel.Port.Location = new PointD(Controller.Model.Size.Width / 2, Dimension.Empty);
      commentModel.Port.Anchors = AnchorStyles.Top;
    }
  }

  #endregion
}
