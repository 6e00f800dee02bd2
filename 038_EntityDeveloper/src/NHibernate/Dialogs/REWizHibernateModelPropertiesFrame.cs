/*
 * Wraps the Hibernate model properties panel as one page of a wizard, handing it the current model
 * when the page is shown and committing its edits when the page is left. Before the panel is
 * loaded, a SQLite server turns off schema-name preservation in the model settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs.NHibernate;

namespace EntityDeveloper.NHibernate.Dialogs
{
	/// <summary>
	/// REWizHibernateModelPropertiesFrame class is the wizard page for setting main model properties.
	/// </summary>
	/// <exclude/>
	public class REWizHibernateModelPropertiesFrame : EntityDeveloper.REWizBaseFrame
	{
		private HibernateModelPropertiesFrame hibernateModelPropertiesFrame1;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public REWizHibernateModelPropertiesFrame()
		{
			InitializeComponent();
		}

		public override bool OnActivate()
		{
			if (Services.GetVendor(Model) != null &&
				Services.GetVendor(Model).ServerInfo.ServerType == ServerType.SQLite)
			{
				// This runs before SetCurrentModel, so the panel shows the changed setting.
				Model.Settings.PreserveSchemaName = false;
			}

			if (Model != null)
			{
				this.hibernateModelPropertiesFrame1.SetCurrentModel((HibernateContextModel)Model);
			}	
			
			return base.OnActivate();
		}

		public override bool OnDeactivate()
		{
			// The panel's changes go into the model before the base class handles leaving the
			// page.
			hibernateModelPropertiesFrame1.AcceptChanges();
			return base.OnDeactivate();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.hibernateModelPropertiesFrame1 = new EntityDeveloper.EditorDialogs.NHibernate.HibernateModelPropertiesFrame();
			this.SuspendLayout();
			// 
			// hibernateModelPropertiesFrame1
			// 
			this.hibernateModelPropertiesFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.hibernateModelPropertiesFrame1.DialogText = null;
			this.hibernateModelPropertiesFrame1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.hibernateModelPropertiesFrame1.Location = new System.Drawing.Point(10, 10);
			this.hibernateModelPropertiesFrame1.MinimumSize = new System.Drawing.Size(550, 391);
			this.hibernateModelPropertiesFrame1.SetHibernateModel(null);
			this.hibernateModelPropertiesFrame1.SetCurrentModel(null);
			this.hibernateModelPropertiesFrame1.Name = "hibernateModelPropertiesFrame";
			this.hibernateModelPropertiesFrame1.Size = new System.Drawing.Size(550, 391);
			this.hibernateModelPropertiesFrame1.TabIndex = 0;
			this.HelpKeyword = HelpKeywords.ModelProperties;
			// 
			// REWizHibernateModelPropertiesFrame
			// 
			this.Controls.Add(this.hibernateModelPropertiesFrame1);
			this.Name = "REWizHibernateModelPropertiesFrame";
			this.Size = new System.Drawing.Size(570, 411);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Overrides the Component.Dispose() method.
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
	}
}
