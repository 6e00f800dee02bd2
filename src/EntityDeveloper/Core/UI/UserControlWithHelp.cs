using System.Windows.Forms;
using Devart.Shell.Utils;

namespace EntityDeveloper
{
  // A user control that names its help topic; F1 (or the help button) inside it opens that topic.
  public class UserControlWithHelp : UserControl
  {
    public HelpKeywords HelpKeyword { get; set; } = HelpKeywords.None;

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      base.OnHelpRequested(hevent);
      if (!hevent.Handled && HelpKeyword != HelpKeywords.None && MiscUtils.ShowHelpFromF1Keyword(HelpKeywordProvider.GetFullKeyword(HelpKeyword)))
        hevent.Handled = true;
    }
  }
}
