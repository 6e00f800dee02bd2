/*
 * Options-dialog page for the page-layout defaults of the "Diagram" option group. Its
 * PageOptionsControl receives the group's page options together with the printer settings held by
 * its print options. Reset calls ResetPageOptions. The note labels state the settings affect only
 * newly created diagrams.
 */
using EntityDeveloper.Common;
using Devart.Shell;

namespace EntityDeveloper.Options.Diagram
{
  public class OptionsPagePage : OptionsPageBase
  {
    // Options user control
    private PageOptionsControl optionsControl;
    private DevExpress.XtraEditors.LabelControl labelNote;
    private DevExpress.XtraEditors.LabelControl labelNoteText;

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionsPagePage"/> class.
    /// </summary>
    public OptionsPagePage()
      : base("Diagram")
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      // Caption is set after InitializeComponent so this text wins over the designer value.
      InitializeStrings();
    }

    #endregion

    #region Options Page Informational System Members

    /// <summary>
    /// Gets the help keyword string.
    /// </summary>
    /// <value>The help keyword.</value>
    public override string HelpKeyword
    {
      get
      {
        return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramPage);
      }
    }

    #endregion

    #region Options Page Overrides

    protected sealed override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        // Printer settings come from PrintOptions, so page settings are shown against the same
        // printer the print page uses.
        optionsControl.SetOptions(
          edOptionGroup.PageOptions, edOptionGroup.PrintOptions.PrinterSettings);
      }
    }

    /// <summary>
    /// Resets only the group's page options; the control is not refreshed by this method.
    /// </summary>
    protected sealed override void ResetOptions(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        edOptionGroup.ResetPageOptions();
      }
    }

    #endregion
    #region Windows.Forms Class Composition Designer generated code

    private void InitializeComponent()
    {
      this.optionsControl = new EntityDeveloper.Options.Diagram.PageOptionsControl();
      this.labelNote = new DevExpress.XtraEditors.LabelControl();
      this.labelNoteText = new DevExpress.XtraEditors.LabelControl();
      this.pnlHost.SuspendLayout();
      this.pnlBottom.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlHost
      // 
      this.pnlHost.Controls.Add(this.optionsControl);
      // 
      // optionsControl
      // 
      this.optionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.optionsControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.optionsControl.Location = new System.Drawing.Point(0, 0);
      this.optionsControl.Name = "optionsControl";
      this.optionsControl.ScaleControls = true;
      this.optionsControl.Size = new System.Drawing.Size(408, 245);
      this.optionsControl.TabIndex = 0;
      // 
      // lbCaption
      // 
      this.lbCaption.Text = "Page Settings";
      // 
      // labelNote
      // 
      this.labelNote.AutoSize = true;
      this.labelNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.labelNote.Location = new System.Drawing.Point(8, 2);
      this.labelNote.Name = "labelNote";
      this.labelNote.Size = new System.Drawing.Size(38, 13);
      this.labelNote.TabIndex = 12;
      this.labelNote.Text = "Note:";
      this.labelNote.ToolTip = "These settings are applied only to newly created diagrams rather than existing o" +
    "nes.\r\nTo view or to change options for existing diagrams, select Options... and" +
    ", in the Options dialog box, select the appropriate tab.";
      // 
      // labelNoteText
      // 
      this.labelNoteText.Location = new System.Drawing.Point(48, 2);
      this.labelNoteText.Name = "labelNoteText";
      this.labelNoteText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      this.labelNoteText.Size = new System.Drawing.Size(265, 28);
      this.labelNoteText.TabIndex = 13;
      this.labelNoteText.Text = "These settings are applied only to newly created diagrams rather than existing o" +
    "nes.";
      this.labelNoteText.ToolTip = "These settings are applied only to newly created diagrams rather than existing o" +
    "nes.\r\nTo view or to change options for existing diagrams, select Options... and" +
    ", in the Options dialog box, select the appropriate tab.";
      // 
      // pnlBottom
      // 

      this.pnlBottom.Controls.Add(this.labelNote);
      this.pnlBottom.Controls.Add(this.labelNoteText);
      // 
      // OptionsPagePage
      // 
      this.Name = "OptionsPagePage";
      this.pnlBottom.ResumeLayout(false);
      this.pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void InitializeStrings()
    {
      lbCaption.Text = "Page Settings";
    }

    #endregion
  }
}
