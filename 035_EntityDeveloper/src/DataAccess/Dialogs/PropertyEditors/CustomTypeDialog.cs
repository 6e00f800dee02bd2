/*
 * Lets the user enter or edit one type name in a small modal form. The caller sets TypeName before
 * showing it; Load copies it into the text box, and OK stays disabled while the trimmed text is
 * empty. Clicking OK stores the trimmed text in TypeName before the button's OK result closes the
 * form, and Cancel leaves TypeName as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.DataAccess.Dialogs.PropertyEditors
{
	public delegate void TypeControlEvent(DataAccessTypeControl sender);

	public class CustomTypeDialog : Form
	{
		#region Designer Code

		private string _typeName;
		private System.ComponentModel.IContainer components;
		private Label label1;
		private TextBox tbTypeName;
		private Button bOK;
		private Button bCancel;

		public CustomTypeDialog()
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

		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.tbTypeName = new System.Windows.Forms.TextBox();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type name:";
            // 
            // tbTypeName
            // 
            this.tbTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTypeName.Location = new System.Drawing.Point(12, 26);
            this.tbTypeName.Name = "tbTypeName";
            this.tbTypeName.Size = new System.Drawing.Size(260, 21);
            this.tbTypeName.TabIndex = 1;
            this.tbTypeName.TextChanged += new System.EventHandler(this.tbTypeName_TextChanged);
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(116, 56);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(197, 56);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // CustomTypeDialog
            // 
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(284, 88);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.tbTypeName);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 126);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 126);
            this.Name = "CustomTypeDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Custom Type";
            this.Load += new System.EventHandler(this.CustomTypeDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion

		public string TypeName
		{
			get { return this._typeName; }
			set { this._typeName = value; }
		}

		private void CustomTypeDialog_Load(object sender, EventArgs e)
		{
			this.tbTypeName.Text = TypeName;
			// If TypeName was never set, the text box reads back as empty, so OK starts disabled.
			this.bOK.Enabled = this.tbTypeName.Text.Trim() != "";
		}

		private void tbTypeName_TextChanged(object sender, EventArgs e)
		{
			this.bOK.Enabled = this.tbTypeName.Text.Trim() != "";
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			TypeName = this.tbTypeName.Text.Trim();
		}
	}
}
