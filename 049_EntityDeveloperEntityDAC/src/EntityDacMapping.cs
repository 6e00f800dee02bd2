/*
 * Data-contract objects for EntityDAC mapping: a table object carrying a source name, a column
 * object adding table and database type to a mappable column, and a property mapping whose new
 * sources are blank column objects. Setters raise changing and changed notifications only when the
 * value differs.
 */
using System;
using System.Runtime.Serialization;

using EntityDeveloper.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityDAC
{
  #region Table object
  [DataContract]
  public class EntityMappingTableObject : NotifiedPropertyObjectBase, IDbTable
  {
    #region Fields

    /// <summary>
    /// Marked on the private field, so data-contract serialization reads and writes the field
    /// directly and the Source setter's notifications do not fire then.
    /// </summary>
    [DataMember]
    private string source;

    #endregion

    /// <summary>
    /// A new table object starts with an empty source name rather than null.
    /// </summary>
    public EntityMappingTableObject()
      : this(String.Empty)
    {
    }

    public EntityMappingTableObject(string source)
    {
      this.source = source;
    }

    public string Source
    {
      get
      {
        return this.source;
      }
      set
      {
        if (this.source != value)
        {
          this.SendPropertyChanging("Source");
          this.source = value;
          this.SendPropertyChanged("Source");
        }
      }
    }
  }
  #endregion

  #region Column object
  [DataContract]
  public class EntityMappingColumnObject : MappableDbColumn
  {
    #region Fields

    [DataMember]
    private string table;

    [DataMember]
    private string dbType;

    #endregion

    public EntityMappingColumnObject()
      : this(String.Empty, String.Empty, String.Empty)
    {
    }

    /// <summary>
    /// The column name goes through the inherited Name property; table and database type are kept
    /// in this class's own fields.
    /// </summary>
    public EntityMappingColumnObject(string table, string column, string dbType)
    {
      this.Name = column;
      this.table = table;
      this.dbType = dbType;
    }

    public string Table
    {
      get
      {
        return this.table;
      }
      set
      {
        if (this.table != value)
        {
          this.SendPropertyChanging("Table");
          this.table = value;
          this.SendPropertyChanged("Table");
        }
      }
    }

    public string DbType
    {
      get
      {
        return this.dbType;
      }
      set
      {
        if (this.dbType != value)
        {
          this.SendPropertyChanging("DbType");
          this.dbType = value;
          this.SendPropertyChanged("DbType");
        }
      }
    }

    /// <summary>
    /// Builds a new column from table, Name and dbType only.
    /// </summary>
    public override object Clone()
    {
      return new EntityMappingColumnObject(this.table, this.Name, this.dbType);
    }
  }
  #endregion

  #region Property Mapping
  [DataContract]
  public class EntityPropertyMapping : PropertyMappingBase
  {
    public EntityPropertyMapping(EntityProperty property)
      : base(property)
    {
    }

    /// <summary>
    /// Each new source is a blank column whose table, name and database type are empty strings.
    /// </summary>
    public override MappableDbColumn CreateSource()
    {
      return new EntityMappingColumnObject();
    }
  }

  #endregion
}
