/*
 * Data adapter that stores typed select, insert, update and delete commands and raises row events
 * with Sugar-specific arguments. The typed properties and the explicit IDbDataAdapter members
 * share the same four fields, so a command set through either view is seen by both. Row events are
 * kept in the component's event list under two static keys. The Create*Event overrides produce the
 * Sugar argument types that OnRowUpdating and OnRowUpdated require before they call any handler.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;

using Devart.Data.SqlShim;
using System.Drawing;
using Devart.Common;

namespace Devart.Data.Sugar
{
  #region SugarDataAdapter

  [DefaultEvent("RowUpdated")]
  [DesignTimeVisible(true)]
  [DesignerAttribute("Devart.Data.Sugar.Design.SugarDataAdapterDesigner, Devart.Data.Sugar.Design")]
  [DesignerSerializer("Devart.Data.Sugar.Design.SugarDataAdapterSerializer, Devart.Data.Sugar.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [Devart.Common.SugarDescription("DbDataAdapter_Description")]
  [ToolboxBitmap(typeof(SugarDataAdapter), "Images.SugarDataAdapter.bmp")]
  [ToolboxItem(true)]
  public class SugarDataAdapter : SqlShimDataAdapter, IDbDataAdapter, IDataAdapter, ICloneable
  {
    /// <summary>
    /// Object identity serves as the key in each instance's Events list; the keys are shared by all
    /// adapters, but every adapter keeps its own handler list.
    /// </summary>
    private static readonly object EventRowUpdated = new object();
    private static readonly object EventRowUpdating = new object();

    /// <summary>
    /// The only storage for the four commands; the typed properties and the interface members both
    /// read and write these fields.
    /// </summary>
    private SugarCommand selectCommand;
    private SugarCommand insertCommand;
    private SugarCommand updateCommand;
    private SugarCommand deleteCommand;

    public SugarDataAdapter()
      : base()
    {
    }

    /// <summary>
    /// Wraps the text and connection in a new SugarCommand that becomes the select command.
    /// </summary>
    public SugarDataAdapter(string selectCommandText, SugarConnection selectConnection)
      : this()
    {
      SelectCommand = new SugarCommand(selectCommandText, selectConnection);
    }

    public SugarDataAdapter(SugarCommand selectCommand)
      : this()
    {
      SelectCommand = selectCommand;
    }

    #region Commands

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [MergableProperty(false)]
    [Category("Fill")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbDataAdapter_SelectCommand")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarCommand SelectCommand
    {
      get { return selectCommand; }
      set { selectCommand = value; }
    }

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [MergableProperty(false)]
    [Category("Update")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbDataAdapter_InsertCommand")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarCommand InsertCommand
    {
      get { return insertCommand; }
      set { insertCommand = value; }
    }

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [MergableProperty(false)]
    [Category("Update")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbDataAdapter_UpdateCommand")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarCommand UpdateCommand
    {
      get { return updateCommand; }
      set { updateCommand = value; }
    }

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [MergableProperty(false)]
    [Category("Update")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbDataAdapter_DeleteCommand")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarCommand DeleteCommand
    {
      get { return deleteCommand; }
      set { deleteCommand = value; }
    }

    IDbCommand IDbDataAdapter.SelectCommand
    {
      get { return this.SelectCommand; }
      // A command that is not a SugarCommand throws InvalidCastException here; null passes the
      // cast and clears the command.
      set { this.SelectCommand = (SugarCommand)value; }
    }

    IDbCommand IDbDataAdapter.InsertCommand
    {
      get { return this.InsertCommand; }
      set { this.InsertCommand = (SugarCommand)value; }
    }

    IDbCommand IDbDataAdapter.UpdateCommand
    {
      get { return this.UpdateCommand; }
      set { this.UpdateCommand = (SugarCommand)value; }
    }

    IDbCommand IDbDataAdapter.DeleteCommand
    {
      get { return this.DeleteCommand; }
      set { this.DeleteCommand = (SugarCommand)value; }
    }

    #endregion

    #region Events

    /// <summary>
    /// Supplying Sugar argument types here is what lets the type test in OnRowUpdating succeed.
    /// </summary>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return new SugarRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return new SugarRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value)
    {
      // Handlers run only when one is registered and the arguments are Sugar arguments; other
      // argument types reach no handler, and the base OnRowUpdating is not called.
      SugarRowUpdatingEventHandler eventHandler = (SugarRowUpdatingEventHandler)Events[SugarDataAdapter.EventRowUpdating];
      if ((eventHandler != null) && ((value as SugarRowUpdatingEventArgs) != null))
        eventHandler(this, (SugarRowUpdatingEventArgs)value);
    }

    protected override void OnRowUpdated(RowUpdatedEventArgs value)
    {
      // Same pattern as OnRowUpdating, using the RowUpdated key and Sugar updated-row arguments.
      SugarRowUpdatedEventHandler eventHandler = (SugarRowUpdatedEventHandler)Events[SugarDataAdapter.EventRowUpdated];
      if ((eventHandler != null) && ((value as SugarRowUpdatedEventArgs) != null))
        eventHandler(this, (SugarRowUpdatedEventArgs)value);
    }


    [SugarDescription("DbDataAdapter_RowUpdating")]
    public event SugarRowUpdatingEventHandler RowUpdating
    {
      // Handlers added under one key are combined into a single delegate by the event list, so
      // several subscribers are called in order.
      add { this.Events.AddHandler(SugarDataAdapter.EventRowUpdating, value); }
      remove { this.Events.RemoveHandler(SugarDataAdapter.EventRowUpdating, value); }
    }

    [Devart.Common.SugarDescription("DbDataAdapter_RowUpdated")]
    public event SugarRowUpdatedEventHandler RowUpdated
    {
      // base.Events is the same list as this.Events in RowUpdating, so both events share one
      // store.
      add { base.Events.AddHandler(SugarDataAdapter.EventRowUpdated, value); }
      remove { base.Events.RemoveHandler(SugarDataAdapter.EventRowUpdated, value); }
    }
    #endregion
  }
  #endregion
}
