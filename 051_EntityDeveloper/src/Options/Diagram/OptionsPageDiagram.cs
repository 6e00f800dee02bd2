/*
 * Options-dialog page for the general diagram defaults of the "Diagram" option group. It hosts a
 * DiagramOptionsControl that is filled from the group's view and document options. Reset delegates
 * to the group's ResetDiagramOptions. The bottom labels tell the user these defaults affect only
 * newly created diagrams.
 */
using EntityDeveloper.Common;
using Devart.Shell;

namespace EntityDeveloper.Options.Diagram
{
  public class OptionsPageDiagram : OptionsPageBase
  {
    // Options user control
    private DiagramOptionsControl optionsControl;
    private DevExpress.XtraEditors.LabelControl labelNote;
    private DevExpress.XtraEditors.LabelControl labelNoteText;

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionsPageDiagram"/> class.
    /// </summary>
    public OptionsPageDiagram()
      : base("Diagram")
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      // Runs after InitializeComponent so the caption set here replaces the designer's text.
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
        return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramGeneral);
      }
    }

    #endregion

    #region Options Page Overrides

    /// <summary>
    /// Groups that are not EdDiagramOptionsGroup are silently ignored. This control takes view
    /// options first, then document options.
    /// </summary>
    protected sealed override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        optionsControl.SetOptions(edOptionGroup.ViewOptions, edOptionGroup.DocumentOptions);
      }
    }

    /// <summary>
    /// Only the group is reset here; the control is not reloaded with the new values in this
    /// method.
    /// </summary>
    protected sealed override void ResetOptions(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        edOptionGroup.ResetDiagramOptions();
      }
    }

    #endregion
    #region Windows.Forms Class Composition Designer generated code

    private void InitializeComponent()
    {
      this.optionsControl = new EntityDeveloper.Options.Diagram.DiagramOptionsControl();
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
      this.optionsControl.Padding = new System.Windows.Forms.Padding(8);
      this.optionsControl.ScaleControls = true;
      this.optionsControl.Size = new System.Drawing.Size(408, 245);
      this.optionsControl.TabIndex = 0;
      // 
      // lbCaption
      // 
      this.lbCaption.Text = "Settings";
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
      // OptionsPageGeneral
      // 
      this.Name = "OptionsPageGeneral";
      this.pnlBottom.ResumeLayout(false);
      this.pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void InitializeStrings()
    {
      lbCaption.Text = "Settings";
    }

    #endregion
  }
}
