using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing;
using Devart.Common;

namespace Devart.Data.Salesforce
{
  /// <summary>
  /// Represents a parameter to a SalesforceCommand and optionally, its mapping to DataSet columns.
  /// </summary>
  public class SalesforceParameter : DbParameterBase, IDbDataParameter, ICloneable
  {
    private SalesforceType dataType = SalesforceType.String;
    private byte scale = 0;

    internal SalesforceParameterCollection Parent
    {
      set
      {
        parent = value;
      }
    }

    private SalesforceParameterCollection parent;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    public SalesforceParameter()
    {
    }

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to map.</param>
    /// <param name="dbType">One of the SalesforceType values.</param>
    public SalesforceParameter(string parameterName, SalesforceType dbType)
    {
      // The type is stored directly and then again through the property, which leaves the field
      // with the same value.
      this.ParameterName = parameterName;
      this.dataType = dbType; 
      SalesforceType = dbType;
    }

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to map.</param>
    /// <param name="value">An SalesforceParameter.Value that is the value of the new SalesforceParameter.</param>
    public SalesforceParameter(string parameterName, object value)
    {
      this.ParameterName = parameterName;
      this.Value = value;
    }

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to map.</param>
    /// <param name="dbType">One of the SalesforceType values.</param>
    /// <param name="size">The length of the parameter.</param>
    public SalesforceParameter(string parameterName, SalesforceType dbType, int size)
    {
      this.ParameterName = parameterName;
      this.dataType = dbType;
      this.Size = size;
    }

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to map.</param>
    public SalesforceParameter(string parameterName)
    {
      this.ParameterName = parameterName;
    }

    /// <summary>
    /// Initializes a new instance of the SalesforceParameter class.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to map.</param>
    /// <param name="dbType">One of the SalesforceType values.</param>
    /// <param name="size">The length of the parameter.</param>
    /// <param name="sourceColumn">The name of the source column.</param>
    public SalesforceParameter(string parameterName, SalesforceType dbType, int size, string sourceColumn)
    {
      this.ParameterName = parameterName;
      this.dataType = dbType;
      this.Size = size;
      this.SourceColumn = sourceColumn;
    }

    public SalesforceParameter(string parameterName, SalesforceType dbType, int size,
      ParameterDirection direction, bool isNullable, byte precision, byte scale,
      string sourceColumn, DataRowVersion sourceVersion, object value)
    {
      this.ParameterName = parameterName;
      this.dataType = dbType;
      this.Size = size;
      this.Direction = direction;
      this.IsNullable = isNullable;
      // Precision ignores writes and always reads 0, so the precision passed in is discarded.
      this.Precision = precision;
      this.Scale = scale;
      this.SourceColumn = sourceColumn;
      this.SourceVersion = sourceVersion;
      this.Value = value;
    }

    public SalesforceParameter(string parameterName, SalesforceType dbType, int size,
      ParameterDirection direction, bool isNullable, byte precision, byte scale,
      string sourceColumn, DataRowVersion sourceVersion, bool sourceColumnNullMapping, object value)
    {
      this.ParameterName = parameterName;
      this.dataType = dbType;
      this.Size = size;
      this.Direction = direction;
      this.IsNullable = isNullable;
      this.Precision = precision;
      this.Scale = scale;
      this.SourceColumn = sourceColumn;
      this.SourceVersion = sourceVersion;
      this.SourceColumnNullMapping = sourceColumnNullMapping;
      this.Value = value;
    }

    public SalesforceParameter(string parameterName, ParameterDirection direction, bool isNullable,
      string sourceColumn, DataRowVersion sourceVersion, object value)
    {
      this.ParameterName = parameterName;
      this.Direction = direction;
      // isNullable is accepted but never stored.
      this.SourceColumn = sourceColumn;
      this.SourceVersion = sourceVersion;
      this.Value = value;
    }
    #endregion

    #region Overrides


    public override string ToString()
    {
      return this.ParameterName;
    }
    #endregion

    #region Cloneable

    /// <summary>
    /// Scale, Precision and IsNullable are not copied, so a clone has the default scale of 0.
    /// </summary>
    public object Clone()
    {
      SalesforceParameter clone = new SalesforceParameter();
      clone.ParameterName = this.ParameterName;
      clone.SalesforceType = this.SalesforceType;
      clone.Size = this.Size;
      clone.Direction = this.Direction;
      clone.Value = this.Value;
      clone.SourceColumn = this.SourceColumn;
      clone.SourceVersion = this.SourceVersion;
      clone.SourceColumnNullMapping = this.SourceColumnNullMapping;
      return clone;
    }
    #endregion

    /// <summary>
    /// The reset type is Binary, not the String shown by the DefaultValue attributes.
    /// </summary>
    public override void ResetDbType()
    {
      SalesforceType = SalesforceType.Binary;
    }

    #region Properties

    [ResourceKey("DbDataParameter_DbType")]
    [Browsable(false)]
    [DefaultValue(DbType.String)]
    public override DbType DbType
    {
      // DbType and SalesforceType share one field, so setting either one changes what the other
      // reads, through the NameQuoting conversions.
      get 
      { 
        return NameQuoting.ToDbType(dataType);
      }
      set 
      {
        dataType = NameQuoting.ToSalesforceType(value);
      }
    }

    [DbProviderSpecificTypeProperty(true)]
    [Category("Data")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue(SalesforceType.String)]
    [ResourceKey("SalesforceParameter_SalesforceType")]
    public SalesforceType SalesforceType
    {
      get { return dataType; }
      set 
      {
        if (value != dataType)
        {
          dataType = value;
        }
      }
    }

    [Browsable(false)]
    [ResourceKey("DbDataParameter_Precision")]
    public byte Precision
    {
      get { return 0; }
      set { }
    }

    [Category("Data")]
    [DefaultValue(0)]
    [ResourceKey("DbDataParameter_Scale")]
    public byte Scale
    {
      get { return scale; }
      set { scale = value; }
    }

    [Category("Data")]
    [ResourceKey("DataParameterdirection")]
    [RefreshProperties(RefreshProperties.All)]
    public override ParameterDirection Direction
    {
      // Only input parameters are supported: the getter always reports Input, and assigning any
      // other direction throws NotSupportedException.
      get { return ParameterDirection.Input; }
      set
      {
        if (value != ParameterDirection.Input)
          throw new NotSupportedException();
        base.Direction = value;
      }
    }
    #endregion

    #region Internal
    internal bool isDirty = false; 
    #endregion
  }
}
