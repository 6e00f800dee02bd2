using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Dialogs;

namespace EntityDeveloper
{
  // Create Model (model first) and Generate Script wizards: the target server and version the
  // storage part and the DDL are made for, and the storage naming settings of ModelFirstSettings.
  internal class UpdateWizSynchronizationSettingsPage : UpdateWizardPageBase
  {
    private ComboBox cbServer;
    private ComboBox cbVersion;
    private SynchronizationSettingsFrame settingsFrame;

    public UpdateWizSynchronizationSettingsPage(UpdateWizard wizard)
      : base(wizard)
    {
      lbHeaderTitle.Text = "Synchronization settings";
      lbHeaderSubtitle.Text = "On this page, choose the target server and the naming of storage objects.";
      HelpKeyword = Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript
        ? HelpKeywords.GenerateScriptWizardSynchronizationSettings
        : HelpKeywords.CreateWizardSynchronizationSettings;

      cbServer = new ComboBox { Name = "cbServer", DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(170, 10), Width = 200 };
      cbVersion = new ComboBox { Name = "cbVersion", DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(170, 37), Width = 200 };
      cbServer.SelectedIndexChanged += cbServer_SelectedIndexChanged;
      settingsFrame = new SynchronizationSettingsFrame { Name = "settingsFrame", Location = new System.Drawing.Point(10, 70), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      pnPage.Controls.Add(new Label { Text = "Target &server:", AutoSize = true, Location = new System.Drawing.Point(13, 13) });
      pnPage.Controls.Add(cbServer);
      pnPage.Controls.Add(new Label { Text = "Server &version:", AutoSize = true, Location = new System.Drawing.Point(13, 40) });
      pnPage.Controls.Add(cbVersion);
      pnPage.Controls.Add(settingsFrame);
    }

    protected override bool OnActivate(bool forward)
    {
      if (forward)
      {
        TargetServerInfo target = Wizard.Model.Settings.ModelFirstSettings.TargetServerInfo;
        // Only the providers this program has a vendor for name a server.
        List<string> providers = Services.GetModelDescriptor(Wizard.Model).GetDatabaseProviders().Where(p => ProvidersManager.IsSupportProvider(p, false)).ToList();
        // Cloud servers are not offered; Distinct drops repeats when several providers give the
        // same server.
        List<ServerInfoBase> servers = ProvidersManager.GetSupportedServerList(providers)
          .Where(t => !ProvidersManager.IsCloud(t))
          .Select(t => ServerInfoBase.GetServerInfo(t))
          .Distinct()
          .ToList();
        // Rebuilt on every forward arrival from the current model's providers.
        cbServer.Items.Clear();
        foreach (ServerInfoBase server in servers)
          cbServer.Items.Add(server);
        cbServer.DisplayMember = "Name";
        // A model with no target server yet is scripted for the server of its own connection.
        ServerInfoBase current = target.TargetServer;
        if (current == null && providers.Contains(Wizard.Model.Connection.ProviderName))
          current = ServerInfoBase.GetServerInfo(ProvidersManager.GetServerType(Wizard.Model.Connection.ProviderName));
        // A target that is not among the listed servers falls back to the first one.
        if (current != null && servers.Contains(current))
          cbServer.SelectedItem = current;
        else if (cbServer.Items.Count > 0)
          cbServer.SelectedIndex = 0;
        // Comes after the server is chosen, because choosing it refills cbVersion; a saved version
        // is restored only if that server still offers it.
        if (!string.IsNullOrEmpty(target.TargetVersion) && cbVersion.Items.Contains(target.TargetVersion))
          cbVersion.SelectedItem = target.TargetVersion;
        settingsFrame.Model = Wizard.Model;
        // No listed server blocks Next.
        CanNext = cbServer.SelectedItem != null;
      }
      return base.OnActivate(forward);
    }

    private void cbServer_SelectedIndexChanged(object sender, EventArgs e)
    {
      cbVersion.Items.Clear();
      ServerInfoBase server = cbServer.SelectedItem as ServerInfoBase;
      if (server != null)
      {
        foreach (string version in server.SupportedVersions)
          cbVersion.Items.Add(version);
        if (cbVersion.Items.Count > 0)
          cbVersion.SelectedIndex = cbVersion.Items.Count - 1;
      }
      CanNext = server != null;
    }

    protected override bool OnDeactivate(bool forward)
    {
      if (forward)
      {
        TargetServerInfo target = Wizard.Model.Settings.ModelFirstSettings.TargetServerInfo;
        ServerInfoBase server = (ServerInfoBase)cbServer.SelectedItem;
        // A changed server is remembered so the mapping can be migrated from the previous one.
        if (target.TargetServer != null && target.TargetServer != server)
          Wizard.PrevTargetServer = target.TargetServer;
        target.TargetServer = server;
        // No version chosen is stored as an empty string.
        target.TargetVersion = cbVersion.SelectedItem as string ?? string.Empty;
        settingsFrame.AcceptChanges(true);
      }
      return base.OnDeactivate(forward);
    }
  }
}
