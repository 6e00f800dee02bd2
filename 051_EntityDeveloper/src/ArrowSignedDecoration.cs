/*
 * Draws an open arrowhead, optionally labelled with a sign string, at a connector end. The base
 * SignedDecoration builds the path, bounds and label from the points returned here, and this class
 * fixes the head size at 10×10 pixels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Devart.Diagram;

namespace EntityDeveloper
{
    [ComVisible(false)]
    internal class ArrowSignedDecoration : SignedDecoration
    {
        public ArrowSignedDecoration(ViewService viewService, string sign)
            : base(viewService, sign)
        {
            Size = new SizeD(10, 10, MeasurementUnits.PixelUnit);
        }

        #region Methods

        /// <summary>
        /// With the 10×10 px size this gives (-10,-5), (0,0), (-10,5), (0,0), with the tip at the
        /// origin. Because the list ends back at the tip, the closed figure retraces the upper arm
        /// and stays an open V.
        /// </summary>
        protected override PointF[] GetDecorationPoints()
        {
            SizeF size = Size.ToSizeF(MeasureConverter);

            return new[]
            {
                new PointF(-size.Width, -size.Height/2), 
                new PointF(0, 0),
                new PointF(-size.Width, size.Height/2),
                new PointF(0, 0)
            };
        }
        #endregion
    }
}
