using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using VelneNo.Common;
using VelneNo.Editor.TextSource;

namespace Devart.Shell
{
  // The shell's text editor: a CustomSyntaxEdit filling the control, with the editor interfaces
  // (text, caret, undo, properties, help context, mouse actions), the standard edit commands and
  // search through the edit. Subclasses hook the edit's notifications through the virtuals.
  internal class TextEditor : UserControl, ITextEditor, ICommandTarget, ITextSearchProvider, IClipboardUser, IDocumentViewControl
  {
    /// <summary>
    /// Disposed in Dispose(bool) with whatever has been added to it; the edit itself is a child
    /// control, so base.Dispose disposes it.
    /// </summary>
    protected IContainer components = new Container();
    protected CustomSyntaxEdit syntaxEdit;
    protected IHelpContext helpContext;
    private readonly CommandTargetHelper commands = new CommandTargetHelper();
    private IDocument document;
    private bool modified;
    private bool showNavigationBar;
    private bool hideNavigationBarIfEmpty;
    private bool allowNavigationBar;
    private bool inplaced = true;

    public TextEditor()
    {
      // A virtual call from the constructor: an override runs before the subclass constructor
      // body, so it may use only field initializers. It must leave syntaxEdit non-null, because
      // the next lines dereference it.
      CreateSyntaxEdit();
      syntaxEdit.Dock = DockStyle.Fill;
      Controls.Add(syntaxEdit);
      syntaxEdit.SourceStateChanged += SyntaxEdit_SourceStateChanged;
      syntaxEdit.SelectionChanged += delegate { OnSelectionChanged(); };
      syntaxEdit.TextChanged += SyntaxEdit_TextChanged;
      syntaxEdit.KeyDown += delegate(object sender, KeyEventArgs e) { OnKeyDown(e); };
      syntaxEdit.KeyUp += delegate(object sender, KeyEventArgs e) { OnKeyUp(e); };
      // A press with Clicks above one is reported only as DoubleClick, never also as Down.
      syntaxEdit.MouseDown += delegate(object sender, MouseEventArgs e)
      {
        OnMouseAction(e.Clicks > 1 ? TextMouseAction.DoubleClick : TextMouseAction.Down, e);
      };
      // A right-button release is reported as RightClick instead of Up, so Up comes only from the
      // other buttons.
      syntaxEdit.MouseUp += delegate(object sender, MouseEventArgs e)
      {
        OnMouseAction(e.Button == MouseButtons.Right ? TextMouseAction.RightClick : TextMouseAction.Up, e);
      };
      // Each update handler only sets the command's Enabled and leaves the status untouched. Undo
      // and Redo below also check ReadOnly.
      RegisterCommandHandlers("Cut", "Standard", delegate { syntaxEdit.Cut(); }, (ICommand c, ref CommandStatus s, object i) => c.Enabled = CanCut);
      RegisterCommandHandlers("Copy", "Standard", delegate { syntaxEdit.Copy(); }, (ICommand c, ref CommandStatus s, object i) => c.Enabled = CanCopy);
      RegisterCommandHandlers("Paste", "Standard", delegate { Paste(); }, (ICommand c, ref CommandStatus s, object i) => c.Enabled = CanPaste);
      RegisterCommandHandlers("Delete", "Standard", Delete_Invoke, (ICommand c, ref CommandStatus s, object i) => c.Enabled = !ReadOnly && !IsEmpty);
      RegisterCommandHandlers("Undo", "Standard", delegate { syntaxEdit.Source.Undo(); },
        (ICommand c, ref CommandStatus s, object i) => c.Enabled = !ReadOnly && syntaxEdit.Source.CanUndo);
      RegisterCommandHandlers("Redo", "Standard", delegate { syntaxEdit.Source.Redo(); },
        (ICommand c, ref CommandStatus s, object i) => c.Enabled = !ReadOnly && syntaxEdit.Source.CanRedo);
      RegisterCommandHandlers("SelectAll", "Standard", delegate { syntaxEdit.SelectAll(); }, (ICommand c, ref CommandStatus s, object i) => c.Enabled = !IsEmpty);
    }

    protected virtual void CreateSyntaxEdit()
    {
      syntaxEdit = new CustomSyntaxEdit();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        components.Dispose();
      base.Dispose(disposing);
    }

    internal CustomSyntaxEdit SyntaxEdit { get { return syntaxEdit; } }

    #region Notifications

    // The first edit also refreshes the document's window, which marks the document modified.
    private void SyntaxEdit_SourceStateChanged(object sender, NotifyEventArgs e)
    {
      // Only the first edit after Modified was last false reaches the window. Later edits change
      // nothing until a caller sets Modified back to false.
      if ((e.State & NotifyState.Edit) != 0 && !modified)
      {
        modified = true;
        if (document != null && document.Window != null)
          document.Window.OnDocumentStateChanged();
      }
      OnSourceStateChanged(e);
      // Runs after OnSourceStateChanged. It tells the override whether the same notification also
      // carried an edit.
      if ((e.State & NotifyState.PositionChanged) != 0)
        OnCaretPositionChanged((e.State & NotifyState.Edit) != 0);
    }

    protected virtual void OnSourceStateChanged(NotifyEventArgs e)
    {
    }

    protected virtual void OnCaretPositionChanged(bool textChanged)
    {
    }

    protected virtual void OnSelectionChanged()
    {
    }

    private void SyntaxEdit_TextChanged(object sender, EventArgs e)
    {
      // The base Control handlers run first, then this class's own TextChanged, then Changed.
      OnTextChanged(EventArgs.Empty);
      if (TextChanged != null)
        TextChanged(this, new TextChangedEventArgs());
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    private void OnMouseAction(TextMouseAction action, MouseEventArgs e)
    {
      if (MouseAction != null)
        MouseAction(this, new TextMouseEventArgs(action, e.Button, action == TextMouseAction.DoubleClick, e.X, e.Y));
    }

    /// <summary>
    /// Hides Control.TextChanged. Code holding the editor as a Control still subscribes to the base
    /// event, which OnTextChanged raises.
    /// </summary>
    public new event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<TextMouseEventArgs> MouseAction;
    public event EventHandler Changed;

    #endregion

    #region ITextEditor

    // Setting the text is not an undoable edit.
    public override string Text
    {
      get { return syntaxEdit.Text; }
      set
      {
        // The Undo flag is cleared only for this assignment, so the new text replaces the old
        // without an undo entry.
        syntaxEdit.Source.State &= ~NotifyState.Undo;
        syntaxEdit.Text = value;
        syntaxEdit.Source.State |= NotifyState.Undo;
      }
    }

    public int TextLength { get { return syntaxEdit.TextLength; } }
    public bool IsEmpty { get { return syntaxEdit.TextLength == 0; } }
    public object UndoManager { get { return syntaxEdit.Source; } }
    public int LinesCount { get { return syntaxEdit.Lines.Count; } }

    public bool ReadOnly
    {
      get { return syntaxEdit.ReadOnly; }
      set { syntaxEdit.ReadOnly = value; }
    }

    public bool Modified
    {
      get { return modified; }
      set { modified = value; }
    }

    public IDocument Document
    {
      get { return document; }
      set { document = value; }
    }

    public IHelpContext HelpContext
    {
      get
      {
        if (helpContext == null)
          helpContext = CreateHelpContext();
        return helpContext;
      }
    }

    protected virtual IHelpContext CreateHelpContext()
    {
      HelpContext context = new HelpContext();
      context.Keywords.Add(new HelpKeyword(ShortcutContexts.TextEditor, HelpKeywordUsage.Description));
      return context;
    }

    public Point CaretPosition
    {
      get { return syntaxEdit.Position; }
      set { syntaxEdit.MoveTo(value); }
    }

    // The word the caret is in or just after.
    public virtual string CurrentWord
    {
      get
      {
        // CaretPosition.Y must be a valid line index. X is clamped to the line length, so a caret
        // past the line end scans from the end.
        string line = syntaxEdit.Lines[CaretPosition.Y];
        int start = Math.Min(CaretPosition.X, line.Length), end = start;
        // Word characters are letters, digits and '_'. Example: "foo_bar baz" with X = 3 or X = 7
        // gives start 0, end 7, so "foo_bar". Between two non-word characters it returns an empty
        // string.
        while (start > 0 && (char.IsLetterOrDigit(line[start - 1]) || line[start - 1] == '_'))
          start--;
        while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_'))
          end++;
        return line.Substring(start, end - start);
      }
    }

    public void AppendText(string text)
    {
      syntaxEdit.AppendText(text);
    }

    public virtual void ReplaceText(Point startPos, Point endPos, string text)
    {
      // The two points may come in either order. Example: offsets 10 and 4 replace 6 characters
      // starting at offset 4.
      int start = syntaxEdit.PointToOffset(startPos), end = syntaxEdit.PointToOffset(endPos);
      syntaxEdit.ReplaceRange(Math.Min(start, end), Math.Abs(end - start), text);
    }

    public virtual void Activate()
    {
      syntaxEdit.Focus();
    }

    public double GetLineHeight()
    {
      return syntaxEdit.Painter.LineHeight;
    }

    public void Redraw(bool immediately)
    {
      if (immediately)
        syntaxEdit.Refresh();
      else
        syntaxEdit.Invalidate();
    }

    public Point ClientToScreen(Point p)
    {
      return syntaxEdit.PointToScreen(p);
    }

    public Point ScreenToClient(Point p)
    {
      return syntaxEdit.PointToClient(p);
    }

    // The edits between the two calls form one undo step.
    public void StartCompoundAction(string name)
    {
      // Each call must be paired with FinishCompoundAction, which ends the update started here.
      syntaxEdit.Source.BeginUpdate(UpdateReason.CompoundRedoUndo);
    }

    public virtual void FinishCompoundAction()
    {
      syntaxEdit.Source.EndUpdate();
    }

    protected void UpdateScrollBarsAppearance()
    {
      // The layout is redone first, so the scroll to the caret uses the new client size.
      PerformLayout();
      syntaxEdit.ScrollToCaret();
    }

    #endregion

    #region Properties

    internal virtual bool ShowNavigationBar
    {
      get { return showNavigationBar; }
      set { showNavigationBar = value; }
    }

    internal virtual bool HideNavigationBarIfEmpty
    {
      get { return hideNavigationBarIfEmpty; }
      set { hideNavigationBarIfEmpty = value; }
    }

    internal bool AllowNavigationBar { get { return allowNavigationBar; } }

    /// <summary>
    /// These names must stay in step with the cases of GetProperty and SetProperty.
    /// </summary>
    public virtual bool IsPropertySupported(string propertyName)
    {
      switch (propertyName)
      {
        case "AllowNavigationBar": case "ShowNavigationBar": case "HideNavigationBarIfEmpty": case "PopupMenuBar":
        case "BorderVisible": case "HoldCaret": case "BackColor": case "Inplaced":
          return true;
      }
      return false;
    }

    public virtual object GetProperty(string propertyName)
    {
      switch (propertyName)
      {
        case "AllowNavigationBar": return allowNavigationBar;
        case "ShowNavigationBar": return ShowNavigationBar;
        case "HideNavigationBarIfEmpty": return HideNavigationBarIfEmpty;
        case "PopupMenuBar": return syntaxEdit.PopupMenu;
        // Any style other than None counts as visible. Setting true restores NotSet, not a
        // previous style.
        case "BorderVisible": return syntaxEdit.BorderStyle != EditBorderStyle.None;
        case "HoldCaret": return !syntaxEdit.HideSelection;
        case "BackColor": return syntaxEdit.BackColor;
        case "Inplaced": return inplaced;
      }
      // An unknown name yields null here, while SetProperty throws NotSupportedException for it.
      return null;
    }

    public virtual void SetProperty(string propertyName, object value)
    {
      switch (propertyName)
      {
        // The values are unboxed or cast directly. A wrong type throws InvalidCastException, and a
        // null bool throws NullReferenceException. AllowNavigationBar can be set only through this
        // path.
        case "AllowNavigationBar": allowNavigationBar = (bool)value; break;
        case "ShowNavigationBar": ShowNavigationBar = (bool)value; break;
        case "HideNavigationBarIfEmpty": HideNavigationBarIfEmpty = (bool)value; break;
        case "PopupMenuBar": syntaxEdit.PopupMenu = (ICommandBar)value; break;
        case "BorderVisible": syntaxEdit.BorderStyle = (bool)value ? EditBorderStyle.NotSet : EditBorderStyle.None; break;
        case "HoldCaret": syntaxEdit.HideSelection = !(bool)value; break;
        case "BackColor": syntaxEdit.BackColor = (Color)value; break;
        case "Inplaced": inplaced = (bool)value; break;
        default: throw new NotSupportedException(propertyName);
      }
    }

    #endregion

    #region Commands and clipboard

    public string ShortcutContext { get { return ShortcutContexts.TextEditor; } }

    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
      commands.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
    }

    public CommandStatus UpdateCommand(ICommand command, object instance)
    {
      return commands.UpdateCommand(command, instance);
    }

    public CommandStatus InvokeCommand(ICommand command, object instance)
    {
      return commands.InvokeCommand(command, instance);
    }

    private void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      // With no selection, Delete removes the one character after the caret. At the end of the
      // text it removes nothing.
      if (syntaxEdit.SelectionLength == 0 && syntaxEdit.SelectionStart < syntaxEdit.TextLength)
        syntaxEdit.SelectionLength = 1;
      syntaxEdit.SelectedText = string.Empty;
    }

    public bool CanCopy { get { return syntaxEdit.SelectionLength > 0; } }
    public bool CanCut { get { return !ReadOnly && syntaxEdit.SelectionLength > 0; } }
    /// <summary>
    /// Only the plain-text clipboard format enables Paste.
    /// </summary>
    public bool CanPaste { get { return !ReadOnly && Clipboard.ContainsText(); } }

    public void Copy()
    {
      syntaxEdit.Copy();
    }

    public void Cut()
    {
      syntaxEdit.Cut();
    }

    // Pastes plain text only.
    public void Paste()
    {
      // Does nothing when read-only or when the clipboard holds no text.
      if (CanPaste)
        syntaxEdit.SelectedText = Clipboard.GetText();
    }

    #endregion

    #region Search, document view

    /// <summary>
    /// The editor is one search item with nothing chained after it, so a search stops here.
    /// </summary>
    public int ItemCount { get { return 1; } }
    public ITextSearchProvider NextTarget { get { return null; } }
    public ITextSearchProvider SearchTarget { get { return syntaxEdit; } }

    public void SetSearchFilter(string filter)
    {
    }

    public bool HasDataToSerialize { get { return false; } }

    public void LoadFromXml(XmlReader reader)
    {
      // Skips to the first following Text element at any depth. Without one, the text stays
      // unchanged. The loaded text is not undoable.
      if (reader.ReadToFollowing("Text"))
        Text = reader.ReadElementContentAsString();
    }

    public void SaveToXml(XmlWriter writer)
    {
      // Writes the single element that LoadFromXml reads back.
      writer.WriteElementString("Text", Text);
    }

    #endregion
  }
}
