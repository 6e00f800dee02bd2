using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs.ModelSettings {
	partial class AdvancedDatabaseRulesPage {
		private IContainer components;
		private ToolTip toolTip1;
		private Label lbDescription;
		private TextBox tbPrimaryKeyColumnRule;
		private Label lbPrimaryKeyColumnRule;
		private TextBox tbForeignKeyColumnRule;
		private Label lbForeignKeyColumnRule;
		private TextBox tbTPHDiscriminatorColumnRule;
		private Label lbTPHDiscriminatorColumnRule;
		private TextBox tbTPTPrimaryKeyColumnRule;
		private Label lbTPTPrimaryKeyColumnRule;
		private LinkLabel lbPKSupportKeywords;
		private LinkLabel lbFKSupportKeywords;
		private LinkLabel lbDiscriminatorKeywords;
		private LinkLabel lbTPTPKKeywords;
		private LinkLabel lbTypeColumnsSupportKeywords;
		private TextBox tbComplexTypeColumns;
		private Label lbComplexTypeColumns;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AdvancedDatabaseRulesPage));
			toolTip1 = new ToolTip(components);
			tbPrimaryKeyColumnRule = new TextBox();
			lbPrimaryKeyColumnRule = new Label();
			tbForeignKeyColumnRule = new TextBox();
			lbForeignKeyColumnRule = new Label();
			tbTPHDiscriminatorColumnRule = new TextBox();
			lbTPHDiscriminatorColumnRule = new Label();
			tbTPTPrimaryKeyColumnRule = new TextBox();
			lbTPTPrimaryKeyColumnRule = new Label();
			tbComplexTypeColumns = new TextBox();
			lbComplexTypeColumns = new Label();
			lbDescription = new Label();
			lbPKSupportKeywords = new LinkLabel();
			lbFKSupportKeywords = new LinkLabel();
			lbDiscriminatorKeywords = new LinkLabel();
			lbTPTPKKeywords = new LinkLabel();
			lbTypeColumnsSupportKeywords = new LinkLabel();
			SuspendLayout();
			//
			// tbPrimaryKeyColumnRule
			//
			tbPrimaryKeyColumnRule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tbPrimaryKeyColumnRule.Location = new Point(10, 90);
			tbPrimaryKeyColumnRule.Name = "tbPrimaryKeyColumnRule";
			tbPrimaryKeyColumnRule.Size = new Size(506, 20);
			tbPrimaryKeyColumnRule.TabIndex = 3;
			toolTip1.SetToolTip(tbPrimaryKeyColumnRule, "Naming rules for generating the name of the primary key columns corresponding to the entity key columns of the respective entity. ");
			tbPrimaryKeyColumnRule.Enter += new EventHandler(tbPrimaryKeyColumnRule_Enter);
			tbPrimaryKeyColumnRule.Leave += new EventHandler(tbPrimaryKeyColumnRule_Leave);
			//
			// lbPrimaryKeyColumnRule
			//
			lbPrimaryKeyColumnRule.AutoSize = true;
			lbPrimaryKeyColumnRule.Location = new Point(7, 73);
			lbPrimaryKeyColumnRule.Name = "lbPrimaryKeyColumnRule";
			lbPrimaryKeyColumnRule.Size = new Size(103, 13);
			lbPrimaryKeyColumnRule.TabIndex = 2;
			lbPrimaryKeyColumnRule.Text = "&Primary Key Column:";
			toolTip1.SetToolTip(lbPrimaryKeyColumnRule, "Naming rules for generating the name of the primary key columns corresponding to the entity key columns of the respective entity. ");
			//
			// tbForeignKeyColumnRule
			//
			tbForeignKeyColumnRule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tbForeignKeyColumnRule.Location = new Point(10, 160);
			tbForeignKeyColumnRule.Name = "tbForeignKeyColumnRule";
			tbForeignKeyColumnRule.Size = new Size(506, 20);
			tbForeignKeyColumnRule.TabIndex = 6;
			toolTip1.SetToolTip(tbForeignKeyColumnRule, "Naming rules for generating the name of the foreign key columns for one-to-many and many-to-many associations.");
			tbForeignKeyColumnRule.Enter += new EventHandler(tbForeignKeyColumnRule_Enter);
			tbForeignKeyColumnRule.Leave += new EventHandler(tbForeignKeyColumnRule_Leave);
			//
			// lbForeignKeyColumnRule
			//
			lbForeignKeyColumnRule.AutoSize = true;
			lbForeignKeyColumnRule.Location = new Point(7, 143);
			lbForeignKeyColumnRule.Name = "lbForeignKeyColumnRule";
			lbForeignKeyColumnRule.Size = new Size(104, 13);
			lbForeignKeyColumnRule.TabIndex = 5;
			lbForeignKeyColumnRule.Text = "&Foreign Key Column:";
			toolTip1.SetToolTip(lbForeignKeyColumnRule, "Naming rules for generating the name of the foreign key columns for one-to-many and many-to-many associations.");
			//
			// tbTPHDiscriminatorColumnRule
			//
			tbTPHDiscriminatorColumnRule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tbTPHDiscriminatorColumnRule.Location = new Point(10, 370);
			tbTPHDiscriminatorColumnRule.Name = "tbTPHDiscriminatorColumnRule";
			tbTPHDiscriminatorColumnRule.Size = new Size(506, 20);
			tbTPHDiscriminatorColumnRule.TabIndex = 15;
			toolTip1.SetToolTip(tbTPHDiscriminatorColumnRule, "Naming rules for generating the name of the discriminator columns for the Table Per Hierarchy (TPH) inheritances.");
			tbTPHDiscriminatorColumnRule.Enter += new EventHandler(tbTPHDiscriminatorColumnRule_Enter);
			tbTPHDiscriminatorColumnRule.Leave += new EventHandler(tbTPHDiscriminatorColumnRule_Leave);
			//
			// lbTPHDiscriminatorColumnRule
			//
			lbTPHDiscriminatorColumnRule.AutoSize = true;
			lbTPHDiscriminatorColumnRule.Location = new Point(7, 353);
			lbTPHDiscriminatorColumnRule.Name = "lbTPHDiscriminatorColumnRule";
			lbTPHDiscriminatorColumnRule.Size = new Size(204, 13);
			lbTPHDiscriminatorColumnRule.TabIndex = 14;
			lbTPHDiscriminatorColumnRule.Text = "&Discriminator Column for TPH Inheritance:";
			toolTip1.SetToolTip(lbTPHDiscriminatorColumnRule, "Naming rules for generating the name of the discriminator columns for the Table Per Hierarchy (TPH) inheritances.");
			//
			// tbTPTPrimaryKeyColumnRule
			//
			tbTPTPrimaryKeyColumnRule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tbTPTPrimaryKeyColumnRule.Location = new Point(10, 300);
			tbTPTPrimaryKeyColumnRule.Name = "tbTPTPrimaryKeyColumnRule";
			tbTPTPrimaryKeyColumnRule.Size = new Size(506, 20);
			tbTPTPrimaryKeyColumnRule.TabIndex = 12;
			toolTip1.SetToolTip(tbTPTPrimaryKeyColumnRule, "Naming rules for generating the name of the primary key columns for derived entities in the Table Per Type (TPT) inheritances.");
			tbTPTPrimaryKeyColumnRule.Enter += new EventHandler(tbTPTPrimaryKeyColumnRule_Enter);
			tbTPTPrimaryKeyColumnRule.Leave += new EventHandler(tbTPTPrimaryKeyColumnRule_Leave);
			//
			// lbTPTPrimaryKeyColumnRule
			//
			lbTPTPrimaryKeyColumnRule.AutoSize = true;
			lbTPTPrimaryKeyColumnRule.Location = new Point(7, 283);
			lbTPTPrimaryKeyColumnRule.Name = "lbTPTPrimaryKeyColumnRule";
			lbTPTPrimaryKeyColumnRule.Size = new Size(198, 13);
			lbTPTPrimaryKeyColumnRule.TabIndex = 11;
			lbTPTPrimaryKeyColumnRule.Text = "Primary Key Column for &TPT Inheritance:";
			toolTip1.SetToolTip(lbTPTPrimaryKeyColumnRule, "Naming rules for generating the name of the primary key columns for derived entities in the Table Per Type (TPT) inheritances.");
			//
			// tbComplexTypeColumns
			//
			tbComplexTypeColumns.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tbComplexTypeColumns.Location = new Point(10, 230);
			tbComplexTypeColumns.Name = "tbComplexTypeColumns";
			tbComplexTypeColumns.Size = new Size(506, 20);
			tbComplexTypeColumns.TabIndex = 9;
			toolTip1.SetToolTip(tbComplexTypeColumns, "Naming rules for generating column names that correspond to complex type's properties.");
			tbComplexTypeColumns.Enter += new EventHandler(tbComplexTypeColumns_Enter);
			tbComplexTypeColumns.Leave += new EventHandler(tbComplexTypeColumns_Leave);
			//
			// lbComplexTypeColumns
			//
			lbComplexTypeColumns.AutoSize = true;
			lbComplexTypeColumns.Location = new Point(7, 213);
			lbComplexTypeColumns.Name = "lbComplexTypeColumns";
			lbComplexTypeColumns.Size = new Size(162, 13);
			lbComplexTypeColumns.TabIndex = 8;
			lbComplexTypeColumns.Text = "&Complex Type Property Columns:";
			toolTip1.SetToolTip(lbComplexTypeColumns, "Naming rules for generating column names that correspond to complex type's properties.");
			//
			// lbDescription
			//
			lbDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lbDescription.Location = new Point(10, 0);
			lbDescription.Name = "lbDescription";
			lbDescription.Size = new Size(503, 59);
			lbDescription.TabIndex = 0;
			lbDescription.Text = resources.GetString("lbDescription.Text");
			//
			// lbPKSupportKeywords
			//
			lbPKSupportKeywords.AutoSize = true;
			lbPKSupportKeywords.Location = new Point(16, 113);
			lbPKSupportKeywords.Name = "lbPKSupportKeywords";
			lbPKSupportKeywords.Size = new Size(76, 13);
			lbPKSupportKeywords.TabIndex = 3;
			lbPKSupportKeywords.TabStop = true;
			lbPKSupportKeywords.Text = "Keywords: {0}";
			lbPKSupportKeywords.LinkClicked += new LinkLabelLinkClickedEventHandler(labelKeywords_LinkClicked);
			//
			// lbFKSupportKeywords
			//
			lbFKSupportKeywords.AutoSize = true;
			lbFKSupportKeywords.Location = new Point(16, 183);
			lbFKSupportKeywords.Name = "lbFKSupportKeywords";
			lbFKSupportKeywords.Size = new Size(76, 13);
			lbFKSupportKeywords.TabIndex = 6;
			lbFKSupportKeywords.TabStop = true;
			lbFKSupportKeywords.Text = "Keywords: {0}";
			lbFKSupportKeywords.LinkClicked += new LinkLabelLinkClickedEventHandler(labelKeywords_LinkClicked);
			//
			// lbDiscriminatorKeywords
			//
			lbDiscriminatorKeywords.AutoSize = true;
			lbDiscriminatorKeywords.Location = new Point(16, 393);
			lbDiscriminatorKeywords.Name = "lbDiscriminatorKeywords";
			lbDiscriminatorKeywords.Size = new Size(76, 13);
			lbDiscriminatorKeywords.TabIndex = 15;
			lbDiscriminatorKeywords.TabStop = true;
			lbDiscriminatorKeywords.Text = "Keywords: {0}";
			lbDiscriminatorKeywords.LinkClicked += new LinkLabelLinkClickedEventHandler(labelKeywords_LinkClicked);
			//
			// lbTPTPKKeywords
			//
			lbTPTPKKeywords.AutoSize = true;
			lbTPTPKKeywords.Location = new Point(16, 323);
			lbTPTPKKeywords.Name = "lbTPTPKKeywords";
			lbTPTPKKeywords.Size = new Size(76, 13);
			lbTPTPKKeywords.TabIndex = 12;
			lbTPTPKKeywords.TabStop = true;
			lbTPTPKKeywords.Text = "Keywords: {0}";
			lbTPTPKKeywords.LinkClicked += new LinkLabelLinkClickedEventHandler(labelKeywords_LinkClicked);
			//
			// lbTypeColumnsSupportKeywords
			//
			lbTypeColumnsSupportKeywords.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lbTypeColumnsSupportKeywords.Location = new Point(16, 253);
			lbTypeColumnsSupportKeywords.Name = "lbTypeColumnsSupportKeywords";
			lbTypeColumnsSupportKeywords.Size = new Size(394, 30);
			lbTypeColumnsSupportKeywords.TabIndex = 9;
			lbTypeColumnsSupportKeywords.TabStop = true;
			lbTypeColumnsSupportKeywords.Text = "Keywords: {0}";
			lbTypeColumnsSupportKeywords.LinkClicked += new LinkLabelLinkClickedEventHandler(labelKeywords_LinkClicked);
			//
			// AdvancedDatabaseRulesPage
			//
			AccessibleRole = AccessibleRole.None;
			AutoScaleDimensions = new SizeF(6F, 13F);
			Controls.Add(lbTypeColumnsSupportKeywords);
			Controls.Add(tbComplexTypeColumns);
			Controls.Add(lbComplexTypeColumns);
			Controls.Add(lbTPTPKKeywords);
			Controls.Add(lbDiscriminatorKeywords);
			Controls.Add(lbFKSupportKeywords);
			Controls.Add(lbPKSupportKeywords);
			Controls.Add(tbTPTPrimaryKeyColumnRule);
			Controls.Add(lbTPTPrimaryKeyColumnRule);
			Controls.Add(tbTPHDiscriminatorColumnRule);
			Controls.Add(lbTPHDiscriminatorColumnRule);
			Controls.Add(tbForeignKeyColumnRule);
			Controls.Add(lbForeignKeyColumnRule);
			Controls.Add(tbPrimaryKeyColumnRule);
			Controls.Add(lbPrimaryKeyColumnRule);
			Controls.Add(lbDescription);
			Name = "AdvancedDatabaseRulesPage";
			Size = new Size(516, 433);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
