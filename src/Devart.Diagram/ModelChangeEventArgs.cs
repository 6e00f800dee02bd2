using System;

namespace Devart.Diagram
{
  /// <summary>
  /// Raised once per closed batch; Changes lists every property changed in it.
  /// </summary>
  public class ModelChangeEventArgs : EventArgs
  {
    public ModelChangeEventArgs(IModel model, ModelChangeCollection changes)
    {
      Model = model;
      Changes = changes;
    }

    public IModel Model { get; }
    /// <summary>
    /// This collection belongs to the event alone; the model has already started a new one.
    /// </summary>
    public ModelChangeCollection Changes { get; }
  }

  public delegate void ModelChangedEventHandler(object sender, ModelChangeEventArgs e);
}
