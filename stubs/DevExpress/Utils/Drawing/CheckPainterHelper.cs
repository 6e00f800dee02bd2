// Stand-in for DevExpress Utils (not available here), written from its callers.
using DevExpress.LookAndFeel;

namespace DevExpress.Utils.Drawing
{
    public static class CheckPainterHelper
    {
        static readonly CheckObjectPainter painter = new CheckObjectPainter();

        // One check painter serves every look.
        public static CheckObjectPainter GetPainter(UserLookAndFeel lookAndFeel) => painter;
    }
}
