/*
 * Command editor dialog for Salesforce commands, built on the shared command editor form. Its
 * overrides supply the text and parameter frames, parameter derivation for stored procedures, a
 * data adapter over the edited command and the preview window. InitializeComponent then lays out
 * the inherited tab control and buttons and names both frames.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
  /// <summary>
  /// Editor form for the SalesforceCommand component.
  /// </summary>
  internal class SalesforceCommandEditorForm : Devart.Common.Design.CommandEditorForm
  {
    private System.ComponentModel.IContainer components;

    public SalesforceCommandEditorForm()
      : base()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Methods

    /// <summary>
    /// The cast requires localCommand to be a SalesforceCommand.
    /// </summary>
    protected override IDbDataAdapter CreateAdapter()
    {
      return new SalesforceDataAdapter((SalesforceCommand)localCommand);
    }

    /// <summary>
    /// InitializeComponent casts both frames to Control and names them. Both must therefore already
    /// exist when it runs, or it throws NullReferenceException.
    /// </summary>
    protected override void CreateFrames()
    {
      commandTextFrame = new CommandTextFrame();
      parametersFrame = new SalesforceParametersFrame();
    }

    /// <summary>
    /// Passes the work to the command builder's static DeriveParameters. The command must be a
    /// SalesforceCommand.
    /// </summary>
    protected override void DescribeStoredProc(IDbCommand command)
    {
      SalesforceCommandBuilder.DeriveParameters((SalesforceCommand)command);
    }

    /// <summary>
    /// Builds a preview form over the given adapter and shows it.
    /// </summary>
    protected override void ShowCommandPreviewForm(IDbDataAdapter adapter, string componentName, object caller)
    {
      CommandPreviewForm form = new CommandPreviewForm(adapter, componentName, caller);
      form.ShowIt();
    }
    #endregion

    private void InitializeComponent()
    {
      this.tabControl.SuspendLayout();
      this.SuspendLayout();
      //
      // tabControl
      //
      this.tabControl.ItemSize = new System.Drawing.Size(42, 18);
      this.tabControl.Size = new System.Drawing.Size(489, 315);
      this.tabControl.Visible = true;

      this.btExecute.Location = new System.Drawing.Point(8, 334);
      this.btExecute.Visible = true;

      ((System.Windows.Forms.Control)this.commandTextFrame).Name = "commandTextFrame";
      ((System.Windows.Forms.Control)this.parametersFrame).Name = "parametersFrame";

      this.btCancel.Location = new System.Drawing.Point(416, 334);
      this.btCancel.Visible = true;

      this.btOK.Location = new System.Drawing.Point(336, 334);
      this.btOK.Visible = true;

      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(504, 366);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btExecute, this.btCancel, this.btOK, this.tabControl});
      this.MinimumSize = new System.Drawing.Size(512, 400);
      this.Name = "SalesforceCommandEditorForm";
      this.Text = "SalesforceCommand Editor";
      this.Load += new System.EventHandler(this.SalesforceCommandEditorForm_Load);
      this.tabControl.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    private void SalesforceCommandEditorForm_Load(object sender, System.EventArgs e)
    {

    }
  }
}
