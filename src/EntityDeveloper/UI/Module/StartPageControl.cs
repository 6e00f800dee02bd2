using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.StartPage
{
    // The Start Page tool window (View > Start Page, and at start when the General option "At
    // startup" says so): the actions that begin work (New Model, Open Model) and the recent models
    // of the shell's recent files list, each opened with a click.
    internal class StartPageControl : UserControl, IToolWindowControl, IFrameControl
    {
        private readonly ContentListBox actions;
        private readonly ContentListBox recentModels;
        private readonly Label lbActions;
        private readonly Label lbRecent;
        private readonly IRecentFileProvider recentFiles;

        // Action captions and the Standard commands they run.
        private static readonly string[,] actionCommands = { { "Create New Model...", "NewFile" }, { "Open Model...", "Open" } };

        public StartPageControl()
        {
            BackColor = Color.White;
            // Null when the document service keeps no recent files. The list then stays empty and
            // nothing is subscribed.
            recentFiles = ServiceManager.Documents as IRecentFileProvider;
            lbActions = NewCaption("Start");
            lbRecent = NewCaption("Recent Models");
            actions = new ContentListBox(() => Enumerable.Range(0, actionCommands.GetLength(0)).Select(i => (object)actionCommands[i, 0]));
            actions.ItemActivated += Action_Activated;
            recentModels = new ContentListBox(() => recentFiles == null ? new object[0] : recentFiles.RecentFiles.Cast<object>());
            recentModels.DrawContentItem += RecentModel_Draw;
            recentModels.StatusTextRequested += RecentModel_StatusText;
            recentModels.ItemActivated += RecentModel_Activated;
            foreach (ContentListBox list in new[] { actions, recentModels })
            {
                // The page is each list's frame, which the list draws its background through.
                list.Frame = this;
                list.Fill();
            }
            Controls.AddRange(new Control[] { lbActions, actions, lbRecent, recentModels });
            if (recentFiles != null)
                recentFiles.ListChanged += RecentFiles_ListChanged;
        }

        internal ContentListBox Actions
        {
            get { return actions; }
        }

        internal ContentListBox RecentModels
        {
            get { return recentModels; }
        }

        private static Label NewCaption(string text)
        {
            return new Label { Text = text, AutoSize = true, BackColor = Color.Transparent, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f, FontStyle.Bold) };
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int y = 16;
            // Stacked top-down at x 20 from y 16. A list is the client width less 40 (but no
            // narrower than its minimal width) and gets a 16-pixel gap after it; a caption gets 4.
            foreach (Control control in new Control[] { lbActions, actions, lbRecent, recentModels })
            {
                control.Location = new Point(20, y);
                IContentControl content = control as IContentControl;
                if (content != null)
                    control.Size = new Size(Math.Max(content.MinimalSize.Width, ClientSize.Width - 40), content.MinimalSize.Height);
                y = control.Bottom + (content != null ? 16 : 4);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            DrawBackground(this, e.Graphics, ClientRectangle, Point.Empty);
        }

        // A light gradient over the page; a list draws the part under it (offset: its place on the page).
        public void DrawBackground(Control control, Graphics g, Rectangle bounds, Point offset)
        {
            // Shifted by the list's offset so its part lines up with the page's gradient. Sizes
            // are at least 1 because a gradient brush can't take an empty rectangle.
            Rectangle page = new Rectangle(-offset.X, -offset.Y, Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
            using (LinearGradientBrush brush = new LinearGradientBrush(page, Color.White, Color.FromArgb(225, 232, 245), LinearGradientMode.Vertical))
                g.FillRectangle(brush, bounds);
        }

        private bool Action_Activated(int index)
        {
            // True only when the command ran to completion.
            return ServiceManager.Commands.InvokeCommand(actionCommands[index, 1], "Standard", null) == CommandStatus.Complete;
        }

        // A recent model shows its file name, and its folder in grey.
        private bool RecentModel_Draw(ContentListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground)
        {
            DrawBackground(listBox, e.Graphics, e.Bounds, listBox.Location);
            // Recent items are the file paths.
            string path = (string)listBox.Items[e.Index];
            string name = Path.GetFileName(path);
            TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
            TextRenderer.DrawText(e.Graphics, name, listBox.Font, e.Bounds, SystemColors.HotTrack, flags);
            // The folder starts 8 pixels after the name. Its width is clamped to 0 when the name
            // fills the row.
            int width = TextRenderer.MeasureText(name, listBox.Font).Width + 8;
            Rectangle rest = new Rectangle(e.Bounds.X + width, e.Bounds.Y, Math.Max(0, e.Bounds.Width - width), e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, Path.GetDirectoryName(path), listBox.Font, rest, Color.Gray, flags);
            return true;
        }

        private void RecentModel_StatusText(int index, ref string text)
        {
            // The status text is the item's text after "Open ".
            text = "Open " + text;
        }

        private bool RecentModel_Activated(int index)
        {
            // Only reached with items in the list, and there are items only when recentFiles isn't
            // null.
            recentFiles.OpenRecentFile((string)recentModels.Items[index], null);
            return true;
        }

        private void RecentFiles_ListChanged(object sender, EventArgs e)
        {
            recentModels.Fill();
            // The list's height can change with its item count, so the page is laid out again.
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && recentFiles != null)
                recentFiles.ListChanged -= RecentFiles_ListChanged;
            base.Dispose(disposing);
        }

        #region IToolWindowControl

        public IToolWindow Window { get; set; }

        public Size FloatingSize
        {
            get { return new Size(500, 400); }
        }

        public string ShortcutContext
        {
            get { return null; }
        }

        public string UIContext
        {
            get { return null; }
        }

        public event EventHandler Activated;
        public event EventHandler FloatingSizeChanged;

        public void OnToolWindowActivated()
        {
            EventHandler handler = Activated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool OnToolWindowClosing()
        {
            return true;
        }

        public void OnToolWindowClosed()
        {
        }

        #endregion
    }
}
