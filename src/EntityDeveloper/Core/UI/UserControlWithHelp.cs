using System.Windows.Forms;
using Devart.Shell.Utils;

namespace EntityDeveloper
{
  // A user control that names its help topic; F1 (or the help button) inside it opens that topic.
  public class UserControlWithHelp : UserControl
  {
    public string HelpKeyword { get; set; }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      base.OnHelpRequested(hevent);
      if (!hevent.Handled && MiscUtils.ShowHelpFromF1Keyword(HelpKeyword))
        hevent.Handled = true;
    }
  }
}
