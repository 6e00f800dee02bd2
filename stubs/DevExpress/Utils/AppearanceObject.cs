// Stand-in for DevExpress Utils (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    // Colors, font and text layout of a painted element. Setting a value also turns on its Use flag.
    public class AppearanceObject
    {
        static AppearanceObject controlAppearance;
        Color backColor = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty;
        Font font;
        int lockCount;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        public static AppearanceObject ControlAppearance
        {
            get
            {
                if (controlAppearance == null)
                {
                    controlAppearance = new AppearanceObject();
                    controlAppearance.BackColor = SystemColors.Control;
                    controlAppearance.ForeColor = SystemColors.ControlText;
                    controlAppearance.Font = Control.DefaultFont;
                }
                return controlAppearance;
            }
        }

        public event EventHandler Changed;

        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; SetUse(() => Options.UseBackColor = value != Color.Empty); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; SetUse(() => Options.UseForeColor = value != Color.Empty); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; SetUse(() => Options.UseBorderColor = value != Color.Empty); }
        }

        public Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; SetUse(() => Options.UseFont = value != null); }
        }

        public int FontHeight => Font.Height;

        public HorzAlignment HAlignment
        {
            get { return TextOptions.HAlignment; }
            set { TextOptions.HAlignment = value; }
        }

        public void Assign(AppearanceObject source)
        {
            if (source == null || source == this)
                return;
            backColor = source.backColor;
            foreColor = source.foreColor;
            borderColor = source.borderColor;
            font = source.font;
            lockCount++;
            Options.Assign(source.Options);
            TextOptions.Assign(source.TextOptions);
            lockCount--;
            OnChanged();
        }

        public Color GetBackColor() => backColor.IsEmpty ? SystemColors.Window : backColor;
        public Color GetForeColor() => foreColor.IsEmpty ? SystemColors.WindowText : foreColor;
        public Font GetFont() => Font;
        public StringFormat GetStringFormat() => TextOptions.GetStringFormat();

        public void FillRectangle(GraphicsCache cache, Rectangle bounds)
        {
            if (!backColor.IsEmpty && backColor != Color.Transparent)
                cache.FillRectangle(backColor, bounds);
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            using (StringFormat format = GetStringFormat())
                cache.DrawString(text, GetFont(), cache.GetSolidBrush(GetForeColor()), bounds, format);
        }

        void SetUse(Action use)
        {
            lockCount++;
            use();
            lockCount--;
            OnChanged();
        }

        internal void OnChanged()
        {
            if (lockCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
