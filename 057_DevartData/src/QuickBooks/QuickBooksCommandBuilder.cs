/*
 * Public command builder for QuickBooks data adapters that exposes the shared
 * SqlShimCommandBuilder behaviour with QuickBooks types. The Get...Command methods cast the base
 * results to QuickBooksCommand, DataAdapter casts to and from QuickBooksDataAdapter, and
 * DeriveParameters forwards to the base static method. Several properties are re-declared only to
 * carry designer editors and the Update category. UpdatingFields keeps its own list of field names
 * and refreshes the schema whenever the text changes.
 */
using Devart.Common;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;

namespace Devart.Data.QuickBooks
{
  [ToolboxBitmap(typeof (QuickBooksCommandBuilder), "Images.QuickBooksCommandBuilder.bmp")]
  [Designer("Devart.Data.QuickBooks.Design.QuickBooksCommandBuilderDesigner, Devart.Data.QuickBooks.Design")]
  [ResourceKey("DbCommandBuilder_Description")]
  public class QuickBooksCommandBuilder : SqlShimCommandBuilder
  {
    /// <summary>
    /// Re-declared to attach a designer editor and category; get and set pass straight through to
    /// the base value.
    /// </summary>
    [Editor("Devart.Common.Design.CommandBuilderUpdatingTableEditor, Devart.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Update")]
    public string UpdatingTable
    {
      get
      {
        return base.UpdatingTable;
      }
      set
      {
        base.UpdatingTable = value;
      }
    }

    [ResourceKey("DbCommandBuilder_UpdatingFields")]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandBuilderUpdatingFieldsEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Update")]
    public override string UpdatingFields
    {
      // Joins the stored names with semicolons, so the list Name, Balance reads back as
      // "Name;Balance". A null list reads as an empty string.
      get
      {
        if (this.updatingFieldsList == null)
          return string.Empty;
        return string.Join(";", this.updatingFieldsList);
      }
      set
      {
        // Setting the same text returns early, so the schema is not refreshed needlessly. Empty
        // text clears the list; otherwise Utils.SplitItems splits it into names.
        if (this.UpdatingFields == value)
          return;
        if (Utils.IsEmpty(value))
          this.updatingFieldsList = (string[]) null;
        else
          this.updatingFieldsList = Utils.SplitItems(value, (char[]) null);
        // Runs after every real change so the builder sees the new field list.
        this.RefreshSchema();
      }
    }

    /// <summary>
    /// Pass-through to the base key fields, re-declared for its designer editor.
    /// </summary>
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksCommandBuilderUpdatingFieldsEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Update")]
    public string KeyFields
    {
      get
      {
        return base.KeyFields;
      }
      set
      {
        base.KeyFields = value;
      }
    }

    /// <summary>
    /// Reaches the base SetAllValues through a cast to DbCommandBuilder, adding only the Update
    /// category.
    /// </summary>
    [Category("Update")]
    public bool SetAllValues
    {
      get
      {
        return ((System.Data.Common.DbCommandBuilder) this).SetAllValues;
      }
      set
      {
        ((System.Data.Common.DbCommandBuilder) this).SetAllValues = value;
      }
    }

    /// <summary>
    /// The getter casts the base adapter, so the base must hold a QuickBooksDataAdapter or null.
    /// </summary>
    [Category("Data")]
    [Editor("Devart.Data.QuickBooks.Design.QuickBooksDataAdapterEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [DefaultValue(null)]
    [ResourceKey("DbCommandBuilder_DataAdapter")]
    public QuickBooksDataAdapter DataAdapter
    {
      get
      {
        return (QuickBooksDataAdapter) ((System.Data.Common.DbCommandBuilder) this).DataAdapter;
      }
      set
      {
        ((System.Data.Common.DbCommandBuilder) this).DataAdapter = (System.Data.Common.DbDataAdapter) value;
      }
    }

    /// <summary>
    /// Forwards to the shared base implementation with the command viewed as a SqlShimCommand.
    /// </summary>
    public static void DeriveParameters(QuickBooksCommand command)
    {
      SqlShimCommandBuilder.DeriveParameters((SqlShimCommand) command);
    }

    /// <summary>
    /// Each Get...Command overload below returns the base-built command cast to QuickBooksCommand.
    /// </summary>
    public QuickBooksCommand GetInsertCommand()
    {
      return (QuickBooksCommand) base.GetInsertCommand();
    }

    public new QuickBooksCommand GetInsertCommand(bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetInsertCommand(useColumnsForParameterNames);
    }

    public new QuickBooksCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetInsertCommand(fields, useColumnsForParameterNames);
    }

    public QuickBooksCommand GetUpdateCommand()
    {
      return (QuickBooksCommand) base.GetUpdateCommand();
    }

    public new QuickBooksCommand GetUpdateCommand(bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetUpdateCommand(useColumnsForParameterNames);
    }

    public new QuickBooksCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetUpdateCommand(fields, useColumnsForParameterNames);
    }

    public QuickBooksCommand GetDeleteCommand()
    {
      return (QuickBooksCommand) base.GetDeleteCommand();
    }

    public new QuickBooksCommand GetDeleteCommand(bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetDeleteCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// The refresh variants are hidden from editor member lists but otherwise work like the other
    /// getters.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public QuickBooksCommand GetRefreshCommand()
    {
      return (QuickBooksCommand) base.GetRefreshCommand();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new QuickBooksCommand GetRefreshCommand(bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetRefreshCommand(useColumnsForParameterNames);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new QuickBooksCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (QuickBooksCommand) base.GetRefreshCommand(fields, useColumnsForParameterNames);
    }

    public QuickBooksCommandBuilder()
    {
    }

    /// <summary>
    /// Assigns through the DataAdapter property, so the adapter is stored in the base builder.
    /// </summary>
    public QuickBooksCommandBuilder(QuickBooksDataAdapter adapter)
      : this()
    {
      this.DataAdapter = adapter;
    }
  }
}
