/*
 * Base for connector-end decorations that can carry a text sign. Subclasses supply outline points
 * through GetDecorationPoints, and this class turns them into a closed path. It also adds the
 * sign's box to the boundary points and draws the sign with anti-aliasing next to the end point,
 * on a side chosen from the line angle. The sign's size and a 3-pixel offset are measured once in
 * the constructor with a shared 9-point sans-serif font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Devart.Diagram;
using Devart.Diagram.Theme;

namespace EntityDeveloper
{
    [ComVisible(false)]
    internal abstract class SignedDecoration : PathDecoration
    {
        public SignedDecoration(ViewService viewService, string sign)
            : base(viewService)
        {
            this.sign = sign;
            // A null or empty sign disables the label, and signSize and signOffset then stay at
            // zero.
            hasSign = !string.IsNullOrEmpty(sign);

            if (hasSign)
            {
                signSize = viewService.FontHelper.MeasureString(sign, signFont, StringFormat.GenericDefault).ToSizeF(MeasureConverter);
                signOffset = new SizeD(3, 3, MeasurementUnits.PixelUnit).ToSizeF(MeasureConverter);
            }
        }

        #region Properties

        public string Sign
        {
            get { return sign; }
        }

        #endregion

        #region Methods

        public override PointF[] GetBoundaryPoints(PointF point, float angle)
        {
            SizeF decorationSize = Size.ToSizeF(MeasureConverter);

            // apply transforms
            Matrix matrix = GetTransformMatrix(point, angle);

            PointF[] backPoints = GetDecorationPoints();
            // The outline points are transformed to the end point and angle. The sign box corners
            // are appended afterwards already in diagram coordinates, because GetCharLocation
            // works from point directly.
            matrix.TransformPoints(backPoints);
            if (hasSign)
            {
                int oldLength = backPoints.Length;
                // Adds the sign box's four corners, so the arrowhead's 4 points become 8.
                Array.Resize<PointF>(ref backPoints, oldLength + 4);

                PointF charPoint = GetCharLocation(point, angle);

                backPoints[oldLength] = charPoint;
                backPoints[oldLength + 1] = new PointF(charPoint.X + signSize.Width, charPoint.Y);
                backPoints[oldLength + 2] = new PointF(charPoint.X + signSize.Width, charPoint.Y + signSize.Height);
                backPoints[oldLength + 3] = new PointF(charPoint.X, charPoint.Y + signSize.Height);
            }
            return backPoints;
        }

        public override void DrawAtPoint(GdiCanvas canvas, PointF point, float angle)
        {
            Graphics graphics = canvas.UsedGraphics;
            // The previous smoothing mode is restored in finally, so the shared Graphics is
            // unchanged even if drawing throws.
            SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                base.DrawAtPoint(canvas, point, angle);
                if (hasSign)
                {
                    DrawHelper.SafeDrawString(ViewService, canvas, sign, signFont, Pen.Brush, GetCharLocation(point, angle));
                }   
            }
            finally
            {
                graphics.SmoothingMode = oldSmoothingMode;
            }
        }

        protected override GraphicsPath CreateDecoration()
        {
            // CloseFigure joins the last point back to the first.
            GraphicsPath path = new GraphicsPath();
            path.StartFigure();
            path.AddLines(GetDecorationPoints());
            path.CloseFigure();
            return path;
        }

        protected abstract PointF[] GetDecorationPoints();

        #endregion

        #region Fields

        readonly string sign;
        readonly bool hasSign;
        readonly SizeF signSize;
        readonly SizeF signOffset;

        private static readonly Font signFont = new Font(FontFamily.GenericSansSerif, 9);

        #endregion

        private PointF GetCharLocation(PointF point, float angle)
        {
            // The style comes from the reversed angle (angle+180). Example: with point (100,50),
            // offset 3×3 and sign 8×12, Right gives (89,35), Bottom gives (89,53) and the default
            // case gives (103,35).
            PortAlignStyle portAlignStyle = PortAligner.GetPortAlignStyleFromAngle(angle + 180);

            switch (portAlignStyle)
            {
                case PortAlignStyle.Right: 
                    return point + new SizeF(-signOffset.Height, -signOffset.Width) - signSize;
                case PortAlignStyle.Bottom:
                    return point + new SizeF(-signOffset.Height - signSize.Width, signOffset.Width);
                case PortAlignStyle.Left:  
                    return point + new SizeF(-signOffset.Width, -signOffset.Height) - signSize;
                default:               
                    return point + new SizeF(signOffset.Width, -signOffset.Height - signSize.Height);
            }
        }

    }
}
