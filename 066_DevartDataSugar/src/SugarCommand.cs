/*
 * Specializes the shim command for Sugar: typed connection, parameters, parameter factory, readers
 * and exceptions. The parameter collection is created on first use, and the base class reaches it
 * through DbParameterCollection. Cloning copies parameters one by one into the clone's own
 * collection. The command type refuses stored procedures, readers are built through CreateReader,
 * and errors are returned as SugarException.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;

using Devart.Data.SqlShim;
using System.Data.Common;
using System.Drawing;
using Devart.Common;

namespace Devart.Data.Sugar
{
  #region SugarCommand

  [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
  [DesignerSerializer("Devart.Data.Sugar.Design.SugarCommandSerializer, Devart.Data.Sugar.Design",
    "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [DesignerAttribute("Devart.Data.Sugar.Design.SugarCommandDesigner, Devart.Data.Sugar.Design")]
  [Devart.Common.SugarDescription("DbCommand_Description")]
  [ToolboxBitmap(typeof(SugarCommand), "Images.SugarCommand.bmp")]
  [DesignTimeVisible(true)]
  [ToolboxItem(true)]
  public class SugarCommand : SqlShimCommand
  {
    /// <summary>
    /// Null until Parameters is first read; ClearParameters and InternalClone test this field so
    /// they do not create an empty collection.
    /// </summary>
    private SugarParameterCollection parameters;

    #region Constructors

    public SugarCommand()
      : base()
    {
    }

    public SugarCommand(string commandText)
      : this()
    {
      this.CommandText = commandText;
    }

    public SugarCommand(string commandText, SugarConnection connection)
      : this()
    {
      this.CommandText = commandText;
      this.Connection = connection;
    }
    #endregion

    #region Properties

    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [MergableProperty(false)]
    [Category("Behavior")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbCommand_Connection")]
    [Editor("Devart.Data.Sugar.Design.SugarConnectionEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarConnection Connection
    {
      get { return (SugarConnection)DbConnection; }
      set
      {
        // Reference comparison, so assigning the same connection again does not raise the
        // property-changing notification.
        if (this.DbConnection != value)
        {
          // Raised before the assignment, while the old connection is still in place.
          this.PropertyChanging();
          this.DbConnection = value;
        }
      }
    }

    [MergableProperty(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("Data")]
    [Devart.Common.SugarDescription("DbCommand_Parameters")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandParametersEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarParameterCollection Parameters
    {
      get
      {
        if (this.parameters == null)
          this.parameters = new SugarParameterCollection(this);
        return this.parameters;
      }
    }

    /// <summary>
    /// Makes DbCommand.Parameters return the same typed collection as Parameters.
    /// </summary>
    protected override DbParameterCollection DbParameterCollection
    {
      get { return Parameters; }
    }
    #endregion

    #region Create

    /// <summary>
    /// The new parameter is not attached to this command; callers add it to Parameters themselves.
    /// </summary>
    public new SugarParameter CreateParameter()
    {
      return new SugarParameter();
    }

    protected override DbParameter CreateDbParameter()
    {
      return CreateParameter();
    }

    #endregion

    #region ICloneable Members

    protected override void ClearParameters()
    {
      if (this.parameters != null)
        this.parameters.Clear();
    }

    public new SugarCommand Clone()
    {
      return (SugarCommand)base.Clone();
    }

    /// <summary>
    /// Clones the base command, then adds each parameter's Clone to the clone's collection, which
    /// its getter creates on demand. With no parameters yet, nothing is created on either command.
    /// </summary>
    protected override SqlShimCommand InternalClone()
    {
      SugarCommand clone = (SugarCommand)base.InternalClone();

      if (this.parameters != null)
      {
        foreach (SugarParameter parameter in Parameters)
          clone.Parameters.Add(parameter.Clone());
      }

      return clone;
    }

    #endregion

    #region Execute
    public new SugarDataReader ExecuteReader()
    {
      return ExecuteReader(CommandBehavior.Default);
    }

    /// <summary>
    /// CreateReader below returns a SugarDataReader, which is the type this cast expects.
    /// </summary>
    public new SugarDataReader ExecuteReader(CommandBehavior behavior)
    {
      return (SugarDataReader)base.ExecuteReader(behavior);
    }

    #endregion

    [Category("Data")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandTextEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Devart.Common.SugarDescription("DbCommand_CommandText")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public override string CommandText
    {
      get { return base.CommandText; }
      set { base.CommandText = value; }
    }

    [Category("Data")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandTypeEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Devart.Common.SugarDescription("DbCommand_CommandType")]
    [DefaultValue(CommandType.Text)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public override CommandType CommandType
    {
      get { return base.CommandType; }
      set
      {
        // Throws before assigning, so the previous command type stays set; Text and TableDirect
        // pass through.
        if (value == CommandType.StoredProcedure)
          throw new NotSupportedException("Stored procedures are not supported in Sugar Server.");
        base.CommandType = value;
      }
    }

    internal override SqlShimDataReader CreateReader(ShimDataReader resultSet, CommandBehavior behaviour)
    {
      return new SugarDataReader(this, resultSet, behaviour);
    }

    /// <summary>
    /// An existing SugarException is returned as is so it is not wrapped twice; any other error
    /// keeps its message and becomes the inner exception.
    /// </summary>
    protected override DbException WrapException(Exception ex)
    {
      if (ex is SugarException)
        return (SugarException)ex;
      else
        return new SugarException(ex.Message, ex);
    }
  }
  #endregion
}
