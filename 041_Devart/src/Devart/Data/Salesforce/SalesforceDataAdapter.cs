/*
 * Fills DataSets from Salesforce and writes changes back through four typed SalesforceCommand
 * slots, with IDbDataAdapter seeing the same slots through casts. RowUpdating and RowUpdated
 * handlers are kept in the component's Events list under two static key objects.
 * CreateRowUpdatingEvent and CreateRowUpdatedEvent build Salesforce-typed argument objects, which
 * OnRowUpdating and OnRowUpdated need before they will call a handler. ReturnProviderSpecificTypes
 * is pinned to false, and several inherited members are redeclared only to change their designer
 * attributes.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;

using System.Drawing;
using Devart.Common;

namespace Devart.Data.Salesforce
{
  /// <summary>
  /// Represents a set of data commands and a database connection that are used to fill the DataSet and update a data source.
  /// </summary>
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(SalesforceDataAdapter), "Images.SalesforceDataAdapter.bmp")]
  [ResourceKey("DbDataAdapter_Description")]
  [DesignerSerializer("Devart.Data.Salesforce.Design.SalesforceDataAdapterSerializer, Devart.Data.Salesforce.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [Designer("Devart.Data.Salesforce.Design.SalesforceDataAdapterDesigner, Devart.Data.Salesforce.Design")]
  [DesignTimeVisible(true)]
  [DefaultEvent("RowUpdated")]
  public class SalesforceDataAdapter : Devart.Common.DbDataAdapter, IDbDataAdapter, ICloneable
  {
    #region Events

    /// <summary>
    /// Only the object identity matters: each instance is a distinct key into the Events handler
    /// list, shared by all adapters.
    /// </summary>
    static readonly object EventRowUpdated = new object();
    static readonly object EventRowUpdating = new object();

    /// <summary>
    /// Occurs during Update before a command is executed against the data source.
    /// </summary>
    [ResourceKey("DbDataAdapter_RowUpdating")]
    public event SalesforceRowUpdatingEventHandler RowUpdating
    {
      // AddHandler combines delegates under the key, so several subscribers are all called, in the
      // order they subscribed.
      add
      {
        this.Events.AddHandler(SalesforceDataAdapter.EventRowUpdating, value);
      }
      remove
      {
        this.Events.RemoveHandler(SalesforceDataAdapter.EventRowUpdating, value);
      }
    }

    /// <summary>
    /// Occurs during Update after a command is executed against the data source.
    /// </summary>
    [ResourceKey("DbDataAdapter_RowUpdated")]
    public event SalesforceRowUpdatedEventHandler RowUpdated
    {
      add
      {
        this.Events.AddHandler(SalesforceDataAdapter.EventRowUpdated, value);
      }
      remove
      {
        this.Events.RemoveHandler(SalesforceDataAdapter.EventRowUpdated, value);
      }
    }
    #endregion

    #region Constructors
    public SalesforceDataAdapter()
    {
    }

    /// <summary>
    /// Only SelectCommand is created here; insert, update and delete stay null until set or built
    /// by a command builder.
    /// </summary>
    public SalesforceDataAdapter(string selectCommandText, SalesforceConnection selectConnection)
    {
      SelectCommand = new SalesforceCommand(selectCommandText, selectConnection);
    }

    public SalesforceDataAdapter(SalesforceCommand selectCommand)
    {
      SelectCommand = selectCommand;
    }
    #endregion

    /// <summary>
    /// Gets or sets the SelectCommand property.
    /// </summary>
    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Fill")]
    [ResourceKey("DbDataAdapter_SelectCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public SalesforceCommand SelectCommand
    {
      get { return selectCommand; }
      set { selectCommand = value; }
    }
    /// <summary>
    /// Plain backing storage: assigning a command does not check it or tie it to this adapter's
    /// other commands.
    /// </summary>
    private SalesforceCommand selectCommand;

    /// <summary>
    /// Gets or sets the InsertCommand property.
    /// </summary>
    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Update")]
    [ResourceKey("DbDataAdapter_InsertCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public SalesforceCommand InsertCommand
    {
      get { return insertCommand; }
      set { insertCommand = value; }
    }
    private SalesforceCommand insertCommand;

    /// <summary>
    /// Gets or sets the UpdateCommand property.
    /// </summary>
    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Update")]
    [ResourceKey("DbDataAdapter_UpdateCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public SalesforceCommand UpdateCommand
    {
      get { return updateCommand; }
      set { updateCommand = value; }
    }
    private SalesforceCommand updateCommand;

    /// <summary>
    /// Gets or sets the DeleteCommand property.
    /// </summary>
    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Update")]
    [ResourceKey("DbDataAdapter_DeleteCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public SalesforceCommand DeleteCommand
    {
      get { return deleteCommand; }
      set { deleteCommand = value; }
    }
    private SalesforceCommand deleteCommand;

    #region IDataDataAdapter

    IDbCommand IDbDataAdapter.SelectCommand
    {
      get { return SelectCommand; }
      // Any IDbCommand that is not a SalesforceCommand throws InvalidCastException, while null
      // passes through and clears the slot.
      set { SelectCommand = (SalesforceCommand)value; }
    }

    IDbCommand IDbDataAdapter.InsertCommand
    {
      get { return InsertCommand; }
      set { InsertCommand = (SalesforceCommand)value; }
    }

    IDbCommand IDbDataAdapter.UpdateCommand
    {
      get { return UpdateCommand; }
      set { UpdateCommand = (SalesforceCommand)value; }
    }

    IDbCommand IDbDataAdapter.DeleteCommand
    {
      get { return DeleteCommand; }
      set { DeleteCommand = (SalesforceCommand)value; }
    }
    #endregion

    #region RowUpdatingUpdated

    /// <summary>
    /// Creating the Salesforce subclass here is what lets OnRowUpdating pass the type check and
    /// reach the typed handlers.
    /// </summary>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command,
      StatementType statementType, DataTableMapping tableMapping)
    {
      return new SalesforceRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command,
      StatementType statementType, DataTableMapping tableMapping)
    {
      return new SalesforceRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value)
    {
      // The lookup returns null when nobody has subscribed, and then no handler is called.
      SalesforceRowUpdatingEventHandler handler = (SalesforceRowUpdatingEventHandler)base.Events[SalesforceDataAdapter.EventRowUpdating];
      // Arguments of any other type are skipped without calling the handlers or the base
      // implementation.
      if (handler != null && value is SalesforceRowUpdatingEventArgs)
      {
        handler(this, (SalesforceRowUpdatingEventArgs)value);
      }
    }

    protected override void OnRowUpdated(RowUpdatedEventArgs value)
    {
      // Looked up in the same Events list as RowUpdating, but under the EventRowUpdated key.
      SalesforceRowUpdatedEventHandler handler = (SalesforceRowUpdatedEventHandler)base.Events[SalesforceDataAdapter.EventRowUpdated];
      // Arguments of any other type are skipped here too, so only those built by
      // CreateRowUpdatedEvent reach subscribers.
      if (handler != null && value is SalesforceRowUpdatedEventArgs)
      {
        handler(this, (SalesforceRowUpdatedEventArgs)value);
      }
    }
    #endregion

    #region ReturnProviderSpecificTypes and UpdateBatchSize

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override bool ReturnProviderSpecificTypes
    {
      get
      {
        // Always false, and the setter discards its value.
        return false;
      }
      set
      {
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override int UpdateBatchSize
    {
      get
      {
        // Reads and writes go straight to the base; the override only hides the property from
        // designers and IntelliSense.
        return base.UpdateBatchSize;
      }
      set
      {
        base.UpdateBatchSize = value;
      }
    }
    #endregion

    #region TableMappings

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor("Devart.Common.Design.DataTableMappingCollectionEditor, Devart.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    public new DataTableMappingCollection TableMappings
    {
      // Returns the base collection itself; the redeclaration exists only to attach the
      // content-serialization and editor attributes.
      get { return base.TableMappings; }
    }
    #endregion
  }
}
