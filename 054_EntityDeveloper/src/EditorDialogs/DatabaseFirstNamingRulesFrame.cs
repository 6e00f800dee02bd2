/*
 * A Windows Forms frame that adds database-first naming options to the base naming-rules frame: a
 * schema-prefix checkbox, pluralization of collection navigation properties, and an entity set
 * pluralization choice. Init stores the settings and hands their entity and member rules to
 * InitFrame. InitControls reads DatabaseFirstSettings to fill these controls, so the settings must
 * be set before it runs. AcceptChanges lets the base frame save first, then writes these controls
 * back into the same settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EditorDialogs
{
	public class DatabaseFirstNamingRulesFrame : NamingRulesFrame
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chkPluralizeManyNavigationProperty;
		private System.Windows.Forms.ComboBox cbClassEntitySetPluralization;
		private System.Windows.Forms.Label lbClassSetPluralization;
		private System.Windows.Forms.CheckBox chkAddSchemaName;

		public DatabaseFirstNamingRulesFrame()
		{
			InitializeComponent();
			// Defaults to true, so the pluralization label and combo are shown unless a caller
			// clears this before InitControls runs.
			this.EntitySetPluralizationSupport = true;
			this.cbMemberRemoveIinvalidCharacters.Visible = true;
			this.cbObjectRemoveIinvalidCharacters.Visible = true;			
		}

		protected override string[] SupportNameCaseNames
		{
			get
			{
				// Offers every NameCase name except FirstLetterLowercase.
				return Enum.GetNames(typeof(NameCase)).Where(
					i => i != Enum.GetName(typeof(NameCase), NameCase.FirstLetterLowercase)).ToArray();
			}
		}

		public void Init(DatabaseFirstSettings databaseFirstSettings)
		{
			this.DatabaseFirstSettings = databaseFirstSettings;
			InitFrame(this.DatabaseFirstSettings.EntityRules, this.DatabaseFirstSettings.MemberRules);
		}

		public DatabaseFirstSettings DatabaseFirstSettings { get; private set; }

		public bool EntitySetPluralizationSupport { get; set; }

		protected override void InitControls()
		{
			if (this.EntitySetPluralizationSupport)
			{
				this.lbClassSetPluralization.Visible =
					this.cbClassEntitySetPluralization.Visible = true;
				// The items are the Pluralization enum names, so the ToString value selected below
				// and the Enum.Parse in AcceptChanges both match these strings.
				this.cbClassEntitySetPluralization.Items.AddRange(Enum.GetNames(typeof(Pluralization)));
			}
			else
			{
				this.lbClassSetPluralization.Visible =
					this.cbClassEntitySetPluralization.Visible = false;
			}

			this.chkAddSchemaName.Checked = DatabaseFirstSettings.UseSchemaAsPrefix;
			this.chkPluralizeManyNavigationProperty.Checked = DatabaseFirstSettings.PluralizeCollectionNavigationPropertyName;
			// When support is off the list has no items, so no item gets selected.
			this.cbClassEntitySetPluralization.SelectedItem = 
				this.DatabaseFirstSettings.EntitySetRules.Pluralization.ToString();

			this.ObjectGroupText = "Class and Method &Names";
			this.MemberGroupText = "Class &Properties' Names";

			base.InitControls();
		}

		public override void AcceptChanges()
		{
			base.AcceptChanges();

			if (this.EntitySetPluralizationSupport)
			{
				// Runs only when the combo was filled. DropDownList style limits the selection to
				// one of the enum names.
				this.DatabaseFirstSettings.EntitySetRules.Pluralization = (Pluralization) 
					Enum.Parse(typeof (Pluralization), this.cbClassEntitySetPluralization.SelectedItem.ToString());
			}
            
			this.DatabaseFirstSettings.UseSchemaAsPrefix = this.chkAddSchemaName.Checked;
			this.DatabaseFirstSettings.PluralizeCollectionNavigationPropertyName = chkPluralizeManyNavigationProperty.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.chkPluralizeManyNavigationProperty = new System.Windows.Forms.CheckBox();
			this.cbClassEntitySetPluralization = new System.Windows.Forms.ComboBox();
			this.lbClassSetPluralization = new System.Windows.Forms.Label();
			this.chkAddSchemaName = new System.Windows.Forms.CheckBox();
			this.gbObjectNames.SuspendLayout();
			this.gbMemberNames.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbObjectNames
			// 
			this.gbObjectNames.Controls.Add(this.cbClassEntitySetPluralization);
			this.gbObjectNames.Controls.Add(this.lbClassSetPluralization);
			this.gbObjectNames.Controls.Add(this.chkAddSchemaName);
			this.gbObjectNames.Controls.SetChildIndex(this.chkAddSchemaName, 0);
			this.gbObjectNames.Controls.SetChildIndex(this.lbClassSetPluralization, 0);
			this.gbObjectNames.Controls.SetChildIndex(this.cbClassEntitySetPluralization, 0);
			// 
			// gbMemberNames
			// 
			this.gbMemberNames.Controls.Add(this.chkPluralizeManyNavigationProperty);
			this.gbMemberNames.Location = new System.Drawing.Point(260, 10);
			this.gbMemberNames.Controls.SetChildIndex(this.chkPluralizeManyNavigationProperty, 0);
			// 
			// chkPluralizeManyNavigationProperty
			// 
			this.chkPluralizeManyNavigationProperty.AutoSize = true;
			this.chkPluralizeManyNavigationProperty.Location = new System.Drawing.Point(6, 236);
			this.chkPluralizeManyNavigationProperty.Name = "chkPluralizeManyNavigationProperty";
			this.chkPluralizeManyNavigationProperty.Size = new System.Drawing.Size(223, 17);
			this.chkPluralizeManyNavigationProperty.TabIndex = 34;
			this.chkPluralizeManyNavigationProperty.Text = "Pl&uralize  collection  navigation  properties";
			this.chkPluralizeManyNavigationProperty.UseVisualStyleBackColor = true;
			// 
			// cbClassEntitySetPluralization
			// 
			this.cbClassEntitySetPluralization.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbClassEntitySetPluralization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbClassEntitySetPluralization.FormattingEnabled = true;
			this.cbClassEntitySetPluralization.Location = new System.Drawing.Point(126, 260);
			this.cbClassEntitySetPluralization.Name = "cbClassEntitySetPluralization";
			this.cbClassEntitySetPluralization.Size = new System.Drawing.Size(108, 21);
			this.cbClassEntitySetPluralization.TabIndex = 17;
			// 
			// lbClassSetPluralization
			// 
			this.lbClassSetPluralization.AutoSize = true;
			this.lbClassSetPluralization.Location = new System.Drawing.Point(6, 263);
			this.lbClassSetPluralization.Name = "lbClassSetPluralization";
			this.lbClassSetPluralization.Size = new System.Drawing.Size(111, 13);
			this.lbClassSetPluralization.TabIndex = 16;
			this.lbClassSetPluralization.Text = "&EntitySet Pluralization:";
			// 
			// chkAddSchemaName
			// 
			this.chkAddSchemaName.AutoSize = true;
			this.chkAddSchemaName.Location = new System.Drawing.Point(6, 236);
			this.chkAddSchemaName.Name = "chkAddSchemaName";
			this.chkAddSchemaName.Size = new System.Drawing.Size(127, 17);
			this.chkAddSchemaName.TabIndex = 15;
			this.chkAddSchemaName.Text = "&Add schema as prefix";
			this.chkAddSchemaName.UseVisualStyleBackColor = true;
			// 
			// DatabaseFirstNamingRulesFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DatabaseFirstNamingRulesFrame";
			this.gbObjectNames.ResumeLayout(false);
			this.gbObjectNames.PerformLayout();
			this.gbMemberNames.ResumeLayout(false);
			this.gbMemberNames.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
