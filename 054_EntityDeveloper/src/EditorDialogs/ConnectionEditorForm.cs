/*
 * Disposes the dialog's designer components and builds its layout: OK and Cancel buttons placed
 * over the connection editor frame. The frame's OkEnabledChanged event switches the OK button on
 * and off.
 */
namespace EntityDeveloper.EditorDialogs
{
  partial class ConnectionEditorForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.btCancel = new System.Windows.Forms.Button();
      this.btOK = new System.Windows.Forms.Button();
      this.connectionEditorFrame = new EntityDeveloper.ConnectionEditorFrame();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(223, 404);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 2;
      this.btCancel.Text = "Cancel";
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btOK
      // 
      this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOK.Location = new System.Drawing.Point(143, 404);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 23);
      this.btOK.TabIndex = 1;
      this.btOK.Text = "OK";
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // connectionEditorFrame
      // 
      this.connectionEditorFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.connectionEditorFrame.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.connectionEditorFrame.Location = new System.Drawing.Point(0, 0);
      this.connectionEditorFrame.Name = "connectionEditorFrame";
      this.connectionEditorFrame.Size = new System.Drawing.Size(308, 437);
      this.connectionEditorFrame.TabIndex = 3;
      this.connectionEditorFrame.OkEnabledChanged += new EntityDeveloper.BTChangeEventHandler(this.connectionEditorFrame_btOkChanged);
      // 
      // ConnectionEditorForm
      // 
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(308, 436);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.connectionEditorFrame);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(314, 457);
      this.Name = "ConnectionEditorForm";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Connection Editor";
      this.Load += new System.EventHandler(this.ConnectionEditorForm_Load);
      this.ResumeLayout(false);

    }

    #endregion

    internal System.Windows.Forms.Button btCancel;
    /// <summary>
    /// DialogResult.OK makes the dialog close after btOK_Click runs, even when that handler records
    /// no new connection.
    /// </summary>
    internal System.Windows.Forms.Button btOK;
  }
}
