/*
 * Property grid for the Entity Framework class and complex type pages. It adds a type drop-down, a
 * Default Value column and, for entity classes only, a Storage Column column whose drop-down lists
 * the columns of the class's mapped tables. Rows come from EntityPropertyDataSource objects made
 * in CreatePropertyDataSource. Each time SetColumnsEditable runs for a row, the storage column
 * list is rebuilt and its Edit button is shown or hidden. CustomNodeCellEdit applies that
 * drop-down only to editable rows of entity classes mapped to at least one table without a Query
 * View.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    public class EntityPropertyGrid : PropertyMappingsViewGrid
    {
        /// <summary>
        /// A combo item that wraps a storage column; a null Column stands for '(None)'. Two items
        /// with null columns are equal, and an item with a column compares by that column. A
        /// null-column item compared with any other object falls back to reference equality.
        /// </summary>
        internal class StorageColumnItem
        {
            private EntityClass _entity;
            public StorageColumn Column;

            public StorageColumnItem(StorageColumn storageColumn, EntityClass entity)
            {
                Column = storageColumn;
                _entity = entity;
            }

            public override bool Equals(object obj)
            {
                if (obj is StorageColumnItem && ((StorageColumnItem)obj).Column == null && Column == null)
                    return true;

                if (obj is StorageColumnItem && Column != null)
                {
                    return Column.Equals(((StorageColumnItem)obj).Column);
                }

                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                if (Column != null)
                {
                    return Column.GetHashCode();
                }

                return base.GetHashCode();
            }

            /// <summary>
            /// When the class maps to more than one table, the column is qualified with its table.
            /// For example, column Id of table Orders shows as 'Orders.Id'; with a single table it
            /// shows as 'Id'.
            /// </summary>
            public override string ToString()
            {
                if (Column == null)
                    return "(None)";

                return _entity.ClassMapping.TableMappings.Count > 1 ? Column.Parent.Name + "." + Column.Name : Column.Name;
            }
        }

        private RepositoryItemComboBox riComboBoxEdit;
        private TreeListColumn tlcDefaultValue;
        private RepositoryItemComboBox riStorageColumnMappingComboBoxEdit;
        private IContainer components;

        public EntityPropertyGrid()
        {
            InitializeComponent();

            riStorageColumnMappingComboBoxEdit = new RepositoryItemComboBox();
            riComboBoxEdit = new RepositoryItemComboBox();
            tlcDefaultValue = new TreeListColumn();

            // The type list starts with every EntityDataType value, and Init appends the model's
            // own object types.
            foreach (EntityDataType type in Enum.GetValues(typeof(EntityDataType)))
                riComboBoxEdit.Items.Add(type);

            riComboBoxEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            riComboBoxEdit.SelectedIndexChanged += riComboBoxEdit_SelectedIndexChanged;

            tlcType.ColumnEdit = riComboBoxEdit;

            riStorageColumnMappingComboBoxEdit.LookAndFeel.UseDefaultLookAndFeel = false;
            riStorageColumnMappingComboBoxEdit.LookAndFeel.UseWindowsXPTheme = false;
            riStorageColumnMappingComboBoxEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            riStorageColumnMappingComboBoxEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            riStorageColumnMappingComboBoxEdit.Name = "ribeColumn";
            // The ellipsis Edit button sits at index 0, which SetColumnsEditable toggles through
            // Buttons[0]. ActionButtonIndex 1 keeps the drop-down button as the action button.
            riStorageColumnMappingComboBoxEdit.Buttons.Insert(0,
                                                              new DevExpress.XtraEditors.Controls.EditorButton(
                                                                  DevExpress.XtraEditors.Controls.ButtonPredefines.
                                                                      Ellipsis, "Edit", -1, true, true, false,
                                                                  DevExpress.XtraEditors.ImageLocation.MiddleCenter,
                                                                  null));
            riStorageColumnMappingComboBoxEdit.ActionButtonIndex = 1;
            riStorageColumnMappingComboBoxEdit.ButtonClick +=
                riStorageColumnMappingComboBoxEdit_ButtonClick;

            // tlcDefaultValue
            tlcDefaultValue.Caption = "Default Value";
            tlcDefaultValue.FieldName = "DefaultValue";
            tlcDefaultValue.Name = "tlcDefaultValue";
            tlcDefaultValue.OptionsColumn.AllowMove = false;
            tlcDefaultValue.OptionsColumn.AllowMoveToCustomizationForm = false;
            tlcDefaultValue.OptionsColumn.AllowSort = false;
            tlcDefaultValue.OptionsColumn.ShowInCustomizationForm = false;
            tlcDefaultValue.Visible = true;
            tlcDefaultValue.VisibleIndex = 4;
            tlcDefaultValue.Width = 3;

            // The Default Value and Type columns both keep a fixed width of 100.
            tlcDefaultValue.OptionsColumn.FixedWidth = true;
            tlcDefaultValue.Width = 100;
            tlcType.OptionsColumn.FixedWidth = true;
            tlcType.Width = 100;

            // Removing and re-adding the mapping column places it after Default Value in the
            // column collection.
            Columns.Remove(tlcMappingColumn);
            tlcMappingColumn.Caption = "Storage Column";
            tlcMappingColumn.VisibleIndex = 6;

            RepositoryItems.AddRange(new RepositoryItem[] { riStorageColumnMappingComboBoxEdit });

            Columns.AddRange(new TreeListColumn[] {
            tlcDefaultValue,
            tlcMappingColumn});

            CustomNodeCellEdit += EntityPropertyGrid_CustomNodeCellEdit;
        }

        protected override void Init()
        {
            base.Init();

            riComboBoxEdit.Items.AddRange(GetModelObjectTypes().ToArray());
            // Only entity classes get a visible Storage Column column and its selection handler.
            tlcMappingColumn.Visible = DataSource is EntityClass;

            if (DataSource is EntityClass)
            {
                riStorageColumnMappingComboBoxEdit.SelectedIndexChanged += ribeColumn_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Rebuilds the storage column list: one '(None)' item, then every column of each table
        /// referenced by a table mapping, with tables in mapping order. Mappings without a table
        /// are skipped. For other data sources the list stays empty.
        /// </summary>
        private void RefreshDiscriminatorList()
        {
            riStorageColumnMappingComboBoxEdit.Items.Clear();

            if (DataSource is EntityClass)
            {
                riStorageColumnMappingComboBoxEdit.Items.Add(new StorageColumnItem(null, (EntityClass) DataSource));
                var items = ((EntityClass) DataSource).ClassMapping.TableMappings.Where(m => m.Table != null).Select(
                    m => m.Table);
                foreach (StorageEntity entity in items)
                {
                    foreach (StorageColumn column in entity.Columns)
                    {
                        riStorageColumnMappingComboBoxEdit.Items.Add(new StorageColumnItem(column, (EntityClass) DataSource));
                    }
                }
            }
        }

        void riComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = ((ComboBoxEdit) sender).SelectedItem;
            if (item != null)
                FocusedNode.SetValue(tlcType, item);
        }

        /// <summary>
        /// Stores the chosen StorageColumnItem in the focused row's mapping cell. It then re-runs
        /// SetColumnsEditable for that row, so the Edit button and the list follow the new mapping.
        /// </summary>
        void ribeColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = ((ComboBoxEdit) sender).SelectedItem;

            if (item != null)
            {
                FocusedNode.SetValue(tlcMappingColumn, item);                

                SetColumnsEditable(FocusedNode.GetValue(tlcObject) as IEdit);
            }
        }
        
        public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass,
                                                                            Property prop,
                                                                            PropertyMappingKey key)
        {
            return new EntityPropertyDataSource(owner, mappedClass, prop, key);
        }

        /// <summary>
        /// A null edit means there is no editable row, so Default Value is locked. The storage
        /// column cell stays editable only for an entity class with no Query View and at least one
        /// table mapping; otherwise it is made read-only.
        /// </summary>
        protected override void SetColumnsEditable(IEdit edit)
        {
            base.SetColumnsEditable(edit);
            bool canEdit = (edit != null && edit.CanEdit());

            tlcDefaultValue.OptionsColumn.AllowEdit = canEdit;

            if (DataSource is EntityClass && string.IsNullOrEmpty(((EntityClass)DataSource).ClassMapping.QueryView) &&
                ((EntityClass)DataSource).ClassMapping.TableMappings.Count > 0)
            {
                // The Edit button is shown only when the row's data source returns a storage
                // object from GetStorage.
                riStorageColumnMappingComboBoxEdit.Buttons[0].Visible = edit != null && ((EntityPropertyDataSource)edit).GetStorage() != null;
                RefreshDiscriminatorList();
            }
            else
            {
                tlcMappingColumn.OptionsColumn.AllowEdit = false;
                tlcMappingColumn.OptionsColumn.ReadOnly = true;
            }
        }

        /// <summary>
        /// The storage column drop-down is used only under the same conditions as in
        /// SetColumnsEditable, plus an editable row. All other cells keep their default editors.
        /// </summary>
        private void EntityPropertyGrid_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var o = e.Node.GetValue(tlcObject) as IEdit;
            if (e.Column == tlcMappingColumn
                && o != null && o.CanEdit() 
                && DataSource is EntityClass && string.IsNullOrEmpty(((EntityClass)DataSource).ClassMapping.QueryView) &&
                ((EntityClass)DataSource).ClassMapping.TableMappings.Count > 0)
            {
                e.RepositoryItem = riStorageColumnMappingComboBoxEdit;
            }
        }

        protected override bool IsNeedDrawDefaultColumnName(object columnValue)
        {
            return false;
        }

        /// <summary>
        /// Rows not backed by an EntityPropertyDataSource, and clicks on the drop-down button, are
        /// ignored. The ellipsis button first posts the pending cell value, then opens the column
        /// editor on the row's storage object. EndUpdate in the finally block runs even if the
        /// editor throws.
        /// </summary>
        private void riStorageColumnMappingComboBoxEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            var propertyData = FocusedNode.GetValue(tlcObject) as EntityPropertyDataSource;
            if (propertyData == null) return;

            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
                return;

            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
            {
                if (DataSource is EntityClass)
                {
                    var entity = propertyData.GetStorage();
                    if (entity != null)
                    {
                        PostEditor();
                        try
                        {
                            riStorageColumnMappingComboBoxEdit.BeginUpdate();
                            ((IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowColumnEditor(entity, true);
                        }
                        finally
                        {
                            riStorageColumnMappingComboBoxEdit.EndUpdate();
                        }
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Called from EntityClassFrame.NameValueChanged after the class name changes.
        /// </summary>
        internal void RefreshStorageColumnEditor()
        {
            riStorageColumnMappingComboBoxEdit.BeginUpdate();
            riStorageColumnMappingComboBoxEdit.EndUpdate();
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
            components = new Container();
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
    }
}
