using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Shows the DDL script of the changes chosen on the tree page. In Update To Database mode Next
  // runs it against the model's database (the wizard's HasErrors tells the finish page how it went);
  // in Generate Script mode it is the last page and the script can be saved or copied.
  internal class UpdateWizScriptPage : UpdateWizardPageBase
  {
    private TextBox tbScript;
    private ProgressBar barProgress;
    private Button btSave;
    private Button btCopy;
    /// <summary>
    /// Messages from failed steps and from the Execute call itself; cleared at the start of each
    /// run.
    /// </summary>
    private readonly List<string> errors = new List<string>();

    public UpdateWizScriptPage(UpdateWizard wizard)
      : base(wizard)
    {
      bool execute = Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase;
      lbHeaderTitle.Text = execute ? "Update the database" : "Database script";
      lbHeaderSubtitle.Text = execute
        ? "The script below will be executed against the database. Click Execute to run it."
        : "The script below creates the database objects of the model. Save it or copy it to the clipboard.";
      HelpKeyword = execute ? HelpKeywords.UpdateToDatabaseWizardReference : HelpKeywords.GenerateScriptWizardScript;

      tbScript = new TextBox { Name = "tbScript", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new System.Drawing.Font("Courier New", 9F) };
      Panel pnButtons = new Panel { Dock = DockStyle.Bottom, Height = 34 };
      barProgress = new ProgressBar { Name = "barProgress", Left = 0, Top = 6, Width = 300, Height = 20, Visible = false, Maximum = 100 };
      btSave = new Button { Name = "btSave", Text = "&Save...", Size = new System.Drawing.Size(75, 23), Top = 6, Anchor = AnchorStyles.Top | AnchorStyles.Right, Visible = !execute };
      btCopy = new Button { Name = "btCopy", Text = "&Copy", Size = new System.Drawing.Size(75, 23), Top = 6, Anchor = AnchorStyles.Top | AnchorStyles.Right, Visible = !execute };
      // Placed from the panel's initial width; the right anchor keeps both buttons at the right
      // edge on resize.
      btSave.Left = pnButtons.Width - 160;
      btCopy.Left = pnButtons.Width - 80;
      btSave.Click += btSave_Click;
      // Clipboard.SetText throws on an empty string, hence the length check.
      btCopy.Click += (s, e) => { if (tbScript.TextLength > 0) Clipboard.SetText(tbScript.Text); };
      pnButtons.Controls.Add(barProgress);
      pnButtons.Controls.Add(btSave);
      pnButtons.Controls.Add(btCopy);
      pnPage.Padding = new Padding(10);
      pnPage.Controls.Add(tbScript);
      pnPage.Controls.Add(pnButtons);

      if (execute)
        NextCaption = "&Execute";
      else
        IsFinish = true;
    }

    private DatabaseUpdateService Service
    {
      get { return Wizard.UpdateService as DatabaseUpdateService; }
    }

    protected override bool OnActivate(bool forward)
    {
      if (forward)
      {
        // Rebuilt on every forward arrival, one action per statement, each ended with ";" and a
        // line break.
        StringBuilder script = new StringBuilder();
        DatabaseUpdateService service = Service;
        // Any other kind of update service gives an empty script.
        if (service != null)
        {
          foreach (ScriptAction action in service.Actions)
          {
            script.Append(service.TextProvider.GetActionText(action, false));
            script.AppendLine(";");
          }
        }
        tbScript.Text = script.ToString();
      }
      return base.OnActivate(forward);
    }

    protected override bool OnDeactivate(bool forward)
    {
      // Only Next in Update To Database runs the script; Back leaves without executing.
      if (forward && Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase && Service != null)
      {
        if (!Execute())
          return false;
      }
      return base.OnDeactivate(forward);
    }

    private bool Execute()
    {
      DatabaseUpdateService service = Service;
      errors.Clear();
      barProgress.Value = 0;
      barProgress.Visible = true;
      // Back stays disabled once the script has run against the database.
      CanPrev = false;
      // Handlers are detached in the finally block so repeated runs do not stack them.
      service.InitProgress += service_InitProgress;
      service.StepProgress += service_StepProgress;
      Devart.Shell.ServiceManager.Wait.Start();
      try
      {
        service.Execute();
      }
      catch (Exception ex)
      {
        // An exception is recorded rather than thrown, so the page still moves on to the finish
        // page.
        errors.Add(ex.Message);
      }
      finally
      {
        Devart.Shell.ServiceManager.Wait.Stop();
        service.InitProgress -= service_InitProgress;
        service.StepProgress -= service_StepProgress;
        barProgress.Visible = false;
      }

      // Either the service's own flag or any collected message marks the run as failed.
      Wizard.HasErrors = service.HasErrors || errors.Count > 0;
      if (errors.Count > 0)
      {
        foreach (string error in errors)
        {
          // Without an error list service the messages still reach the message box below.
          if (Services.GetErrorListService() != null)
            Services.GetErrorListService().AddModelEntry(Wizard.Model, error, Devart.Shell.ErrorCategory.Error, null);
        }
        wizard.ShowError(string.Join(Environment.NewLine, errors.ToArray()));
      }
      // Always true: errors do not hold the wizard here; HasErrors carries them forward.
      return true;
    }

    private int totalSteps;

    private void service_InitProgress(object sender, int stepsCount, string progressCaption)
    {
      totalSteps = stepsCount;
    }

    private void service_StepProgress(object sender, int currentStep, Exception stepError, out bool cancelExecution)
    {
      if (stepError != null)
        errors.Add(stepError.Message);
      if (totalSteps > 0)
        barProgress.Value = Math.Min(100, (currentStep + 1) * 100 / totalSteps);
      // Execution runs on the UI thread; this lets the bar repaint between steps.
      Application.DoEvents();
      cancelExecution = false;
    }

    private void btSave_Click(object sender, EventArgs e)
    {
      using (SaveFileDialog dialog = new SaveFileDialog { Filter = "SQL files (*.sql)|*.sql|All files (*.*)|*.*", DefaultExt = "sql", FileName = Wizard.Model.Name + ".sql" })
      {
        if (dialog.ShowDialog(this) == DialogResult.OK)
          File.WriteAllText(dialog.FileName, tbScript.Text);
      }
    }
  }
}
