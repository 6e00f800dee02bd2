/*
 * Base form that shows the title-bar help button only while a help keyword is set. The button
 * appears at all only because InitializeComponent turns off the minimize and maximize boxes. Both
 * that button and F1 requests go to ShowContextHelp, and each event is marked handled so the
 * default help behaviour does not run.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper {
	public class FormWithHelp : Form {
		private HelpKeywords helpKeyword;

		public FormWithHelp()
			: this(HelpKeywords.None) {
		}

		public FormWithHelp(HelpKeywords helpKeyword) {
			HelpKeyword = helpKeyword;
			InitializeComponent();
		}

		[Category("Context Help")]
		public HelpKeywords HelpKeyword {
			get { return helpKeyword; }
			set {
				helpKeyword = value;
				HelpButton = helpKeyword != HelpKeywords.None;
			}
		}

		private void FormWithHelp_HelpButtonClicked(object sender, CancelEventArgs e) {
			ShowContextHelp();
			e.Cancel = true;
		}

		private void FormWithHelp_HelpRequested(object sender, HelpEventArgs hlpevent) {
			ShowContextHelp();
			hlpevent.Handled = true;
		}

		protected virtual void ShowContextHelp() {
			if (HelpKeyword != HelpKeywords.None)
				HelpKeywordProvider.ShowHelpFromKeyword(HelpKeyword);
		}

		private void InitializeComponent() {
			SuspendLayout();
			// 
			// FormWithHelp
			// 
			ClientSize = new Size(292, 266);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormWithHelp";
			HelpButtonClicked += FormWithHelp_HelpButtonClicked;
			HelpRequested += FormWithHelp_HelpRequested;
			ResumeLayout(false);
		}
	}
}
