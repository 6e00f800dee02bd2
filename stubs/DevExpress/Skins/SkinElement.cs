// Stand-in for DevExpress Skins (not available here), written from its callers.
using System.Drawing;

namespace DevExpress.Skins
{
    // One painted part of a skin: a vertical gradient with a border line at the bottom.
    public class SkinElement
    {
        public SkinElement(string name, Color backColor, Color backColor2, Color borderColor)
        {
            Name = name;
            BackColor = backColor;
            BackColor2 = backColor2;
            BorderColor = borderColor;
        }

        public string Name { get; }
        public Color BackColor { get; }
        public Color BackColor2 { get; }
        public Color BorderColor { get; }
    }
}
