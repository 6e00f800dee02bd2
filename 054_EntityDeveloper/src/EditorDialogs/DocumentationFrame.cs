/*
 * Edits a Documentation object's Summary and LongDescription through WinForms data binding.
 * Assigning ModifiedDocumentation makes the object the BindingSource's data source. The summary
 * text box and rich text box are bound to those two properties, so their edits go to the object
 * through the binding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Ole.UndoManager;
using Devart.Common;

namespace EntityDeveloper.EditorDialogs
{
    public class DocumentationFrame : BaseDialogFrame
    {

        /// <summary>
        /// Owns srcDocumentation, so Dispose releases the binding source along with this frame.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.TextBox tbSummary;
        private System.Windows.Forms.BindingSource srcDocumentation;
        private System.Windows.Forms.RichTextBox longDescriptionTextBox;

        public DocumentationFrame()
            : base("Documentation Editor")
        {
            InitializeComponent();
        }

        public Documentation ModifiedDocumentation
        {
            get
            {
                // Returns null until an object is assigned, because InitializeComponent sets
                // DataSource to the Documentation type rather than an instance.
                return srcDocumentation.DataSource as Documentation;
            }
            set
            {
                srcDocumentation.DataSource = value;
            }
        }

        private void longDescriptionTextBox_Enter(object sender, EventArgs e)
        {
            // Places the caret after the existing text whenever the long-description box gains
            // focus.
            longDescriptionTextBox.SelectionStart = longDescriptionTextBox.Text.Length;
        }

		#region Dispose, InitializeComponent
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lbSummary;
            System.Windows.Forms.Label longDescriptionLabel;
            this.tbSummary = new System.Windows.Forms.TextBox();
            this.srcDocumentation = new System.Windows.Forms.BindingSource(this.components);
            this.longDescriptionTextBox = new System.Windows.Forms.RichTextBox();
            lbSummary = new System.Windows.Forms.Label();
            longDescriptionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.srcDocumentation)).BeginInit();
            this.SuspendLayout();
            // 
            // lbSummary
            // 
            lbSummary.AutoSize = true;
            lbSummary.Location = new System.Drawing.Point(10, 10);
            lbSummary.Name = "lbSummary";
            lbSummary.Size = new System.Drawing.Size(55, 13);
            lbSummary.TabIndex = 2;
            lbSummary.Text = "&Summary:";
            // 
            // longDescriptionLabel
            // 
            longDescriptionLabel.AutoSize = true;
            longDescriptionLabel.Location = new System.Drawing.Point(10, 55);
            longDescriptionLabel.Name = "longDescriptionLabel";
            longDescriptionLabel.Size = new System.Drawing.Size(90, 13);
            longDescriptionLabel.TabIndex = 4;
            longDescriptionLabel.Text = "&Long Description:";
            // 
            // tbSummary
            // 
            this.tbSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSummary.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcDocumentation, "Summary", true));
            this.tbSummary.Location = new System.Drawing.Point(10, 26);
            this.tbSummary.Name = "tbSummary";
            this.tbSummary.Size = new System.Drawing.Size(274, 21);
            this.tbSummary.TabIndex = 3;
            // 
            // srcDocumentation
            // 
            this.srcDocumentation.DataSource = typeof(EntityDeveloper.Documentation);
            // 
            // longDescriptionTextBox
            // 
            this.longDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.longDescriptionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcDocumentation, "LongDescription", true));
            this.longDescriptionTextBox.Location = new System.Drawing.Point(10, 71);
            this.longDescriptionTextBox.Name = "longDescriptionTextBox";
            this.longDescriptionTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.longDescriptionTextBox.Size = new System.Drawing.Size(274, 92);
            this.longDescriptionTextBox.TabIndex = 5;
            this.longDescriptionTextBox.Text = "";
            this.longDescriptionTextBox.Enter += new System.EventHandler(this.longDescriptionTextBox_Enter);
            // 
            // DocumentationFrame
            // 
            this.Controls.Add(this.longDescriptionTextBox);
            this.Controls.Add(longDescriptionLabel);
            this.Controls.Add(this.tbSummary);
            this.Controls.Add(lbSummary);
            this.Name = "DocumentationFrame";
            this.Size = new System.Drawing.Size(294, 166);
            ((System.ComponentModel.ISupportInitialize)(this.srcDocumentation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
		#endregion
    }
}
