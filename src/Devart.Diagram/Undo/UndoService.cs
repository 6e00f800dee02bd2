using System;
using System.Collections.Generic;

namespace Devart.Diagram.Undo
{
  // The diagram's undo stack: model changes recorded between BeginTransaction and EndTransaction
  // form one undo unit; undo writes the old values back, redo the new ones.
  public class UndoService
  {
    private readonly Stack<UndoUnit> undo = new Stack<UndoUnit>();
    private readonly Stack<UndoUnit> redo = new Stack<UndoUnit>();
    private UndoUnit open;
    private int depth;
    private bool replaying;

    public event EventHandler Changed;

    public bool CanUndo { get { return undo.Count > 0; } }
    public bool CanRedo { get { return redo.Count > 0; } }
    public string UndoName { get { return CanUndo ? undo.Peek().Name : null; } }
    public string RedoName { get { return CanRedo ? redo.Peek().Name : null; } }

    public void BeginTransaction(string name)
    {
      if (depth++ == 0) open = new UndoUnit(name);
    }

    public void EndTransaction()
    {
      if (depth == 0 || --depth > 0) return;
      if (open != null && !open.IsEmpty) { undo.Push(open); redo.Clear(); OnChanged(); }
      open = null;
    }

    public void Record(IModel model, ModelChange change)
    {
      if (replaying) return;
      if (open != null) { open.Add(model, change); return; }
      var unit = new UndoUnit(change.PropertyName);
      unit.Add(model, change);
      undo.Push(unit);
      redo.Clear();
      OnChanged();
    }

    public void Undo() { Replay(undo, redo, true); }
    public void Redo() { Replay(redo, undo, false); }

    private void Replay(Stack<UndoUnit> from, Stack<UndoUnit> to, bool back)
    {
      if (from.Count == 0) return;
      var unit = from.Pop();
      replaying = true;
      try { unit.Apply(back); }
      finally { replaying = false; }
      to.Push(unit);
      OnChanged();
    }

    public void Clear() { undo.Clear(); redo.Clear(); OnChanged(); }

    private void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
  }
}
