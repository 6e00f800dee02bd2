// Stand-in for DevExpress Skins (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    // The bar elements of the known skins.
    public static class BarSkins
    {
        public const string SkinBar = "Bar";
        static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>(StringComparer.OrdinalIgnoreCase);

        static BarSkins()
        {
            AddSkin("Office 2010 silver", Color.FromArgb(250, 251, 252), Color.FromArgb(220, 225, 232), Color.FromArgb(167, 171, 176));
            AddSkin("Office 2010 blue", Color.FromArgb(233, 240, 250), Color.FromArgb(200, 218, 240), Color.FromArgb(141, 170, 209));
            AddSkin("Office 2010 black", Color.FromArgb(110, 110, 110), Color.FromArgb(60, 60, 60), Color.FromArgb(30, 30, 30));
            AddSkin("Seven Classic", Color.FromArgb(252, 253, 254), Color.FromArgb(219, 229, 241), Color.FromArgb(160, 175, 195));
        }

        static void AddSkin(string name, Color top, Color bottom, Color border)
        {
            Skin skin = new Skin(name);
            skin.Add(new SkinElement(SkinBar, top, bottom, border));
            skins[name] = skin;
        }

        // The skin of the look's active skin name; an unknown name gives the system colours.
        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            string name = lookAndFeel.ActiveSkinName;
            Skin skin;
            if (!skins.TryGetValue(name, out skin))
            {
                skin = new Skin(name);
                skin.Add(new SkinElement(SkinBar, SystemColors.Window, SystemColors.Control, SystemColors.ControlDark));
                skins[name] = skin;
            }
            return skin;
        }
    }
}
