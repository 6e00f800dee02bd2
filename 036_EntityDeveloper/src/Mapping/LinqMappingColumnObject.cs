/*
 * Describes a database column for a LINQ property mapping by column name, table and database type.
 * The table and type are serialized as data members, and their setters raise change notifications
 * only when the value differs.
 */
using System.Runtime.Serialization;

namespace EntityDeveloper.Mapping
{
  /// <summary>
  /// Represents database column for generating linq to sql mapping.
  /// </summary>
  [DataContract]
  public class LinqMappingColumnObject : MappableDbColumn
  {
    #region Ctor

    /// <summary>
    /// A new column starts with an empty name, table and type. LinqPropertyMapping.CreateSource
    /// returns one in this state.
    /// </summary>
    public LinqMappingColumnObject() : this(string.Empty, string.Empty, string.Empty)
        {
        }

    public LinqMappingColumnObject(string table, string column, string dbType)
    {
        Name = column;

        this.table = table;
        this.dbType = dbType;
    }

    #endregion

    #region Fields
    [DataMember]
    private string table;
    [DataMember]
    private string dbType;
    #endregion

    public string Table
    {
      get { return table; }
      set
      {
        if (table != value)
        {
          SendPropertyChanging("Table");
          table = value;
          SendPropertyChanged("Table");
        }
      }
    }
    
    public string DbType
    {
      get { return dbType; }
      set
      {
        if (dbType != value)
        {
          SendPropertyChanging("DbType");
          dbType = value;
          SendPropertyChanged("DbType");
        }
      }
    }

    /// <summary>
    /// Only the name, table and type are carried over into a new object, so later changes to the
    /// clone's Table or DbType leave this column unchanged.
    /// </summary>
    public override object Clone()
    {
        return new LinqMappingColumnObject(table, this.Name, dbType);
    }
  }
}
