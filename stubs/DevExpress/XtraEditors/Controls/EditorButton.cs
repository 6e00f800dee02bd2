// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButton
    {
        bool enabled = true, visible = true;
        string caption = string.Empty, toolTip = string.Empty;
        int width = -1;
        Image image;
        ImageLocation imageLocation;
        internal event EventHandler Changed;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Appearance = new AppearanceObject(); }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image)
            : this(kind)
        {
            this.caption = caption ?? string.Empty; this.width = width; this.enabled = enabled; this.visible = visible;
            IsLeft = isLeft; this.imageLocation = imageLocation; this.image = image;
        }

        public ButtonPredefines Kind { get; set; }
        // The button sits at the left edge of the editor instead of the right.
        public bool IsLeft { get; set; }
        public AppearanceObject Appearance { get; private set; }
        public object Tag { get; set; }
        public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
        public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
        public string Caption { get { return caption; } set { caption = value ?? string.Empty; OnChanged(); } }
        public string ToolTip { get { return toolTip; } set { toolTip = value ?? string.Empty; OnChanged(); } }
        public Image Image { get { return image; } set { image = value; OnChanged(); } }
        // Pressing this key in the editor clicks the button.
        public KeyShortcut Shortcut { get; set; }
        public ImageLocation ImageLocation { get { return imageLocation; } set { imageLocation = value; OnChanged(); } }
        // -1 means the width follows the kind and the caption.
        public int Width { get { return width < 0 ? 18 : width; } set { width = value; OnChanged(); } }
        public int Index { get { return Collection == null ? -1 : Collection.IndexOf(this); } }
        internal EditorButtonCollection Collection { get; set; }

        // The text shown on the face of the button for its kind.
        internal string GlyphText
        {
            get
            {
                switch (Kind)
                {
                    case ButtonPredefines.Ellipsis: return "...";
                    case ButtonPredefines.Close: return "\u00d7";
                    case ButtonPredefines.Delete: return "\u00d7";
                    case ButtonPredefines.DropDown: case ButtonPredefines.Combo: return "\u25bc";
                    case ButtonPredefines.OK: return "OK";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    case ButtonPredefines.Left: return "<";
                    case ButtonPredefines.Right: return ">";
                    case ButtonPredefines.Up: return "\u25b2";
                    case ButtonPredefines.Down: return "\u25bc";
                    default: return Caption;
                }
            }
        }

        internal void Assign(EditorButton source)
        {
            Kind = source.Kind; enabled = source.enabled; visible = source.visible; caption = source.caption;
            toolTip = source.toolTip; width = source.width; image = source.image; imageLocation = source.imageLocation;
            Tag = source.Tag; IsLeft = source.IsLeft;
            Shortcut = source.Shortcut;
            Appearance.Assign(source.Appearance);
        }

        void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }
}
