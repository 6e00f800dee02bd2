using System.Collections.Generic;

namespace Devart.Diagram
{
  // A view model node: geometry plus change notification batched by BeginUpdate/EndUpdate.
  public class Model : IModel
  {
    /// <summary>
    /// Set only through InsertChild, RemoveChild and OnDeserialize.
    /// </summary>
    private IModel parent;
    private readonly List<IModel> children = new List<IModel>();
    private PointD location;
    private SizeD size = new SizeD(100, 50);
    private SizeD minSize = new SizeD(10, 10);
    private SizeD maxSize = new SizeD(10000, 10000);
    private bool enabled = true;
    private int updateCount;
    private ModelChangeCollection pending = new ModelChangeCollection();

    public event ModelChangedEventHandler Changed;

    public IModel Parent { get { return parent; } }
    public IList<IModel> Children { get { return children; } }
    /// <summary>
    /// Returns -1 when the model has no parent.
    /// </summary>
    public int Index { get { return parent == null ? -1 : parent.Children.IndexOf(this); } }

    public PointD Location { get { return location; } set { Set(ref location, value, "Location"); } }
    public SizeD Size { get { return size; } set { Set(ref size, value, "Size"); } }
    public SizeD MinSize { get { return minSize; } set { Set(ref minSize, value, "MinSize"); } }
    public SizeD MaxSize { get { return maxSize; } set { Set(ref maxSize, value, "MaxSize"); } }
    public bool Enabled { get { return enabled; } set { Set(ref enabled, value, "Enabled"); } }

    /// <summary>
    /// Equal values raise nothing. Otherwise the change joins any open batch and is reported when
    /// the outermost EndUpdate runs.
    /// </summary>
    protected void Set<T>(ref T field, T value, string name)
    {
      if (Equals(field, value)) return;
      BeginUpdate(new ModelChange(name, field, value));
      field = value;
      EndUpdate();
    }

    public void AddChild(IModel child) { InsertChild(children.Count, child); }

    public virtual void InsertChild(int index, IModel child)
    {
      var m = child as Model;
      // A model first leaves its old parent, and that parent reports its own removal.
      if (m != null && m.parent != null) m.parent.RemoveChild(child);
      // Within one batch, several child changes merge into a single "Children" entry that holds
      // the first old value and the last new value.
      BeginUpdate(new ModelChange("Children", null, child));
      children.Insert(index, child);
      if (m != null) m.parent = this;
      EndUpdate();
    }

    public void RemoveChild(IModel child) { RemoveChild(child, true); }

    /// <summary>
    /// With notify false the child is detached silently. A child that is not present, or is null,
    /// is ignored.
    /// </summary>
    public virtual void RemoveChild(IModel child, bool notify)
    {
      if (child == null || !children.Remove(child)) return;
      var m = child as Model;
      if (m != null) m.parent = null;
      if (notify) { BeginUpdate(new ModelChange("Children", child, null)); EndUpdate(); }
    }

    /// <summary>
    /// Sets each child's parent link back to this model, then recurses. It iterates over a copy so
    /// that a child may change this list.
    /// </summary>
    public virtual void OnDeserialize()
    {
      foreach (var c in children.ToArray())
      {
        var m = c as Model;
        if (m != null) { m.parent = this; m.OnDeserialize(); }
      }
    }

    // Called once the whole tree has been read back (after OnDeserialize), then on the children, so a
    // model can restore parts that older saved diagrams lack.
    public virtual void OnDeserialized()
    {
      foreach (var c in children.ToArray())
      {
        var m = c as Model;
        if (m != null) m.OnDeserialized();
      }
    }

    public void BeginUpdate() { updateCount++; }

    /// <summary>
    /// Keeps one entry per property. A later change only updates NewValue, so the reported OldValue
    /// is the one from before the batch began.
    /// </summary>
    public void BeginUpdate(ModelChange change)
    {
      updateCount++;
      var same = pending.GetChange(change.PropertyName);
      if (same != null) same.NewValue = change.NewValue; else pending.Add(change);
    }

    public void EndUpdate()
    {
      // Reports only when the outermost batch closes and something changed. An unmatched EndUpdate
      // leaves the count at 0 instead of going negative.
      if (--updateCount > 0 || pending.Count == 0) { if (updateCount < 0) updateCount = 0; return; }
      var changes = pending;
      // A new collection is started before the event is raised, so handlers that set properties
      // open a new batch and do not alter the one being reported.
      pending = new ModelChangeCollection();
      OnChanged(new ModelChangeEventArgs(this, changes));
    }

    protected virtual void OnChanged(ModelChangeEventArgs e)
    {
      Changed?.Invoke(this, e);
    }
  }
}
