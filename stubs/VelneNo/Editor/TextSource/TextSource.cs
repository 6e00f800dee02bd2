// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using VelneNo.Syntax;
using SyntaxLexer = VelneNo.Syntax.Lexer.Lexer;

namespace VelneNo.Editor.TextSource
{
  // The text shown by one or more edits, with its lexer, line styles, notifications and undo
  // history. Changes are found by comparing the text before and after each edit, so typing and
  // programmatic edits are recorded alike. A text source made as a component of a form (not by
  // an edit) keeps its text itself.
  public class TextSource : TextUndoManager, ITextNotify
  {
    private sealed class Change
    {
      public int Offset;
      public string Removed;
      public string Inserted;
    }

    private readonly SyntaxEdit owner;
    private readonly List<ISyntaxEdit> edits = new List<ISyntaxEdit>();
    private readonly Stack<List<Change>> undoStack = new Stack<List<Change>>();
    private readonly Stack<List<Change>> redoStack = new Stack<List<Change>>();
    private List<Change> pending;
    private string lastText = string.Empty;
    private bool undoing;
    private SyntaxLexer lexer;
    private string ownText = string.Empty;

    public TextSource() : this((SyntaxEdit)null)
    {
    }

    public TextSource(System.ComponentModel.IContainer container) : this((SyntaxEdit)null)
    {
      container.Add(this);
    }

    public TextSource(SyntaxEdit owner)
    {
      this.owner = owner;
      if (owner != null)
        edits.Add(owner);
      Lines = new SyntaxStrings(this);
      LineStyles = new LineStyles(this);
      State = NotifyState.Undo;
    }

    public IList<ISyntaxEdit> Edits { get { return edits; } }
    public SyntaxStrings Lines { get; private set; }
    public LineStyles LineStyles { get; private set; }
    public NotifyState State { get; set; }
    public int UpdateCount { get; private set; }
    public string Text
    {
      get { return owner != null ? owner.Text : ownText; }
      set
      {
        if (owner != null)
          owner.Text = value;
        else
        {
          ownText = value ?? string.Empty;
          OnTextChanged();
        }
      }
    }

    // The index of the last undo entry (-1 when there is nothing to undo) and what it did.
    public override int GetLastUndoDescription(out string description)
    {
      description = null;
      if (undoStack.Count == 0)
        return -1;
      List<Change> group = undoStack.Peek();
      bool inserted = group.Exists(c => c.Inserted.Length > 0), removed = group.Exists(c => c.Removed.Length > 0);
      description = inserted && removed ? "Replace" : removed ? "Delete" : "Insert";
      return undoStack.Count - 1;
    }
    public bool CanUndo { get { return undoStack.Count > 0; } }
    public bool CanRedo { get { return redoStack.Count > 0; } }

    public SyntaxLexer Lexer
    {
      get { return lexer; }
      set
      {
        if (lexer != null)
          lexer.Source = null;
        lexer = value;
        if (lexer != null)
          lexer.Source = this;
        foreach (SyntaxEdit edit in edits)
          edit.Colorize(0, Text.Length);
      }
    }

    public void BeginUpdate(UpdateReason reason)
    {
      if (UpdateCount++ == 0)
        pending = new List<Change>();
    }

    public void EndUpdate()
    {
      if (UpdateCount == 0 || --UpdateCount > 0)
        return;
      List<Change> group = pending;
      pending = null;
      if (group.Count > 0)
      {
        Record(group);
        Reparse();
      }
      Notify();
    }

    private void Record(List<Change> group)
    {
      if ((State & NotifyState.Undo) == 0 || undoing)
        return;
      undoStack.Push(group);
      redoStack.Clear();
    }

    // Called by the edit after its text has changed.
    internal void OnTextChanged()
    {
      string text = Text;
      int prefix = 0, max = Math.Min(text.Length, lastText.Length);
      while (prefix < max && text[prefix] == lastText[prefix])
        prefix++;
      int suffix = 0;
      while (suffix < max - prefix && text[text.Length - 1 - suffix] == lastText[lastText.Length - 1 - suffix])
        suffix++;
      if (prefix == text.Length && prefix == lastText.Length)
        return;
      Change change = new Change
      {
        Offset = prefix,
        Removed = lastText.Substring(prefix, lastText.Length - prefix - suffix),
        Inserted = text.Substring(prefix, text.Length - prefix - suffix)
      };
      lastText = text;
      State |= NotifyState.Edit | NotifyState.PositionChanged;
      if (pending != null)
        pending.Add(change);
      else
        Record(new List<Change> { change });
      foreach (SyntaxEdit edit in edits)
        edit.Colorize(change.Offset, change.Inserted.Length);
      if (UpdateCount == 0)
      {
        Reparse();
        Notify();
      }
    }

    private void Reparse()
    {
      ISyntaxParser parser = lexer as ISyntaxParser;
      if (parser != null)
        parser.ReparseText();
    }

    internal void Notify()
    {
      if (UpdateCount > 0)
        return;
      NotifyEventArgs e = new NotifyEventArgs(State);
      // The undo switch a client turned off lasts until an edit has been made.
      State = (State & NotifyState.Edit) != 0 ? NotifyState.Undo : State & ~NotifyState.PositionChanged;
      foreach (SyntaxEdit edit in edits)
        edit.OnSourceStateChanged(e);
    }

    public void Undo()
    {
      if (CanUndo)
        Apply(undoStack.Pop(), true);
    }

    public void Redo()
    {
      if (CanRedo)
        Apply(redoStack.Pop(), false);
    }

    private void Apply(List<Change> group, bool undo)
    {
      undoing = true;
      try
      {
        for (int i = 0; i < group.Count; i++)
        {
          Change c = group[undo ? group.Count - 1 - i : i];
          int length = (undo ? c.Inserted : c.Removed).Length;
          string replacement = undo ? c.Removed : c.Inserted;
          if (owner != null)
            owner.ReplaceRange(c.Offset, length, replacement);
          else
          {
            ownText = ownText.Remove(c.Offset, length).Insert(c.Offset, replacement);
            OnTextChanged();
          }
        }
      }
      finally
      {
        undoing = false;
      }
      (undo ? redoStack : undoStack).Push(group);
    }
  }
}
