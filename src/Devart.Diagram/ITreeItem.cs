using System.Collections.Generic;

namespace Devart.Diagram
{
  public interface ITreeItem<T>
  {
    T Parent { get; }
    IList<T> Children { get; }
    int Index { get; }
    void AddChild(T child);
    void RemoveChild(T child);
  }
}
