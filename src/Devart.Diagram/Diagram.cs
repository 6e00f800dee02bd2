using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram.Undo;

namespace Devart.Diagram
{
  // The diagram view: paints the controller tree with GDI+, selects and drags shapes with the
  // mouse, zooms (Ctrl+wheel), and undoes model changes (Ctrl+Z / Ctrl+Y).
  public class Diagram : UserControl
  {
    private readonly ServiceProviderBase services = new ServiceProviderBase();
    private float scale = 1f;
    private Controller hover;
    private Point downPoint;
    private Controller downController;
    private IShape downShape;
    private readonly System.Collections.Generic.Dictionary<Controller, IShape> responses = new System.Collections.Generic.Dictionary<Controller, IShape>();
    private bool resizeGrip;

    public Diagram()
    {
      // Double-buffered user painting. Selectable lets the control take focus for keyboard input.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
      BackColor = Color.White;
      AutoScroll = true;
      AllowDrop = true;
      Options = new DiagramOptions();
      UndoService = new UndoService();
      ModelService = new ModelService(this);
      ControllerService = new ControllerService(this);
      Options.Changed += (s, e) => InvalidateView(RectangleF.Empty);
    }

    public ControllerService ControllerService { get; }
    public ViewService ViewService { get { return ControllerService.ViewService; } }
    public ModelService ModelService { get; }
    public DiagramOptions Options { get; }
    public UndoService UndoService { get; }
    public RectangleF[] DragFeedback { get; set; }
    public float GridStep { get; set; } = 10f;

    public new float Scale
    {
      get { return scale; }
      // Clamped to the range 0.1 to 5, then the scroll area and the view are refreshed.
      set { scale = Math.Max(0.1f, Math.Min(5f, value)); UpdateScrollSize(); Invalidate(); }
    }

    /// <summary>
    /// Services added to the diagram win over those of the controller service.
    /// </summary>
    public T GetService<T>() where T : class { return services.GetService<T>() ?? ControllerService.GetService<T>(); }
    public void AddService<T>(T service) { services.AddService(service); }
    public void RemoveService(Type type) { services.RemoveService(type); }

    public void InvalidateView(RectangleF worldRect)
    {
      UpdateScrollSize();
      // An empty rectangle repaints the whole control.
      if (worldRect.IsEmpty) { Invalidate(); return; }
      var r = ToScreen(worldRect);
      // Inflated by 8 pixels so the selection frames and grips drawn just outside the bounds are
      // repainted too.
      r.Inflate(8, 8);
      Invalidate(Rectangle.Round(r));
    }

    private void UpdateScrollSize()
    {
      if (ControllerService.RootController == null) return;
      RectangleF all = GetContentBounds();
      // The scroll area covers the content plus a 100 margin, scaled. Right edge 400 at scale 2
      // gives 1000.
      var size = new Size((int)((all.Right + 100) * scale), (int)((all.Bottom + 100) * scale));
      if (AutoScrollMinSize != size) AutoScrollMinSize = size;
    }

    // The union of the bounds of all top-level shapes.
    public RectangleF GetContentBounds()
    {
      var root = ControllerService.RootController;
      RectangleF all = RectangleF.Empty;
      if (root == null) return all;
      foreach (var c in root.Shape.Children)
        if (c.IsShown) all = all.IsEmpty ? c.SelectBounds : RectangleF.Union(all, c.SelectBounds);
      return all;
    }

    // Draws the whole diagram at 100% into a new bitmap with a 10 pixel margin.
    public Bitmap CreateImage()
    {
      var all = GetContentBounds();
      // An empty diagram still yields a 100x100 image plus the margin.
      if (all.IsEmpty) all = new RectangleF(0, 0, 100, 100);
      all.Inflate(10, 10);
      var bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(all.Width)), Math.Max(1, (int)Math.Ceiling(all.Height)));
      using (var g = Graphics.FromImage(bmp))
      {
        g.Clear(BackColor);
        g.SmoothingMode = SmoothingMode.HighQuality;
        // Moves the inflated content corner to the bitmap origin.
        g.TranslateTransform(-all.X, -all.Y);
        var root = ControllerService.RootController;
        if (root != null) root.Shape.Draw(new GdiCanvas(g, ViewService.MeasureConverter, 1f) { IsPrinting = true });
      }
      return bmp;
    }

    public bool ShowGrid { get; set; }

    private RectangleF ToScreen(RectangleF r)
    {
      // World to client: scale, then add the scroll offset, which is zero or negative.
      return new RectangleF(r.X * scale + AutoScrollPosition.X, r.Y * scale + AutoScrollPosition.Y, r.Width * scale, r.Height * scale);
    }

    public void EnsureVisible(RectangleF worldRect, bool center)
    {
      UpdateScrollSize();
      var r = ToScreen(worldRect);
      var view = ClientRectangle;
      // Without centring, nothing scrolls while the whole rectangle is already in view.
      if (!center && view.Contains(Rectangle.Round(r))) return;
      // AutoScrollPosition reads negative but is set positive, hence the sign flip.
      var pos = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
      if (center)
        pos = new Point(pos.X + (int)(r.X + r.Width / 2 - view.Width / 2), pos.Y + (int)(r.Y + r.Height / 2 - view.Height / 2));
      else
      {
        // Each edge that sticks out scrolls just enough to come into view, with a 10 pixel gap.
        if (r.Right > view.Right) pos.X += (int)(r.Right - view.Right) + 10;
        if (r.Left < view.Left) pos.X += (int)r.Left - 10;
        if (r.Bottom > view.Bottom) pos.Y += (int)(r.Bottom - view.Bottom) + 10;
        if (r.Top < view.Top) pos.Y += (int)r.Top - 10;
      }
      // Scroll targets below zero are clamped to zero.
      AutoScrollPosition = new Point(Math.Max(0, pos.X), Math.Max(0, pos.Y));
      Invalidate();
    }

    public PointF ToWorld(Point p)
    {
      // Inverse of ToScreen.
      return new PointF((p.X - AutoScrollPosition.X) / scale, (p.Y - AutoScrollPosition.Y) / scale);
    }

    public PointF Snap(PointF p)
    {
      if (!Options.ViewOptions.EnableGridSnap || GridStep <= 0) return p;
      // Rounds to the nearest grid line. With step 10, x = 14 gives 10 and x = 16 gives 20.
      return new PointF((float)Math.Round(p.X / GridStep) * GridStep, (float)Math.Round(p.Y / GridStep) * GridStep);
    }

    // The topmost shape under the point whose controller is not one of the excluded ones.
    public IShape HitTest(PointF point, params Controller[] exclude)
    {
      var root = ControllerService.RootController;
      if (root == null) return null;
      var hit = root.Shape.HitTest(point);
      // Climbs to the parent shape while the hit belongs to an excluded controller or one of its
      // descendants.
      while (hit != null && hit.Controller != null && exclude.Any(x => IsWithin(hit.Controller, x)))
        hit = hit.Parent;
      return hit;
    }

    private static bool IsWithin(Controller c, Controller ancestor)
    {
      for (; c != null; c = c.Parent) if (c == ancestor) return true;
      return false;
    }

    private bool IsOnGrip(Controller c, PointF p)
    {
      var b = c.Shape.SelectBounds;
      // The grip hit area is 4 screen pixels either side of the bottom-right corner, divided by
      // scale to get world units.
      return Math.Abs(p.X - b.Right) <= 4 / scale && Math.Abs(p.Y - b.Bottom) <= 4 / scale;
    }

    // Only controllers whose select handler asks for it (BoundResize) get the resize grip.
    private static bool HasResizeGrip(Controller c)
    {
      foreach (var h in c.CommandHandlers.GetHandlers(typeof(SelectCommand)))
      {
        var select = h as SelectCommandHandler;
        if (select != null && select.BoundResize) return true;
      }
      return false;
    }

    // The nearest selectable controller at or above the shape's controller.
    private Controller Selectable(IShape shape)
    {
      for (var c = shape != null ? shape.Controller : null; c != null; c = c.Parent)
        if (c != ControllerService.RootController && c.Model != null && c.CanSelect(SelectFlags.All)) return c;
      return null;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var g = e.Graphics;
      var state = g.Save();
      // Translating before scaling keeps the scroll offset in screen pixels while drawing uses
      // world units.
      g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
      g.ScaleTransform(scale, scale);
      g.SmoothingMode = SmoothingMode.HighQuality;
      // The grid is skipped when its lines would be under 4 screen pixels apart.
      if (ShowGrid && GridStep * scale >= 4) DrawGrid(g);
      var canvas = new GdiCanvas(g, ViewService.MeasureConverter, scale);
      var root = ControllerService.RootController;
      if (root != null) root.Shape.Draw(canvas);
      if (Options.ViewOptions.PrintMarkupEnabled) DrawPageMarkup(g);
      // Pen width 1/scale keeps frames one screen pixel thick at any zoom.
      using (var pen = new Pen(SystemColors.Highlight, 1f / scale) { DashStyle = DashStyle.Dot })
      {
        // Responses of deselected controllers are dropped, so a new one is built on the next
        // selection.
        foreach (var stale in responses.Keys.Where(k => !k.IsSelected).ToArray()) responses.Remove(stale);
        foreach (var c in ControllerService.SelectionService.Selections)
        {
          if (c.Shape is LinkShape) continue;
          IShape response;
          // A null response is cached too, so CreateResponse runs once per selection.
          if (!responses.TryGetValue(c, out response)) responses[c] = response = c.CreateResponse(Response.Select);
          var r = c.Shape.SelectBounds;
          if (response != null) response.Draw(canvas);
          else g.DrawRectangle(pen, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
          // The 5x5 grip covers the corner, 2 units inside the bounds and 3 outside.
          if (HasResizeGrip(c)) g.FillRectangle(SystemBrushes.Highlight, r.Right - 2, r.Bottom - 2, 5, 5);
        }
        if (DragFeedback != null)
          foreach (var r in DragFeedback) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
      }
      g.Restore(state);
    }

    private void DrawGrid(Graphics g)
    {
      var clip = g.VisibleClipBounds;
      var brush = ViewService.Palette.GetBrush(Color.FromArgb(120, Color.Gray));
      // One screen pixel in world units.
      float d = 1f / scale;
      // Starts at the grid line at or before the clip edge, so the dots line up however the clip
      // falls.
      for (float x = (float)Math.Floor(clip.X / GridStep) * GridStep; x < clip.Right; x += GridStep)
        for (float y = (float)Math.Floor(clip.Y / GridStep) * GridStep; y < clip.Bottom; y += GridStep)
          g.FillRectangle(brush, x, y, d, d);
    }

    private void DrawPageMarkup(Graphics g)
    {
      var page = Options.PageOptions.GetPrintableSize(ViewService.MeasureConverter);
      // Page lines span the whole scroll area, converted to world units.
      float w = AutoScrollMinSize.Width / scale, h = AutoScrollMinSize.Height / scale;
      using (var pen = new Pen(Color.LightGray, 1f / scale) { DashStyle = DashStyle.Dash })
      {
        for (float x = page.Width; x < w; x += page.Width) g.DrawLine(pen, x, 0, x, h);
        for (float y = page.Height; y < h; y += page.Height) g.DrawLine(pen, 0, y, w, y);
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      PointF p = ToWorld(e.Location);
      var sel = ControllerService.SelectionService;
      // The resize grip of a selected shape lies half outside the shape, so it is looked for
      // before the shape under the mouse.
      var gripped = sel.Selections.FirstOrDefault(s => HasResizeGrip(s) && IsOnGrip(s, p));
      var c = gripped ?? Selectable(HitTest(p));
      downPoint = e.Location;
      downController = c;
      // The raw hit shape is kept, which may belong to an inner controller rather than to the
      // selected one.
      downShape = gripped != null ? gripped.Shape : HitTest(p);
      resizeGrip = gripped != null;
      // A click on empty space clears selection and focus and arms no drag.
      if (c == null) { sel.SetSelection(); sel.FocusedController = null; return; }
      if (!resizeGrip)
      {
        // Ctrl toggles membership. A plain click on an already selected shape keeps the current
        // selection.
        if ((ModifierKeys & Keys.Control) != 0) { if (sel.IsSelected(c)) sel.Remove(c); else sel.Add(c); }
        else if (!sel.IsSelected(c)) sel.SetSelection(c);
      }
      sel.FocusedController = c;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      PointF p = ToWorld(e.Location);
      var interaction = ControllerService.InteractionService;
      // A drag starts only once the pointer moves more than 3 pixels from the press and no
      // interaction is running.
      if (e.Button == MouseButtons.Left && downController != null && interaction.CurrentHandler == null
          && (Math.Abs(e.X - downPoint.X) > 3 || Math.Abs(e.Y - downPoint.Y) > 3))
      {
        Command cmd = resizeGrip ? (Command)new ResizeCommand(downController, downController.Model.Size) : new MoveCommand(downController.Model.Location);
        // A model-less inner controller under the press may supply its own handler first, except
        // during a resize.
        var own = downShape != null && downShape.Controller != null && downShape.Controller.Model == null ? downShape.Controller : null;
        // Falls back to the pressed controller's handler, then to the default move or resize
        // handler.
        var handler = (own != null && !resizeGrip ? own.GetInteractionHandler(cmd) : null) ?? downController.GetInteractionHandler(cmd)
          ?? (resizeGrip ? (InteractionHandler)new ResizeInteractionHandler(downController, ControllerService, (ResizeCommand)cmd) : new MoveInteractionHandler(downController, ControllerService));
        interaction.Start(handler);
        // The gesture starts where the button went down, not where the drag threshold was passed.
        PointF down = ToWorld(downPoint);
        handler.MouseMove(new InteractionEventArgs(new MouseEventArgs(e.Button, 0, downPoint.X, downPoint.Y, 0), down, HitTest(down)));
      }
      // While an interaction runs it takes every move, and hover, cursor and hint are not updated.
      if (interaction.CurrentHandler != null) { interaction.CurrentHandler.MouseMove(new InteractionEventArgs(e, p, HitTest(p))); return; }
      var shape = HitTest(p);
      var over = shape != null ? shape.Controller : null;
      if (over != hover)
      {
        if (hover != null) { hover.IsMouseOver = false; if (hover.IsCommandSupported(new MouseLeaveCommand())) hover.Execute(new MouseLeaveCommand()); }
        hover = over;
        if (hover != null) { hover.IsMouseOver = true; var enter = new MouseEnterCommand(); if (hover.IsCommandSupported(enter)) hover.Execute(enter); else hover.Execute(enter); }
        Invalidate();
      }
      Cursor = shape != null ? shape.Cursor ?? Cursors.Default : Cursors.Default;
      string hint = shape != null ? shape.HintText : null;
      // Set only when the text differs; no hint sets an empty string.
      if (toolTip.GetToolTip(this) != (hint ?? "")) toolTip.SetToolTip(this, hint ?? "");
    }

    private readonly ToolTip toolTip = new ToolTip();

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      PointF p = ToWorld(e.Location);
      var handler = ControllerService.InteractionService.CurrentHandler;
      if (handler != null) handler.MouseUp(new InteractionEventArgs(e, p, HitTest(p)));
      else if (downController != null)
      {
        var cmd = new MouseUpCommand(e);
        // Offers the mouse-up from the pressed shape's controller upward until handled, stopping
        // below the pressed controller. That controller gets it last, if still unhandled.
        for (var c = downShape != null ? downShape.Controller : null; c != null && c != downController && !cmd.Handled; c = c.Parent)
          if (c.IsCommandSupported(cmd)) c.Execute(cmd);
        if (!cmd.Handled) downController.Execute(cmd);
      }
      downController = null;
      downShape = null;
      Invalidate();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      var shape = HitTest(ToWorld(e.Location));
      var cmd = new MouseDoubleClickCommand(e);
      // Bubbles from the hit controller, or from the root on empty space, up to the root until
      // handled.
      for (var c = shape != null ? shape.Controller : ControllerService.RootController; c != null && !cmd.Handled; c = c.Parent)
        c.Execute(cmd);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      // Zooms 10% per notch when wheel zoom is on or Ctrl is held; otherwise it scrolls.
      if (Options.ViewOptions.WheelScale || (ModifierKeys & Keys.Control) != 0)
        Scale *= e.Delta > 0 ? 1.1f : 1 / 1.1f;
      else
        base.OnMouseWheel(e);
    }

    /// <summary>
    /// Every key, arrows and Tab included, reaches OnKeyDown instead of focus navigation.
    /// </summary>
    protected override bool IsInputKey(Keys keyData) { return true; }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      // Undo and redo keys take precedence over every controller.
      if (e.Control && e.KeyCode == Keys.Z) { UndoService.Undo(); e.Handled = true; return; }
      if (e.Control && e.KeyCode == Keys.Y) { UndoService.Redo(); e.Handled = true; return; }
      var sel = ControllerService.SelectionService;
      // Keys go to the focused controller, else the primary selection, else the root.
      var target = sel.FocusedController ?? sel.PrimarySelection ?? ControllerService.RootController;
      if (target != null)
      {
        var cmd = new KeyDownCommand(e);
        target.Execute(cmd);
        // The controller's keyboard handler gets the key only when the command left it unhandled.
        if (cmd.Handled || e.Handled) return;
        ControllerHelper.GetKeyboardHandler(target, ControllerService).OnKeyDown(e);
        if (e.Handled) return;
      }
      if (e.KeyCode == Keys.Delete)
      {
        // All deletions form one undo transaction, which is ended even if a deletion throws.
        UndoService.BeginTransaction("Delete");
        try { foreach (var c in sel.Selections) c.Execute(new DeleteCommand()); }
        finally { UndoService.EndTransaction(); }
      }
    }

    protected override void OnDragOver(DragEventArgs e)
    {
      base.OnDragOver(e);
      // Drag-over only asks whether the root supports the drop; the command executes only on the
      // actual drop.
      e.Effect = SendDragDrop(e, false) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop(e);
      SendDragDrop(e, true);
    }

    private bool SendDragDrop(DragEventArgs e, bool drop)
    {
      var root = ControllerService.RootController;
      if (root == null) return false;
      // Screen point to client, to world, then snapped to the grid.
      var p = Snap(ToWorld(PointToClient(new Point(e.X, e.Y))));
      var cmd = new DragDropCommand(e, PointD.FromPointF(p), drop);
      if (!root.IsCommandSupported(cmd)) return false;
      return !drop || root.Execute(cmd);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      var target = ControllerService.SelectionService.FocusedController;
      if (target != null) target.Execute(new KeyPressCommand(e));
    }
  }
}
