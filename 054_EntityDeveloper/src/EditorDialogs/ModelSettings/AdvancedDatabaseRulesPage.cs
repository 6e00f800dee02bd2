/*
 * Edits five column-naming rules held in the model's model-first settings. The constructor fills
 * each keyword link label once and binds it to its text box through Tag. Init must run first: it
 * sets Model, copies the five rule strings into the boxes and hides the rows the model descriptor
 * does not support. AcceptChanges writes all five boxes back, hidden ones included. A keyword
 * label is shown only while its box has focus, and clicking a keyword pastes it into that box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs.ModelSettings {
	public partial class AdvancedDatabaseRulesPage : UserControlWithHelp, IModelSettingsPage {
		public AdvancedDatabaseRulesPage() {
			InitializeComponent();
			AutoScaleDimensions = new SizeF(6, 13);
			AutoScaleMode = AutoScaleMode.Font;

			// Tag is what labelKeywords_LinkClicked uses to find the target box. Every label
			// starts hidden until its box is entered.
			InitLinkLabel(lbPKSupportKeywords, ModelFirstSettings.PrimaryKeyColumnRulesKeywords);
			lbPKSupportKeywords.Tag = tbPrimaryKeyColumnRule;
			lbPKSupportKeywords.Visible = false;

			InitLinkLabel(lbFKSupportKeywords, ModelFirstSettings.ForeignKeyColumnRuleKeywords);
			lbFKSupportKeywords.Tag = tbForeignKeyColumnRule;
			lbFKSupportKeywords.Visible = false;

			InitLinkLabel(lbDiscriminatorKeywords, ModelFirstSettings.TPHDiscriminatorColumnRuleKeywords);
			lbDiscriminatorKeywords.Tag = tbTPHDiscriminatorColumnRule;
			lbDiscriminatorKeywords.Visible = false;

		    InitLinkLabel(lbTypeColumnsSupportKeywords, ModelFirstSettings.ComplexTypePropertyColumnRuleKeywords);
		    lbTypeColumnsSupportKeywords.Tag = tbComplexTypeColumns;
		    lbTypeColumnsSupportKeywords.Visible = false;

            InitLinkLabel(lbTPTPKKeywords, ModelFirstSettings.TPTPrimaryKeyColumnRuleKeywords);
            lbTPTPKKeywords.Tag = tbTPTPrimaryKeyColumnRule;
            lbTPTPKKeywords.Visible = false;
		}

		private void InitLinkLabel(LinkLabel label, string[] keywords) {
			// The designer text "Keywords: {0}" gets the joined keywords. For example, keywords
			// "Name" and "Table" give "Keywords: Name | Table", so "Name" links at index 10 with
			// length 4.
			label.Text = string.Format(label.Text, ModelUtils.Join(" | ", keywords));
			foreach (string s in keywords) {
				// IndexOf searches the whole label text, so each link covers the first place its
				// keyword appears. The keyword itself is stored as LinkData.
				label.Links.Add(new LinkLabel.Link(label.Text.IndexOf(s), s.Length, s));
			}
		}

		private void labelKeywords_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			LinkLabel label = (LinkLabel)sender;
			TextBox textBox = label.Tag as TextBox;
			if (textBox != null) {
				// Paste puts the keyword at the caret, replacing any selected text, so the rule is
				// edited in place rather than overwritten.
				textBox.Paste((string)e.Link.LinkData);
			}
		}

		public void Init(ContextModel model) {
			Model = model;

			// Model must be set before this line, because the help keyword comes from the model's
			// dialog provider.
			HelpKeyword = Services.GetDialogProvider(Model).ModelSettingsAdvancedDatabaseRulesHelpKeyword;

			tbPrimaryKeyColumnRule.Text = Model.Settings.ModelFirstSettings.PrimaryKeyColumnRule;
			tbForeignKeyColumnRule.Text = Model.Settings.ModelFirstSettings.ForeignKeyColumnRule;
			tbTPHDiscriminatorColumnRule.Text =	Model.Settings.ModelFirstSettings.TPHDiscriminatorColumnRule;
		    tbComplexTypeColumns.Text = Model.Settings.ModelFirstSettings.ComplexTypePropertyColumnRule;
            tbTPTPrimaryKeyColumnRule.Text = Model.Settings.ModelFirstSettings.TPTPrimaryKeyColumnRule;

		    // These visibility checks only hide rows. The boxes keep the values loaded above, and
		    // AcceptChanges still writes them back.
		    lbComplexTypeColumns.Visible = Services.GetModelDescriptor(model).IsComplexTypeSupported;
		    tbComplexTypeColumns.Visible = Services.GetModelDescriptor(model).IsComplexTypeSupported;

		    lbTPTPrimaryKeyColumnRule.Visible = Services.GetModelDescriptor(model).IsTptSupported(model);
		    tbTPTPrimaryKeyColumnRule.Visible = Services.GetModelDescriptor(model).IsTptSupported(model);

		    lbTPHDiscriminatorColumnRule.Visible = Services.GetModelDescriptor(model).IsTphDescriminatorAdvancedNamingSupported;
		    tbTPHDiscriminatorColumnRule.Visible = Services.GetModelDescriptor(model).IsTphDescriminatorAdvancedNamingSupported;
		}

		/// <summary>
		/// All five rules are copied regardless of which rows Init hid.
		/// </summary>
		public void AcceptChanges() {
			Model.Settings.ModelFirstSettings.PrimaryKeyColumnRule = tbPrimaryKeyColumnRule.Text;
			Model.Settings.ModelFirstSettings.ForeignKeyColumnRule = tbForeignKeyColumnRule.Text;
			Model.Settings.ModelFirstSettings.TPHDiscriminatorColumnRule = tbTPHDiscriminatorColumnRule.Text;
		    Model.Settings.ModelFirstSettings.ComplexTypePropertyColumnRule = tbComplexTypeColumns.Text;
		    Model.Settings.ModelFirstSettings.TPTPrimaryKeyColumnRule = tbTPTPrimaryKeyColumnRule.Text;
		}

		public ContextModel Model { get; private set; }

		private void tbPrimaryKeyColumnRule_Enter(object sender, EventArgs e) {
			lbPKSupportKeywords.Visible = true;
		}

		private void tbPrimaryKeyColumnRule_Leave(object sender, EventArgs e) {
			lbPKSupportKeywords.Visible = false;
		}

		private void tbForeignKeyColumnRule_Leave(object sender, EventArgs e) {
			lbFKSupportKeywords.Visible = false;
		}

		private void tbForeignKeyColumnRule_Enter(object sender, EventArgs e) {
			lbFKSupportKeywords.Visible = true;
		}

	    private void tbComplexTypeColumns_Leave(object sender, EventArgs e) {
	        lbTypeColumnsSupportKeywords.Visible = false;
	    }

	    private void tbComplexTypeColumns_Enter(object sender, EventArgs e) {
	        // Unlike the primary and foreign key handlers, the optional rows re-ask the
	        // descriptor, so their keywords appear only when the row is supported.
	        lbTypeColumnsSupportKeywords.Visible = Services.GetModelDescriptor(Model).IsComplexTypeSupported;
	    }

        private void tbTPTPrimaryKeyColumnRule_Leave(object sender, EventArgs e) {
            lbTPTPKKeywords.Visible = false;
        }

        private void tbTPTPrimaryKeyColumnRule_Enter(object sender, EventArgs e) {
            lbTPTPKKeywords.Visible = Services.GetModelDescriptor(Model).IsTptSupported(Model);
        }

        private void tbTPHDiscriminatorColumnRule_Leave(object sender, EventArgs e) {
            lbDiscriminatorKeywords.Visible = false;
        }

        private void tbTPHDiscriminatorColumnRule_Enter(object sender, EventArgs e) {
            lbDiscriminatorKeywords.Visible = Services.GetModelDescriptor(Model).IsTphDescriminatorAdvancedNamingSupported;
        }
    }
}
