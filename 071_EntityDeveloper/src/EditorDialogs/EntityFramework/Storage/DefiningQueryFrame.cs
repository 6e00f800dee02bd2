/*
 * Edits the defining SQL query of a storage entity. When the entity has columns but no query, the
 * editor starts from a generated SELECT of those columns. Opening the Columns tab, or accepting,
 * runs the query against the model's connection and compares the result set with the entity's
 * columns. If they differ and the user confirms, the columns are replaced. Accepting then stores
 * the name and query, and removes the entity's table mappings if the columns were replaced. The
 * columnsRegenerated flag carries that outcome from regeneration to mapping removal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using Devart.Shell;

using EntityDeveloper.Common;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.UpdatingServices;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal class DefiningQueryFrame : SqlEditorFrame
    {
        private System.ComponentModel.IContainer components;

        StorageEntity entity;
        /// <summary>
        /// Set once the user confirms a regeneration and never cleared; DeleteMappings reads it.
        /// </summary>
        bool columnsRegenerated = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// The parameters tab is removed, so only the name, SQL and columns pages remain.
        /// </summary>
        public DefiningQueryFrame(EntityContextModel contextModel, StorageEntity entity, bool isNewInstance)
            : base("Defining Query Editor")
        {
            InitializeComponent();
            this.Name = "DefiningQueryFrame";

            this.lbName.Text = "Entity &Name: ";
            this.tcPages.TabPages.Remove(this.tpParameters);

            Model = contextModel;
            IsNewInstance = isNewInstance;
            Model = contextModel;
            this.entity = entity;
            this.tbName.Text = entity.Name;
            SetModified(false);

            this.sqlTextBox.Text = this.GetDefiningQuery(entity);
            // Assigning the SQL text can mark the frame modified. When the text is just the stored
            // query, it is reset to unmodified; a generated query is left as it is.
            if (this.sqlTextBox.Text == this.entity.DefiningQuery)
                this.SetModified(false);
		    this.HelpKeyword = HelpKeywords.EditorStorageDefiningQueryGeneral;
        }

        /// <summary>
        /// Regeneration runs first with isClosing true, so a failing query throws instead of
        /// showing a message. It runs before ForcedAcceptChanges so DeleteMappings sees the flag.
        /// The method always returns true.
        /// </summary>
        public override bool AcceptChanges()
        {
            this.RegenerateColumnsIfNeeded(true);
            ForcedAcceptChanges();
            return true;
        }

        void SetEntityName()
        {
            // Only a new entity whose name was edited is renamed. An invalid name is replaced by a
            // generated valid one rather than rejected.
            if (IsNewInstance && tbName.Text != entity.Name)
            {
                if (StorageNamesValidator.IsValidEntityName(EntityContextModel.StorageModel, this.tbName.Text))
                {
                    entity.Name = tbName.Text;
                }
                else
                {
                    entity.Name = StorageNamesValidator.GetValidEntityName(EntityContextModel.StorageModel);
                }
            }
        }

        public override void ForcedAcceptChanges()
        {
            SetEntityName();
            SetDefiningQuery();
            DeleteMappings();
        }

        private void SetDefiningQuery()
        {
            entity.DefiningQuery = this.sqlTextBox.Text;
            // A non-empty query clears Schema and Source, so the entity is defined by the query
            // alone; an empty query leaves them unchanged.
            if (entity.DefiningQuery != String.Empty)
            {
                entity.Schema = String.Empty;
                entity.Source = String.Empty;
            }
        }

        private void DeleteMappings()
        {
            if (columnsRegenerated)
            {
                // Each table mapping of this entity is removed from its owning class mapping.
                List<EntityTableMapping> mappings = EntityContextModel.StorageModel.GetTableMappings(entity);
                foreach (EntityTableMapping mapping in mappings)
                    mapping.MappingClass.ClassMapping.TableMappings.Remove(mapping);
            }
        }

        /// <summary>
        /// Asks before replacing the columns. For example, an entity with 3 columns and 2 mappings
        /// gets "Do you want to regenerate Columns collection? All mappings will be lost."
        /// Declining, or having no vendor, leaves the columns unchanged.
        /// </summary>
        void RegenerateColumnsIfNeeded(bool isClosing)
        {
            StorageEntity queryEntity;
            if (!IsEqualColumns(isClosing, out queryEntity))
            {
                List<EntityTableMapping> mappings = EntityContextModel.StorageModel.GetTableMappings(entity);
                
                string message;

                if (entity.Columns.Count == 0)
                    message = "Do you want to generate Columns collection?";
                else
                    message = "Do you want to regenerate Columns collection?";

                if (mappings.Count > 0)
                    message += " All mappings will be lost.";

                if (ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, message, "Confirmation"))
                {
                    if (Services.GetVendor(Model) == null)
                    {
                        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
                        return;
                    }

                    columnsRegenerated = true;
                    entity.Columns.Clear();

                    // Columns built from the query result are moved onto this entity and
                    // re-parented to it.
                    foreach (StorageColumn column in queryEntity.Columns)
                    {
                        column.Parent = entity;
                        entity.Columns.Add(column);
                    }

                    foreach (StorageColumn column in entity.Columns)
                    {
                        // Result-set columns without a name get a generated column name.
                        if (column.Name == string.Empty)
                        {
                            column.Name = StorageNamesValidator.GetValidColumnName(entity);
                        }
                    }

                    ((EntityModelBuilder)Services.GetModelBuilder(Model)).CalcEntityKey(entity);
                    // While closing, the grid is not refreshed.
                    if (!isClosing)
                    {
                        columnsFrame.ShowColumns(entity);
                    }
                }
            }
        }

        protected override void ColumnsSelected()
        {
            // The current columns are shown first; regeneration may then replace them and show the
            // grid again.
            columnsFrame.ShowColumns(entity);
            RegenerateColumnsIfNeeded(false);
        }

        /// <summary>
        /// Returns true when no regeneration is needed. An empty query counts as equal only if the
        /// entity has no columns, and a missing vendor counts as equal. Otherwise the query's
        /// result set is loaded into queryEntity and compared by position on name and data type.
        /// For example, a result (Id, Name) against existing columns (Name, Id) returns false.
        /// </summary>
        bool IsEqualColumns(bool isClosing, out StorageEntity queryEntity)
        {
            queryEntity = new StorageEntity();

            if (this.sqlTextBox.Text == string.Empty)
                return entity.Columns.Count == 0;

            try
            {
                if (Services.GetVendor(Model) == null)
                    return true;

                if (Services.GetVendor(Model).Connection.State != ConnectionState.Open)
                    Services.GetVendor(Model).Open();

                DbTableBase queryTable = DbObjectsProvider.GetQueryResultSet(Services.GetVendor(Model), this.sqlTextBox.Text);
                EntityModelBuilder modelBuilder = new EntityModelBuilder(Model, null);

                foreach (DbColumn column in queryTable.Columns)
                {
                    modelBuilder.AddColumnToStorage(queryEntity, column);
                }

                if (queryTable.PrimaryKey != null)
                    modelBuilder.AddPrimaryKeyToStorageEntity(queryEntity, queryTable.PrimaryKey);

                if (queryTable.Columns.Count != entity.Columns.Count)
                    return false;

                for (int i = 0; i < queryEntity.Columns.Count; i++)
                {
                    StorageColumn newColumn = queryEntity.Columns[i] as StorageColumn;
                    StorageColumn oldColumn = entity.Columns[i] as StorageColumn;
                    if (oldColumn.Name != newColumn.Name || oldColumn.DataType != newColumn.DataType)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // When closing, query errors reach the caller. Otherwise the error is shown and
                // the method returns true, so nothing is regenerated.
                if (isClosing)
                    throw;

                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
            }

            return true;
        }

        protected override void TextChanged(object sender, EventArgs e)
        {
            // A null sender never sets the modified flag and never clears one already set.
            SetModified(Modified || sender != null);

            // For an existing entity, Execute is disabled while the SQL text is blank.
            if (Model != null && !IsNewInstance)
                OnDisableExecute(string.IsNullOrEmpty(sqlTextBox.Text.Trim()));

        }

        public StorageEntity Entity
        {
            get
            {
                return entity;
            }
        }

        /// <summary>
        /// Keeps an existing query, or the empty one of an entity without columns. Otherwise it
        /// builds a SELECT of each column, quoted as the server needs. For example, columns Id and
        /// Name with schema dbo and source Orders give "SELECT Id, Name" and then "  FROM
        /// dbo.Orders". An empty source falls back to the entity name.
        /// </summary>
        string GetDefiningQuery(StorageEntity entity)
        {
            if (entity.DefiningQuery != String.Empty || entity.Columns.Count == 0)
                return entity.DefiningQuery;

            // Without a vendor there is no server info for quoting, so no query is generated.
            if (Services.GetVendor(Model) == null)
                return String.Empty;

            ServerInfoBase info = Services.GetVendor(Model).ServerInfo;
            StringBuilder query = new StringBuilder("SELECT ");

            bool first = true;

            foreach (StorageColumn column in entity.Columns)
            {
                if (first)
                    first = false;
                else
                    query.Append(", ");

                query.Append(info.QuoteIfNeed(column.Name));
            }

            query.AppendLine();
            query.Append("  FROM ");

            if (!String.IsNullOrEmpty(entity.Schema))
            {
                query.Append(info.QuoteIfNeed(entity.Schema));
                query.Append(".");
            }

            if (!String.IsNullOrEmpty(entity.Source))
                query.Append(info.QuoteIfNeed(entity.Source));
            else
                query.Append(info.QuoteIfNeed(entity.Name));
            return query.ToString();
        }
    }
}
