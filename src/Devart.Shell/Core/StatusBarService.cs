using System;
using System.Drawing;
using System.Globalization;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Studio
{
    // The status bar of the main window: a text pane (in the given colours until the next text,
    // with the animation of a running operation as its image, or the progress of an operation) and
    // the caret position on the right. Calls from other threads are posted to the window's thread.
    internal sealed class StatusBarService : IStatusBarService, IService
    {
        private readonly BarStaticItem textItem = new BarStaticItem();
        private readonly BarStaticItem positionItem = new BarStaticItem();
        /// <summary>
        /// Built once, so every post from another thread reuses the same delegate.
        /// </summary>
        private readonly StatusBarActionDelegate actionHandler;
        private Bitmap animation;

        public StatusBarService()
        {
            actionHandler = OnAction;
            // The main form's BarManager must be a DevExpress BarManager, or this cast throws. The
            // main form must therefore be registered before this service.
            Bar statusBar = ((BarManager)ServiceManager.GetService<IMainForm>().BarManager).StatusBar;
            textItem.Border = positionItem.Border = BorderStyles.NoBorder;
            textItem.TextAlignment = StringAlignment.Near;
            // CaptionGlyph shows the animation image beside the text.
            textItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            positionItem.Alignment = BarItemLinkAlignment.Right;
            statusBar.AddItem(textItem);
            statusBar.AddItem(positionItem);
        }

        public Bitmap Animation
        {
            get { return animation; }
            set
            {
                // The getter returns the new bitmap at once, even when the glyph itself changes
                // later on the UI thread.
                animation = value;
                Post(StatusAction.Animation, value);
            }
        }

        public void SetText(string text)
        {
            // Color.Empty leaves the default colours.
            SetText(text, Color.Empty, Color.Empty);
        }

        public void SetText(string text, Color foreColor, Color backColor)
        {
            Post(StatusAction.SetText, text, foreColor, backColor);
        }

        public void SetLineColumnChar(int line, int column, int character)
        {
            Post(StatusAction.SetLineColumnChar, line, column, character);
        }

        // Shows the label and the part done while inProgress; then clears the text.
        public void Progress(bool inProgress, string label, int complete, int total)
        {
            Post(StatusAction.Progress, inProgress, label, complete, total);
        }

        public void Clear()
        {
            Post(StatusAction.Clear);
        }

        /// <summary>
        /// From another thread, BeginInvoke queues the call and returns without waiting, so calls
        /// take effect later in posting order. args is wrapped as one element so that it arrives as
        /// the params array rather than being spread.
        /// </summary>
        private void Post(StatusAction action, params object[] args)
        {
            if (ServiceManager.SyncInvoke.InvokeRequired)
                ServiceManager.SyncInvoke.BeginInvoke(actionHandler, new object[] { action, args });
            else
                OnAction(action, args);
        }

        private void OnAction(StatusAction action, params object[] args)
        {
            switch (action)
            {
                case StatusAction.SetText:
                    ShowText((string)args[0], (Color)args[1], (Color)args[2]);
                    break;
                case StatusAction.Clear:
                    ShowText(string.Empty, Color.Empty, Color.Empty);
                    break;
                case StatusAction.Progress:
                    // Example: complete 3 of total 8 shows "label 37%" (300 / 8). A total of 0 or
                    // less shows 0%. complete * 100 is computed in int.
                    int total = (int)args[3];
                    ShowText((bool)args[0] ? string.Format(CultureInfo.CurrentCulture, "{0} {1}%", args[1], total > 0 ? (int)args[2] * 100 / total : 0) : string.Empty,
                        Color.Empty, Color.Empty);
                    break;
                case StatusAction.SetLineColumnChar:
                    positionItem.Caption = string.Format(CultureInfo.CurrentCulture, "Ln {0}    Col {1}    Ch {2}", args[0], args[1], args[2]);
                    break;
                case StatusAction.Animation:
                    textItem.Glyph = (Bitmap)args[0];
                    break;
            }
        }

        private void ShowText(string text, Color foreColor, Color backColor)
        {
            // Null text shows as empty.
            textItem.Caption = text ?? string.Empty;
            textItem.Appearance.ForeColor = foreColor;
            textItem.Appearance.BackColor = backColor;
        }

        public void Unload()
        {
        }
    }
}
