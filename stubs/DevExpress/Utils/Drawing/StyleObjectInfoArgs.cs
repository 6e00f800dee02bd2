// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils.Drawing
{
    public class StyleObjectInfoArgs : ObjectInfoArgs
    {
        public StyleObjectInfoArgs() : this(new AppearanceObject())
        {
        }

        public StyleObjectInfoArgs(AppearanceObject appearance)
        {
            Appearance = appearance;
        }

        public AppearanceObject Appearance { get; set; }
    }
}
