using System.Collections.Generic;

namespace Devart.Diagram
{
  // A node that knows its parent and ordered children; subclasses react to the hooks.
  public abstract class TreeItem<TParent, TChild>
    where TParent : class
    where TChild : class
  {
    private TParent parent;
    private readonly List<TChild> children = new List<TChild>();

    public virtual TParent Parent
    {
      get { return parent; }
      set
      {
        if (parent == value) return;
        var old = parent as TreeItem<TParent, TChild>;
        if (old != null) old.children.Remove(this as TChild);
        parent = value;
        var now = value as TreeItem<TParent, TChild>;
        if (now != null && !now.children.Contains(this as TChild)) now.children.Add(this as TChild);
        OnParentChanged();
      }
    }

    public IList<TChild> Children { get { return children; } }

    public int Index
    {
      get
      {
        var p = parent as TreeItem<TParent, TChild>;
        return p == null ? -1 : p.children.IndexOf(this as TChild);
      }
    }

    protected virtual void OnParentChanged() { }
  }
}
