namespace EntityDeveloper
{
  // The package events of the update wizard: its host (the VS add-item wizard) lists the packages the new
  // model needs and installs them when the user accepts.
  internal partial class UpdateWizard
  {
    public event UpdateWizardEventHandler CheckingForUpdatesStarted;
    public event UpdateWizardEventHandler InstallingUpdatesStarted;

    internal UpdateWizardEventArgs OnCheckingForUpdatesStarted()
    {
      UpdateWizardEventArgs args = new UpdateWizardEventArgs(Model);
      if (CheckingForUpdatesStarted != null)
        CheckingForUpdatesStarted(this, args);
      return args;
    }

    internal void OnInstallingUpdatesStarted(UpdateWizardEventArgs args)
    {
      if (InstallingUpdatesStarted != null)
        InstallingUpdatesStarted(this, args);
    }
  }
}
