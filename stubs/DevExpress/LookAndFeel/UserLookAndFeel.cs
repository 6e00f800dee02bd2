// Stand-in for DevExpress LookAndFeel (not available here), written from its callers.
using System;

namespace DevExpress.LookAndFeel
{
    // The paint style of a control; with UseDefaultLookAndFeel it follows the application-wide Default.
    public class UserLookAndFeel
    {
        static UserLookAndFeel defaultLookAndFeel;
        LookAndFeelStyle style = LookAndFeelStyle.Office2003;
        string skinName = "";
        bool useWindowsXPTheme, useDefault = true;

        public UserLookAndFeel()
        {
        }

        public UserLookAndFeel(object owner)
        {
            Owner = owner;
        }

        public static UserLookAndFeel Default
        {
            get
            {
                if (defaultLookAndFeel == null)
                {
                    defaultLookAndFeel = new UserLookAndFeel();
                    defaultLookAndFeel.useDefault = false;
                }
                return defaultLookAndFeel;
            }
        }

        public event EventHandler StyleChanged;

        public object Owner { get; }

        // The look in force: this one's own settings, or those it follows.
        internal UserLookAndFeel ActiveLookAndFeel
        {
            get
            {
                if (!useDefault || this == Default)
                    return this;
                return Default;
            }
        }

        internal string ActiveSkinName => ActiveLookAndFeel.skinName;

        public LookAndFeelStyle Style
        {
            get { return style; }
            set { SetStyle(value, useWindowsXPTheme, false); }
        }

        public bool UseDefaultLookAndFeel
        {
            get { return useDefault; }
            set { SetStyle(style, useWindowsXPTheme, value); }
        }

        public bool UseWindowsXPTheme
        {
            get { return useWindowsXPTheme; }
            set { SetStyle(style, value, useDefault); }
        }

        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel)
        {
            if (this.style == style && this.useWindowsXPTheme == useWindowsXPTheme && useDefault == useDefaultLookAndFeel)
                return;
            this.style = style;
            this.useWindowsXPTheme = useWindowsXPTheme;
            useDefault = useDefaultLookAndFeel && this != Default;
            OnStyleChanged();
        }

        public void SetSkinStyle(string skinName)
        {
            this.skinName = skinName ?? "";
            style = LookAndFeelStyle.Skin;
            useDefault = false;
            OnStyleChanged();
        }

        public void Assign(UserLookAndFeel source)
        {
            style = source.style;
            skinName = source.skinName;
            useWindowsXPTheme = source.useWindowsXPTheme;
            useDefault = source.useDefault && this != Default;
            OnStyleChanged();
        }

        protected virtual void OnStyleChanged()
        {
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
