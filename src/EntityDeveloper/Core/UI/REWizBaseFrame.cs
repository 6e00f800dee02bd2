using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper
{
  // A frame shown inside a page of the model wizard: it reads and writes the wizard's model and
  // can pass data (Data) on to the next page.
  public class REWizBaseFrame : UserControlWithHelp
  {
    public ContextModel Model { get; set; }
    public object Data { get; set; }

    public event EnabledCommitEventHandler EnabledAcceptChanged;

    // Tells the wizard page whether Next may be pressed now.
    protected void OnAcceptEnabledChanged(bool enabled)
    {
      if (EnabledAcceptChanged != null)
        EnabledAcceptChanged(this, new EnabledAcceptEventArgs(enabled));
    }

    public virtual bool OnActivate() { return true; }
    public virtual bool OnDeactivate() { return true; }
    public virtual void OnWizardClosing() { }
  }
}
