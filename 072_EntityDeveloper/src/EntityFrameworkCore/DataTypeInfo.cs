using System;

namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// Provides information about a specific <see cref="EntityDataType"/>.
  /// </summary>
  public class DataTypeInfo
  {
    #region Properties

    /// <summary>
    /// The CLR type that this data type maps to.
    /// </summary>
    public Type DataType { get; set; }

    public bool IsLong { get; set; }

    public bool IsFixedLength { get; set; }

    public bool IsUnicode { get; set; }

    public int Length { get; set; }

    /// <summary>
    /// Spatial reference identifier, relevant only to spatial types.
    /// </summary>
    public int Srid { get; set; }

    #endregion
  }
}
