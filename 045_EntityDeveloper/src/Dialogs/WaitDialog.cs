/*
 * Borderless, taskbar-hidden wait box centred on its parent: a WaitControl shows the wait text, a
 * label below it shows the optional description, and Cancel closes the form with
 * DialogResult.Cancel. The string properties pass straight through to those controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace EntityDeveloper.Dialogs
{
  public class WaitDialog : Form
  {
    private Devart.Shell.Controls.WaitControl waitControl;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Label lbCaption;
    private System.Windows.Forms.Panel mainPanel;

    /// <summary>
    /// InitializeStrings must run after InitializeComponent because it writes to btCancel.
    /// </summary>
    public WaitDialog()
    {
      //
      // Required for initialization of the form.
      //
      InitializeComponent();

      // Sets up the strings for the localization
      //
      InitializeStrings();
    }

    public string WaitText
    {
      get { return waitControl.Text; }
      set { waitControl.Text = value; }
    }

    public string WaitDescription
    {
      get { return lbCaption.Text; }
      set 
      {
        lbCaption.Text = value;
        // A null or empty description hides the label.
        lbCaption.Visible = !String.IsNullOrEmpty(value);
      }
    }

    public string CancelButtonText
    {
      get { return btCancel.Text; }
      set { btCancel.Text = value; }
    }

    #region Windows Form Designer generated code
     /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
          this.lbCaption = new System.Windows.Forms.Label();
          this.waitControl = new Devart.Shell.Controls.WaitControl();
          this.btCancel = new System.Windows.Forms.Button();
          this.mainPanel = new System.Windows.Forms.Panel();
          this.mainPanel.Dock = DockStyle.Fill;
          this.mainPanel.Location = new System.Drawing.Point(0, 0);
          this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          this.mainPanel.Name = "mainPanel";
          this.mainPanel.Size = new System.Drawing.Size(284, 262);
          this.mainPanel.TabIndex = 0;
          
          this.mainPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
          this.lbCaption,
          this.btCancel,
          this.waitControl});
          this.waitControl.BackColor = System.Drawing.SystemColors.Window;
          this.waitControl.Font = WinUtils.FontTahomaBold;
          this.waitControl.Location = new System.Drawing.Point(20, 10);
          this.waitControl.Visible = true;
        this.waitControl.TabIndex = 1;
          //
          // lbCaption
          //
          this.lbCaption.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
          this.lbCaption.AutoSize = false;
          this.lbCaption.FlatStyle = FlatStyle.System;
          this.lbCaption.Location = new System.Drawing.Point(20, 60);
          this.lbCaption.Name = "lbCaption";
          this.lbCaption.Size = new System.Drawing.Size(270, 14);
          this.lbCaption.Visible = false;
          this.lbCaption.TabIndex = 2;
          //
          // btCancel
          //
          this.btCancel.DialogResult = DialogResult.Cancel;
          this.btCancel.Location = new System.Drawing.Point(215, 65);
          this.btCancel.Name = "btCancel";
          this.btCancel.Size = new System.Drawing.Size(75, 25);
          this.btCancel.TabIndex = 3;
          this.btCancel.Text = "Cancel";
          //
          // WaitDialog
          //
          this.StartPosition = FormStartPosition.CenterParent;
          this.BackColor = System.Drawing.SystemColors.Window;
          this.SizeGripStyle = SizeGripStyle.Hide;
          this.FormBorderStyle = FormBorderStyle.None;
          this.ShowInTaskbar = false;
          this.Controls.AddRange(new System.Windows.Forms.Control[] { this.mainPanel });
          this.Size = new System.Drawing.Size(300, 100);
          this.Name = "WaitDialog";
          this.ResumeLayout(false);
      }
    #endregion

    /// <summary>
    /// Sets the Cancel caption again; CancelButtonText can replace it later.
    /// </summary>
    private void InitializeStrings()
    {
      btCancel.Text = "Cancel";
    }
  }
}
