/*
 * Adds check boxes for detecting many-to-many associations and TPT inheritances to the LinqConnect
 * reverse-engineering wizard page and ties them to the model settings. OnActivate loads the boxes
 * from the settings and OnDeactivate writes them back. Both steps are skipped while Model is null.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace EntityDeveloper
{
	internal class ModelPropertiesWizardFrame : REWizLinqModelPropertiesFrame
	{
		private IContainer components;
		private System.Windows.Forms.CheckBox chbDetectManyToMany;
		private System.Windows.Forms.CheckBox chbDetectTPTInheritance;

		public ModelPropertiesWizardFrame()
		{
			InitializeComponent();
		}

		public override bool OnDeactivate()
		{
			// The settings are written whatever the base returns, and the base result is passed on
			// unchanged.
			bool result = base.OnDeactivate();

			if (Model != null)
			{
				Model.Settings.DetectManyToManyAssociations = this.chbDetectManyToMany.Checked;
				Model.Settings.DetectTPTInheritance = this.chbDetectTPTInheritance.Checked;
			}

			return result;
		}

		public override bool OnActivate()
		{
			// The base result is ignored, so activation always reports true.
			base.OnActivate();

			if (Model != null)
			{
				this.chbDetectManyToMany.Checked = Model.Settings.DetectManyToManyAssociations;
				this.chbDetectTPTInheritance.Checked = Model.Settings.DetectTPTInheritance;
			}

			return true;
		}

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
			this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chbConnectionStringInAppConfig
			// 
			this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(36, 269);
			this.chbConnectionStringInAppConfig.TabIndex = 18;
			// 
			// tbConnectionStringName
			// 
			this.tbConnectionStringName.Location = new System.Drawing.Point(55, 291);
			this.tbConnectionStringName.TabIndex = 19;
			// 
			// chbDetectManyToMany
			// 
			this.chbDetectManyToMany.AutoSize = true;
			this.chbDetectManyToMany.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.chbDetectManyToMany.Location = new System.Drawing.Point(36, 209);
			this.chbDetectManyToMany.Name = "chbDetectManyToMany";
			this.chbDetectManyToMany.Size = new System.Drawing.Size(216, 17);
			this.chbDetectManyToMany.TabIndex = 16;
			this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
			this.chbDetectManyToMany.UseVisualStyleBackColor = true;
			this.toolTip1.SetToolTip(chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatical" +
					"ly.");
			// 
			// chbDetectTPTInheritance
			// 
			this.chbDetectTPTInheritance.AutoSize = true;
			this.chbDetectTPTInheritance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.chbDetectTPTInheritance.Location = new System.Drawing.Point(36, 239);
			this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
			this.chbDetectTPTInheritance.Size = new System.Drawing.Size(224, 17);
			this.chbDetectTPTInheritance.TabIndex = 17;
			this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
			this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
			this.toolTip1.SetToolTip(chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automati" +
					"cally.");
			// 
			// REWizLinqConnectModelPropertiesFrame
			// 
			this.Controls.Add(this.chbDetectTPTInheritance);
			this.Controls.Add(this.chbDetectManyToMany);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.REWizLinqConnectModelPropertiesFrame;
			this.Name = "REWizLinqConnectModelPropertiesFrame";
			this.Size = new System.Drawing.Size(507, 329);
			this.Controls.SetChildIndex(this.chbConnectionStringInAppConfig, 0);
			this.Controls.SetChildIndex(this.tbConnectionStringName, 0);
			this.Controls.SetChildIndex(this.chbDetectManyToMany, 0);
			this.Controls.SetChildIndex(this.chbDetectTPTInheritance, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
