/*
 * Adds data-access rules on top of the base inheritance between a base and a derived class.
 * Validation and warnings depend on the mapping type. Table-per-hierarchy is checked for clashing
 * discriminator values. Table-per-type is checked for a shared table and for repeated key column
 * names. The table-per-type key columns are read, assigned and cleared through the root class's
 * primary-key properties. Each of these uses a mapping key that holds this inheritance, so it
 * works on this inheritance's own column set.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
  /// <summary>
  /// IsReference makes the data contract serializer keep object identity, so a class reached from
  /// several inheritances is written once and referenced elsewhere.
  /// </summary>
  [DataContract(IsReference=true)]
  public class DataAccessInheritance : Inheritance
  {
    /// <summary>
    /// Hides the base Type only to mark it read-only for property editors; reads and writes still
    /// go through base.Type.
    /// </summary>
    [ReadOnlyAttribute(true)]
    public new InheritanceType Type
    {
      get { return base.Type; }
      set { base.Type = value; }
    }

    protected override Validator CreateValidator()
    {
      return new DataAccessEnumTypeValidator(this); 
    }

    public override List<string> GetWarnings()
    {
      // Starts from the base warnings. For table-per-hierarchy, a non-abstract derived class with
      // a null or empty discriminator value adds one warning.
      List<string> warnings = base.GetWarnings();
      if (Type == InheritanceType.TablePerHierarchy)
      {
        DataAccessClass baseClass = (DataAccessClass)BaseClass;
        DataAccessClass derivedClass = (DataAccessClass)DerivedClass;
        if (String.IsNullOrEmpty(derivedClass.DiscriminatorValue) && !derivedClass.IsAbstract)
        {
          warnings.Add(String.Format("Inheritance '{0}'. Derived Class Discriminator Value is not specified.",
            Name));
        }
      }
      return warnings;
    }

    public override List<string> CheckInheritance(bool validator)
    {
      // The validator flag is passed on to the table-per-hierarchy check; the table-per-type
      // branch only collects errors.
      List<string> errors = base.CheckInheritance(validator);
      if (Type == InheritanceType.TablePerHierarchy)
      {
        errors.AddRange(CheckTPHInheritance(validator));
      }
      else if (Type == InheritanceType.TablePerType)
      {
        DataAccessClass baseClass = (DataAccessClass)BaseClass;
        DataAccessClass derivedClass = (DataAccessClass)DerivedClass;
        string baseTableName = baseClass.GetUsedTableName();
        string derivedTableName = derivedClass.GetUsedTableName();
        // A clash needs both the used table name and the schema to match, so the same table name
        // in two schemas is accepted.
        if (baseTableName == derivedTableName && baseClass.Schema == derivedClass.Schema)
        {
          errors.Add(String.Format("Invalid inheritance '{0}': Base and derived classes use the same table: '{1}'",
            Name, baseTableName));
        }
        // The key columns from GetKeyColumns are then checked for repeated names by
        // CheckColumnsUsage.
        IList<DataAccessColumn> columns = GetKeyColumns();
        CheckColumnsUsage(errors, columns);
      }
      return errors;
    }

    protected List<string> CheckTPHInheritance(bool validator)
    {
      List<string> errors = new List<string>();
      DataAccessClass baseClass = (DataAccessClass)BaseClass;
      DataAccessClass derivedClass = (DataAccessClass)DerivedClass;
      // With validator false, the first conflict throws EDApplicationException instead of being
      // collected. Otherwise the same text goes into the returned list.
      if (!string.IsNullOrEmpty(baseClass.DiscriminatorValue) && !string.IsNullOrEmpty(derivedClass.DiscriminatorValue)
          && derivedClass.DiscriminatorValue.Equals(baseClass.DiscriminatorValue))
      {
        if (!validator)
        {
          throw new EDApplicationException(
            string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.",
                          Name));
        }
        errors.Add(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.",
                           Name));
      }
      if (!String.IsNullOrEmpty(derivedClass.DiscriminatorValue))
      {
        // Follows BaseInheritance links upward until the base class has none. If this base class
        // has none, this inheritance is already the root.
        Inheritance rootInheritance = BaseClass.BaseInheritance;
        if (rootInheritance != null)
        {
          while (rootInheritance.BaseClass.BaseInheritance != null)
            rootInheritance = rootInheritance.BaseClass.BaseInheritance;
        }
        else
          rootInheritance = this;
        // Only the direct DerivedClasses of the root base class are compared. The derived class
        // itself and classes with an empty value are skipped.
        foreach (DataAccessClass inheritanceClass in ((DataAccessClass)rootInheritance.BaseClass).DerivedClasses)
        {
          if (inheritanceClass != derivedClass && !String.IsNullOrEmpty(inheritanceClass.DiscriminatorValue) && String.Equals(derivedClass.DiscriminatorValue, inheritanceClass.DiscriminatorValue))
          {
            if (!validator)
            {
              throw new EDApplicationException(String.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.",
                Name, derivedClass.DiscriminatorValue));
            }
            errors.Add(String.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.",
                               Name, derivedClass.DiscriminatorValue));
          }
        }
      }
      return errors;
    }
    
    internal string GetValidTptKeyColumnName(string tableName)
    {
      // Builds the name from the table, base and derived class names, then passes it through the
      // model's naming rules.
      return NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(tableName, BaseClass.Name, DerivedClass.Name), Model.Settings.ModelFirstSettings.DbObjectMemberRules);
    }

    ///<summary>
    /// Get list of key columns for Table Per Type inheritance.
    ///</summary>
    public IList<DataAccessColumn> GetKeyColumns()
    {
      // Fills key/column pairs through the overload below, then keeps only the columns.
      List<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
      GetKeyColumns(columns);
      return columns.ConvertAll<DataAccessColumn>(delegate(KeyValuePair<PropertyMappingKey, DataAccessColumn> column) { return column.Value; });
    }

    ///<summary>
    /// Get list of key columns for Table Per Type inheritance. Key is a property mapping key 
    /// containing root class and current inheritance. Value is a key column.
    ///</summary>
    public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns)
    {
      // Any other inheritance type leaves the list untouched.
      if (Type != InheritanceType.TablePerType)
        return;

      // The key columns always come from the primary-key properties of the root class, even when
      // this inheritance sits lower in the hierarchy.
      Class baseClass = BaseClass.RootClass;
      PropertyMappingKey mappingKey = new PropertyMappingKey(new object[] { this });
      foreach (DataAccessProperty property in baseClass.Properties)
      {
        if (property.PrimaryKey)
          property.GetColumns(mappingKey, columns);
      }
    }

    ///<summary>
    /// Set primary key columns for Table Per Type inheritance.
    ///</summary>
    public void SetKeyColumns(IList<DataAccessColumn> columns)
    {
      if (Type != InheritanceType.TablePerType)
        return;

      Class baseClass = BaseClass.RootClass;
      PropertyMappingKey mappingKey = new PropertyMappingKey(new object[] { this });
      // The offset is passed by ref, so each primary-key property continues where the previous one
      // stopped. If SetColumns returns false, the remaining properties are not processed.
      int offset = 0;
      foreach (DataAccessProperty property in baseClass.Properties)
      {
        if (property.PrimaryKey)
        {
          if (!property.SetColumns(mappingKey, baseClass, columns, ref offset))
            break;
        }
      }
    }

    ///<summary>
    /// Clear columns for Table Per Type inheritance.
    ///</summary>
    public void ClearColumns()
    {
      if (Type != InheritanceType.TablePerType)
        return;

      Class baseClass = BaseClass.RootClass;
      foreach (DataAccessProperty property in baseClass.Properties)
      {
        if (property.PrimaryKey)
          property.PropertyMapping.ClearRefs(this);
      }
    }

    void CheckColumnsUsage(List<string> errors, IList<DataAccessColumn> columns)
    {
      // Compares every pair once. Both names are resolved under a mapping key that holds this
      // inheritance.
      for (int i = 0; i < columns.Count - 1; i++)
      {
        string columnName = columns[i].GetUsedName(new PropertyMappingKey(null, this));
        for (int j = i + 1; j < columns.Count; j++)
        {
          string otherColumnName = columns[j].GetUsedName(new PropertyMappingKey(null, this));
          if (columnName == otherColumnName)
          {
            errors.Add(string.Format("Invalid inheritance '{0}': Repeated column '{1}' in mapping.", Name, columnName));
            // Stops at the first match for column i, so names A, A, A give two errors (i=0 and
            // i=1), and A, B, A give one.
            break;
          }
        }
      }
    }

    /// <summary>
    /// Hides the base property to make it editable and expandable in property editors. Change
    /// notifications fire only when the new value differs.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ReadOnlyAttribute(false)]
    public new Class DerivedClass
    {
        get { return derivedClass; }
        set
        {
            if (derivedClass != value)
            {
                SendPropertyChanging("DerivedClass");
                derivedClass = value;
                SendPropertyChanged("DerivedClass");
            }
        }
    }

    /// <summary>
    /// Same pattern as DerivedClass: editable, expandable, and change notifications fire only on an
    /// actual change.
    /// </summary>
    [ReadOnlyAttribute(false)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public new Class BaseClass
    {
        get { return baseClass; }
        set
        {
            if (baseClass != value)
            {
                SendPropertyChanging("BaseClass");
                baseClass = value;
                SendPropertyChanged("BaseClass");
            }
        }
    }
  }
}
