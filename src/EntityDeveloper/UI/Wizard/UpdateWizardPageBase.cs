using System.ComponentModel;

namespace EntityDeveloper
{
  // A page of the UpdateWizard with the header and page panels of WizardPageBase.
  [ToolboxItem(false)]
  internal class UpdateWizardPageBase : WizardPageBase
  {
    public UpdateWizardPageBase(UpdateWizard wizard)
      : base(wizard)
    {
      Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      Name = "UpdateWizardPageBase";
    }

    protected UpdateWizard Wizard
    {
      get { return (UpdateWizard)wizard; }
    }
  }
}
