using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // Base of all drawn shapes: a box in its parent's coordinates that lays out its children by
  // anchors and align styles, paints itself and then its children, and answers hit tests.
  public abstract class Shape : IShape
  {
    private IShape parent;
    private readonly List<IShape> children = new List<IShape>();
    private PointD location;
    private SizeD size = new SizeD(100, 20);
    private AnchorStyles anchorStyles = AnchorStyles.Top | AnchorStyles.Left;
    private ShapeAlignStyle alignStyle;
    private bool visible = true;
    private int updateCount;
    private bool layoutPending;

    protected Shape(ViewService viewService, Controller controller)
    {
      ViewService = viewService;
      Controller = controller;
      Cursor = Cursors.Default;
      ForeColor = Color.Black;
    }

    public Controller Controller { get; }
    public ViewService ViewService { get; }
    public IShape Parent { get { return parent; } }
    public IList<IShape> Children { get { return children; } }
    public int Index { get { return parent == null ? -1 : parent.Children.IndexOf(this); } }
    protected MeasureConverter MeasureConverter { get { return ViewService != null ? ViewService.MeasureConverter : MeasureConverter.Default; } }

    public PointD Location { get { return location; } set { if (location != value) { location = value; Changed(false); } } }

    public SizeD Size
    {
      get { return size; }
      set
      {
        if (size == value) return;
        SizeF old = size.ToSizeF(MeasureConverter);
        size = value;
        ResizeChildren(old);
        Changed(true);
      }
    }

    public AnchorStyles AnchorStyles { get { return anchorStyles; } set { anchorStyles = value; } }
    public ShapeAlignStyle AlignStyle { get { return alignStyle; } set { alignStyle = value; Changed(true); } }
    public VisibilityMode VisibilityMode { get; set; }
    public bool Visible { get { return visible; } set { if (visible != value) { visible = value; Changed(true); } } }
    public Cursor Cursor { get; set; }
    public string HintText { get; set; }
    public ShapeSelectionMode SelectionMode { get; set; }
    public float SelectionThreshold { get; set; } = 1f;
    public Color ForeColor { get; set; }

    public RectangleF Bounds { get { return new RectangleF(location.ToPointF(MeasureConverter), size.ToSizeF(MeasureConverter)); } }

    public RectangleF AbsoluteBounds
    {
      get
      {
        RectangleF r = Bounds;
        if (parent != null) { var p = parent.AbsoluteBounds; r.Offset(p.X, p.Y); }
        return r;
      }
    }

    public virtual RectangleF SelectBounds { get { return AbsoluteBounds; } }

    public bool IsShown
    {
      get
      {
        if (!visible || (parent != null && !parent.IsShown)) return false;
        float scale = ViewService != null ? ViewService.Scale : 1f;
        switch (VisibilityMode)
        {
          case VisibilityMode.Hide: return scale >= 0.3f;
          case VisibilityMode.Detail: return scale >= 0.5f;
          case VisibilityMode.VisibleOnMouseOver: return Controller != null && Controller.IsMouseOverTree;
          case VisibilityMode.WhenSelectedOrMouseOver: return Controller != null && (Controller.IsMouseOverTree || Controller.IsSelectedTree);
        }
        return true;
      }
    }

    public void AddChild(IShape child)
    {
      var s = child as Shape;
      if (s != null && s.parent != null) s.parent.RemoveChild(child);
      children.Add(child);
      if (s != null) s.parent = this;
      Changed(true);
    }

    public void RemoveChild(IShape child)
    {
      if (!children.Remove(child)) return;
      var s = child as Shape;
      if (s != null) s.parent = null;
      Changed(true);
    }

    public void BeginUpdate() { updateCount++; }

    public void EndUpdate()
    {
      if (updateCount > 0 && --updateCount == 0)
      {
        if (layoutPending) LayoutChildren();
        Invalidate();
      }
    }

    private void Changed(bool layout)
    {
      if (layout) { if (updateCount > 0) layoutPending = true; else LayoutChildren(); }
      var p = parent as Shape;
      if (p != null && alignStyle != ShapeAlignStyle.None) p.Changed(true);
      if (updateCount == 0) Invalidate();
    }

    // Anchored children keep their distance to the anchored edges when this shape is resized.
    private void ResizeChildren(SizeF old)
    {
      SizeF now = size.ToSizeF(MeasureConverter);
      float dw = now.Width - old.Width, dh = now.Height - old.Height;
      if (dw == 0 && dh == 0) return;
      foreach (var c in children)
      {
        var s = c as Shape;
        if (s == null || s.alignStyle != ShapeAlignStyle.None) continue;
        RectangleF b = s.Bounds;
        var a = s.anchorStyles;
        if ((a & AnchorStyles.Right) != 0) { if ((a & AnchorStyles.Left) != 0) b.Width += dw; else b.X += dw; }
        if ((a & AnchorStyles.Bottom) != 0) { if ((a & AnchorStyles.Top) != 0) b.Height += dh; else b.Y += dh; }
        s.location = PointD.FromPointF(b.Location);
        s.Size = SizeD.FromSizeF(new SizeF(Math.Max(0, b.Width), Math.Max(0, b.Height)));
      }
    }

    // Aligned children are docked in the order they were added; Fill takes what is left.
    public virtual void LayoutChildren()
    {
      layoutPending = false;
      SizeF own = size.ToSizeF(MeasureConverter);
      RectangleF rest = new RectangleF(0, 0, own.Width, own.Height);
      Shape fill = null;
      foreach (var c in children)
      {
        var s = c as Shape;
        if (s == null || !s.visible || s.alignStyle == ShapeAlignStyle.None) continue;
        SizeF cs = s.size.ToSizeF(MeasureConverter);
        RectangleF b;
        switch (s.alignStyle)
        {
          case ShapeAlignStyle.Top: b = new RectangleF(rest.X, rest.Y, rest.Width, cs.Height); rest.Y += cs.Height; rest.Height -= cs.Height; break;
          case ShapeAlignStyle.Bottom: b = new RectangleF(rest.X, rest.Bottom - cs.Height, rest.Width, cs.Height); rest.Height -= cs.Height; break;
          case ShapeAlignStyle.Left: b = new RectangleF(rest.X, rest.Y, cs.Width, rest.Height); rest.X += cs.Width; rest.Width -= cs.Width; break;
          case ShapeAlignStyle.Right: b = new RectangleF(rest.Right - cs.Width, rest.Y, cs.Width, rest.Height); rest.Width -= cs.Width; break;
          default: fill = s; continue;
        }
        s.Place(b);
      }
      if (fill != null) fill.Place(rest);
    }

    private void Place(RectangleF b)
    {
      location = PointD.FromPointF(b.Location);
      SizeF old = size.ToSizeF(MeasureConverter);
      size = SizeD.FromSizeF(new SizeF(Math.Max(0, b.Width), Math.Max(0, b.Height)));
      ResizeChildren(old);
      LayoutChildren();
    }

    public void Invalidate()
    {
      if (ViewService != null) ViewService.Invalidate(SelectBounds);
    }

    public void Draw(GdiCanvas canvas)
    {
      if (!IsShown) return;
      DrawShape(canvas, AbsoluteBounds);
      foreach (var c in children.ToArray()) c.Draw(canvas);
    }

    protected abstract void DrawShape(GdiCanvas canvas, RectangleF bounds);

    public virtual bool Contains(PointF point) { return AbsoluteBounds.Contains(point); }

    public IShape HitTest(PointF point)
    {
      if (!IsShown || !Contains(point)) return null;
      for (int i = children.Count - 1; i >= 0; i--)
      {
        var hit = children[i].HitTest(point);
        if (hit != null) return hit;
      }
      return this;
    }
  }
}
