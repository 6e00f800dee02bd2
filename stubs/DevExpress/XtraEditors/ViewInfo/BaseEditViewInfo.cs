// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    // What one editor (or one grid cell drawn by an editor kind) shows: its value, text, bounds and state.
    public class BaseEditViewInfo
    {
        object editValue;
        string displayText;

        public BaseEditViewInfo(RepositoryItem item)
        {
            Item = item;
            PaintAppearance = new AppearanceObject();
            PaintAppearance.Assign(item.Appearance);
            Enabled = true;
        }

        public RepositoryItem Item { get; private set; }
        public RepositoryItem Owner { get { return Item; } }
        public object Tag { get; set; }
        public Rectangle Bounds { get; set; }
        public AppearanceObject PaintAppearance { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual ObjectState State { get; set; }
        public virtual object EditValue { get { return editValue; } set { editValue = value; displayText = null; } }
        public string DisplayText { get { return displayText ?? Item.GetDisplayText(editValue); } }

        public void SetDisplayText(string text) { displayText = text; }

        // The size the display text needs, with a small margin.
        public virtual Size CalcBestFit(Graphics g)
        {
            Size s = TextRenderer.MeasureText(g, DisplayText, PaintFont);
            return new Size(s.Width + 4, s.Height + 4);
        }

        internal Font PaintFont { get { return PaintAppearance.Font ?? Control.DefaultFont; } }
        internal void BeginPaint() { OnBeginPaint(); }
        protected virtual void OnBeginPaint() { }
    }
}
