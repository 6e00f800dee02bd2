/*
 * Validates a data-access model by collecting errors and then warnings on classes, complex types,
 * methods, associations, inheritances and enum types. ValidateModel runs the checks and then
 * BindErrors, which updates the status and finishes. AsyncValidateModel, the background-work
 * handler, only runs the checks. Most error checks compare each item with the items after it.
 * Associations, inheritances and enum types are handed to their own Check methods. Warnings come
 * from the base checks, from each association and inheritance, and from a search for shared
 * columns with conflicting types across table-per-hierarchy trees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EntityDeveloper.Mapping;
using EntityDeveloper.Resources;
using Devart.Common;

namespace EntityDeveloper.DataAccess
{
  internal class DataAccessModelValidator : AsyncModelValidator
  {
    private DataAccessContextModel model;

    public DataAccessModelValidator(DataAccessContextModel model) :
      base(model)
    {
      this.model = model;
    }

    protected override List<IValidable> GetAllValidableObjects()
    {
      // Inheritances are appended to the base list so they are validated as well.
      List<IValidable> list = base.GetAllValidableObjects();
      foreach (IValidable inheritance in model.Inheritances)
        list.Add(inheritance);

      return list;
    }

    protected override void BindErrors()
    {
      UpdateStatus();
      Finish();
    }

    protected override void ValidateModel()
    {
      InternalValidate();
      BindErrors();
    }

    /// <summary>
    /// Handler for background work: it only collects errors and warnings and does not call
    /// BindErrors, unlike ValidateModel.
    /// </summary>
    protected override void AsyncValidateModel(object sender, DoWorkEventArgs e)
    {
      InternalValidate();
    }

    /// <summary>
    /// Errors are collected before warnings.
    /// </summary>
    private void InternalValidate()
    {
      CheckErrors();
      CheckWarnings();
    }

    private void CheckErrors()
    {
      // Each class is compared only with the classes after it, so a pair that shares a table and
      // schema yields one warning, attached to the earlier class.
      for (int i = 0; i < model.Classes.Count; i++)
      {
        DataAccessClass cls = (DataAccessClass)model.Classes[i];
        string table = cls.GetUsedTableName();
        for (int j = i + 1; j < model.Classes.Count; j++)
        {
          DataAccessClass cls1 = (DataAccessClass)model.Classes[j];
          string table1 = cls1.GetUsedTableName();
          if (table == table1 && cls.Schema == cls1.Schema)
          {
            AddWarning(cls, string.Format("The classes '{0}' and '{1}' use the same table '{2}'. Use table per hierarchy inheritance to map several classes to the one table.", cls.Name, cls1.Name, cls.Table));
          }
        }
        for (int p = 0; p < cls.Properties.Count; p++)
        {
          DataAccessProperty property = (DataAccessProperty)cls.Properties[p];

          // A property named like its class is an error, for example class Order with a property
          // Order.
          if (cls.Name == property.Name)
            this.AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is not valid. Property name should be different from class name.", cls.Name, property.Name));

          // Properties typed with a complex type must use one that is marked IsStruct.
          if (property.IsComplexType && !((DataAccessComplexType)property.Type).IsStruct)
          {
            this.AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is not valid. IsStruct for the complex type '{2}' is set to false, and this type will be defined as a reference type. It cannot be used as a class property type.", cls.Name, property.Name, ((DataAccessComplexType)property.Type).Name));
          }
        }

        // These primary-key properties are reused below, for the key-and-version clash and for the
        // inheritance key rules.
        IList<DataAccessProperty> keys = cls.Properties.Where(p => p.PrimaryKey).OfType<DataAccessProperty>().ToArray();

        Inheritance baseInheritance = cls.BaseInheritance;
        var derivedInheritances = cls.DerivedInheritances;

        foreach (DataAccessProperty property in keys.Where(p => p.Version))
            this.AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is both an identity and a version property.", cls.Name, property.Name));
        
        // None, Changed and All forbid a concurrency property; Version and Timestamp require one.
        if (cls.ConcurrencyMode == DataAccessConcurrencyMode.None ||
          cls.ConcurrencyMode == DataAccessConcurrencyMode.Changed ||
          cls.ConcurrencyMode == DataAccessConcurrencyMode.All)
        {
          if (cls.ConcurrencyProperty != null)
            this.AddError(cls, string.Format("Invalid class '{0}': When a {1} concurrency control strategy is used there must not be a version property for the class.", cls.Name, cls.ConcurrencyMode.ToString()));
        }

        if (cls.ConcurrencyMode == DataAccessConcurrencyMode.Version ||
          cls.ConcurrencyMode == DataAccessConcurrencyMode.Timestamp)
        {
          if (cls.ConcurrencyProperty == null)
            this.AddError(cls, string.Format("Invalid class '{0}': When a {1} concurrency control strategy is used there must be a version property for the class.", cls.Name, cls.ConcurrencyMode.ToString()));
        }

        if (cls.ConcurrencyProperty != null)
        {
          // A version member must be non-nullable and typed as Int16, Int32, Int64 or DateTime; a
          // nullable Int32 or a String property fails.
          if (!(cls.ConcurrencyProperty.Type is DataAccessType) || cls.ConcurrencyProperty.Nullable ||
            (((DataAccessType)cls.ConcurrencyProperty.Type) != DataAccessType.Int16 &&
            ((DataAccessType)cls.ConcurrencyProperty.Type) != DataAccessType.Int32 &&
            ((DataAccessType)cls.ConcurrencyProperty.Type) != DataAccessType.Int64 &&
            ((DataAccessType)cls.ConcurrencyProperty.Type) != DataAccessType.DateTime))
          {
            this.AddError(cls, string.Format("Invalid class '{0}': The type of the version member '{1}' is not a supported type. The supported version member types are Int16, Int32, Int64 and DateTime.", cls.Name, cls.ConcurrencyProperty.Name));
          }
        }

        // Key rules by inheritance: a root class needs a key unless it is a TPC base with derived
        // inheritances, and such a base must not have one. A class derived in TPC needs a key, and
        // one derived in TPH must not have one. Classes derived through other inheritance types
        // are not checked here.
        if (keys.Count == 0)
        {
          if (baseInheritance == null)
          {
            if (cls.InheritanceType != InheritanceType.TablePerConcreteType ||
              derivedInheritances.Count <= 0)
            {
              this.AddError(cls, string.Format("Class '{0}' has no primary key.", cls.Name));
            }
          }
          else if (baseInheritance.Type == InheritanceType.TablePerConcreteType)
          {
            this.AddError(cls, string.Format("Derived class '{0}' in a TPC inheritance must have a primary key.", cls.Name));
          }
        }
        else
        {
          if (baseInheritance == null)
          {
            if (cls.InheritanceType == InheritanceType.TablePerConcreteType &&
              derivedInheritances.Count > 0)
            {
              this.AddError(cls, string.Format("Base class '{0}' in a TPC inheritance cannot have a primary key.", cls.Name));
            }
          }
          else if (baseInheritance.Type == InheritanceType.TablePerHierarchy)
          {
            this.AddError(cls, string.Format("Derived class '{0}' cannot have primary key.", cls.Name));
          }
        }

        {
          // Compares each column's used name with the columns after it, and the break stops at the
          // first match. So three columns named ID give two warnings: (first, second) and (second,
          // third).
          var columns = cls.GetAllColumns(false);
          for (int j = 0; j < columns.Count - 1; j++)
          {
            KeyValuePair<PropertyMappingKey, DataAccessColumn> column = columns[j];
            string columnName = column.Value.GetUsedName(column.Key);
            for (int k = j + 1; k < columns.Count; k++)
            {
              KeyValuePair<PropertyMappingKey, DataAccessColumn> column1 = columns[k];
              string columnName1 = column1.Value.GetUsedName(column1.Key);

              if (columnName == columnName1)
              {
                // The label is the mapping key text, with the mapped property's name appended when
                // the column belongs to a PropertyMappingValue.
                string prop = column.Key.ToString();
                if (column.Value.Owner != null && column.Value.Owner is PropertyMappingValue)
                {
                  prop += ((PropertyMappingValue)column.Value.Owner).Property.Name;
                }
                string prop1 = column1.Key.ToString();
                if (column1.Value.Owner != null && column1.Value.Owner is PropertyMappingValue)
                {
                  prop1 += ((PropertyMappingValue)column1.Value.Owner).Property.Name;
                }

                AddWarning(cls, string.Format("Class '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", cls.Name, prop, prop1, columnName));

                break;
              }
            }
          }
        }
      }

      // Complex types get the same name and IsStruct checks as classes. Duplicate columns are
      // found by column name among each type's own properties.
      for (int j = 0; j < model.ComplexTypes.Count; j++)
      {
        DataAccessComplexType cls = (DataAccessComplexType)model.ComplexTypes[j];
        for (int p = 0; p < cls.Properties.Count; p++)
        {
          DataAccessProperty property = (DataAccessProperty)cls.Properties[p];
          if (cls.Name == property.Name)
            this.AddError(cls, string.Format("Invalid  type '{0}': The property name '{1}' is not valid. Property name should be different from class name.", cls.Name, property.Name));

          if (property.IsComplexType && !((DataAccessComplexType)property.Type).IsStruct)
          {
            this.AddError(cls, string.Format("Invalid type '{0}': The property name '{1}' is not valid. IsStruct for the complex type '{2}' is set to false, and this type will be defined as a reference type. It cannot be used as a class property type.", cls.Name, property.Name, ((DataAccessComplexType)property.Type).Name));
          }

          // Empty column names are never compared, so unnamed columns do not produce warnings.
          if (!string.IsNullOrEmpty(property.Column.Name))
          {
            for (int k = p + 1; k < cls.Properties.Count; k++)
            {
              DataAccessProperty property1 = (DataAccessProperty)cls.Properties[k];

              if (property.Column.Name == property1.Column.Name)
              {
                AddWarning(cls, string.Format("Invalid  type '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", cls.Name, property.Name, property1.Name, property.Column.Name));

                break;
              }
            }
          }
        }
      }

      {
        // Distinct entity set names; a method with the same name as one of them is reported as a
        // clashing context member.
        List<string> list = new List<string>();
        for (int j = 0; j < model.Classes.Count; j++)
        {
          DataAccessClass cls = (DataAccessClass)model.Classes[j];
          if (!list.Contains(cls.EntitySet))
          {
            list.Add(cls.EntitySet);
          }
        }
        for (int j = 0; j < model.Methods.Count; j++)
        {
          DataAccessMethod method = (DataAccessMethod)model.Methods[j];
          if (list.Contains(method.Name))
          {
            AddError(method, string.Format("Each member name in an OpenAccessContext must be unique. A member with name '{0}' is already defined.", method.Name));
          }
          if (string.IsNullOrEmpty(method.Procedure))
          {
            AddError(method, string.Format("Invalid method '{0}': A stored procedure must be specified.", method.Name));
          }

          // Each signature is compared with the later ones and the error goes on the later method.
          // With three identical signatures, the second method is reported once and the third
          // twice.
          for (int k = j + 1; k < model.Methods.Count; k++)
          {
            if (method.MethodSignature == model.Methods[k].MethodSignature)
            {
              AddError(model.Methods[k], string.Format("Each member name in an OpenAccessContext must be unique. A member with name '{0}' is already defined.", model.Methods[k]));
            }
          }

          // A single complex return type, or any complex type in a list of return types, must not
          // be a struct.
          if (method.ReturnType is DataAccessComplexType &&
            ((DataAccessComplexType)method.ReturnType).IsStruct)
          {
            this.AddError(method, string.Format("Invalid method '{0}': IsStruct for the complex type '{1}' is set to true, and this type will be defined as a value type. It cannot be used as a return type of a method.", method.Name, ((DataAccessComplexType)method.ReturnType).Name));
          }

          if (method.ReturnType is IList)
          {
            foreach (DataAccessComplexType complexType in ((IList)method.ReturnType).OfType<DataAccessComplexType>())
            {
              if (complexType.IsStruct)
              {
                this.AddError(method, string.Format("Invalid method '{0}': IsStruct for the complex type '{1}' is set to true, and this type will be defined as a value type. It cannot be used as a return type of a method.", method.Name, complexType.Name));
              }
            }
          }
        }

        LanguageSpecificChecks();

        // Associations, inheritances and enum types check themselves, and each error list is
        // attached to its object.
        for (int j = 0; j < model.Associations.Count; j++)
        {
          DataAccessAssociation association = (DataAccessAssociation)model.Associations[j];
          AddErrorList(association, association.CheckAssociation(true));
        }

        for (int j = 0; j < model.Inheritances.Count; j++)
        {
          DataAccessInheritance inheritance = (DataAccessInheritance)model.Inheritances[j];
          AddErrorList(inheritance, inheritance.CheckInheritance(true));
        }

        for (int j = 0; j < model.EnumTypes.Count; j++)
        {
          EnumType enumType = model.EnumTypes[j];
          AddErrorList(enumType, enumType.CheckEnumType());
        }
      }
    }

    protected override void CheckWarnings()
    {
      // Base warnings come first, then the warnings each association and inheritance reports about
      // itself.
      base.CheckWarnings();
      
      foreach (Association association in model.Associations)
      {
        AddWarningList(association, association.GetWarnings());
      }

      foreach (Inheritance inheritance in model.Inheritances)
      {
        AddWarningList(inheritance, inheritance.GetWarnings());
      }

      foreach (DataAccessClass cls in model.Classes)
      {
        // Only 0 or 1. It is 1 for a root class whose derived inheritances are all table per
        // hierarchy, which also covers a root with no derived inheritances at all.
        int hierarchiesCount = 0;
        if (cls.DerivedInheritances.All(i => i.Type == InheritanceType.TablePerHierarchy) && cls.BaseInheritance == null)
            ++hierarchiesCount;

        if (hierarchiesCount == 1)
        {
          // Columns of the root and its derived classes are pooled and grouped by used name; only
          // groups with two or more columns are checked.
          List<DataAccessColumn> allColumns = new List<DataAccessColumn>();
          allColumns.AddRange(cls.GetAllColumns(true).Select(v => v.Value));
          foreach (DataAccessClass directive in cls.DerivedClasses)
          {
            allColumns.AddRange(directive.GetAllColumns(true).Select(v => v.Value));
          }

          foreach (var group in allColumns.GroupBy(c => c.GetUsedName()))
          {
            if (group.Count() > 1)
            {
              Func<DataAccessColumn, bool> columnChecker;
              // When no column in the group has an SQL type, property types are compared. A
              // warning is raised if two columns owned by PropertyMappingValue objects map
              // properties of different types.
              if (group.All(c => string.IsNullOrEmpty(c.SqlType)))
              {
                columnChecker = c =>
                {
                  return c.Owner is PropertyMappingValue &&
                    group.Any(c1 => !ReferenceEquals(c1, c) && c1.Owner is PropertyMappingValue && 
                      !Equals(((PropertyMappingValue)c1.Owner).Property.Type, ((PropertyMappingValue)c.Owner).Property.Type));
                };

                if (group.Any(columnChecker))
                {
                  AddWarning(cls, string.Format("Invalid polymorphic mappings for inheritance base class '{0}'. Types of the properties, mapped to the same column '{1}' must match.", cls.Name, group.Key));
                }
              }
              else
              {
                // Otherwise only columns that have an SQL type are compared, ignoring case:
                // varchar against VARCHAR passes, while varchar against nvarchar raises the
                // warning.
                columnChecker = c =>
                {
                  return !string.IsNullOrEmpty(c.SqlType) && group.Any(c1 => c1 != c && !string.IsNullOrEmpty(c1.SqlType) && !string.Equals(c1.SqlType, c.SqlType, StringComparison.InvariantCultureIgnoreCase));
                };

                if (group.Any(columnChecker))
                {
                  AddWarning(cls, string.Format("Invalid polymorphic mappings for the inheritance base class '{0}'. Server type of the column '{1}' in mappings of one property does not matches to the server type of this column in the mappings of another property.", cls.Name, group.Key));
                }
              }
            }
          }
        }
      }
    }
  }
}
