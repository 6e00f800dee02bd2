using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.Diagram
{
  // Places shapes: incremental layout puts the given models, one by one, at the first free spot of
  // a grid scanned left to right and top to bottom, away from every other shape.
  public class LayoutService
  {
    private readonly ControllerService controllerService;

    public LayoutService(ControllerService controllerService)
    {
      this.controllerService = controllerService;
      Router = new Router();
    }

    public Router Router { get; }
    public float Spacing { get; set; } = 30f;

    public void IncrementalLayout(IModel[] models)
    {
      var root = controllerService.RootController;
      if (root == null || models == null) return;
      var conv = controllerService.MeasureConverter;
      var moving = new HashSet<IModel>(models.Where(m => m != null && !(m is ILinkModel)));
      var taken = root.Children.Where(c => c.Model != null && !(c.Model is ILinkModel) && !moving.Contains(c.Model))
        .Select(c => c.Shape.AbsoluteBounds).ToList();
      float width = Math.Max(800f, controllerService.Diagram.ClientSize.Width / controllerService.ViewService.Scale);
      controllerService.Diagram.UndoService.BeginTransaction("Layout");
      try
      {
        foreach (var m in moving)
        {
          SizeF size = m.Size.ToSizeF(conv);
          PointF p = FindFreeSpot(taken, size, width);
          m.Location = PointD.FromPointF(p);
          taken.Add(new RectangleF(p, size));
        }
      }
      finally { controllerService.Diagram.UndoService.EndTransaction(); }
    }

    private PointF FindFreeSpot(List<RectangleF> taken, SizeF size, float width)
    {
      float step = Spacing;
      for (float y = step; ; y += step)
        for (float x = step; x + size.Width <= Math.Max(width, size.Width + 2 * step); x += step)
        {
          var r = new RectangleF(x - step / 2, y - step / 2, size.Width + step, size.Height + step);
          if (!taken.Any(t => t.IntersectsWith(r))) return new PointF(x, y);
        }
    }
  }
}
