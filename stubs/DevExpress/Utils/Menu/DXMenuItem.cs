// Stand-in for DevExpress Utils (not available here), written from its callers.
using System;
using System.Drawing;

namespace DevExpress.Utils.Menu
{
    // An entry of a popup menu described independently of how it is shown.
    public class DXMenuItem
    {
        public DXMenuItem() : this("")
        {
        }

        public DXMenuItem(string caption) : this(caption, null)
        {
        }

        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption ?? "";
            if (click != null)
                Click += click;
        }

        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click)
        {
            Image = image;
        }

        public event EventHandler Click;

        public string Caption { get; set; }
        public Image Image { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }

        // Runs the item's action as a click on it does.
        public void GenerateClickEvent()
        {
            if (Enabled)
                OnClick();
        }

        protected virtual void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
