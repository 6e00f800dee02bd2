/*
 * Checks an Entity Framework Core model and attaches errors and warnings to the model objects that
 * cause them. ValidateModel runs the checks and then binds the results at once, while
 * AsyncValidateModel runs the same checks as a DoWork handler and does not call BindErrors itself.
 * CheckErrors covers classes (shared tables, property names, unsupported server types, key and
 * inheritance rules, duplicate columns), then complex types and context methods, and then hands
 * associations, inheritances and enum types to their own check methods. CheckWarnings adds
 * warnings from the base, associations and inheritances, and then compares column types across
 * table-per-hierarchy trees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Devart.Common;
using EntityDeveloper;
using EntityDeveloper.Common;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore
{
  internal class EntityModelValidator : AsyncModelValidator
  {
    /// <summary>
    /// Typed as EntityContextModel so the EF-specific collections such as Inheritances and Methods
    /// can be reached without casting.
    /// </summary>
    private EntityContextModel model;

    public EntityModelValidator(EntityContextModel model)
      : base(model)
    {
      this.model = model;
    }

    /// <summary>
    /// Adds every inheritance of the model to the base list, so inheritances are validated too.
    /// </summary>
    protected override List<IValidable> GetAllValidableObjects()
    {
      List<IValidable> result = base.GetAllValidableObjects();

      foreach (IValidable inheritance in model.Inheritances)
        result.Add(inheritance);

      return result;
    }

    /// <summary>
    /// Refreshes the status first and then calls Finish.
    /// </summary>
    protected override void BindErrors()
    {
      UpdateStatus();
      Finish();
    }

    /// <summary>
    /// Synchronous path: the checks finish before the errors are bound.
    /// </summary>
    protected override void ValidateModel()
    {
      InternalValidate();
      BindErrors();
    }

    /// <summary>
    /// Background path: it only collects results, and binding is not done here.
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
      // The inner loop starts at i + 1, so each pair of classes is compared once. With three
      // classes the pairs are (0,1), (0,2) and (1,2).
      for (int i = 0; i < model.Classes.Count; i++)
      {
        EntityClass cls = (EntityClass)model.Classes[i];
        string usedName = cls.GetUsedTableName();

        for (int j = i + 1; j < model.Classes.Count; j++)
        {
          EntityClass cls2 = (EntityClass)model.Classes[j];
          string usedName2 = cls2.GetUsedTableName();

          // True when cls2 has a relation to cls that is Many on both ends. Only cls2's relation
          // properties are searched.
          bool manyToMany = cls2.RelationProperties.Any(rp => rp.RelationClass == cls && rp.Multiplicity == Multiplicity.Many && rp.OppositeRelationProperty.Multiplicity == Multiplicity.Many);

          // Table names are compared with ordinal ==. Classes with the same name and schema that
          // are not many-to-many get one warning, attached to the earlier class.
          if (usedName == usedName2 && cls.Schema == cls2.Schema && !manyToMany)
            AddWarning(cls, string.Format("The classes '{0}' and '{1}' use the same table '{2}'. Use table per hierarchy inheritance or table splitting to map several classes to the one table.",
              cls.Name, cls2.Name, cls.Table));
        }

        for (int j = 0; j < cls.Properties.Count; j++)
        {
          EntityProperty p = (EntityProperty)cls.Properties[j];
          if (cls.Name == p.Name)
            AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is not valid. Property name should be different from class name.",
              cls.Name, p.Name));

          // Reported only when the model descriptor says complex types are not supported.
          if (p.IsComplexType && !Services.GetModelDescriptor(model).IsComplexTypeSupported)
            AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Complex type properties are not supported by Entity Framework Core.",
              cls.Name, p.Name));

          // A null or empty SQL type skips the server-type prefix test.
          if (!string.IsNullOrEmpty(p.Column.SqlType))
          {
            // The prefix match ignores case, so "GEOGRAPHY" is rejected as well as "geography".
            if (p.Column.SqlType.StartsWith("hierarchyid", StringComparison.InvariantCultureIgnoreCase) ||
              p.Column.SqlType.StartsWith("geometry", StringComparison.InvariantCultureIgnoreCase) ||
              p.Column.SqlType.StartsWith("geography", StringComparison.InvariantCultureIgnoreCase))
            {
              AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Server type '{2}' is not supported by Entity Framework Core.",
                cls.Name, p.Name, p.Column.SqlType));
              // Skips the .NET type check below, so a property already rejected for its server
              // type is not reported a second time.
              continue;
            }
          }

          if (p.Type is EntityDataType)
          {
            if ((EntityDataType)p.Type == EntityDataType.HierarchyId || (EntityDataType)p.Type == EntityDataType.Geography || (EntityDataType)p.Type == EntityDataType.Geometry)
              AddError(cls, string.Format("Invalid class '{0}': The property '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core.",
                cls.Name, p.Name, ((EntityDataType)p.Type).ToString()));
          }
        }

        // Key properties are gathered once and used both for the concurrency check and for the key
        // and inheritance rules.
        EntityProperty[] keyProps = cls.Properties.Where(p => p.PrimaryKey).OfType<EntityProperty>().ToArray();
        Inheritance inheritance = cls.BaseInheritance;
        Collection<Inheritance> inheritances = cls.DerivedInheritances;

        foreach (EntityProperty key in keyProps.Where(p => p.Concurrency))
          AddError(cls, string.Format("Invalid class '{0}': The property name '{1}' is both an identity and a concurrency property.",
            cls.Name, key.Name));

        // Without keys, a root class fails unless it is a TPC base that has derived inheritances,
        // and a derived class fails only when its base inheritance is TPC. With keys, a TPC root
        // that has derived inheritances fails, and so does a derived class in TPH.
        if (keyProps.Length == 0) // primary key check
        {
          if (inheritance == null)
          {
            // Class doesn't has base inheritance and doesn't has primary keys
            if (cls.InheritanceType != InheritanceType.ConcreteTableInheritance || inheritances.Count <= 0)
              AddError(cls, string.Format("Class '{0}' has no primary key.",
                cls.Name));
          }
          else
          {
            // Class has base inheritance and a derived class doesn't has primary keys
            if (inheritance.Type == InheritanceType.ConcreteTableInheritance)
              AddError(cls, string.Format("Derived class '{0}' in a TPC inheritance must have a primary key.",
                cls.Name));
          }
        }
        else // primary key check
        {
          if (inheritance == null)
          {
            // Class doesn't has base inheritance and has primary keys
            if (cls.InheritanceType == InheritanceType.ConcreteTableInheritance && inheritances.Count > 0)
              AddError(cls, string.Format("Base class '{0}' in a TPC inheritance cannot have a primary key.",
                cls.Name));
          }
          else
          {
            // Class has base inheritance and a derived class has primary keys
            if (inheritance.Type == InheritanceType.TablePerHierarchyInheritance)
              AddError(cls, string.Format("Derived class '{0}' cannot have primary key.",
                cls.Name));
          }
        }

        // Each column is compared by the name GetUsedName resolves for its mapping key.
        IList<KeyValuePair<PropertyMappingKey, EntityColumn>> keyColumns = cls.GetAllColumns(false);

        // Stops at Count - 1 because the last column has no later partner. For an empty list the
        // bound is -1, so the loop never runs.
        for (int j = 0; j < keyColumns.Count - 1; j++)
        {
          KeyValuePair<PropertyMappingKey, EntityColumn> keyColumn = keyColumns[j];

          string columnName = keyColumn.Value.GetUsedName(keyColumn.Key);

          for (int k = j + 1; k < keyColumns.Count; k++)
          {
            KeyValuePair<PropertyMappingKey, EntityColumn> keyColumn2 = keyColumns[k];

            string columnName2 = keyColumn2.Value.GetUsedName(keyColumn2.Key);

            if (columnName == columnName2)
            {
              // The shown name is the mapping key text, followed by the owning property name when
              // the owner is a PropertyMappingValue.
              string prop1Name = keyColumn.Key.ToString();
              if (keyColumn.Value.Owner != null && keyColumn.Value.Owner is Mapping.PropertyMappingValue)
                prop1Name += ((Mapping.PropertyMappingValue)keyColumn.Value.Owner).Property.Name;

              string prop2Name = keyColumn2.Key.ToString();
              if (keyColumn2.Value.Owner != null && keyColumn2.Value.Owner is Mapping.PropertyMappingValue)
                prop2Name += ((Mapping.PropertyMappingValue)keyColumn2.Value.Owner).Property.Name;

              AddWarning(cls, string.Format("Class '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.",
                cls.Name, prop1Name, prop2Name, columnName));
              // Only the first later match is reported. Three columns with the same name give
              // warnings for (0,1) and (1,2) but not for (0,2).
              break;
            }
          }
        }
      }

      // Validate the complex types
      foreach (EntityComplexType type in model.ComplexTypes)
      {
        // Complex types repeat the class name and complex-type checks, but duplicate columns are
        // found by the raw Column.Name.
        for (int j = 0; j < type.Properties.Count; j++)
        {
          EntityProperty p = (EntityProperty)type.Properties[j];

          if (type.Name == p.Name)
            AddError(type, string.Format("Invalid  type '{0}': The property name '{1}' is not valid. Property name should be different from class name.",
              type.Name, p.Name));

          if (p.IsComplexType && !Services.GetModelDescriptor(model).IsComplexTypeSupported)
            AddError(type, string.Format("Invalid type '{0}': The property '{1}' is not valid. Complex type properties are not supported by Entity Framework Core.",
              type.Name, p.Name));

          // Properties with no column name are not checked for duplicates.
          if (!string.IsNullOrEmpty(p.Column.Name))
          {
            for (int k = j + 1; k < type.Properties.Count; k++)
            {
              EntityProperty p2 = (EntityProperty)type.Properties[k];
              if (p.Column.Name == p2.Column.Name)
              {
                AddWarning(type, string.Format("Invalid  type '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.",
                  type.Name, p.Name, p2.Name, p.Column.Name));
                // As with classes, only the first later duplicate is reported for each property.
                break;
              }
            }
          }
        }
      }

      // Check the methods
      List<string> usedNames = new List<string>();
      // Collects each entity set name once, so context methods can be checked against them.
      foreach (EntityClass cls in model.Classes)
        if (!usedNames.Contains(cls.EntitySet))
          usedNames.Add(cls.EntitySet);

      for (int i = 0; i < model.Methods.Count; i++)
      {
        EntityMethod method = (EntityMethod)model.Methods[i];
        // A method that has the same name as an entity set fails, because both become members of
        // the DbContext.
        if (usedNames.Contains(method.Name))
          AddError(method, string.Format("Each member name in an DbContext must be unique. A member with name '{0}' is already defined.",
            method.Name));

        // The error goes on the later method. With three matching signatures, method 1 is reported
        // once and method 2 twice, once for each earlier match.
        for (int j = i + 1; j < model.Methods.Count; j++)
          if (method.MethodSignature == model.Methods[j].MethodSignature)
            AddError(model.Methods[j], string.Format("Each member name in an DbContext must be unique. A member with name '{0}' is already defined.",
              model.Methods[j]));

        // A method must have either SQL or a stored procedure.
        if (string.IsNullOrEmpty(method.Procedure) &&
          string.IsNullOrEmpty(method.SQL))
          AddError(method, string.Format("Invalid method '{0}': SQL or a stored procedure must be specified.",
            method.Name));

        foreach (EntityParameter param in method.Parameters)
        {
          if (param.Type is EntityDataType)
          {
            if ((EntityDataType)param.Type == EntityDataType.HierarchyId || (EntityDataType)param.Type == EntityDataType.Geography || (EntityDataType)param.Type == EntityDataType.Geometry)
              AddError(method, string.Format("Invalid method '{0}': The parameter '{1}' is not valid. Type '{2}' is not supported by Entity Framework Core.",
                method.Name, param.Name, ((EntityDataType)param.Type).ToString()));
          }
        }
      }

      // Runs after the class, complex-type and method checks and before the association,
      // inheritance and enum checks.
      LanguageSpecificChecks();

      // Each object returns its own list of errors, and AddErrorList attaches that list to the
      // object.
      foreach (EntityAssociation association in model.Associations)
        AddErrorList(association, association.CheckAssociation(true));

      foreach (EntityInheritance inheritance in model.Inheritances)
        AddErrorList(inheritance, inheritance.CheckInheritance(true));

      foreach (EnumType enumType in model.EnumTypes)
        AddErrorList(enumType, enumType.CheckEnumType());
    }

    protected override void CheckWarnings()
    {
      base.CheckWarnings();

      // Check associations
      foreach (Association association in model.Associations)
        AddWarningList(association, association.GetWarnings());

      for (int i = 0; i < model.Inheritances.Count; i++)
        AddWarningList(model.Inheritances[i], model.Inheritances[i].GetWarnings());

      // Only root classes whose derived inheritances are all TPH are checked. All is true on an
      // empty list, so a root class with no derived classes is checked against its own columns
      // only.
      foreach (EntityClass cls in model.Classes)
      {
        if (cls.DerivedInheritances.All(i => i.Type == InheritanceType.TablePerHierarchyInheritance) &&
          cls.BaseInheritance == null)
        {
          List<EntityColumn> inheritanceColumns = new List<EntityColumn>();
          // The columns of the root and of each of its derived classes are pooled, so columns that
          // share a name across the hierarchy end up in one group.
          inheritanceColumns.AddRange(cls.GetAllColumns(true).Select(v => v.Value));
          foreach (EntityClass derivedClass in cls.DerivedClasses)
            inheritanceColumns.AddRange(derivedClass.GetAllColumns(true).Select(v => v.Value));

          // Only column names used more than once are examined.
          foreach (var group in inheritanceColumns.GroupBy(c => c.GetUsedName()))
            if (group.Count() > 1)
            {
              // When no column in the group has a SQL type, the owning properties' .NET types must
              // match. Otherwise only the columns that have a SQL type are compared, ignoring
              // case, so "int" and "INT" pass but "int" and "bigint" warn.
              if (group.All(c => string.IsNullOrEmpty(c.SqlType)))
              {
                // validate that .NET types match each other
                if (group.Any(c =>
                  c.Owner is Mapping.PropertyMappingValue &&
                  group.Any(c1 => !object.ReferenceEquals(c1, c) && (c1.Owner is Mapping.PropertyMappingValue && !object.Equals(((EntityDeveloper.Mapping.PropertyMappingValue)c1.Owner).Property.Type, ((EntityDeveloper.Mapping.PropertyMappingValue)c.Owner).Property.Type)))))
                {
                  AddWarning(cls, string.Format("Invalid polymorphic mappings for inheritance base class '{0}'. Types of the properties, mapped to the same column '{1}' must match.",
                    cls.Name, group.Key));
                }
              }
              else
              {
                // only cares about SQL types
                if (group.Any(c => !string.IsNullOrEmpty(c.SqlType) && (group.Any(c1 => !object.ReferenceEquals(c1, c) && !string.IsNullOrEmpty(c1.SqlType) && !string.Equals(c1.SqlType, c.SqlType, StringComparison.InvariantCultureIgnoreCase)))))
                {
                  AddWarning(cls, string.Format("Invalid polymorphic mappings for the inheritance base class '{0}'. Server type of the column '{1}' in mappings of one property does not matches to the server type of this column in the mappings of another property.",
                    cls.Name, group.Key));
                }
              }
            }
        }
      }

    }

  }
}
