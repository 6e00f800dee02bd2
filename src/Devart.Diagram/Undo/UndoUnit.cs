using System.Collections.Generic;
using System.Reflection;

namespace Devart.Diagram.Undo
{
  // One undoable step: model property changes and child additions/removals, in order.
  public class UndoUnit
  {
    private readonly List<KeyValuePair<IModel, ModelChange>> changes = new List<KeyValuePair<IModel, ModelChange>>();

    public UndoUnit(string name) { Name = name; }

    public string Name { get; }
    public bool IsEmpty { get { return changes.Count == 0; } }

    public void Add(IModel model, ModelChange change) { changes.Add(new KeyValuePair<IModel, ModelChange>(model, change)); }

    public void Apply(bool back)
    {
      for (int i = 0; i < changes.Count; i++)
      {
        var pair = changes[back ? changes.Count - 1 - i : i];
        IModel model = pair.Key;
        ModelChange c = pair.Value;
        object value = back ? c.OldValue : c.NewValue;
        if (c.PropertyName == "Children")
        {
          var added = (back ? c.OldValue : c.NewValue) as IModel;
          var removed = (back ? c.NewValue : c.OldValue) as IModel;
          if (removed != null) model.RemoveChild(removed);
          if (added != null) model.AddChild(added);
          continue;
        }
        PropertyInfo p = model.GetType().GetProperty(c.PropertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (p != null && p.CanWrite) p.SetValue(model, value, null);
      }
    }
  }
}
