/*
 * Options-dialog page for the default notation settings of the "Diagram" option group. It hosts a
 * NotationOptionsControl that is filled with the group's document options and then its view
 * options. Reset restores the notation defaults and refreshes the control. The bottom labels say
 * the values apply only to new diagrams.
 */
using EntityDeveloper.Common;
using Devart.Shell;

namespace EntityDeveloper.Options.Diagram
{
  public class OptionsPageNotation : OptionsPageBase
  {
    // Options user control
    private NotationOptionsControl optionsControl;
    private DevExpress.XtraEditors.LabelControl labelNote;
    private DevExpress.XtraEditors.LabelControl labelNoteText;

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionsPageNotation"/> class.
    /// </summary>
    public OptionsPageNotation()
      : base("Diagram")
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      // Must follow InitializeComponent, which creates lbCaption's designer text that this line
      // replaces.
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
        return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OptionsDiagramNotation);
      }
    }

    #endregion

    #region Options Page Overrides

    /// <summary>
    /// Argument order is document options then view options, the reverse of the general diagram
    /// page.
    /// </summary>
    protected sealed override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        optionsControl.SetOptions(edOptionGroup.DocumentOptions, edOptionGroup.ViewOptions);
      }
    }

    /// <summary>
    /// Non-matching group types are ignored.
    /// </summary>
    protected sealed override void ResetOptions(IOptionGroup optionGroup)
    {
      EdDiagramOptionsGroup edOptionGroup = optionGroup as EdDiagramOptionsGroup;
      if (edOptionGroup != null)
      {
        edOptionGroup.ResetNotationOptions();
        // Reloads the control after the reset so the restored defaults are shown immediately.
        optionsControl.SetOptions(edOptionGroup.DocumentOptions, edOptionGroup.ViewOptions);
      }
    }

    #endregion
    #region Windows.Forms Class Composition Designer generated code

    private void InitializeComponent()
    {
      this.optionsControl = new EntityDeveloper.Options.Diagram.NotationOptionsControl();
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
      this.lbCaption.Text = "Default Document Settings";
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
      // OptionsPageDefault
      // 
      this.Name = "OptionsPageDefault";
      this.pnlBottom.ResumeLayout(false);
      this.pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void InitializeStrings()
    {
      lbCaption.Text = "Default Document Settings";
    }

    #endregion
  }
}
