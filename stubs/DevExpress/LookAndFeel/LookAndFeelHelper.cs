// Stand-in for DevExpress LookAndFeel (not available here), written from its callers.
using System.Drawing;

namespace DevExpress.LookAndFeel
{
    public static class LookAndFeelHelper
    {
        // The colour a look and feel paints for a system colour. No skin recolours here, so it is
        // the system colour itself.
        public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color color)
        {
            return color;
        }
    }
}
