/*
 * A plain wizard start page: a white panel with a navy image strip on the left. Once it activates,
 * the Back button is turned off.
 */
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper
{
  [ToolboxItem(false)]
  internal class WizardStartPage : WizardPage
  {
    #region Constructors

    /// <summary>
    /// This constructor leaves wizard null, so OnActivate never clears CanPrev for it.
    /// </summary>
    private WizardStartPage()
      : base(null)
    {
      InitializeComponent();
      
    }

    public WizardStartPage(Wizard wizard)
      : base(wizard)
    {
      InitializeComponent();
    }
    #endregion
    #region Windows Form Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardStartPage));
      this.lbImage = new System.Windows.Forms.Label();
      this.pnPage = new FixedPanel();
      this.pnPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbImage
      // 
      this.lbImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
      this.lbImage.BackColor = System.Drawing.Color.Navy;
      this.lbImage.Image = ((System.Drawing.Image)(resources.GetObject("lbImage.Image")));
      this.lbImage.ImageAlign = System.Drawing.ContentAlignment.TopRight;
      this.lbImage.Location = new System.Drawing.Point(0, 0);
      this.lbImage.Name = "lbImage";
      this.lbImage.Size = new System.Drawing.Size(163, 352);
      this.lbImage.TabIndex = 4;
      // 
      // pnPage
      // 
      this.pnPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnPage.BackColor = System.Drawing.Color.White;
      this.pnPage.Controls.Add(this.lbImage);
      this.pnPage.Location = new System.Drawing.Point(0, 0);
      this.pnPage.Name = "pnPage";
      this.pnPage.Size = new System.Drawing.Size(492, 352);
      this.pnPage.TabIndex = 5;

      this.Controls.Add(this.pnPage);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.Name = "StartPage";
      this.pnPage.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private Label lbImage;
    protected FixedPanel pnPage;
    #endregion

    protected override bool OnActivate(bool forward)
    {
      bool result = base.OnActivate(forward);
      // CanPrev is cleared only when base activation succeeds and a wizard is attached.
      if (result && this.wizard != null) {
        CanPrev = false;
      }
      return result;
    }
  }
}
