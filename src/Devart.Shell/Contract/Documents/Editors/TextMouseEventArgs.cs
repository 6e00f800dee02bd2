using System;
using System.Windows.Forms;

namespace Devart.Shell
{
    public enum TextMouseAction
    {
        Down,
        Up,
        DoubleClick,
        RightClick
    }

    public class TextMouseEventArgs : EventArgs
    {
        public TextMouseEventArgs(TextMouseAction mouseAction, MouseButtons button, bool doubleClick, int x, int y)
        {
            MouseAction = mouseAction;
            Button = button;
            // The doubleClick flag is stored apart from the DoubleClick action, exactly as given.
            DoubleClick = doubleClick;
            X = x;
            Y = y;
        }

        public TextMouseAction MouseAction { get; private set; }
        public MouseButtons Button { get; private set; }
        public bool DoubleClick { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        /// <summary>
        /// A double click is also a press, so MouseDown is true for both Down and DoubleClick.
        /// </summary>
        public bool MouseDown { get { return MouseAction == TextMouseAction.Down || MouseAction == TextMouseAction.DoubleClick; } }
    }
}
