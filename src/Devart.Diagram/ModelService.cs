using System;

namespace Devart.Diagram
{
  // Holds the diagram's root model and binds it to the controller tree.
  public class ModelService
  {
    private readonly Diagram diagram;
    private bool bound = true;

    public ModelService(Diagram diagram) { this.diagram = diagram; }

    public IRootModel RootModel { get; private set; }
    public OperationService OperationService { get; } = new OperationService();

    public event EventHandler RootModelChanged;

    public void SetRootModel(IRootModel root)
    {
      RootModel = root;
      diagram.UndoService.Clear();
      if (bound) diagram.ControllerService.SetRootModel(root);
      RootModelChanged?.Invoke(this, EventArgs.Empty);
    }

    // While the binding is removed, model edits don't rebuild the views; restoring rebuilds them once.
    public void RemoveModelBinding()
    {
      if (!bound) return;
      bound = false;
      diagram.ControllerService.SetRootModel(null);
    }

    public void RestoreModelBinding()
    {
      if (bound) return;
      bound = true;
      diagram.ControllerService.SetRootModel(RootModel);
    }
  }
}
