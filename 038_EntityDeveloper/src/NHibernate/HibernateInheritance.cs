/*
 * Checks and edits NHibernate inheritance between two mapped classes. For table-per-hierarchy it
 * checks discriminator values: it warns when a value is missing and flags a value that clashes
 * with the base class or with another class under the same root. For table-per-type it rejects a
 * base and derived class that share one table, and it reads, writes, clears and checks for
 * duplicates the root class's primary-key columns. Those columns are stored under a mapping key
 * built from this inheritance object. The BaseClass and DerivedClass setters raise change
 * notifications only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;
using System.ComponentModel.Design;

namespace EntityDeveloper.NHibernate {

  [DataContract(IsReference = true)]
  public class HibernateInheritance : Inheritance {
    public HibernateInheritance() : base() {
    }

    protected override Validator CreateValidator() {
      return new NoOpValidator(this);
    }

    /// <summary>
    /// ReadOnly(true) shows the type as read-only in a property grid, while code can still set it
    /// because the setter passes the value to the base.
    /// </summary>
    [ReadOnly(true)]
    public new InheritanceType Type {
      get { return base.Type; }
      set { base.Type = value; }
    }

    /// <summary>
    /// Tries to find inheritance warnings
    /// </summary>
    /// <returns>A list of warnings</returns>
    public override List<string> GetWarnings() {
      var warnings = base.GetWarnings();

      if (Type == InheritanceType.TablePerHierarchy) {
        HibernateClass baseClass = (HibernateClass)this.BaseClass;
        HibernateClass derivedClass = (HibernateClass)this.DerivedClass;
        if (string.IsNullOrEmpty(baseClass.DiscriminatorValue)) {
          warnings.Add(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value is not specified.", Name));
        }
        if (string.IsNullOrEmpty(derivedClass.DiscriminatorValue) && !derivedClass.IsAbstract) {
          warnings.Add(string.Format("Invalid inheritance '{0}'. Derived Class Discriminator Value is not specified.", Name));
        }
      }
      return warnings;
    }

    /// <summary>
    /// The validator flag is passed down to CheckTPHInheritance. For the table-per-type case the
    /// same table name counts as a clash only when the schema also matches, so two tables with one
    /// name in different schemas pass.
    /// </summary>
    public override List<string> CheckInheritance(bool validator) {
      List<string> result = base.CheckInheritance(validator);

      if (this.Type == InheritanceType.TablePerHierarchy) {
        result.AddRange(CheckTPHInheritance(validator));
      } else if (this.Type == InheritanceType.TablePerType) {
        HibernateClass baseClass = (HibernateClass)this.BaseClass;
        HibernateClass derivedClass = (HibernateClass)this.DerivedClass;
        string baseName = baseClass.GetUsedTableName();
        string derivedName = derivedClass.GetUsedTableName();

        if (baseName == derivedName && baseClass.Schema == derivedClass.Schema) {
          result.Add(string.Format("Invalid inheritance '{0}': Base and derived classes use the same table: '{1}'", Name, baseName));
        }

        IList<HibernateColumn> columns = GetKeyColumns();
        CheckLinksColumns(result, columns);
      }

      return result;
    }

    /// <summary>
    /// With validator false, the first clash throws EDApplicationException; with validator true,
    /// each clash is added as a message and the list is returned.
    /// </summary>
    protected List<string> CheckTPHInheritance(bool validator) {
      var result = new List<string>();

      HibernateClass baseClass = (HibernateClass)this.BaseClass;
      HibernateClass derivedClass = (HibernateClass)this.DerivedClass;

      if (!string.IsNullOrEmpty(baseClass.DiscriminatorValue)
        && !string.IsNullOrEmpty(derivedClass.DiscriminatorValue) && derivedClass.DiscriminatorValue.Equals(baseClass.DiscriminatorValue)) {
        if (!validator) {
          throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", this.Name));
        } else {
          result.Add(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", Name));
        }
      }

      // Walks up the BaseInheritance chain to the topmost inheritance, whose base class is the
      // root; when the base class has no base inheritance, this inheritance is already at the top.
      if (!string.IsNullOrEmpty(derivedClass.DiscriminatorValue)) {
        Inheritance baseInheritance = this.BaseClass.BaseInheritance;
        if (baseInheritance != null) {
          while (baseInheritance.BaseClass.BaseInheritance != null) {
            baseInheritance = baseInheritance.BaseClass.BaseInheritance;
          }
        } else {
          baseInheritance = this;
        }

        HibernateClass rootClass = (HibernateClass)baseInheritance.BaseClass;
        // Compares against every class in the root's DerivedClasses except the derived class
        // itself, and ignores classes with an empty discriminator.
        foreach (HibernateClass cls in rootClass.DerivedClasses) {
          if (cls != derivedClass) {
            if (!string.IsNullOrEmpty(cls.DiscriminatorValue) && string.Equals(derivedClass.DiscriminatorValue, cls.DiscriminatorValue)) {
              if (!validator) {
                throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", this.Name, derivedClass.DiscriminatorValue));
              } else {
                result.Add(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", this.Name, derivedClass.DiscriminatorValue));
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Builds the default column name for a table-per-type key from the settings, using the member,
    /// base and derived class names, and then passes it through NamesValidator with the model's
    /// database member rules.
    /// </summary>
    internal string GetTptKeyColumnName(string memberName) {
      return NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(memberName, this.BaseClass.Name, this.DerivedClass.Name), Model.Settings.ModelFirstSettings.DbObjectMemberRules);
    }

    /// <summary>
    /// Derived class
    /// </summary>
    [ReadOnly(false)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public new Class DerivedClass {
      get { return derivedClass; }
      set {
        if (derivedClass != value) {
          SendPropertyChanging("DerivedClass");
          derivedClass = value;
          SendPropertyChanged("DerivedClass");
        }
      }
    }

    /// <summary>
    /// Base class
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ReadOnly(false)]
    public new Class BaseClass {
      get { return baseClass; }
      set {
        if (baseClass != value) {
          SendPropertyChanging("BaseClass");
          baseClass = value;
          SendPropertyChanged("BaseClass");
        }
      }
    }

    /// <summary>
    /// Returns a list with columns connecting base and derived classes (TPT only)
    /// </summary>
    /// <returns> list with columns </returns>
    public IList<HibernateColumn> GetKeyColumns() {
      var result = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
      GetKeyColumns(result);
      return result.ConvertAll(item => item.Value);
    }

    /// <summary>
    /// Returns a list with columns connecting base and derived classes (TPT only)
    /// </summary>
    /// <param name="columns">  </param>
    public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns) {
      if (this.Type != InheritanceType.TablePerType)
        return;
      Class rootClass = this.BaseClass.RootClass;
      // Every column read here is keyed by this inheritance, so the key columns are kept apart
      // from the root class's own mapping of the same properties.
      var mappingKey = new PropertyMappingKey(new object[] { this });
      foreach (HibernateProperty property in rootClass.Properties) {
        if (property.PrimaryKey) {
          property.GetColumns(mappingKey, columns, true);
        }
      }
    }

    /// <summary>
    /// Sets a list with columns connecting base and derived classes (TPT only)
    /// </summary>
    /// <param name="columns"> list with columns </param>
    public void SetKeyColumns(IList<HibernateColumn> columns) {
      if (this.Type != InheritanceType.TablePerType)
        return;
      Class rootClass = this.BaseClass.RootClass;
      var mappingKey = new PropertyMappingKey(new object[] { this });
      // columnIndex is passed by ref, so each primary-key property takes the next columns from the
      // list in property order; the loop stops at the first property whose SetColumns returns
      // false.
      int columnIndex = 0;
      foreach (HibernateProperty property in rootClass.Properties) {
        if (property.PrimaryKey) {
          if (!property.SetColumns(mappingKey, rootClass, columns, ref columnIndex)) {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Removes the column references held for this inheritance from each primary-key property of
    /// the root class; it does nothing unless the type is table-per-type.
    /// </summary>
    public void ClearColumns() {
      if (this.Type != InheritanceType.TablePerType)
        return;
      foreach (HibernateProperty property in this.BaseClass.RootClass.Properties) {
        if (property.PrimaryKey) {
          property.PropertyMapping.ClearRefs(this);
        }
      }
    }

    /// <summary>
    /// Compares each pair of columns once by the name used under this inheritance, and stops the
    /// inner loop at the first match, so the names A, A, A produce two messages: one for index 0
    /// matching index 1, and one for index 1 matching index 2.
    /// </summary>
    void CheckLinksColumns(List<string> result, IList<HibernateColumn> columns) {
      for (int columnIndex = 0; columnIndex < columns.Count - 1; columnIndex++) {
        string name1 = columns[columnIndex].GetUsedName(new PropertyMappingKey(null, this));
        for (int columnIndex2 = columnIndex + 1; columnIndex2 < columns.Count; columnIndex2++) {
          string name2 = columns[columnIndex2].GetUsedName(new PropertyMappingKey(null, this));
          if (name1 == name2) {
            result.Add(string.Format("Invalid inheritance '{0}': Repeated column '{1}' in mapping.", Name, name1));
            break;
          }
        }
      }
    }
  }
}
