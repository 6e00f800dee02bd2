using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // An in-place editable text: drawn as a label; BeginEdit puts a real TextBox over it, and
  // committing sends a SetTextCommand to the owner controller (the parent).
  public class TextBoxController : Controller, IInlineEditorController
  {
    private TextBox editor;

    public TextBoxController(ControllerService controllerService) : base(controllerService) { }

    private LabelShape Label { get { return (LabelShape)Shape; } }

    public string Text { get { return Label.Text; } set { Label.Text = value; Label.Invalidate(); } }
    public Font Font { get { return Label.Font; } set { Label.Font = value; Label.Invalidate(); } }
    public Color ForeColor { get { return Label.ForeColor; } set { Label.ForeColor = value; Label.Invalidate(); } }
    public bool EnableEllipsis { get { return Label.EnableEllipsis; } set { Label.EnableEllipsis = value; } }
    public bool Multiline { get; set; }
    public bool AcceptsReturn { get; set; }
    public bool SelectOnEdit { get; set; } = true;
    public bool IsEditing { get { return editor != null; } }

    protected override IShape CreateShape()
    {
      return new LabelShape(ControllerService.ViewService, this) { Cursor = Cursors.IBeam };
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new FocusCommandHandler(this, ControllerService));
    }

    protected override void FillShape(IShape shapeToFill)
    {
      Label.LineAlignment = Multiline ? StringAlignment.Near : StringAlignment.Center;
    }

    public void BeginEdit() { BeginEdit(null); }

    public virtual void BeginEdit(string initialText)
    {
      if (editor != null) return;
      var diagram = ControllerService.Diagram;
      diagram.EnsureVisible(Shape.AbsoluteBounds, false);
      RectangleF r = Shape.AbsoluteBounds;
      float scale = ControllerService.ViewService.Scale;
      editor = new TextBox
      {
        Multiline = Multiline,
        AcceptsReturn = AcceptsReturn,
        BorderStyle = BorderStyle.FixedSingle,
        Font = new Font(Font.FontFamily, Math.Max(1f, Font.Size * scale), Font.Style),
        ForeColor = ForeColor,
        Text = initialText ?? Text ?? "",
        Bounds = new Rectangle((int)(r.X * scale) + diagram.AutoScrollPosition.X, (int)(r.Y * scale) + diagram.AutoScrollPosition.Y,
          Math.Max(40, (int)(r.Width * scale)), Math.Max(Multiline ? 40 : 0, (int)(r.Height * scale) + 2))
      };
      var box = editor;
      box.KeyDown += EditorKeyDown;
      box.LostFocus += (s, e) => { if (editor == box) EndEdit(false); };
      diagram.Controls.Add(box);
      box.Focus();
      if (initialText != null) box.Select(box.TextLength, 0);
      else if (SelectOnEdit) box.SelectAll();
      else box.Select(box.TextLength, 0);
    }

    private void EditorKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape) { e.Handled = e.SuppressKeyPress = true; EndEdit(true); }
      else if (e.KeyCode == Keys.Return && (!AcceptsReturn || e.Control)) { e.Handled = e.SuppressKeyPress = true; EndEdit(false); }
    }

    public void EndEdit(bool cancel)
    {
      var box = editor;
      if (box == null) return;
      editor = null;
      string text = box.Text;
      // Ended by a key the editor had the focus, which goes back to the diagram; ended because the
      // focus moved on (to another editor, say), it stays where it went.
      bool focused = box.Focused;
      box.Parent.Controls.Remove(box);
      box.Dispose();
      if (focused) ControllerService.Diagram.Focus();
      if (cancel || text == Text) return;
      var command = new SetTextCommand(text);
      var target = Parent ?? this;
      ControllerService.Diagram.UndoService.BeginTransaction("Edit");
      try
      {
        if (!(target.IsCommandSupported(command) && target.Execute(command)) && IsCommandSupported(command)) Execute(command);
      }
      finally { ControllerService.Diagram.UndoService.EndTransaction(); }
    }
  }
}
