namespace EntityDeveloper.EntityFrameworkCore.Dialogs {
  partial class SqlEditorForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.btExecute = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // btOK
      //
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // btExecute
      // 
      this.btExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btExecute.Location = new System.Drawing.Point(4, 273);
      this.btExecute.Name = "btExecute";
      this.btExecute.Size = new System.Drawing.Size(75, 23);
      this.btExecute.TabIndex = 103; 
      this.btExecute.Text = "E&xecute";
      this.btExecute.UseVisualStyleBackColor = true;
      // 
      // SqlEditorForm
      // 
      this.Controls.Add(this.btExecute);
      this.Name = "SqlEditorForm";
      this.HelpButton = true;
      this.Shown += new System.EventHandler(this.SqlEditorForm_Shown);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SqlEditorForm_FormClosing);
      this.Controls.SetChildIndex(this.btExecute, 0);
      this.Controls.SetChildIndex(this.btOK, 0);
      this.ResumeLayout(false);

    }
    #endregion
    private System.Windows.Forms.Button btExecute;
  }
}
