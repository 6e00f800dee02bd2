/*
 * Edits a LINQ model class by extending the shared class frame. It adds a Source text box bound to
 * the edited class, and uses a LINQ-specific property grid that refreshes when the name changes.
 * If applying the changes throws, it shows the error and keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using Devart.Shell;
using static Devart.Shell.ServiceManager;
using EntityDeveloper;
using EntityDeveloper.Common;
using EntityDeveloper.Linq;
using DialogResult = System.Windows.Forms.DialogResult;

namespace EntityDeveloper.EditorDialogs.Linq
{
	internal class LinqClassFrame : ClassFrame
	{
		public LinqClassFrame()
		{
			InitializeComponent();
			HelpKeyword = HelpKeywords.LinqClassDialog;
		}

		protected override void InitControlsValues()
		{
			base.InitControlsValues();
		}

		public override void AcceptChanges()
		{
			try
			{
				base.AcceptChanges();
			}
			catch (Exception ex)
			{
				Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
				// Resetting DialogResult to None stops the owning dialog from closing, so the user
				// can correct the values after seeing the error.
				GetBaseDialog.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// The cast relies on the grid having been built by CreatePropertyGrid below, which returns
		/// a LinqPropertyGrid.
		/// </summary>
		protected override void NameValueChanged()
		{
			((LinqPropertyGrid) propertyMappingsViewGrid).RefreshDataSource();
		}

		protected override PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new LinqPropertyGrid();
		}


        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSource = new System.Windows.Forms.Label();
            this.tbSource = new System.Windows.Forms.TextBox();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnTop
            // 
            this.pnTop.Controls.Add(this.tbSource);
            this.pnTop.Controls.Add(this.lbSource);
            this.pnTop.Controls.Add(this.lbInheritance);
            this.pnTop.Controls.Add(this.cbInheritance);
            this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.tbName, 0);
            this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.lbSource, 0);
            this.pnTop.Controls.SetChildIndex(this.tbSource, 0);
            //
            // lbSource
            //
            this.lbSource.AutoSize = true;
            this.lbSource.Location = new System.Drawing.Point(9, 39);
            this.lbSource.Name = "lbSource";
            this.lbSource.Size = new System.Drawing.Size(44, 13);
            this.lbSource.TabIndex = 14;
            this.lbSource.Text = "&Source:";
            //
            // tbSource
            //
            this.tbSource.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcClass, "Source", true));
            this.tbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSource.Location = new System.Drawing.Point(75, 36);
            this.tbSource.Name = "tbSource";
            this.tbSource.Size = new System.Drawing.Size(171, 21);
            this.tbSource.TabIndex = 15;
            // 
            // LinqClassFrame
            // 
            this.Name = "LinqClassFrame";
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Data-bound to the Source member of srcClass, so typed text reaches the edited class
        /// without handling it in code.
        /// </summary>
        private System.Windows.Forms.TextBox tbSource;
        private System.Windows.Forms.Label lbSource;

    }

    #endregion
}
