using System;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // Asks a controller to get a comment; Comment holds the new comment model afterwards.
  public class AddCommentCommand : Command
  {
    public EditableCommentModel Comment { get; set; }
  }

  // Adds a comment next to the controller's shape (to the right of it), attached through a port
  // on the shape's right edge, and starts editing it.
  public class AddCommentCommandHandler : CommandHandler
  {
    public AddCommentCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(AddCommentCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      e.IsSupported = Controller.Model != null && ControllerService.ModelService.RootModel != null;
    }

    protected virtual void FillCommentModel(EditableCommentModel commentModel)
    {
      var m = Controller.Model;
      commentModel.Target = m;
      commentModel.Text = "Comment";
      commentModel.Size = new SizeD(120, 40);
      var b = Controller.Shape.AbsoluteBounds;
      commentModel.Location = PointD.FromPointF(new System.Drawing.PointF(b.Right + 30, b.Top));
      commentModel.Port.Location = new PointD(m.Size.Width, m.Size.Height / 2);
      commentModel.Port.Anchors = AnchorStyles.Right;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      var comment = new EditableCommentModel();
      FillCommentModel(comment);
      ControllerService.ModelService.RootModel.AddChild(comment);
      ((AddCommentCommand)e.Command).Comment = comment;
      var c = ControllerService.GetControllerForModel(comment);
      if (c != null)
      {
        ControllerService.SelectionService.SetSelection(c);
        ControllerService.InteractionService.ActionService.GetAction<EditAction>().Execute(c);
      }
      e.Result = true;
    }
  }
}
