using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell;
using EntityDeveloper.NetShell;

namespace EntityDeveloper
{
    // The Diagram Overview tool window (View > Diagram Overview): the active diagram drawn small,
    // with the part its view shows framed; pressing (or dragging) the mouse on it shows that place
    // of the diagram in the middle of the view.
    internal class DiagramOverviewControl : UserControl, IToolWindowControl
    {
        /// <summary>
        /// Blank space, in diagram units, around the content in the overview picture. It must match
        /// the margin CreateImage draws, or clicks and the view frame land off by that much.
        /// </summary>
        private const float Margin = 10f;
        private Diagram diagram;
        private Bitmap image;
        private RectangleF imageBounds;

        /// <summary>
        /// A DoubleBuffered control avoids flicker, since the picture is redrawn on every diagram
        /// paint.
        /// </summary>
        public DiagramOverviewControl()
        {
            DoubleBuffered = true;
            BackColor = SystemColors.AppWorkspace;
            ServiceManager.Documents.DocumentActivated += Documents_DocumentActivated;
            ServiceManager.Documents.DocumentClosed += Documents_DocumentClosed;
            // The window may open after a diagram is already active, so the current document is
            // picked up here and not only on the next activation.
            EdDocument active = ServiceManager.Documents.ActiveDocument as EdDocument;
            SetDiagram(active != null ? active.Diagram : null);
        }

        internal Diagram Diagram
        {
            get { return diagram; }
        }

        /// <summary>
        /// Nothing happens when the same diagram comes in again, so handlers are never added twice.
        /// The old diagram's handlers are removed first, so its paints no longer redraw this
        /// window.
        /// </summary>
        private void SetDiagram(Diagram newDiagram)
        {
            if (diagram == newDiagram)
                return;
            if (diagram != null)
            {
                diagram.Paint -= Diagram_Paint;
                diagram.Scroll -= Diagram_Scroll;
            }
            diagram = newDiagram;
            if (diagram != null)
            {
                diagram.Paint += Diagram_Paint;
                diagram.Scroll += Diagram_Scroll;
            }
            UpdateImage();
        }

        // The picture is drawn again whenever the diagram view is.
        private void UpdateImage()
        {
            if (image != null)
                image.Dispose();
            // The image is null whenever the diagram is null. OnPaint relies on this when it uses
            // the diagram after checking only the image.
            image = null;
            if (diagram != null)
            {
                image = diagram.CreateImage();
                // CreateImage draws the content bounds with a margin around them.
                imageBounds = diagram.GetContentBounds();
                // An empty diagram still gets a 100 by 100 area. With the margin this becomes
                // (-10, -10, 120, 120), so the mapping below has a non-zero size.
                if (imageBounds.IsEmpty)
                    imageBounds = new RectangleF(0, 0, 100, 100);
                imageBounds.Inflate(Margin, Margin);
            }
            Invalidate();
        }

        /// <summary>
        /// This is the scale that fits the picture in the window. It never enlarges (at most 1) and
        /// never goes below 0.01, so ToWorld never divides by zero on a collapsed window. For
        /// example, a 1000x500 picture in 250x200 gives min(0.25, 0.4) = 0.25.
        /// </summary>
        private float Fit
        {
            get { return image == null ? 1f : Math.Max(0.01f, Math.Min(1f, Math.Min(ClientSize.Width / (float)image.Width, ClientSize.Height / (float)image.Height))); }
        }

        /// <summary>
        /// This maps an overview pixel to diagram coordinates. With fit 0.25 and imageBounds.X =
        /// -10, a click at x = 50 maps to 50 / 0.25 - 10 = 190.
        /// </summary>
        private PointF ToWorld(Point point)
        {
            return new PointF(point.X / Fit + imageBounds.X, point.Y / Fit + imageBounds.Y);
        }

        /// <summary>
        /// This is the inverse of ToWorld: it maps a diagram rectangle to overview pixels with the
        /// same fit and origin.
        /// </summary>
        private RectangleF ToOverview(RectangleF world)
        {
            float fit = Fit;
            return new RectangleF((world.X - imageBounds.X) * fit, (world.Y - imageBounds.Y) * fit, world.Width * fit, world.Height * fit);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image == null)
                return;
            float fit = Fit;
            e.Graphics.DrawImage(image, new RectangleF(0, 0, image.Width * fit, image.Height * fit));
            // The view frame is the diagram control's client area, with its corners taken to
            // diagram coordinates and then to overview pixels.
            PointF topLeft = diagram.ToWorld(Point.Empty);
            PointF bottomRight = diagram.ToWorld(new Point(diagram.ClientSize.Width, diagram.ClientSize.Height));
            RectangleF view = ToOverview(RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y));
            using (Pen pen = new Pen(Color.Red, 2f))
                e.Graphics.DrawRectangle(pen, view.X, view.Y, view.Width, view.Height);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Fit depends on ClientSize, so a resize changes both the picture size and the frame.
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ShowAt(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moving with the left button held drags the view. ShowAt ignores moves with no button
            // pressed.
            base.OnMouseMove(e);
            ShowAt(e);
        }

        private void ShowAt(MouseEventArgs e)
        {
            if (diagram == null || e.Button != MouseButtons.Left)
                return;
            // The point goes to EnsureVisible as a rectangle of zero size.
            diagram.EnsureVisible(new RectangleF(ToWorld(e.Location), SizeF.Empty), true);
            Invalidate();
        }

        private void Diagram_Paint(object sender, PaintEventArgs e)
        {
            UpdateImage();
        }

        /// <summary>
        /// Scrolling moves only the view frame. The picture itself is unchanged, so a repaint is
        /// enough.
        /// </summary>
        private void Diagram_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        private void Documents_DocumentActivated(IDocument document)
        {
            // Activating a non-diagram document keeps showing the last diagram.
            EdDocument diagramDocument = document as EdDocument;
            if (diagramDocument != null)
                SetDiagram(diagramDocument.Diagram);
        }

        private void Documents_DocumentClosed(IDocument document)
        {
            EdDocument diagramDocument = document as EdDocument;
            // Only closing the shown diagram clears the window.
            if (diagramDocument != null && diagramDocument.Diagram == diagram)
                SetDiagram(null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetDiagram(null);
                // The service is looked up with TryGetService, so disposing still succeeds when
                // the document service is no longer available.
                IDocumentService documents = ServiceManager.TryGetService<IDocumentService>();
                if (documents != null)
                {
                    documents.DocumentActivated -= Documents_DocumentActivated;
                    documents.DocumentClosed -= Documents_DocumentClosed;
                }
            }
            base.Dispose(disposing);
        }

        #region IToolWindowControl

        public IToolWindow Window { get; set; }

        public Size FloatingSize
        {
            get { return new Size(250, 200); }
        }

        public string ShortcutContext
        {
            get { return null; }
        }

        public string UIContext
        {
            get { return null; }
        }

        public event EventHandler Activated;
        public event EventHandler FloatingSizeChanged;

        public void OnToolWindowActivated()
        {
            EventHandler handler = Activated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closing this window is always allowed.
        /// </summary>
        public bool OnToolWindowClosing()
        {
            return true;
        }

        public void OnToolWindowClosed()
        {
        }

        #endregion
    }
}
