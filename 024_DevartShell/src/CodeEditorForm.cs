/*
 * Dialog that hosts a code editor from the text editor service, placed under a wrapping
 * description label and above OK, Cancel and Help buttons. When the handle is created or the
 * caption or description changes, the label's text height is measured. The editor is then
 * stretched to fill the space between the label and the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.LanguageService;
namespace Devart.Shell
{
  /// <summary>
  /// Dialog for editing source code.
  /// </summary>
  internal class CodeEditorForm : SizeableDialog, ICodeEditorForm
  {
    private Label lbCaption;
    private Control edCode;
    private Button btHelp;
    private Button btCancel;
    private Button btOK;

    public CodeEditorForm()
    {
      InitializeComponent();
      btOK.Text = GlossaryRes.OkButton;
      btCancel.Text = GlossaryRes.CancelButton;
      btHelp.Text = GlossaryRes.HelpButton;
      // The editor comes from the service, not the designer, so it is cast through object to
      // Control and placed by hand. Its top and height are set later by ResizeEditor.
      edCode = (Control)(object)ServiceManager.TextEditors.CreateEditor(TextEditorType.CodeEditor);
      edCode.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      edCode.Left = 8;
      edCode.Width = 584;
      Controls.Add(edCode);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      ResizeEditor();
    }

    private void ResizeEditor()
    {
      // Text can only be measured once a window handle exists; before that, the label keeps its
      // current height. Example: a label at top 8 measuring 14 puts the editor at top 30, and a
      // 400-high client then gives it a height of 400-30-25-16 = 329.
      if (IsHandleCreated)
      {
        using (Graphics graphics = Graphics.FromHwnd(Handle))
        {
          lbCaption.Height = (int)graphics.MeasureString(lbCaption.Text, lbCaption.Font, lbCaption.Width).Height;
        }
      }

      edCode.Top = lbCaption.Top + lbCaption.Height + 8;
      edCode.Height = ClientSize.Height - edCode.Top - btOK.Height - 16;
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbCaption = new System.Windows.Forms.Label();
      this.btCancel = new System.Windows.Forms.Button();
      this.btOK = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbCaption
      // 
      this.lbCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.lbCaption.AutoSize = true;
      this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbCaption.Location = new System.Drawing.Point(8, 8);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.Size = new System.Drawing.Size(584, 14);
      this.lbCaption.TabIndex = 0;
      // 
      // btOK
      //
      this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btOK.Location = new System.Drawing.Point(357, 367);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 25);
      this.btOK.TabIndex = 2;
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(437, 367);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 3;
      //
      // btHelp
      // 
      this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btHelp.Location = new System.Drawing.Point(517, 367);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(75, 25);
      this.btHelp.TabIndex = 4;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // CodeEditorForm
      // 
      this.AcceptButton = this.btOK;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(600, 400);
      this.Controls.Add(this.lbCaption);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btHelp);
      this.MinimumSize = new System.Drawing.Size(320, 200);
      this.Name = "CodeEditorForm";
      this.ResumeLayout(false);
    }
    #endregion

    private void btHelp_Click(object sender, EventArgs e)
    {
      ShowHelp();
    }

    public string Caption
    {
      get { return Text; }
      set
      {
        Text = value;
        ResizeEditor();
      }
    }

    public string CodeDescription
    {
      get { return lbCaption.Text; }
      set
      {
        lbCaption.Text = value;
        ResizeEditor();
      }
    }

    /// <summary>
    /// The source code editor.
    /// </summary>
    public ICodeEditor Editor
    {
      get { return (ICodeEditor)(object)edCode; }
    }

    string ICodeEditorForm.HelpKeyword
    {
      get { return HelpKeyword; }
      set { HelpKeyword = value; }
    }

    DialogResult ICodeEditorForm.ShowDialog()
    {
      return ShowDialog();
    }
  }
}
