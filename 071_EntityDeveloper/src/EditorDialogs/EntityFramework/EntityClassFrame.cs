/*
 * Builds the general page of the entity class dialog. On top of the shared class page it adds an
 * entity set box and a storage entity combo, and it edits the class's table mappings as the combo
 * changes. InitControlsValues fills both controls and only then attaches the combo's change
 * handler. Each later selection creates, retargets or clears table mappings and refreshes the
 * property grid. For a new class with mapping sync active, the Entity setter records the first
 * mapped table, and AcceptChanges deletes that table if no mapping still uses it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using DevExpress.XtraEditors.Controls;
using EntityDeveloper.Storage;
using System.ComponentModel.Design;
using System.Reflection;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    internal class EntityClassFrame : ClassFrame
    {
        /// <summary>
        /// Holds the table of the first mapping at the moment a new class was assigned. It stays
        /// null unless IsNewClass was already true and mapping sync was active when Entity was set.
        /// </summary>
        StorageEntity oldStorageEntity;
        private bool isNew;
        private IContainer components;
        private TextBox tbEntitySet;
        private Label lbEntitySet;
        private ComboBoxEdit cbStorage;
        private Label lbStorage;

        public EntityClassFrame()
        {
            InitializeComponent();

            HelpKeyword = HelpKeywords.EFClassGeneralPage;
        }

        #region IClassDialog Members: Initializing

        #region InitControlsValues
        protected override void InitControlsValues()
        {
            base.InitControlsValues();

            var classMapping = Entity.ClassMapping;

            // A derived class shares its base class's entity set, so the box only shows the base
            // value and cannot be edited.
            if (Entity.BaseClass != null)
            {
                tbEntitySet.Enabled = false;
                tbEntitySet.Text = ((EntityClass) Entity.BaseClass).EntitySet;
            }
            else
            {
                tbEntitySet.Text = Entity.EntitySet;
            }


            // The combo can represent only one table, so with two or more table mappings, or with
            // a Query View, it is disabled and shows an explanatory text instead of a choice.
            if (classMapping.TableMappings.Count > 1)
            {
                cbStorage.Enabled = false;
                cbStorage.Text = "< complex mapping to several tables is used >";
            }
            else if (!string.IsNullOrEmpty(classMapping.QueryView))
            {
                cbStorage.Enabled = false;
                cbStorage.Text = "< Query View is used for entity mapping >";
            }
            else
            {
                cbStorage.Enabled = true;
                cbStorage.Properties.Items.Add("(None)");
                // The items are '(None)' followed by all storage entities, sorted by name.
                cbStorage.Properties.Items.AddRange(Entity.Model.StorageModel.Entities.ToList().OrderBy(e => e.Name).ToList());
                cbStorage.SelectedItem = classMapping.GetDefaultStorageEntity();

                if (cbStorage.SelectedItem == null)
                    cbStorage.SelectedItem = "(None)";
            }

            // The handler is attached after the initial selection so that filling the combo does
            // not run the mapping changes in cbStorage_EditValueChanged.
            cbStorage.EditValueChanged += cbStorage_EditValueChanged;
            UpdateStorageTableButton();
        }

        protected override PropertyMappingsViewGrid CreatePropertyGrid()
        {
            return new EntityPropertyGrid();
        }

        /// <summary>
        /// Before the popup opens, this writes a default popup size into the repository item's
        /// non-public property store: the combo's width and 150 pixels high. An existing entry is
        /// left unchanged.
        /// </summary>
        private void cbStorage_QueryPopUp(object sender, CancelEventArgs e)
        {
            var combobox = (ComboBoxEdit) sender;
            FieldInfo field = typeof(RepositoryItem).GetField("_propertyStore", BindingFlags.NonPublic | BindingFlags.Instance);
            var hashtable = (HybridDictionary) typeof(RepositoryItem).GetProperty("PropertyStore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combobox.Properties, null);
            if (hashtable["ComboPopupSize"] == null)
            {
                hashtable["ComboPopupSize"] = new System.Drawing.Size(combobox.Size.Width, 150);
            }
        }

        /// <summary>
        /// Picking a storage entity reuses the default table mapping and points it at the new
        /// table, or creates a mapping when none exists; either way MapUnmappedColumns then maps
        /// the remaining columns. Reselecting the already mapped table changes nothing. Picking
        /// '(None)' removes every table mapping.
        /// </summary>
        void cbStorage_EditValueChanged(object sender, EventArgs e)
        {
            if (cbStorage.SelectedItem is StorageEntity)
            {
                var classMapping = Entity.ClassMapping;
                var mapping = classMapping.GetDefaultTableMapping();
                if (mapping == null)
                {
                    mapping = new EntityTableMapping(Entity, (StorageEntity) cbStorage.SelectedItem);
                    mapping.MapUnmappedColumns();
                    classMapping.TableMappings.Add(mapping);
                    propertyMappingsViewGrid.RefreshDataSource();
                }
                else
                {
                    if (mapping.Table != (StorageEntity) cbStorage.SelectedItem)
                    {
                        mapping.Table = (StorageEntity) cbStorage.SelectedItem;
                        mapping.MapUnmappedColumns();
                        propertyMappingsViewGrid.RefreshDataSource();
                    }
                }
            }
            else
            {
                var classMapping = Entity.ClassMapping;
                classMapping.TableMappings.Clear();
                propertyMappingsViewGrid.RefreshDataSource();
            }

            UpdateStorageTableButton();

            cbStorage.Focus();
        }

        /// <summary>
        /// The BeginUpdate/EndUpdate pairs here and in RefreshStorageColumnEditor have nothing
        /// between them. They only take each editor through an update cycle after the class name
        /// changes, without altering its items.
        /// </summary>
        protected override void NameValueChanged()
        {
            cbStorage.Properties.BeginUpdate();
            cbStorage.Properties.EndUpdate();

            ((EntityPropertyGrid)propertyMappingsViewGrid).RefreshStorageColumnEditor();
        }

        /// <summary>
        /// Buttons[0] is the ellipsis Edit button inserted in InitializeComponent. It is shown only
        /// while a real storage entity is selected.
        /// </summary>
        void UpdateStorageTableButton()
        {
            cbStorage.Properties.Buttons[0].Visible = cbStorage.SelectedItem is StorageEntity;
        }
        #endregion

        #endregion

        #region IClassDialog Members: Finalizing
        /// <summary>
        /// Any exception is reported, and DialogResult is reset to None, which keeps the owning
        /// dialog open.
        /// </summary>
        public override void AcceptChanges()
        {
            try
            {
                base.AcceptChanges();

                CheckPropertyFromTextBox(Entity, "EntitySet", tbEntitySet, null);

                // For a new class, the table recorded when Entity was set is deleted once no table
                // mapping refers to it. For example, if the combo moved the mapping from table A
                // to table B, A is removed.
                if (isNew)
                {
                    if (Services.GetModelMappingSyncService(Entity.Model).Active && oldStorageEntity != null 
                        && !Entity.ClassMapping.TableMappings.Any(m => Equals(m.Table, oldStorageEntity)))
                    {
                        Entity.Model.StorageModel.DeleteEntity(oldStorageEntity, false);
                    }
                }
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, exception);
                GetBaseDialog.DialogResult = DialogResult.None;
            }
        }
        #endregion

        /// <summary>
        /// The drop-down button is ignored. The ellipsis button opens the table editor for the
        /// selected storage entity.
        /// </summary>
        void cbStorage_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Combo)
                return;

            if (e.Button.Kind == ButtonPredefines.Ellipsis)
            {
                var storageEntity = cbStorage.SelectedItem as StorageEntity;
                if (storageEntity != null)
                {
                    cbStorage.Properties.BeginUpdate();
                    ((IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowTableEditor(storageEntity, true);
                    cbStorage.Properties.EndUpdate();
                }
            }
        }

        /// <summary>
        /// This applies only to root classes whose entity set is still unset. The name part parsed
        /// from the typed text, without its namespace and generic parts, is passed to
        /// GetValidEntitySetName; an empty name clears the box.
        /// </summary>
        void tbName_TextChanged(object sender, EventArgs e)
        {
            // set default entity set name
            if (Entity.BaseClass == null && string.IsNullOrEmpty(Entity.EntitySetInternal))
            {
                if (!string.IsNullOrEmpty(tbName.Text))
                {
                    string ns, name, generic;
                    BaseClass.ParseClassName(tbName.Text, out name, out ns, out generic);
                    tbEntitySet.Text = !string.IsNullOrEmpty(name) ? Class.GetValidEntitySetName(Entity, name) : string.Empty;
                }
                else
                {
                    tbEntitySet.Text = string.Empty;
                }
            }
        }

        public bool IsNewClass
        {
            get { return isNew; }
            set { isNew = value; }
        }

        /// <summary>
        /// The setter stores the class first because the getter reads it back. IsNewClass must be
        /// set before Entity, or oldStorageEntity is not captured.
        /// </summary>
        public EntityClass Entity
        {
            get { return (EntityClass) base.ModifiedClass; }
            set
            {
                base.ModifiedClass = value;
                if (Services.GetModelMappingSyncService(Entity.Model).Active && IsNewClass)
                {
                    if (Entity.ClassMapping.TableMappings.Count > 0)
                    {
                        var tableMapping = Entity.ClassMapping.TableMappings.First();
                        oldStorageEntity = (StorageEntity) tableMapping.Table;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds the storage combo and entity set box to the top panel, which is enlarged to 100
        /// pixels high. The combo gets an ellipsis Edit button at index 0, with ActionButtonIndex 1
        /// for the drop-down button, no free-text editing, and the ButtonClick and QueryPopUp
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbEntitySet = new System.Windows.Forms.Label();
            this.tbEntitySet = new System.Windows.Forms.TextBox();
            this.cbStorage = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbStorage = new System.Windows.Forms.Label();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbAccess
            // 
            this.lbAccess.TabIndex = 7;
            // 
            // cbAccess
            // 
            this.cbAccess.TabIndex = 8;
            // 
            // tbName
            // 
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            this.tbName.Location = new System.Drawing.Point(93, 9);
            this.tbName.Size = new System.Drawing.Size(155, 21);
            // 
            // pnTop
            // 
            this.pnTop.Controls.Add(this.cbStorage);
            this.pnTop.Controls.Add(this.lbStorage);
            this.pnTop.Controls.Add(this.tbEntitySet);
            this.pnTop.Controls.Add(this.lbEntitySet);
            this.pnTop.Size = new System.Drawing.Size(541, 100);
            this.pnTop.Controls.SetChildIndex(this.lbEntitySet, 0);
            this.pnTop.Controls.SetChildIndex(this.tbEntitySet, 0);
            this.pnTop.Controls.SetChildIndex(this.lbStorage, 0);
            this.pnTop.Controls.SetChildIndex(this.cbStorage, 0);
            this.pnTop.Controls.SetChildIndex(this.lbName, 0);
            this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.tbName, 0);
            this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
            // 
            // lbEntitySet
            // 
            this.lbEntitySet.AutoSize = true;
            this.lbEntitySet.Location = new System.Drawing.Point(9, 66);
            this.lbEntitySet.Name = "lbEntitySet";
            this.lbEntitySet.Size = new System.Drawing.Size(58, 13);
            this.lbEntitySet.TabIndex = 5;
            this.lbEntitySet.Text = "&Entity Set:";
            // 
            // tbEntitySet
            // 
            this.tbEntitySet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbEntitySet.Location = new System.Drawing.Point(93, 63);
            this.tbEntitySet.Name = "tbEntitySet";
            this.tbEntitySet.Size = new System.Drawing.Size(155, 21);
            this.tbEntitySet.TabIndex = 6;
            // 
            // cbStorage
            // 
            this.cbStorage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbStorage.Location = new System.Drawing.Point(93, 36);
            this.cbStorage.Properties.Buttons.Insert(0, new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) { Caption = "Edit" });
            this.cbStorage.Properties.ActionButtonIndex = 1;
            this.cbStorage.Properties.PopupSizeable = true;
            this.cbStorage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbStorage.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbStorage_ButtonClick);
            this.cbStorage.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbStorage_QueryPopUp);
            this.cbStorage.Name = "cbStorage";
            this.cbStorage.Size = new System.Drawing.Size(155, 21);
            this.cbStorage.TabIndex = 4;
            // 
            // lbStorage
            // 
            this.lbStorage.AutoSize = true;
            this.lbStorage.Location = new System.Drawing.Point(9, 39);
            this.lbStorage.Name = "lbStorage";
            this.lbStorage.Size = new System.Drawing.Size(49, 13);
            this.lbStorage.TabIndex = 3;
            this.lbStorage.Text = "&Storage Entity:";
            // 
            // EntityClassFrame
            // 
            this.Name = "EntityClassFrame";
            this.Size = new System.Drawing.Size(630, 351);
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
