/*
 * Hosts an editor for an entity's raw SQL query, prefilled with the stored query or with a SELECT
 * built from the entity's mapped columns. On accept, the query is run against the model's
 * connection and its result columns are compared with the entity's properties. If they differ, the
 * user is asked whether to rebuild the Properties collection from the result set. The text is then
 * stored on the entity, and a non-empty query clears the entity's Schema and Table. AcceptChanges
 * must run the comparison before storing the text, because the comparison reads the editor's
 * current text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.EntityFrameworkCore.UpdatingServices;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
    internal class RawSQLQueryFrame : SqlEditorFrame
    {
        #region Fields

        private EntityClass entity;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Ctor

        public RawSQLQueryFrame(
            EntityContextModel contextModel, EntityClass entity, bool isNewInstance = false
            )
            : base("Raw SQL Query Editor")
        {
            this.InitializeComponent();

            this.Name = "RawSQLQueryFrame";

            this.Model = contextModel;
            this.IsNewInstance = isNewInstance;

            this.Model = contextModel;
            this.entity = entity;

            this.SetModified(false);

            // If filling the editor raises the text-changed handler, the frame becomes modified;
            // the next check clears that when the text is just the stored query, so only a
            // generated query leaves the frame modified.
            this.sqlTextBox.Text = this.GetDefiningQuery(entity);
            if (this.sqlTextBox.Text == entity.RawSQLQuery)
                this.SetModified(false);

            this.HelpKeyword = HelpKeywords.FvRawSQLQuery;
        }

        #endregion

        #region Accept

        public override bool AcceptChanges()
        {
            // The comparison reads the editor text before it is stored on the entity; the result
            // is true even when the user declines regeneration.
            RegenerateColumnsIfNeeded();
            ForcedAcceptChanges();

            return true;
        }

        public override void ForcedAcceptChanges()
        {
            SetRawSQLQuery();
        }

        private void SetRawSQLQuery()
        {
            this.entity.RawSQLQuery = sqlTextBox.Text;
            // A non-empty query replaces the table mapping, so Schema and Table are cleared; an
            // empty query leaves them as they were.
            if (this.entity.RawSQLQuery != string.Empty) {
                this.entity.Schema = string.Empty;
                this.entity.Table = string.Empty;
            }
        }

        #endregion

        #region Regenerate

        /// <summary>
        /// Replaces the entity's properties with those built from the query's result set, but only
        /// after the user confirms and a vendor exists; declining keeps the old properties while
        /// the new text is still saved.
        /// </summary>
        private void RegenerateColumnsIfNeeded()
        {
            EntityClass queryEntity;
            if (!this.IsEqualColumns(out queryEntity)) {
                string s;
                if (this.entity.Properties.Count == 0)
                    s = "Do you want to generate the Properties collection of the class?";
                else
                    s = "Do you want to regenerate the Properties collection of the class?";


                if (ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, s, "Confirmation")) {
                    if (Services.GetVendor(this.Model) == null) {
                        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
                        return;
                    }

                    this.entity.Properties.Clear();
                    foreach (EntityProperty p in queryEntity.Properties) {
                        // The properties move from the temporary query entity, so their parent is
                        // reset to the edited entity.
                        p.ParentClass = this.entity;
                        this.entity.Properties.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a temporary entity from the query's result columns and primary key, then compares
        /// it with the edited entity by count and, by position, by name, type and used column name.
        /// It returns true, so no regeneration is offered, when there is no vendor or the query
        /// fails, in which case the error is shown first. With empty text the result is equal only
        /// if the entity also has no properties.
        /// </summary>
        private bool IsEqualColumns(out EntityClass queryEntity)
        {
            queryEntity = new EntityClass();

            if (this.sqlTextBox.Text == string.Empty) {
                return this.entity.Properties.Count == 0;
            }

            try {
                if (Services.GetVendor(this.Model) == null) {
                    return true;
                }

                if (Services.GetVendor(this.Model).Connection.State != ConnectionState.Open)
                    Services.GetVendor(this.Model).Open();

                DbTableBase resultTable = DbObjectsProvider.GetQueryResultSet(Services.GetVendor(this.Model), this.sqlTextBox.Text);
                EntityModelBuilder builder = new EntityModelBuilder(this.Model);
                foreach (DbColumn column in resultTable.Columns) {
                    builder.AddColumnToClass(queryEntity, column);
                }

                if (resultTable.PrimaryKey != null)
                    builder.AddPrimaryKey(resultTable.PrimaryKey, queryEntity);

                // A count mismatch ends the check before the comparison by position, for example 3
                // result columns against 2 properties.
                if (resultTable.Columns.Count != this.entity.Properties.Count)
                    return false;
                 
                for (int i = 0; i < queryEntity.Properties.Count; i++) {
                    EntityProperty p1 = queryEntity.Properties[i] as EntityProperty;
                    EntityProperty p0 = this.entity.Properties[i] as EntityProperty;

                    if (p0.Name != p1.Name ||  
                        p0.Type != p1.Type ||
                        p0.GetColumn(null).GetUsedName() != p1.GetColumn(null).GetUsedName())
                        return false;
                }

                return true;
            } catch (Exception ex) {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
            }
            return true;
        }
        #endregion

        #region Events

        protected override void TextChanged(object sender, System.EventArgs e)
        {
            // A null sender, as from Init, leaves the current flag unchanged; any real text change
            // marks the frame modified.
            SetModified(this.Modified || sender != null);

            if (this.Model != null && !this.IsNewInstance) { 
                // Execute is disabled while the text is blank, and only for an existing instance
                // attached to a model.
                this.OnDisableExecute(string.IsNullOrEmpty(this.sqlTextBox.Text.Trim()));
            }            
        }

    #endregion

        public EntityClass Entity
        {
            get { return this.entity; }
        }

        #region private methods
        private string GetDefiningQuery(EntityClass entity)
        {
            // A stored query is returned as is, and an entity with no properties gets its empty
            // query back instead of a SELECT with no columns.
            if (entity.RawSQLQuery != string.Empty || entity.Properties.Count == 0)
                return entity.RawSQLQuery;

            if (Services.GetVendor(this.Model) == null) {
                return string.Empty;
            }

            ServerInfoBase serverInfo = Services.GetVendor(this.Model).ServerInfo;

            StringBuilder sb = new StringBuilder("SELECT ");

            bool first = true;
            // Each property's used column name is quoted only where the server needs it and joined
            // with ", ". For example, columns Id and Name on table Orders in schema dbo give
            // "SELECT Id, Name", a new line, then "  FROM dbo.Orders".
            foreach (string s in entity.Properties.OfType<EntityProperty>().Select(p => p.GetColumn(null).GetUsedName())) { 
                if (first)
                    first = false;
                else
                    sb.Append(", ");
                sb.Append(serverInfo.QuoteIfNeed(s));
            }

            sb.AppendLine();
            sb.Append("  FROM ");
            if (!string.IsNullOrEmpty(entity.Schema)) {
                sb.Append(serverInfo.QuoteIfNeed(entity.Schema));
                sb.Append(".");
            }

            // Without a table name, the entity's own name is used as the source.
            if (!string.IsNullOrEmpty(entity.Table))
                sb.Append(serverInfo.QuoteIfNeed(entity.Table));
            else
                sb.Append(serverInfo.QuoteIfNeed(entity.Name));

            return sb.ToString();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
