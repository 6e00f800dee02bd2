/*
 * Dialog for editing a hyperlink target and its description, where the description follows the
 * target until the user types their own. The useDefaultText flag holds that state: Shown sets it
 * when the description already equals the derived default, Browse sets it when the description is
 * empty, any edit of the description clears it, and validating the target box reads it to refresh
 * the description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using System.IO;

namespace EntityDeveloper
{
    internal partial class HyperlinkEditor : SizeableDialog
    {
        private bool useDefaultText = false;

        public HyperlinkEditor()
        {
            LayoutInfo = Devart.Shell.Utils.LayoutInfo.AlignAll;
            SizeGripStyle = SizeGripStyle.Hide;
            HelpKeyword = HelpKeywordProvider.GetFullKeyword(HelpKeywords.HyperlinkEditor);
            InitializeComponent();

            if (StartupInfo.IsLargeFonts())
                MinimumSize = new System.Drawing.Size(410, 200);
        }

        public string Hyperlink
        {
            get { return tbHyperlink.Text.Trim(); }
            set
            {
                tbHyperlink.Text = value;
            }
        }

        public string HyperlinkText
        {
            get { return edHyperlinkText.Text.Trim(); }
            set
            {
                // Assigning Text raises TextChanged, which clears useDefaultText; saving and
                // restoring the flag keeps a programmatic update from switching off the automatic
                // description.
                bool ud = useDefaultText;
                edHyperlinkText.Text = value;
                useDefaultText = ud;
            }
        }

        private void btBrowse_Click(object sender, EventArgs e)
        {
            openFileDialog.FileName = string.Empty;
            // InitialDirectory is changed only when the current target names an existing file;
            // otherwise it is left as it was.
            if (FileUtils.IsFileOrFolderPathValid(Hyperlink) && File.Exists(Hyperlink))
                openFileDialog.InitialDirectory = Path.GetDirectoryName(Hyperlink);

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                Hyperlink = openFileDialog.FileName;
                CheckDefaulValue(true);
            }
        }

        private void CheckDefaulValue(bool force)
        {
            if (force && string.IsNullOrEmpty(HyperlinkText))
                useDefaultText = true;

            if (useDefaultText)
                HyperlinkText = GetDefaultDescription();
        }

        private void UrlEditor_Shown(object sender, EventArgs e)
        {
            useDefaultText = HyperlinkText == GetDefaultDescription();
            MruList mru = new MruList();
            mru.IgnoreCase = true;
            mru.MaxCount = 100;
        }

        private void cbHyperlink_Validated(object sender, EventArgs e)
        {
            CheckDefaulValue(false);
        }

        private void edHyperlinkText_TextChanged(object sender, EventArgs e)
        {
            useDefaultText = false;
        }

        private string GetDefaultDescription()
        {
            // Example: "C:\Docs\Specs\" is trimmed to "C:\Docs\Specs" and gives "Specs"; a value
            // the path check rejects is returned unchanged.
            if (FileUtils.IsPathValid(Hyperlink, true, false, null))
                return Path.GetFileName(Hyperlink.TrimEnd(new char[] { '\\' }));
            else
                return Hyperlink;
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }
    }
}
