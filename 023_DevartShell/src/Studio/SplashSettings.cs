/*
 * Splash screen settings: caption text, an image resource found by name in a given assembly, and
 * positions for several text items.
 */
using System.Drawing;
using System.Reflection;

namespace Devart.Shell.Studio
{
    public struct SplashSettings
    {
        public string FormText;
        public string ImageResourceName;
        public PointF VersionTextPosition;
        public PointF LocalizationTextPosition;
        public PointF BuildTypeTextPosition;
        public PointF MiscTextPosition;
        public PointF CloseOnInputEventTextPosition;
        public Assembly ImageResourceAssembly;
    }
}
