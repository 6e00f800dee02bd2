/*
 * Adds Table and Schema fields to the class editor frame and moves them to and from an
 * EntityClass. InitControlsValues loads both fields after the base frame has loaded its own, and
 * AcceptChanges writes them back after the base has saved. The table box has a default mode,
 * marked only by an italic gray font, in which it shows a name computed from the class name box
 * while the stored table name stays empty. Entering the box leaves default mode and clears it, and
 * leaving it empty returns to default mode.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	/// <summary>
	/// Summary description for EntityClassFrame.
	/// </summary>
	public class EntityClassFrame : ClassFrame
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbTable;
        private System.Windows.Forms.Label lbTable;
        private System.Windows.Forms.TextBox tbSchema;
        private System.Windows.Forms.Label lbSchema;

		public EntityClassFrame()
		{
			//
			// Required for Windows Form Designer support
			//

			this.InitializeComponent();

		}

		/// <summary>
		/// Narrows the base property to EntityClass; the getter casts, so a base value of any other
		/// type throws InvalidCastException.
		/// </summary>
		public new EntityClass ModifiedClass
		{
			get
			{
				return (EntityClass)base.ModifiedClass;
			}
			set
			{
				base.ModifiedClass = value;
			}
		}


		protected override void InitControlsValues()
		{
			base.InitControlsValues();

			EntityClass entity = this.ModifiedClass;

			// A null or empty Table puts the box in default mode instead of showing an empty
			// field.
			this.SetTableName(entity.Table);
			this.tbSchema.Text = entity.Schema;
		}

		public override void AcceptChanges()
		{
			base.AcceptChanges();

			EntityClass entity = this.ModifiedClass;
			// In default mode GetTableName yields "", so the gray computed name is shown but never
			// saved, and the class keeps an empty Table.
			entity.Table = this.GetTableName();
			entity.Schema = this.tbSchema.Text;
		}

		protected override PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new EntityColumnMappingGrid();
		}

		/// <summary>
		/// The italic font is the only record of default mode; there is no separate flag field.
		/// </summary>
		private string GetTableName()
		{
			if (tbTable.Font.Italic)
			{
				return "";
			}
			else
			{
				return tbTable.Text;
			}
		}

		private void SetTableName(string tableName)
		{

			if (string.IsNullOrEmpty(tableName))
			{
				this.SetDefaultTableMode(true);
			}
			else
			{
				this.SetDefaultTableMode(false);
				tbTable.Text = tableName;
			}
		}

		/// <summary>
		/// Each branch checks the current font first, so asking for the mode already in force
		/// changes nothing. Switching to default fills the box with the computed name; switching
		/// away clears the box so the user types from empty.
		/// </summary>
		private void SetDefaultTableMode(bool useDefault)
		{
			if (useDefault)
			{
				if (!tbTable.Font.Italic)
				{
					tbTable.Font = new System.Drawing.Font(tbTable.Font, System.Drawing.FontStyle.Italic);
					tbTable.ForeColor = System.Drawing.Color.Gray;

					// Refreshes the gray text at once; the handler ignores both arguments, so
					// nulls are passed.
					this.tbName_TextChanged(null, null);
				}
			}
			else
			{
				if (tbTable.Font.Italic)
				{
					tbTable.Font = new System.Drawing.Font(tbTable.Font, System.Drawing.FontStyle.Regular);
					tbTable.ForeColor = System.Drawing.SystemColors.WindowText;
					tbTable.Text = "";
				}
			}
		}

		/// <summary>
		/// Recomputes the default only in default mode, so renaming the class never overwrites a
		/// table name the user typed. Only the class-name part from ParseClassName goes to
		/// GetDefaultTableName.
		/// </summary>
		private void tbName_TextChanged(object sender, System.EventArgs e)
		{
			if (tbTable.Font.Italic)
			{
				string className, namespaceName, extra;

				BaseClass.ParseClassName(this.tbName.Text, out className, out namespaceName, out extra);
				tbTable.Text = this.ModifiedClass.GetDefaultTableName(className);
			}
		}

		/// <summary>
		/// Gaining focus always leaves default mode, which clears the gray text.
		/// </summary>
		private void tbTable_Enter(object sender, System.EventArgs e)
		{
			this.SetDefaultTableMode(false);
		}

		/// <summary>
		/// A box left empty means "use the default", so it goes back to showing the computed name.
		/// </summary>
		private void tbTable_Leave(object sender, System.EventArgs e)
		{
			if (tbTable.Text == "")
			{
				this.SetDefaultTableMode(true);
			}
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
                if (components != null)
                    components.Dispose();
            }
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbTable = new System.Windows.Forms.Label();
			this.tbTable = new System.Windows.Forms.TextBox();
			this.lbSchema = new System.Windows.Forms.Label();
			this.tbSchema = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).BeginInit();
			this.pnTop.SuspendLayout();
			this.pnProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbInheritance
			// 
			this.cbInheritance.Location = new System.Drawing.Point(412, 36);
			this.cbInheritance.Size = new System.Drawing.Size(147, 21);
			this.cbInheritance.TabIndex = 14;

			this.lbInheritance.Location = new System.Drawing.Point(297, 39);
			this.lbInheritance.TabIndex = 13;

			this.cbAccess.Location = new System.Drawing.Point(412, 9);
			this.cbAccess.Size = new System.Drawing.Size(147, 21);
			this.cbAccess.TabIndex = 12;

			this.tbName.Location = new System.Drawing.Point(82, 9);
			this.tbName.Size = new System.Drawing.Size(194, 21);
			this.tbName.TabIndex = 1;
			this.tbName.TextChanged += new EventHandler(this.tbName_TextChanged);

			this.lbAccess.Location = new System.Drawing.Point(297, 9);
			this.lbAccess.Size = new System.Drawing.Size(49, 13);
			this.lbAccess.TabIndex = 11;
			this.lbAccess.Text = "&Modifier:";

			// 
			// pnTop
			// 
			this.pnTop.Controls.Add(this.tbTable);
			this.pnTop.Controls.Add(this.tbSchema);
			this.pnTop.Controls.Add(this.lbSchema);
			this.pnTop.Controls.Add(this.lbTable);
			this.pnTop.Size = new System.Drawing.Size(571, 133);
			this.pnTop.TabIndex = 0;
			this.pnTop.Controls.SetChildIndex(this.lbName, 0);
			this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
			this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
			this.pnTop.Controls.SetChildIndex(this.lbTable, 0);
			this.pnTop.Controls.SetChildIndex(this.lbSchema, 0);
			this.pnTop.Controls.SetChildIndex(this.tbSchema, 0);
			this.pnTop.Controls.SetChildIndex(this.tbTable, 0);
			this.pnTop.Controls.SetChildIndex(this.tbName, 0);
			this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
			this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);

			this.lbName.TabIndex = 0;
			// 
			// pnProperties
			//
			this.lbProperty.TabIndex = 0;
			// 
			// label1
			// 
			this.lbTable.AutoSize = true;
			this.lbTable.Location = new System.Drawing.Point(9, 39);
			this.lbTable.Name = "label1";
			this.lbTable.Size = new System.Drawing.Size(37, 13);
			this.lbTable.TabIndex = 2;
			this.lbTable.Text = "&Table:";

			this.tbTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.tbTable.Location = new System.Drawing.Point(82, 36);
			this.tbTable.Name = "tbTable";
			this.tbTable.Size = new System.Drawing.Size(194, 21);
			this.tbTable.TabIndex = 3;
            this.tbTable.Enter += new System.EventHandler(this.tbTable_Enter);
			this.tbTable.Leave += new System.EventHandler(this.tbTable_Leave);
            // 
            // label7
            // 
            this.lbSchema.AutoSize = true;
			this.lbSchema.Location = new System.Drawing.Point(9, 66);
			this.lbSchema.Name = "label7";
			this.lbSchema.Size = new System.Drawing.Size(48, 13);
			this.lbSchema.TabIndex = 4;
			this.lbSchema.Text = "&Schema:";

			// 
			// tbSchema
			// 
			this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbSchema.Location = new System.Drawing.Point(82, 63);
			this.tbSchema.Name = "tbSchema";
			this.tbSchema.Size = new System.Drawing.Size(194, 21);
			this.tbSchema.TabIndex = 5;
			// 
			// EntityClassFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.HelpKeyword = HelpKeywords.EntityClassEditor;
			this.Name = "EntityClassFrame";
			this.Size = new System.Drawing.Size(571, 390);
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).EndInit();
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.pnProperties.ResumeLayout(false);
			this.pnProperties.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
