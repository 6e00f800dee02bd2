using System.Windows.Forms;

namespace EntityDeveloper
{
  // Create Model wizard: the language of the model's code generation template
  // (UpdateWizard.DefaultModelTemplateLanguage).
  internal class UpdateWizTemplatePage : UpdateWizardPageBase
  {
    private RadioButton rbCS;
    private RadioButton rbVB;

    public UpdateWizTemplatePage(UpdateWizard wizard)
      : base(wizard)
    {
      lbHeaderTitle.Text = "Code generation template";
      lbHeaderSubtitle.Text = "On this page, choose the language of the code generated from the model.";
      HelpKeyword = HelpKeywords.CreateWizardTemplatePage;
      // C# is checked until OnActivate reads the wizard's language.
      rbCS = new RadioButton { Name = "rbCS", Text = "C&#", AutoSize = true, Location = new System.Drawing.Point(20, 20), Checked = true };
      rbVB = new RadioButton { Name = "rbVB", Text = "&Visual Basic", AutoSize = true, Location = new System.Drawing.Point(20, 46) };
      pnPage.Controls.Add(rbCS);
      pnPage.Controls.Add(rbVB);
    }

    protected override bool OnActivate(bool forward)
    {
      if (forward)
      {
        rbVB.Checked = Wizard.DefaultModelTemplateLanguage == ModelLanguage.VB;
        // Exactly one button is checked; any language other than VB shows as C#.
        rbCS.Checked = !rbVB.Checked;
      }
      return base.OnActivate(forward);
    }

    protected override bool OnDeactivate(bool forward)
    {
      if (forward)
        Wizard.DefaultModelTemplateLanguage = rbVB.Checked ? ModelLanguage.VB : ModelLanguage.CS;
      return base.OnDeactivate(forward);
    }
  }
}
