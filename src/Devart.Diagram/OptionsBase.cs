using System;

namespace Devart.Diagram
{
  // A group of options that reports each changed value through Changed.
  [Serializable]
  public abstract class OptionsBase : ICloneable
  {
    /// <summary>
    /// Subscribers are not serialized, so a deserialized copy starts with none.
    /// </summary>
    [field: NonSerialized]
    public event OptionsChangeEventHandler Changed;

    protected abstract DiagramOptionsGroup Group { get; }

    protected void Set<T>(ref T field, T value)
    {
      // Equal values raise nothing. Each change reports only its group, not which property
      // changed.
      if (Equals(field, value)) return;
      field = value;
      Changed?.Invoke(this, new OptionsChangeEventArgs(Group));
    }

    /// <summary>
    /// A shallow copy: reference fields are shared with the original. Subscribers are dropped so
    /// that edits on the copy do not notify the original's listeners.
    /// </summary>
    public object Clone()
    {
      var c = (OptionsBase)MemberwiseClone();
      c.Changed = null;
      return c;
    }
  }
}
