/*
 * Data adapter for QuickBooks whose select, insert, update and delete commands are typed as
 * QuickBooksCommand and kept in fields of this class. The explicit IDbDataAdapter members cast
 * between IDbCommand and QuickBooksCommand in both directions. During an update the base adapter
 * calls the Create methods to build QuickBooks-specific event data and then the On methods to
 * raise it. Handlers are stored in the component's Events list under two static keys.
 */
using Devart.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Drawing;

namespace Devart.Data.QuickBooks
{
  [ResourceKey("DbDataAdapter_Description")]
  [ToolboxBitmap(typeof (QuickBooksDataAdapter), "Images.QuickBooksDataAdapter.bmp")]
  [ToolboxItem(true)]
  [DefaultEvent("RowUpdated")]
  [DesignerSerializer("Devart.Data.QuickBooks.Design.QuickBooksDataAdapterSerializer, Devart.Data.QuickBooks.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [Designer("Devart.Data.QuickBooks.Design.QuickBooksDataAdapterDesigner, Devart.Data.QuickBooks.Design")]
  [DesignTimeVisible(true)]
  public class QuickBooksDataAdapter : SqlShimDataAdapter, IDbDataAdapter, IDataAdapter, ICloneable
  {
    /// <summary>
    /// Key objects shared by every instance; they identify the handler lists in Events.
    /// </summary>
    private static readonly object rowUpdatingEvent = new object();
    private static readonly object rowUpdatedEvent = new object();
    /// <summary>
    /// Held only here, so the typed properties and the interface members read the same four fields.
    /// </summary>
    private QuickBooksCommand selectCommand;
    private QuickBooksCommand insertCommand;
    private QuickBooksCommand updateCommand;
    private QuickBooksCommand deleteCommand;

    /// <summary>
    /// The attributes set the designer category, editor and converter and carry no runtime logic.
    /// </summary>
    [Category("Fill")]
    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [ResourceKey("DbDataAdapter_SelectCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public QuickBooksCommand SelectCommand
    {
      get
      {
        return this.selectCommand;
      }
      set
      {
        this.selectCommand = value;
      }
    }

    [Category("Update")]
    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [ResourceKey("DbDataAdapter_InsertCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public QuickBooksCommand InsertCommand
    {
      get
      {
        return this.insertCommand;
      }
      set
      {
        this.insertCommand = value;
      }
    }

    [Category("Update")]
    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [ResourceKey("DbDataAdapter_UpdateCommand")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public QuickBooksCommand UpdateCommand
    {
      get
      {
        return this.updateCommand;
      }
      set
      {
        this.updateCommand = value;
      }
    }

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [ResourceKey("DbDataAdapter_DeleteCommand")]
    [Category("Update")]
    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public QuickBooksCommand DeleteCommand
    {
      get
      {
        return this.deleteCommand;
      }
      set
      {
        this.deleteCommand = value;
      }
    }

    /// <summary>
    /// The cast in the setter throws InvalidCastException for a command of another provider; null
    /// passes through.
    /// </summary>
    IDbCommand IDbDataAdapter.SelectCommand
    {
      get
      {
        return (IDbCommand) this.SelectCommand;
      }
      set
      {
        this.SelectCommand = (QuickBooksCommand) value;
      }
    }

    IDbCommand IDbDataAdapter.InsertCommand
    {
      get
      {
        return (IDbCommand) this.InsertCommand;
      }
      set
      {
        this.InsertCommand = (QuickBooksCommand) value;
      }
    }

    IDbCommand IDbDataAdapter.UpdateCommand
    {
      get
      {
        return (IDbCommand) this.UpdateCommand;
      }
      set
      {
        this.UpdateCommand = (QuickBooksCommand) value;
      }
    }

    IDbCommand IDbDataAdapter.DeleteCommand
    {
      get
      {
        return (IDbCommand) this.DeleteCommand;
      }
      set
      {
        this.DeleteCommand = (QuickBooksCommand) value;
      }
    }

    /// <summary>
    /// Add and remove go through the EventHandlerList, so an instance with no handlers keeps no
    /// delegate field for them.
    /// </summary>
    [ResourceKey("DbDataAdapter_RowUpdating")]
    public event QuickBooksRowUpdatingEventHandler RowUpdating
    {
      add
      {
        this.Events.AddHandler(QuickBooksDataAdapter.rowUpdatingEvent, (Delegate) value);
      }
      remove
      {
        this.Events.RemoveHandler(QuickBooksDataAdapter.rowUpdatingEvent, (Delegate) value);
      }
    }

    [ResourceKey("DbDataAdapter_RowUpdated")]
    public event QuickBooksRowUpdatedEventHandler RowUpdated
    {
      add
      {
        this.Events.AddHandler(QuickBooksDataAdapter.rowUpdatedEvent, (Delegate) value);
      }
      remove
      {
        this.Events.RemoveHandler(QuickBooksDataAdapter.rowUpdatedEvent, (Delegate) value);
      }
    }

    /// <summary>
    /// Overridden so that OnRowUpdating can pass QuickBooksRowUpdatingEventArgs to typed handlers.
    /// </summary>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return (RowUpdatingEventArgs) new QuickBooksRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return (RowUpdatedEventArgs) new QuickBooksRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    /// <summary>
    /// Returns silently when no handler is attached or when the args were not built by
    /// CreateRowUpdatingEvent as the QuickBooks type.
    /// </summary>
    protected override void OnRowUpdating(RowUpdatingEventArgs value)
    {
      QuickBooksRowUpdatingEventHandler updatingEventHandle = (QuickBooksRowUpdatingEventHandler) this.Events[QuickBooksDataAdapter.rowUpdatingEvent];
      if (updatingEventHandle == null || !(value is QuickBooksRowUpdatingEventArgs))
        return;
      updatingEventHandle((object) this, (QuickBooksRowUpdatingEventArgs) value);
    }

    /// <summary>
    /// Same rule as OnRowUpdating: no handler, or args of another type, means nothing is raised.
    /// </summary>
    protected override void OnRowUpdated(RowUpdatedEventArgs value)
    {
      QuickBooksRowUpdatedEventHandler updatedEventHandle = (QuickBooksRowUpdatedEventHandler) this.Events[QuickBooksDataAdapter.rowUpdatedEvent];
      if (updatedEventHandle == null || !(value is QuickBooksRowUpdatedEventArgs))
        return;
      updatedEventHandle((object) this, (QuickBooksRowUpdatedEventArgs) value);
    }

    /// <summary>
    /// All four commands start as null.
    /// </summary>
    public QuickBooksDataAdapter()
    {
    }

    /// <summary>
    /// Builds a new select command from the text and connection; no other command is created.
    /// </summary>
    public QuickBooksDataAdapter(string selectCommandText, QuickBooksConnection selectConnection)
    {
      this.SelectCommand = new QuickBooksCommand(selectCommandText, selectConnection);
    }

    /// <summary>
    /// Stores the command as given, including null.
    /// </summary>
    public QuickBooksDataAdapter(QuickBooksCommand selectCommand)
    {
      this.SelectCommand = selectCommand;
    }
  }
}
