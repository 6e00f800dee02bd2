using System;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // A drag over (Drop false) or drop (Drop true) on the diagram at a location.
  public class DragDropCommand : Command
  {
    public DragDropCommand(DragEventArgs eventArgs, PointD location, bool drop)
    {
      EventArgs = eventArgs;
      Location = location;
      Drop = drop;
    }

    public DragEventArgs EventArgs { get; }
    public PointD Location { get; }
    public bool Drop { get; }
  }

  // Accepts view models dragged onto the controller and adds them to its model where dropped.
  public class DragDropCommandHandler : CommandHandler
  {
    public DragDropCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(DragDropCommand) }; }

    public static IModel[] GetModels(IDataObject data)
    {
      if (data == null) return new IModel[0];
      foreach (var f in data.GetFormats())
      {
        var o = data.GetData(f);
        if (o is IModel) return new[] { (IModel)o };
        if (o is IModel[]) return (IModel[])o;
      }
      return new IModel[0];
    }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      e.IsSupported = Controller.Model != null && GetModels(((DragDropCommand)e.Command).EventArgs.Data).Length > 0;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      var c = (DragDropCommand)e.Command;
      var models = GetModels(c.EventArgs.Data).Where(m => m.Parent == null).ToArray();
      if (!c.Drop || models.Length == 0) { e.Result = models.Length > 0; return; }
      ControllerService.Diagram.UndoService.BeginTransaction("Drop");
      try
      {
        var offset = c.Location - models[0].Location;
        foreach (var m in models) { m.Location = m.Location + offset; Controller.Model.AddChild(m); }
      }
      finally { ControllerService.Diagram.UndoService.EndTransaction(); }
      ControllerService.SelectionService.ModelSelections = models;
      e.Result = true;
    }
  }
}
