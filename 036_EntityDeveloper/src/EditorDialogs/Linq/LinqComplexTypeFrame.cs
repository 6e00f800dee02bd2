/*
 * Specializes the shared complex-type editor frame for LINQ models. It sets the LINQ complex-type
 * help keyword and supplies a LinqPropertyGrid through the CreatePropertyGrid override, leaving
 * everything else, including InitControlsValues, to the base class.
 */
namespace EntityDeveloper.EditorDialogs.Linq
{
  using EntityDeveloper;
  using System.ComponentModel;
  using System.Windows.Forms;

  internal class LinqComplexTypeFrame : ComplexTypeFrame
  {
    private System.ComponentModel.IContainer components = null;

    public LinqComplexTypeFrame()
        : base()
    {
      InitializeComponent();
      HelpKeyword = HelpKeywords.LinqComplexType;
    }

    // UI

    protected override void InitControlsValues()
    {
      base.InitControlsValues();
    }

    // misc

    protected override PropertyMappingsViewGrid CreatePropertyGrid()
    {
      return new LinqPropertyGrid();
    }

    #region Component Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();

      this.Name = "LinqComplexTypeFrame";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
