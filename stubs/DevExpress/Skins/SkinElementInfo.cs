// Stand-in for DevExpress Skins (not available here), written from its callers.
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    public class SkinElementInfo : ObjectInfoArgs
    {
        public SkinElementInfo(SkinElement element, Rectangle bounds)
        {
            Element = element;
            Bounds = bounds;
        }

        public SkinElement Element { get; }
    }
}
