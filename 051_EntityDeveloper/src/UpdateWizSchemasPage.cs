/*
 * Wizard page that lists database schemas as checkable tree nodes and narrows the wizard's
 * database and model data sources to the checked ones. Entering forward clears prior state, and
 * after the page is shown VisitModel loads both sources and either fills the tree or skips ahead.
 * Leaving forward applies the checkboxes to both sources. Returning backward restores the model
 * schemas from a cache, or keeps stepping back in modes where this page is skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell.Interfaces;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper {
	internal class UpdateWizSchemasPage : UpdateWizardPageBase {
		/// <summary>
		/// Snapshot of the model schemas taken in VisitModel, used to undo OnDeactivate's removals
		/// when the user navigates back to this page.
		/// </summary>
		private List<DbSchema> modelSchemasCache;
		private System.ComponentModel.IContainer components;
		private Label lbHeaderBorder;
		private TreeView tvDatabases;
		private ImageList imageList;

		public UpdateWizSchemasPage(UpdateWizard wizard) : base(wizard) {
			InitializeComponent();
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			lbHeaderSubtitle.Text = "Choose database schemas to compare with the model.";
			switch (this.Wizard.WizardMode) {
				case UpdateWizardMode.UpdateFromDatabase:
					HelpKeyword = HelpKeywords.UpdateFromDatabaseChooseDatabaseSchemas;
					break;
				case UpdateWizardMode.UpdateToDatabase:
					HelpKeyword = HelpKeywords.UpdateToDatabaseChooseDatabaseSchemas;
					break;
				case UpdateWizardMode.GenerateCreateScript:
					break;
				default:
					throw new NotFiniteNumberException("Wizard.WizardMode");
			}
		}

		protected override bool OnAfterShow(bool forward) {
			if (forward) {
				this.wizard.ForceUpdate();
				try {
					Wait.Start();
					VisitModel();
				}
				catch (Exception e) {
					throw new EDApplicationException(e.InnerException != null ? e.InnerException.Message : e.Message);
				}
				finally {
					Wait.Stop();
				}
				CanNext = true;
			}
			return base.OnAfterShow(forward);
		}

		protected override bool OnActivate(bool forward) {
			if (forward) {
				modelSchemasCache = new List<DbSchema>();
				tvDatabases.Nodes.Clear();
				this.Wizard.ModelDataSource = null;
				this.Wizard.DatabaseDataSource = null;
				CanNext = false;
			}
			else {
				// In these modes VisitModel moves straight past this page, so stepping back onto
				// it must continue to the previous page.
				if (Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript || Wizard.RecreateDatabase) {
					Wizard.Prev();
				}
				else {
					// Replaces the model schemas with the snapshot, so schemas dropped for
					// unchecked nodes on the last forward pass reappear.
					this.Wizard.ModelDataSource.Schemas.RemoveAll(delegate { return true; });
					this.Wizard.ModelDataSource.Schemas.AddRange(modelSchemasCache);
				}
			}
			return base.OnActivate(forward);
		}

		private void VisitModel() {
			this.Wizard.InitDataSources();
			modelSchemasCache.AddRange(this.Wizard.ModelDataSource.Schemas);

			if (Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript || Wizard.RecreateDatabase) {
				// When there is nothing to compare, IsFinish makes the next forward step close the
				// wizard in OnDeactivate instead of advancing.
				IsFinish = Wizard.ModelDataSource.Schemas.Count == 0;
				if (Wizard.ModelDataSource.Schemas.Count == 0) {
					Messages.ShowMessage(Windows.DialogOwner, "No objects found.", "Entity Developer");
				} else {
					Wizard.Next();
				}
			}
			else {
				IsFinish = Wizard.DatabaseDataSource.Schemas.Count == 0;
				if (Wizard.DatabaseDataSource.Schemas.Count == 0) {
					Messages.ShowMessage(Windows.DialogOwner, "No schemas found.", "Entity Developer");
				}
				else {
					this.Wizard.DatabaseDataSource.Schemas.Sort(delegate(DbSchema p1, DbSchema p2) { return p1.Name.CompareTo(p2.Name); });

					string defaultSchemaTitle = string.Format("< Default {0} >", this.Wizard.TargetServer.RootObjectName);
					foreach (DbSchema schema in this.Wizard.DatabaseDataSource.Schemas) {
						TreeNode node = new TreeNode(!string.IsNullOrEmpty(schema.Name) ? schema.Name : defaultSchemaTitle);
						node.Tag = schema;
						// Schemas already in the model are pre-checked by exact name; if the model
						// has no schemas, only the vendor's current schema is checked. For
						// example, a model holding schema A checks only node A.
						node.Checked = this.Wizard.ModelDataSource.Schemas.Count > 0
							? this.Wizard.ModelDataSource.Schemas.Exists(delegate(DbSchema s) { return s.Name == schema.Name; })
							: schema.Name == Services.GetVendor(this.Wizard.Model).CurrentSchema;
						tvDatabases.Nodes.Add(node);
					}

					// When the server has no schema support the list offers no real choice, so the
					// wizard advances on its own.
					if (!this.Wizard.TargetServer.IsSchemasSupported) {
						this.Wizard.Next();
					}
				}
			}
		}
		protected override bool OnDeactivate(bool forward) {
			if (forward) {
				if (IsFinish) {
					wizard.CloseWizard();
					return false;
				}
				Vendor vendor = Services.GetVendor(this.Wizard.Model);
				if (vendor != null) {
					ServerInfoBase info = vendor.ServerInfo;
					bool caseSensitive = info.CaseSensitive;
					foreach (TreeNode schemaNode in tvDatabases.Nodes) {
						if (!schemaNode.Checked) {
							// Unchecked nodes drop the schema from the database source and remove
							// model schemas of the same name, ignoring case unless the server is
							// case-sensitive.
							this.Wizard.DatabaseDataSource.Schemas.Remove(schemaNode.Tag as DbSchema);
							this.Wizard.ModelDataSource.Schemas.RemoveAll(
								delegate(DbSchema s) {
									return string.Compare(s.Name, (schemaNode.Tag as DbSchema).Name, !caseSensitive) == 0;
								});
						}
						else {
							if (!this.Wizard.DatabaseDataSource.Schemas.Contains(schemaNode.Tag as DbSchema)) {
								this.Wizard.DatabaseDataSource.Schemas.Add(schemaNode.Tag as DbSchema);
							}

							// Only in these two modes does a checked schema that is missing from
							// the model get a new model schema of that name.
							if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase || Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript) {
								if (!this.Wizard.ModelDataSource.Schemas.Exists(
									delegate(DbSchema s) {
										return string.Compare(s.Name, (schemaNode.Tag as DbSchema).Name, !caseSensitive) == 0;
									})) {

									DbSchema schema = this.Wizard.ModelDataSource.AddNewSchema();
									schema.Name = (schemaNode.Tag as DbSchema).Name;
								}
							}
						}
					}
				}
			}
			return base.OnDeactivate(forward);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateWizSchemasPage));
			this.lbHeaderBorder = new System.Windows.Forms.Label();
			this.tvDatabases = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Controls.Add(this.tvDatabases);
			this.pnPage.Location = new System.Drawing.Point(0, 77);
			this.pnPage.Margin = new System.Windows.Forms.Padding(4);
			this.pnPage.Size = new System.Drawing.Size(656, 382);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(101, 13);
			this.lbHeaderTitle.Text = "Choose schemas";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(587, 32);
			this.lbHeaderSubtitle.Text = "Choose database schemas to compare with the model.";
			// 
			// lbHeaderBorder
			// 
			this.lbHeaderBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbHeaderBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbHeaderBorder.Location = new System.Drawing.Point(0, 57);
			this.lbHeaderBorder.Name = "lbHeaderBorder";
			this.lbHeaderBorder.Size = new System.Drawing.Size(492, 2);
			this.lbHeaderBorder.TabIndex = 0;
			// 
			// tvDatabases
			// 
			this.tvDatabases.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tvDatabases.CheckBoxes = true;
			this.tvDatabases.ImageIndex = 0;
			this.tvDatabases.ImageList = this.imageList;
			this.tvDatabases.Location = new System.Drawing.Point(19, 20);
			this.tvDatabases.Name = "tvDatabases";
			this.tvDatabases.SelectedImageIndex = 0;
			this.tvDatabases.ShowLines = false;
			this.tvDatabases.ShowPlusMinus = false;
			this.tvDatabases.ShowRootLines = false;
			this.tvDatabases.Size = new System.Drawing.Size(451, 244);
			this.tvDatabases.TabIndex = 0;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Database.png");
			// 
			// UpdateWizSchemasPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "UpdateWizSchemasPage";
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
