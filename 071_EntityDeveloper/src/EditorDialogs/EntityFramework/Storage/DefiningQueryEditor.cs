/*
 * Edits the SQL defining query of a storage entity and keeps the entity's columns in step with the
 * query's result set. The constructor shows the stored query, or builds a SELECT from the entity's
 * existing columns and table. When the columns frame is refreshed or the dialog is committed, the
 * query is run against the model's connection. If its result columns differ from the entity's, the
 * user is asked whether to rebuild them, and a rebuild sets a flag. On save, the name and query
 * are written back, and that flag makes the entity's table mappings be dropped, because they refer
 * to the replaced columns.
 */
using System;
using System.Text; 
using System.Data; 
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.UpdatingServices;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage {
  internal class DefiningQueryEditor : SqlEditorFrame {

    #region constructors
    /// <summary>
    /// Initializes a new instance of <see cref="DefiningQueryEditor"/>.
    /// </summary>
    public DefiningQueryEditor(EntityContextModel model, StorageEntity entity, bool isNew)
      : base("Defining Query Editor") {
      InitializeComponent();

      Name = "DefiningQueryFrame";
      
      NameLabel.Text = "Entity &Name: ";
      // A defining query takes no parameters, so the inherited parameters page is removed.
      Tabs.TabPages.Remove(ParametersTab);
      
      Model = model;
      // The name can be changed only for a new entity; ApplyName and OnCommandTextChanged both
      // branch on this flag.
      IsEditable = isNew;
      Model = model;
      this.entity = entity;
      NameTextBox.Text = entity.Name;
      
      SetModified(false);
      
      SqlTextBox.Text = CreateCommandText(entity);
      // The flag is cleared again only when the text is the stored query unchanged; a generated
      // SELECT keeps whatever modified state the text assignment left.
      if(SqlTextBox.Text == entity.DefiningQuery) {
        SetModified(false);
      }
      
      HelpKeyword = HelpKeywords.TabDefQueryEditor;
    }
    #endregion

    #region bool TryCommit()
    /// <summary>
    /// Runs the column check with errors passed on to the caller instead of shown, then saves; it
    /// reports success whenever it returns.
    /// </summary>
    public override bool TryCommit() {
      GenerateColumnsCollection(true);
      SaveToModel();
      return true;
    }
    #endregion

    #region void SaveToModel()
    /// <summary>
    /// The command text is written before the mapping step, and that step acts only if a column
    /// rebuild happened during the session.
    /// </summary>
    public override void SaveToModel() {
      ApplyName();
      ApplyCommandText();
      ApplyNotifyStorageMapping();
    }
    #endregion

    #region void ApplyName()
    private void ApplyName() {
      // A taken name is not reported; a generated unique name is used instead.
      if(IsEditable && NameTextBox.Text != entity.Name) {
        if(StorageNames.IsEntityNameUnique(EntityModel.StorageModel, NameTextBox.Text)) {
          entity.Name = NameTextBox.Text;
        }
        else {
          entity.Name = StorageNames.CreateEntityName(EntityModel.StorageModel);
        }
      }
    }
    #endregion

    #region void ApplyCommandText()
    private void ApplyCommandText() {
      entity.DefiningQuery = SqlTextBox.Text;
      // A non-empty query replaces the table reference, so Schema and Source are blanked; an empty
      // query leaves them as they were.
      if(entity.DefiningQuery != string.Empty) {
        entity.Schema = string.Empty;
        entity.Source = string.Empty;
      }
    }
    #endregion

    #region void ApplyNotifyStorageMapping()
    private void ApplyNotifyStorageMapping() {
      if(regenerateColumnsCollection) {
        // Each mapping is removed from its owning class mapping, because the columns it pointed to
        // were replaced.
        foreach(EntityTableMapping entityMapping in EntityModel.StorageModel.GetTableMappings(entity)) {
          entityMapping.MappingClass.ClassMapping.TableMappings.Remove(entityMapping);
        }
      }
    }
    #endregion

    #region void GenerateColumnsCollection(bool silent)
    private void GenerateColumnsCollection(bool silent) {
      StorageEntity tempEntity;
      // Nothing is changed when the query's columns match the entity's or could not be read; only
      // a mismatch leads to the prompt.
      if(!TryGetTempEntityColumns(silent, out tempEntity)) {
        List<EntityTableMapping> entityMappings = EntityModel.StorageModel.GetTableMappings(entity);
        
        string message;
        if(entity.Columns.Count == 0) {
          message = "Do you want to generate Columns collection?";
        }
        else {
          message = "Do you want to regenerate Columns collection?";
        }
        if(entityMappings.Count > 0) {
          message += " All mappings will be lost.";
        }
        if(ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner,
            message, "Confirmation")) {
          // The connection is checked again after the user agrees, so a missing vendor ends with
          // an error and leaves the columns untouched.
          if(Services.GetVendor(Model) == null) {
            ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
            return;
          }
          
          regenerateColumnsCollection = true;
          
          // The entity takes the probed column objects by reparenting them, rather than copying
          // them.
          entity.Columns.Clear();
          foreach(StorageColumn tempColumn in tempEntity.Columns) {
            tempColumn.Parent = entity;
            entity.Columns.Add(tempColumn);
          }
          // Result columns without a name, such as unaliased expressions, get a generated unique
          // name.
          foreach(StorageColumn col in entity.Columns) {
            if(col.Name == string.Empty) {
              col.Name = StorageNames.CreateColumnName(entity);
            }
          }
          ((EntityModelBuilder)Services.GetModelBuilder(Model)).CalcEntityKey(entity);
          // The panel is refreshed only for interactive calls; at commit the dialog is closing.
          if(!silent) {
            ColumnsPanel.SetEntity(entity);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Shows the current columns first, then probes the query, which may prompt and refresh the
    /// panel again.
    /// </summary>
    protected override void RefreshColumnsFrame() {
      ColumnsPanel.SetEntity(entity);
      GenerateColumnsCollection(false);
    }

    #region bool TryGetTempEntityColumns(bool rethrow, out StorageEntity tempEntity)
    /// <summary>
    /// Returns true when the entity's columns can stay as they are, and false when they need
    /// rebuilding; tempEntity then holds the query's columns.
    /// </summary>
    private bool TryGetTempEntityColumns(bool rethrow, out StorageEntity tempEntity) {
      tempEntity = new StorageEntity();

      if(SqlTextBox.Text == string.Empty) {
        // With no query text, columns that already exist count as a mismatch, so the caller offers
        // to rebuild them into an empty set.
        return entity.Columns.Count == 0;
      }

      try {
        if(Services.GetVendor(Model) == null) {
          // Without a vendor nothing can be probed, so the existing columns are kept.
          return true;
        }
        
        if(Services.GetVendor(Model).Connection.State != ConnectionState.Open) {
          Services.GetVendor(Model).Open();
        }

        DbTableBase dbTable = DbObjectsProvider.GetQueryResultSet(Services.GetVendor(Model), SqlTextBox.Text);
        EntityModelBuilder builder = new EntityModelBuilder(Model, null);
        foreach(DbColumn dbColumn in dbTable.Columns) {
          builder.AddColumnToStorage(tempEntity, dbColumn);
        }
        if(dbTable.PrimaryKey != null) {
          builder.AddPrimaryKeyToStorageEntity(tempEntity, dbTable.PrimaryKey);
        }
        
        // Columns are compared by position, by name and data type. Existing [Id int, Name varchar]
        // against a result of [Id int, Title varchar] returns false at index 1.
        if(dbTable.Columns.Count != entity.Columns.Count) {
          return false;
        }
        for(int i = 0; i < tempEntity.Columns.Count; i++) {
          StorageColumn tempColumn = tempEntity.Columns[i] as StorageColumn;
          StorageColumn oldColumn = entity.Columns[i] as StorageColumn;
          if(oldColumn.Name != tempColumn.Name || oldColumn.DataType != tempColumn.DataType) {
            return false;
          }
        }

        return true;
      }
      catch(Exception e) {
        // At commit the error is passed on; interactively it is shown, and true keeps the current
        // columns.
        if(rethrow) {
          throw;
        }
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e);
      }

      return true;
    }
    #endregion

    protected override void OnCommandTextChanged(object sender, EventArgs e) {
      // A null sender keeps the current modified state; any real sender marks the editor changed.
      SetModified(IsModified() || sender != null);
      if(Model != null && !IsEditable) {
        // For an existing entity, Accept is enabled only while the query text is not blank.
        RaiseEnabledAccept(!string.IsNullOrEmpty(SqlTextBox.Text.Trim()));
      }
    }

    #region StorageEntity GetEntity()
    public StorageEntity GetEntity() {
      return entity;
    }
    private StorageEntity entity;
    #endregion
    
    #region string CreateCommandText(StorageEntity storageEntity)
    /// <summary>
    /// Returns the stored query when there is one, or when there are no columns to list; otherwise
    /// it builds a SELECT over the existing columns.
    /// </summary>
    private string CreateCommandText(StorageEntity storageEntity) {
      if(storageEntity.DefiningQuery != string.Empty || storageEntity.Columns.Count == 0) {
        return storageEntity.DefiningQuery;
      }

      if(Services.GetVendor(Model) == null) {
        return string.Empty;
      }

      ServerInfoBase serverInfo = Services.GetVendor(Model).ServerInfo;
      // For columns Id and Name, schema dbo, no Source and entity name Orders, this builds "SELECT
      // Id, Name", a line break, then "  FROM dbo.Orders". Each name is quoted as the server's
      // QuoteIfNeed decides.
      StringBuilder sql = new StringBuilder("SELECT ");
      bool colFirst = true;
      foreach(StorageColumn column in storageEntity.Columns) {
        if(colFirst) {
          colFirst = false;
        }
        else {
          sql.Append(", ");
        }
        sql.Append(serverInfo.QuoteIfNeed(column.Name));
      }
      sql.AppendLine();
      sql.Append("  FROM ");
      if(!string.IsNullOrEmpty(storageEntity.Schema)) {
        sql.Append(serverInfo.QuoteIfNeed(storageEntity.Schema));
        sql.Append(".");
      }

      if(!string.IsNullOrEmpty(storageEntity.Source)) {
        sql.Append(serverInfo.QuoteIfNeed(storageEntity.Source));
      }
      else {
        // When no Source is set, the entity name stands in as the table name.
        sql.Append(serverInfo.QuoteIfNeed(storageEntity.Name));
      }
      return sql.ToString();
    }
    #endregion

    #region overriden
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region void InitializeComponent()
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }
    #endregion

    #region private bool regenerateColumnsCollection
    /// <summary>
    /// Set when the columns were rebuilt from the query; ApplyNotifyStorageMapping reads it at save
    /// time.
    /// </summary>
    private bool regenerateColumnsCollection;
    private System.ComponentModel.IContainer components;
    #endregion
  }
}
