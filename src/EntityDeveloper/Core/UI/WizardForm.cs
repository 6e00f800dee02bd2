using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace EntityDeveloper
{
  // The window of a Wizard: the current page fills pnPageContainer, the buttons below move through
  // the pages and follow the page's CanPrev, CanNext, CanCancel and NextCaption.
  public class WizardForm : Form
  {
    readonly Wizard wizard;
    internal readonly Panel pnPageContainer;
    readonly Button btBack, btNext, btCancel, btHelp;

    public WizardForm(Wizard wizard)
    {
      this.wizard = wizard;
      Font = new Font("Tahoma", 8.25F);
      ClientSize = new Size(600, 460);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      pnPageContainer = new Panel { Dock = DockStyle.Fill };
      Panel pnButtons = new Panel { Dock = DockStyle.Bottom, Height = 42 };
      // Every button is 75 pixels wide. Cancel ends 10 pixels from the right edge, and Next and
      // Back follow it leftwards with 10-pixel gaps.
      btHelp = NewButton(pnButtons, "&Help", 10, AnchorStyles.Left);
      btCancel = NewButton(pnButtons, "Cancel", 85, AnchorStyles.Right);
      btNext = NewButton(pnButtons, "Next >", 170, AnchorStyles.Right);
      btBack = NewButton(pnButtons, "< Back", 245, AnchorStyles.Right);
      btBack.Click += (s, e) => wizard.Prev();
      btNext.Click += (s, e) => wizard.Next();
      btCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
      btHelp.Click += (s, e) => OnHelpRequested(new HelpEventArgs(MousePosition));
      // Added before the bottom-docked controls so it fills only the space they leave. pnButtons,
      // added last, lies at the very bottom with the 2-pixel separator above it.
      Controls.Add(pnPageContainer);
      Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 2, BorderStyle = BorderStyle.Fixed3D });
      Controls.Add(pnButtons);
      // Enter presses Next.
      AcceptButton = btNext;
    }

    static Button NewButton(Panel owner, string text, int offset, AnchorStyles side)
    {
      Button button = new Button { Text = text, Size = new Size(75, 23), Top = 10, Anchor = AnchorStyles.Top | side };
      // A right-anchored button sits offset pixels left of the panel's right edge and keeps that
      // distance when the panel resizes.
      button.Left = side == AnchorStyles.Left ? offset : owner.Width - offset;
      owner.Controls.Add(button);
      return button;
    }

    public HelpKeywords HelpKeyword { get; set; } = HelpKeywords.None;

    public void UpdateButtonsState()
    {
      // Without a current page Back and Next are disabled, the caption falls back to "Next >" and
      // Cancel stays enabled.
      WizardPage page = wizard.Current;
      btBack.Enabled = page != null && page.CanPrev;
      btNext.Enabled = page != null && page.CanNext;
      btNext.Text = page != null ? page.NextCaption : "Next >";
      btCancel.Enabled = page == null || page.CanCancel;
      // The title-bar close box is shown only while the page allows cancelling.
      ControlBox = btCancel.Enabled;
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      base.OnHelpRequested(hevent);
      // HelpRequested handlers run first. Keyword help is tried only if none handled the event and
      // a keyword is set, and the event counts as handled only if the help was shown.
      if (!hevent.Handled && HelpKeyword != HelpKeywords.None && MiscUtils.ShowHelpFromF1Keyword(HelpKeywordProvider.GetFullKeyword(HelpKeyword)))
        hevent.Handled = true;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      // The wizard hears of the close only when no handler cancelled it.
      if (!e.Cancel)
        wizard.OnWizardClosing(this, EventArgs.Empty);
    }
  }
}
