namespace EntityDeveloper
{
    partial class HyperlinkEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lbHyperlink = new System.Windows.Forms.Label();
            this.btBrowse = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.edHyperlinkText = new System.Windows.Forms.TextBox();
            this.lbHyperlinkText = new System.Windows.Forms.Label();
            this.tbHyperlink = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lbHyperlink
            // 
            this.lbHyperlink.AutoSize = true;
            this.lbHyperlink.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbHyperlink.Location = new System.Drawing.Point(8, 5);
            this.lbHyperlink.Name = "lbHyperlink";
            this.lbHyperlink.Size = new System.Drawing.Size(140, 13);
            this.lbHyperlink.TabIndex = 0;
            this.lbHyperlink.Text = "&Specify the file path or URL:";
            // 
            // btBrowse
            // 
            this.btBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btBrowse.Location = new System.Drawing.Point(310, 23);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(75, 23);
            this.btBrowse.TabIndex = 2;
            this.btBrowse.Text = "&Browse...";
            this.btBrowse.UseVisualStyleBackColor = true;
            this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(150, 96);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 5;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(230, 96);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btHelp.Location = new System.Drawing.Point(310, 96);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 7;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // edHyperlinkText
            // 
            this.edHyperlinkText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.edHyperlinkText.Location = new System.Drawing.Point(8, 64);
            this.edHyperlinkText.Name = "edHyperlinkText";
            this.edHyperlinkText.Size = new System.Drawing.Size(294, 20);
            this.edHyperlinkText.TabIndex = 4;
            this.edHyperlinkText.TextChanged += new System.EventHandler(this.edHyperlinkText_TextChanged);
            // 
            // lbHyperlinkText
            // 
            this.lbHyperlinkText.AutoSize = true;
            this.lbHyperlinkText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbHyperlinkText.Location = new System.Drawing.Point(8, 46);
            this.lbHyperlinkText.Name = "lbHyperlinkText";
            this.lbHyperlinkText.Size = new System.Drawing.Size(136, 13);
            this.lbHyperlinkText.TabIndex = 3;
            this.lbHyperlinkText.Text = "Specify the link &description:";
            // 
            // tbHyperlink
            // 
            this.tbHyperlink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbHyperlink.Location = new System.Drawing.Point(8, 24);
            this.tbHyperlink.Name = "tbHyperlink";
            this.tbHyperlink.Size = new System.Drawing.Size(294, 21);
            this.tbHyperlink.TabIndex = 1;
            this.tbHyperlink.Validated += new System.EventHandler(this.cbHyperlink_Validated);
            // 
            // HyperlinkEditor
            // 
            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.tbHyperlink);
            this.Controls.Add(this.lbHyperlinkText);
            this.Controls.Add(this.edHyperlinkText);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.lbHyperlink);
            this.Size = new System.Drawing.Size(410, 170);
            this.MinimumSize = new System.Drawing.Size(410, 170);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HyperlinkEditor";
            this.Text = "Hyperlink Properties";
            this.Shown += new System.EventHandler(this.UrlEditor_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lbHyperlink;
        private System.Windows.Forms.Button btBrowse;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.TextBox edHyperlinkText;
        private System.Windows.Forms.Label lbHyperlinkText;
        private System.Windows.Forms.TextBox tbHyperlink;
    }
}
