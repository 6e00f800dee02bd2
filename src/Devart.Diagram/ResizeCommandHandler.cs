using System;

namespace Devart.Diagram
{
  // Applies a new size kept within the model's MinSize and MaxSize.
  public class ResizeCommandHandler : CommandHandler
  {
    public ResizeCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(ResizeCommand) }; }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      var c = (ResizeCommand)e.Command;
      IModel m = Controller.Model;
      // Location and size go into one batch, so listeners see a single Changed.
      m.BeginUpdate();
      if (c.HasLocation) m.Location = c.Location;
      // MinSize is applied before MaxSize, so if MinSize exceeds MaxSize the result is MaxSize. A
      // width of 5 with limits 10..10000 becomes 10.
      m.Size = new SizeD(Dimension.Min(Dimension.Max(c.Size.Width, m.MinSize.Width), m.MaxSize.Width),
                         Dimension.Min(Dimension.Max(c.Size.Height, m.MinSize.Height), m.MaxSize.Height));
      m.EndUpdate();
    }
  }
}
