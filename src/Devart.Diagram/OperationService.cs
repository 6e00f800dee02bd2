using System;

namespace Devart.Diagram
{
  // The models that model-level operations (outside the view) act on.
  public class OperationService
  {
    private IModel[] selections = new IModel[0];

    public IModel[] Selections { get { return selections; } }

    public event EventHandler SelectionsChanged;

    public void SetSelections(IModel[] models)
    {
      selections = models ?? new IModel[0];
      SelectionsChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
