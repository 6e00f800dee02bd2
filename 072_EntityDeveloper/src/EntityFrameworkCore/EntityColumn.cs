/*
 * Describes the database column behind one mapped EF Core property or discriminator: its name and
 * SQL facets such as default, nullability, length, precision, scale, type, Unicode, uniqueness and
 * fixed length. Each public facet setter normalizes its input and returns early if nothing
 * changed. Otherwise it wraps the write in SendPropertyChanging and SendPropertyChanged, so
 * listeners see only real edits. GetUsedName gives the effective name: an explicit Name when set,
 * otherwise one derived by ResolveColumnName, in both cases led by a prefix that GetPrefix gathers
 * from the property path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
  [TypeConverter(typeof(ExpandableObjectConverter)), DataContract]
  public class EntityColumn : MappableDbColumn
  {
    /// <summary>
    /// Starts the string facets at "" and the nullable facets at null, so the string getters never
    /// return null for an object built in code.
    /// </summary>
    public EntityColumn() 
    {
      fDefault = "";
      fSqlType = "";
      fUniqueKey = "";
      fNotNull = null;
      fLength = null;
      fPrecision = null;
      fScale = null;
    }

    /// <summary>
    /// Chains to the parameterless constructor, then applies the usage rule: Discriminator makes
    /// NotNull true, Property leaves it null, and any other usage makes it false.
    /// </summary>
    public EntityColumn(EntityColumnUsage usage) : this()
    {
      fUsage = usage;

      if (usage == EntityColumnUsage.Discriminator)
        fNotNull = true;
      else if (usage != EntityColumnUsage.Property)
        fNotNull = false;
    }

    public EntityColumn(EntityColumn defaultColumn)
    {
      SetColumn(defaultColumn);
    }

    /// <summary>
    /// Apart from Name, this writes the backing fields directly, so no change notifications fire
    /// and the Usage rule on NotNull is not reapplied; a copied NotNull is kept exactly, even one
    /// that disagrees with the copied usage. Owner is not assigned.
    /// </summary>
    public void SetColumn(EntityColumn column)
    {
      Name = column.Name;
      fUsage = column.fUsage;
      fDefault = column.fDefault;
      fLength = column.fLength;
      fNotNull = column.fNotNull;
      fPrecision = column.fPrecision;
      fScale = column.fScale;
      fSqlType = column.fSqlType;
      fUnique = column.fUnique;
      fUniqueKey = column.fUniqueKey;
      fFixedLength = column.fFixedLength;
      fUnicode = column.fUnicode;
    }

    [Browsable(false)]
    public EntityColumnUsage Usage
    {
      get { return fUsage; }
      set
      {
        // Unlike the other setters, this one raises no change notifications, and it overwrites
        // fNotNull directly, so a NotNull change made through Usage is not announced either.
        fUsage = value;

        // Discriminator forces NotNull to true, and any other usage apart from Property forces it
        // to false, as in the constructor.
        if (fUsage == EntityColumnUsage.Discriminator)
          fNotNull = true;
        else if (fUsage != EntityColumnUsage.Property)
          fNotNull = false;
      }
    }

    /// <summary>
    /// Default value (SQL expression) for the column.
    /// </summary>
    [DisplayName("Default Value"), Description("Default value (SQL expression) for the column."), Category("General")]
    public string Default
    {
      get { return fDefault; }
      set
      {
        // Null is stored as "", so the field is never null after a set, and setting null on an
        // empty default is a no-op.
        if (value == null)
          value = "";
        if (value == fDefault)
          return;
        SendPropertyChanging("Default");
        fDefault = value;
        SendPropertyChanged("Default");
      }
    }

    /// <summary>
    /// Specfies that the column is non-nullable.
    /// </summary>
    [DisplayName("Not Null"), Description("Specfies that the column is non-nullable."), Category("General"), DefaultValue(false)]
    public bool? NotNull
    {
      get { return fNotNull; }
      set
      {
        // Nullable comparison treats null as equal to null, so only a real change among true,
        // false and null is announced. This setter does not enforce the Usage rule, so a
        // Discriminator column can be set to false here.
        if (value == fNotNull)
          return;
        SendPropertyChanging("NotNull");
        fNotNull = value;
        SendPropertyChanged("NotNull");
      }
    }

    /// <summary>
    /// Column decimal precision.
    /// </summary>
    [DisplayName("Precision"), Description("Column decimal precision."), Category("General"), DefaultValue(null)]
    public int? Precision
    {
      get { return fPrecision; }
      set
      {
        // Any negative value becomes -1. For example, -5 becomes -1 and then compares equal to a
        // stored -1. Zero is kept, and null passes unchanged because a lifted null < 0 is false.
        if (value < 0)
          value = -1;
        if (value == fPrecision)
          return;
        SendPropertyChanging("Precision");
        fPrecision = value;
        SendPropertyChanged("Precision");
      }
    }

    /// <summary>
    /// Column decimal scale.
    /// </summary>
    [DisplayName("Scale"), Description("Column decimal scale."), Category("General"), DefaultValue(null)]
    public int? Scale
    {
      get { return fScale; }
      set
      {
        if (value < 0)
          value = -1;
        if (value == fScale)
          return;
        SendPropertyChanging("Scale");
        fScale = value;
        SendPropertyChanged("Scale");
      }
    }

    /// <summary>
    /// Column length.
    /// </summary>
    [DisplayName("Length"), Description("Column length."), Category("General"), DefaultValue(null)]
    public int? Length
    {
      get { return fLength; }
      set
      {
        // Unlike Precision and Scale, zero is also replaced: 0 and -3 both store -1, while null
        // stays null.
        if (value <= 0)
          value = -1;
        if (value == fLength)
          return;
        SendPropertyChanging("Length");
        fLength = value;
        SendPropertyChanged("Length");
      }
    }
    /// <summary>
    /// Specifies that the column is Unicode.
    /// </summary>
    [DisplayName("Unicode"), Description("Specifies that the column is Unicode."), Category("General"), DefaultValue(null)]
    public bool? Unicode
    {
      get { return fUnicode; }
      set
      {
        if (value == fUnicode)
          return;
        SendPropertyChanging("Unicode");
        fUnicode = value;
        SendPropertyChanged("Unicode");
      }
    }
    /// <summary>
    /// Type of the column in the database table.
    /// </summary>
    [DisplayName("SQL Type"), Description("Type of the column in the database table."), Category("General")]
    public string SqlType
    {
      get { return fSqlType; }
      set
      {
        if (value == null)
          value = "";
        if (value == fSqlType)
          return;
        SendPropertyChanging("SqlType");
        fSqlType = value;
        SendPropertyChanged("SqlType");
      }
    }

    /// <summary>
    /// Specifies that the column have a unique constraint.
    /// </summary>
    [DisplayName("Unique"), Description("Specifies that the column have a unique constraint."), Category("General"), DefaultValue(false)]
    public bool Unique
    {
      get { return fUnique; }
      set
      {
        if (value == fUnique)
          return;
        SendPropertyChanging("Unique");
        fUnique = value;
        SendPropertyChanged("Unique");
      }
    }

    /// <summary>
    /// Name of a multi-column unique constraint.
    /// </summary>
    [DisplayName("Unique Key"), Description("Name of a multi-column unique constraint."), Category("General")]
    public string UniqueKey
    {
      get { return fUniqueKey; }
      set
      {
        if (value == null)
          value = "";
        if (value == fUniqueKey)
          return;
        SendPropertyChanging("UniqueKey");
        fUniqueKey = value;
        SendPropertyChanged("UniqueKey");
      }
    }

    /// <summary>
    /// Specifies that the column is fixed length.
    /// </summary>
    [DisplayName("Fixed Length"), Description("Specifies that the column is fixed length."), Category("General"), DefaultValue(false)]
    public bool FixedLength
    {
      get { return fFixedLength; }
      set
      {
        if (value == fFixedLength)
          return;
        SendPropertyChanging("FixedLength");
        fFixedLength = value;
        SendPropertyChanged("FixedLength");
      }
    }

    public override string ToString(){
      return Name;
    }

    #region Used Name

    /// <summary>
    /// Derives a name by usage when none is set. For Property usage, Owner must be a
    /// PropertyMappingValue whose Property is an EntityProperty, or the casts throw.
    /// </summary>
    internal string ResolveColumnName(Mapping.PropertyMappingKey key)
    {
      switch (fUsage)
      {
        case EntityColumnUsage.Property:
        {
          // Only the first path element picks the branch, tested in this order so that a match on
          // an earlier type wins. A null key, an empty path or an element of none of these types
          // falls through to the default name.
          if (key != null && key.PropertyPath.Count > 0)
          {
            object path = key.PropertyPath.First();
            if (path is EntityInheritance)
              return ((EntityInheritance)path).GetTptPrimaryKeyColumnName(((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property).Name);
            else if (path is EntityRelationProperty)
              return ((EntityRelationProperty)path).GetForeignKeyColumnName((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property);
            else if (path is Property)
              return ((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property).BuildColumnName(((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property).Name, ((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property).PrimaryKey, ((Property)path).Name);
          }

          return ((EntityProperty)((Mapping.PropertyMappingValue)Owner).Property).GetDefaultColumnName();
        }
        case EntityColumnUsage.Discriminator:
          // For a discriminator, Owner must be an EntityDiscriminator, and the name comes from
          // that discriminator's own Owner.
          return ((EntityDiscriminator)Owner).Owner.GetDiscriminatorColumnName();
        // Any other usage has no derivable name and throws.
        default:
          throw new InvalidOperationException();
      }
    }

    public string GetUsedName(Mapping.PropertyMappingKey key)
    {
      string prefix = GetPrefix(key);
      string name = Name;
      if (!String.IsNullOrEmpty(name))
      {
        // For a quoted name, the prefix goes in after the first character, inside the opening
        // quote. An unquoted name gets it in front: prefix "Addr_" and name "City" give
        // "Addr_City".
        if (ServerInfoBase.IsUniversalQuoted(name))
          return name.Insert(1, prefix);
        return prefix + name;
      }
      return prefix + ResolveColumnName(key);
    }

    public string GetUsedName()
    {
      return GetUsedName(null);
    }

    public static string GetPrefix(Mapping.PropertyMappingKey key)
    {
      string prefix = "";
      // A prefix is built only when the path starts with an EntityProperty. The Prefix of each
      // EntityProperty along the path is then appended in path order and other elements are
      // skipped, so prefixes "A_" and "B_" give "A_B_".
      if (key != null && key.PropertyPath.Count > 0 && key.PropertyPath[0] is EntityProperty)
      {
        foreach (EntityProperty property in key.PropertyPath.Where(item => item is EntityProperty))
        {
          prefix += property.Prefix;
        }
      }
      return prefix;
    }

    #endregion

    public override object Clone()
    {
      return new EntityColumn(this);
    }

    #region Save/Load parameters

    /// <summary>
    /// DataContractSerializer fills these fields directly without running constructors or setters,
    /// so the "" defaults and the -1 normalization hold only for values set through code.
    /// </summary>
    [DataMember]
    private EntityColumnUsage fUsage;

    [DataMember]
    private string fDefault;

    [DataMember]
    private bool? fNotNull;

    [DataMember]
    private int? fLength;

    [DataMember]
    private int? fPrecision;

    [DataMember]
    private int? fScale;

    [DataMember]
    private bool? fUnicode;

    [DataMember]
    private string fSqlType;

    [DataMember]
    private bool fUnique;

    [DataMember]
    private string fUniqueKey;

    [DataMember]
    private bool fFixedLength;

    #endregion
  }
}
