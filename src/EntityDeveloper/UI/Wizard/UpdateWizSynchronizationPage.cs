using System.Windows.Forms;

namespace EntityDeveloper
{
  // Create Model wizard, model first: whether the storage part follows the model's changes
  // (ModelFirstSettings.StorageSynchronizationEnabled).
  internal class UpdateWizSynchronizationPage : UpdateWizardPageBase
  {
    private CheckBox chkSynchronization;
    private Label lbSynchronization;

    public UpdateWizSynchronizationPage(UpdateWizard wizard)
      : base(wizard)
    {
      lbHeaderTitle.Text = "Model synchronization";
      lbHeaderSubtitle.Text = "On this page, choose whether the storage part of the model is kept in sync with the model.";
      HelpKeyword = HelpKeywords.CreateWizardSynchronization;
      chkSynchronization = new CheckBox { Name = "chkSynchronization", Text = "&Synchronize the storage part with the model", AutoSize = true, Location = new System.Drawing.Point(20, 20) };
      lbSynchronization = new Label
      {
        Name = "lbSynchronization",
        Location = new System.Drawing.Point(36, 44),
        Size = new System.Drawing.Size(420, 48),
        Text = "Tables, columns and keys of the storage part are created, changed and removed together with the classes, properties and associations of the model."
      };
      pnPage.Controls.Add(chkSynchronization);
      pnPage.Controls.Add(lbSynchronization);
    }

    protected override bool OnActivate(bool forward)
    {
      // Reloaded from the settings on each forward arrival; coming back with Back keeps what the
      // box showed.
      if (forward)
        chkSynchronization.Checked = Wizard.Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled;
      return base.OnActivate(forward);
    }

    protected override bool OnDeactivate(bool forward)
    {
      // Written only on Next; leaving with Back keeps the setting, and the next forward arrival
      // reloads it.
      if (forward)
        Wizard.Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled = chkSynchronization.Checked;
      return base.OnDeactivate(forward);
    }
  }
}
