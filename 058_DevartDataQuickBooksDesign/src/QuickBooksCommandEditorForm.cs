/*
 * Design-time editor dialog for a QuickBooks command. The base form supplies the tabs and buttons,
 * and the overrides here fill in the QuickBooks parts: a QuickBooks command-text frame, a generic
 * parameters frame, a data adapter built around the edited command, parameter derivation and
 * execution through CommandExecutor. InitializeComponent only lays out and names controls the base
 * class declares, including both frames from CreateFrames, so those must already exist when the
 * constructor body runs.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
	/// <summary>
	/// Represents the QuickBooksCommandEditorForm class.
	/// </summary>
	internal class QuickBooksCommandEditorForm : CommandEditorForm
	{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

		
   /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksCommandEditorForm"/> class.
    /// </summary>
    public QuickBooksCommandEditorForm()
		{
      InitializeComponent();
		}


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><b>true</b> if managed resources should be disposed; otherwise, false</param>
    protected override void ReleaseResources(bool disposing) 
		{
      if( disposing && components != null )
				components.Dispose();
      base.ReleaseResources( disposing );
		}

    protected override IDbDataAdapter CreateDataAdapter()
    {
      // Passes localCommand to the adapter constructor, which ties the adapter to the command this
      // form is editing.
      return new QuickBooksDataAdapter((QuickBooksCommand)localCommand);
    }

    protected override void CreateFrames()
    {
      commandTextFrame = new QuickBooksCommandTextFrame();
      parametersFrame = new ParametersFrame();
    }

    protected override void DeriveCommandParameters(IDbCommand command)
    {
      QuickBooksCommandBuilder.DeriveParameters((QuickBooksCommand)command);
    }

    protected override void RunCommand(IDbDataAdapter adapter, string commandText, object parameter)
    {
      new CommandExecutor(adapter, commandText, parameter).Execute();
    }

   private void InitializeComponent()
    {
      tabControl.SuspendLayout();
      SuspendLayout();

      tabControl.ItemSize = new Size(42, 18);
      tabControl.Size = new Size(489, 315);
      tabControl.Visible = true;
      btExecute.Location = new Point(8, 334);
      btExecute.Visible = true;
      commandTextFrame.Name = "commandTextFrame";
      parametersFrame.Name = "parametersFrame";
      btCancel.Location = new Point(416, 334);
      btCancel.Visible = true;
      btOK.Location = new Point(336, 334);
      btOK.Visible = true;

      AutoScaleBaseSize = new Size(5, 14);
      ClientSize = new Size(504, 366);
      Controls.AddRange(new Control[] { btExecute, btCancel, btOK, tabControl });
      MinimumSize = new Size(512, 400);
      Name = "QuickBooksCommandEditorForm";
      Text = "QuickBooksCommand Editor";
      Load += new EventHandler(QuickBooksCommandEditorForm_Load);

      tabControl.ResumeLayout(false);
      ResumeLayout(false);
	  }

    private void QuickBooksCommandEditorForm_Load(object sender, EventArgs e)
    {
    }
  }
}
