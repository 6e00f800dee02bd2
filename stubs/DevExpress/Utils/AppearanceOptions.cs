// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils
{
    // Which of an appearance's settings are in force.
    public class AppearanceOptions
    {
        readonly AppearanceObject owner;
        bool useBackColor, useForeColor, useFont, useTextOptions, useBorderColor;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseBackColor { get { return useBackColor; } set { useBackColor = value; owner.OnChanged(); } }
        public bool UseForeColor { get { return useForeColor; } set { useForeColor = value; owner.OnChanged(); } }
        public bool UseFont { get { return useFont; } set { useFont = value; owner.OnChanged(); } }
        public bool UseBorderColor { get { return useBorderColor; } set { useBorderColor = value; owner.OnChanged(); } }
        public bool UseTextOptions { get { return useTextOptions; } set { useTextOptions = value; owner.OnChanged(); } }

        internal void Assign(AppearanceOptions source)
        {
            useBackColor = source.useBackColor;
            useForeColor = source.useForeColor;
            useFont = source.useFont;
            useTextOptions = source.useTextOptions;
            useBorderColor = source.useBorderColor;
        }
    }
}
