// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using SyntaxLexer = VelneNo.Syntax.Lexer.Lexer;
using LexToken = VelneNo.Syntax.Lexer.LexToken;

namespace VelneNo.Editor
{
  // The editor control, on a rich text box: its text lives in a text source with undo, lexer,
  // line styles and notifications. Tokens are coloured by lexer style after each edit, line styles
  // with the colours of LineStyles; positions are (column, line) points.
  public class SyntaxEdit : RichTextBox, ISyntaxEdit
  {
    private const int ColorizeLimit = 200000;
    private static readonly bool mono = Type.GetType("Mono.Runtime") != null;
    private static readonly Color[] styleColors = { Color.Empty, Color.Empty, Color.Blue, Color.Empty, Color.Maroon, Color.Green, Color.Empty };
    private readonly TextSource.TextSource source;
    private readonly ToolTip toolTip = new ToolTip();
    private EditBorderStyle borderStyle = EditBorderStyle.NotSet;
    private bool painting;

    public SyntaxEdit(System.ComponentModel.IContainer container) : this()
    {
      container.Add(this);
    }

    public SyntaxEdit()
    {
      WordWrap = false;
      AcceptsTab = true;
      DetectUrls = false;
      HideSelection = false;
      Font = new Font(FontFamily.GenericMonospace, 10F);
      source = new TextSource.TextSource(this);
      Selection = new Selection(this);
      LineStyles = new EditLineStyles();
      Painter = new TextPainter(this);
      Gutter = new Gutter();
      Scrolling = new Scrolling();
      SyntaxPaint = new SyntaxPaint();
      DisplayLines = new DisplayStrings();
      CodeCompletionBox = new CodeCompletionBox(this);
      Snippets = new List<ICodeSnippet>();
    }

    public TextSource.TextSource Source { get { return source; } }
    public new SyntaxStrings Lines { get { return source.Lines; } }
    public Selection Selection { get; private set; }
    public EditLineStyles LineStyles { get; private set; }
    public TextPainter Painter { get; private set; }
    public Gutter Gutter { get; private set; }
    public Scrolling Scrolling { get; private set; }
    public SyntaxPaint SyntaxPaint { get; private set; }
    public DisplayStrings DisplayLines { get; private set; }
    public CodeCompletionBox CodeCompletionBox { get; private set; }
    public IList<ICodeSnippet> Snippets { get; private set; }
    public ICollapsable Outlining { get; set; }
    public bool AllowBreakpoints { get; set; }

    public SyntaxLexer Lexer
    {
      get { return source.Lexer; }
      set { source.Lexer = value; }
    }

    public new EditBorderStyle BorderStyle
    {
      get { return borderStyle; }
      set
      {
        borderStyle = value;
        base.BorderStyle = value == EditBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
      }
    }

    // The caret (the start of the selection).
    public Point Position
    {
      get { return Lines.OffsetToPoint(SelectionStart); }
      set { Select(Lines.PointToOffset(value), 0); }
    }

    // On Mono the text box miscounts line breaks in SelectionLength and may drop a selection
    // that is set while another one ends at a line start: the length is taken from the selected
    // text there, and a selection is collapsed before it is set.
    public new int SelectionLength
    {
      get { return mono ? SelectedText.Length : base.SelectionLength; }
      set { Select(SelectionStart, value); }
    }

    public new void Select(int start, int length)
    {
      if (mono)
        base.Select(start, 0);
      base.Select(start, length);
    }

    public event NotifyEventHandler SourceStateChanged;
    public event CustomDrawEventHandler CustomDraw;

    public void MoveTo(Point position)
    {
      Position = position;
      ScrollToCaret();
    }

    public int PointToOffset(Point position)
    {
      return Lines.PointToOffset(position);
    }

    public void SelectLine()
    {
      int line = Position.Y;
      int start = Lines.PointToOffset(new Point(0, line));
      int end = line + 1 < Lines.Count ? Lines.PointToOffset(new Point(0, line + 1)) : TextLength;
      Select(start, end - start);
    }

    public void AdjustSelection()
    {
      ScrollToCaret();
    }

    // Replaces text as an edit of the source (recorded for undo, notified).
    public void ReplaceRange(int offset, int length, string text)
    {
      Select(offset, length);
      SelectedText = text;
    }

    internal virtual void OnSourceStateChanged(NotifyEventArgs e)
    {
      if (SourceStateChanged != null)
        SourceStateChanged(this, e);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      if (painting)
        return;
      source.OnTextChanged();
      if (CodeCompletionBox.Visible)
        ListMembers();
      base.OnTextChanged(e);
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
      if (painting)
        return;
      source.State |= NotifyState.PositionChanged;
      source.Notify();
      base.OnSelectionChanged(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (CodeCompletionBox.Visible && CodeCompletionBox.ProcessKey(e.KeyCode))
      {
        e.Handled = e.SuppressKeyPress = true;
        return;
      }
      base.OnKeyDown(e);
    }

    #region Painting

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref Point lParam);

    // Runs a formatting action with the selection, scroll position and notifications kept.
    private void Paint(Action action)
    {
      bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT && IsHandleCreated;
      Point scroll = Point.Empty;
      int start = SelectionStart, length = SelectionLength;
      painting = true;
      try
      {
        if (windows)
          SendMessage(Handle, 0x4DD, IntPtr.Zero, ref scroll);
        action();
      }
      finally
      {
        Select(start, length);
        if (windows)
          SendMessage(Handle, 0x4DE, IntPtr.Zero, ref scroll);
        painting = false;
      }
    }

    // Paints a range with a style of LineStyles (-1: the edit's own colours).
    internal void PaintRange(Range range, int style)
    {
      int start = Lines.PointToOffset(range.StartPoint), end = Lines.PointToOffset(range.EndPoint);
      if (end <= start)
        return;
      IEditLineStyle lineStyle = style >= 0 && style < LineStyles.Count ? LineStyles[style] : null;
      Paint(delegate
      {
        Select(start, end - start);
        SelectionColor = lineStyle != null && !lineStyle.ForeColor.IsEmpty ? lineStyle.ForeColor : ForeColor;
        SelectionBackColor = lineStyle != null && !lineStyle.BackColor.IsEmpty ? lineStyle.BackColor : BackColor;
      });
    }

    // Colours the tokens on the lines of the given range; CustomDraw may change or keep each one.
    internal void Colorize(int offset, int length)
    {
      SyntaxLexer lexer = Lexer;
      // Without a lexer only a whole-text call (the lexer was removed) resets the colours.
      if (TextLength > ColorizeLimit || TextLength == 0 || (lexer == null && length < TextLength))
        return;
      int from = Lines.PointToOffset(new Point(0, Lines.OffsetToPoint(offset).Y));
      Point last = Lines.OffsetToPoint(offset + length);
      int to = Lines.PointToOffset(new Point(int.MaxValue, last.Y));
      IList<LexToken> tokens = lexer != null ? lexer.Tokenize(Text) : new LexToken[0];
      int selStart = SelectionStart, selEnd = SelectionStart + SelectionLength;
      Paint(delegate
      {
        if (lexer == null)
        {
          Select(from, to - from);
          SelectionColor = ForeColor;
          return;
        }
        foreach (LexToken token in tokens)
        {
          if (token.End <= from || token.Start >= to || token.Style == SyntaxLexer.WhitespaceStyle)
            continue;
          Color color = token.Style < styleColors.Length ? styleColors[token.Style] : Color.Empty;
          Painter.TextColor = color.IsEmpty ? ForeColor : color;
          Painter.BackColor = BackColor;
          DrawState state = token.Start < selEnd && token.End > selStart ? DrawState.Selection : DrawState.None;
          CustomDrawEventArgs e = new CustomDrawEventArgs(Painter, new DrawInfo(token.Style, token.Text), state, DrawStage.Before);
          if (CustomDraw != null)
            CustomDraw(this, e);
          if (e.Handled)
            continue;
          Select(token.Start, token.Text.Length);
          SelectionColor = Painter.TextColor;
        }
      });
    }

    #endregion

    #region Code completion

    private string WordBeforeCaret(out int start)
    {
      string text = Text;
      start = SelectionStart;
      while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
        start--;
      return text.Substring(start, SelectionStart - start);
    }

    // The words of the text (and the lexer's keywords) that start with the word before the caret.
    private List<object> Candidates()
    {
      int start;
      string prefix = WordBeforeCaret(out start);
      SortedSet<string> words = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
      if (Lexer != null)
        foreach (string keyword in Lexer.Scheme.Keywords)
          words.Add(keyword);
      foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(Text, @"[A-Za-z_]\w*"))
        if (m.Index != start)
          words.Add(m.Value);
      List<object> result = new List<object>();
      foreach (string word in words)
        if (word.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && word != prefix)
          result.Add(word);
      return result;
    }

    // Completes the word before the caret when only one word fits, else lists the words.
    public void CompleteWord()
    {
      List<object> candidates = Candidates();
      if (candidates.Count == 1)
        InsertCompletion(candidates[0]);
      else
        CodeCompletionBox.ShowItems(candidates);
    }

    public void ListMembers()
    {
      CodeCompletionBox.ShowItems(Candidates());
    }

    public void CodeSnippets()
    {
      CodeCompletionBox.ShowItems(new List<object>(Snippets));
    }

    internal void InsertCompletion(object item)
    {
      ICodeSnippet snippet = item as ICodeSnippet;
      if (snippet != null)
      {
        InsertCodeSnippet(snippet, Position, Position, false);
        return;
      }
      int start;
      WordBeforeCaret(out start);
      ReplaceRange(start, SelectionStart - start, item.ToString());
    }

    // Puts the snippet's code in place of the text from start to end; select selects it.
    public void InsertCodeSnippet(ICodeSnippet snippet, Point start, Point end, bool select)
    {
      if (snippet == null)
        return;
      int from = Lines.PointToOffset(start), to = Lines.PointToOffset(end);
      ReplaceRange(from, to - from, snippet.Code);
      if (select)
        Select(from, snippet.Code.Length);
    }

    // Shows the declaration line of the word at the caret (or under the mouse).
    public void ShowQuickInfo(bool atMouse)
    {
      Point position = Position;
      if (atMouse)
        position = Lines.OffsetToPoint(GetCharIndexFromPosition(PointToClient(Cursor.Position)));
      ShowDeclaration(string.Empty, position);
    }

    public void QuickInfo()
    {
      ShowQuickInfo(false);
    }

    // Shows the declaration of the method whose argument list the caret is in.
    public void ParameterInfo()
    {
      string text = Text;
      int depth = 0;
      for (int i = SelectionStart - 1; i >= 0; i--)
      {
        if (text[i] == ')')
          depth++;
        else if (text[i] == '(' && depth-- == 0)
        {
          int end = i;
          while (end > 0 && char.IsWhiteSpace(text[end - 1]))
            end--;
          int begin = end;
          while (begin > 0 && (char.IsLetterOrDigit(text[begin - 1]) || text[begin - 1] == '_'))
            begin--;
          if (end > begin)
            ShowDeclaration(text.Substring(begin, end - begin), Lines.OffsetToPoint(begin));
          return;
        }
      }
    }

    private void ShowDeclaration(string name, Point position)
    {
      ISyntaxParser parser = Lexer as ISyntaxParser;
      ISyntaxNode node = parser != null ? parser.FindDeclaration(name, position) as ISyntaxNode : null;
      if (node == null)
        return;
      Point caret = GetPositionFromCharIndex(SelectionStart);
      toolTip.Show(Lines[node.Position.Y].Trim(), this, caret.X, caret.Y + Font.Height + 2, 5000);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        toolTip.Dispose();
        CodeCompletionBox.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
