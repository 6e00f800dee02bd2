/*
 * Checks a data access context model for errors and then warnings, and records each finding
 * against the model object it concerns through the AddError and AddWarning family of calls. The
 * synchronous path runs the checks and then calls BindErrors, which updates the status and
 * finishes. The background path only runs the checks and does not call BindErrors. The error pass
 * covers classes, complex types, methods, associations, inheritances and enum types. The warning
 * pass looks for columns shared inside table-per-hierarchy inheritance trees whose property types
 * or server types disagree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
  /// <summary>
  /// Works with the model's concrete data access types, so every class, property, method,
  /// association and inheritance read from the model is cast to its DataAccess subtype.
  /// </summary>
  class DataAccessModelValidator : AsyncModelValidator
  {
    /// <summary>
    /// The same model passed to the base constructor, kept with its concrete type so the checks can
    /// reach Classes, ComplexTypes, Methods, Inheritances and EnumTypes without a cast.
    /// </summary>
    private DataAccessContextModel model;

    public DataAccessModelValidator(DataAccessContextModel model) : base(model)
    {
      this.model = model;
    }

    /// <summary>
    /// Adds each inheritance in the model to whatever the base collects, so inheritances are
    /// treated as validable objects too.
    /// </summary>
    protected override List<IValidable> GetAllValidableObjects()
    {
      List<IValidable> result = base.GetAllValidableObjects();
      foreach (IValidable validable in this.model.Inheritances)
      {
        result.Add(validable);
      }

      return result;
    }

    /// <summary>
    /// Status is updated before Finish is called, so the status reflects the findings of the run
    /// that is ending.
    /// </summary>
    protected override void BindErrors()
    {
      UpdateStatus();
      Finish();
    }

    /// <summary>
    /// Synchronous path: findings are gathered first and then bound in the same call.
    /// </summary>
    protected override void ValidateModel()
    {
      this.RunValidation();
      BindErrors();
    }

    /// <summary>
    /// DoWork handler for the background run; sender and e are not read, and only the findings are
    /// gathered here.
    /// </summary>
    protected override void AsyncValidateModel(object sender, DoWorkEventArgs e)
    {
      this.RunValidation();
    }

    /// <summary>
    /// Errors are gathered before warnings; both go into this same validator, so one run produces
    /// both kinds.
    /// </summary>
    private void RunValidation()
    {
      this.CheckErrors();
      CheckWarnings();
    }

    private void CheckErrors()
    {
      List<string> entitySetNames;

      // Pairwise scan from classIndex + 1 reports each pair of classes sharing a table and schema once,
      // attached to the earlier class.
      for (int classIndex = 0; classIndex < this.model.Classes.Count; classIndex = classIndex + 1)
      {
        // Classes are cast to DataAccessClass, so the model is expected to hold only that class
        // type.
        DataAccessClass currentClass = (DataAccessClass)this.model.Classes[classIndex];
        // Tables are compared by used name and schema together, so two classes mapped to a table
        // of the same name in different schemas do not conflict.
        string tableName = currentClass.GetUsedTableName();
        for (int i = classIndex + 1; i < this.model.Classes.Count; i = i + 1)
        {
          DataAccessClass otherClass = (DataAccessClass)this.model.Classes[i];
          string usedTableName = otherClass.GetUsedTableName();
          if ((tableName == usedTableName) && (currentClass.Schema == otherClass.Schema))
          {
            this.AddWarning(currentClass, string.Format("The classes '{0}' and '{1}' use the same table '{2}'. Use table per hierarchy inheritance to map several classes to the one table.", currentClass.Name, otherClass.Name, currentClass.Table));
          }
        }
        // A property is rejected if it has the same name as its class, or if its type is a complex
        // type whose IsStruct is false.
        for (int j = 0; j < currentClass.Properties.Count; j = j + 1)
        {
          DataAccessProperty property = (DataAccessProperty)currentClass.Properties[j];
          if (currentClass.Name == property.Name)
          {
            this.AddError(currentClass, string.Format("Invalid class '{0}': The property name '{1}' is not valid. Property name should be different from class name.", currentClass.Name, property.Name));
          }
          // The cast relies on IsComplexType meaning that Type is a DataAccessComplexType; the &&
          // keeps the cast from running for other properties.
          if (property.IsComplexType && !((DataAccessComplexType)property.Type).IsStruct)
          {
            this.AddError(currentClass, string.Format("Invalid class '{0}': The property name '{1}' is not valid. IsStruct for the complex type '{2}' is set to false, and this type will be defined as a reference type. It cannot be used as a class property type.", new object[]
						{
							currentClass.Name,
							property.Name,
							((DataAccessComplexType)property.Type).Name
						}));
          }
        }
        // Primary key properties are gathered once here and reused below, both for the version
        // clash check and for the key rules that depend on inheritance.
        DataAccessProperty[] keyProperties = currentClass.Properties.Where(prop => prop.PrimaryKey).OfType<DataAccessProperty>().ToArray<DataAccessProperty>();
        Inheritance inheritance = currentClass.BaseInheritance;
        System.Collections.ObjectModel.Collection<Inheritance> derivedInheritances = currentClass.DerivedInheritances;
        // Each key property that is also a version property gets its own error, so two such
        // properties give two errors.
        foreach (DataAccessProperty versionProperty in keyProperties.Where(prop => prop.Version))
        {
          this.AddError(currentClass, string.Format("Invalid class '{0}': The property name '{1}' is both an identity and a version property.", currentClass.Name, versionProperty.Name));
        }
        // None, Changed and All must have no concurrency property, while Version and Timestamp
        // must have one; the two checks together cover these five modes.
        if (currentClass.ConcurrencyMode == DataAccessConcurrencyMode.None || currentClass.ConcurrencyMode == DataAccessConcurrencyMode.Changed || currentClass.ConcurrencyMode == DataAccessConcurrencyMode.All)
        {
          if (currentClass.ConcurrencyProperty != null)
          {
            this.AddError(currentClass, string.Format("Invalid class '{0}': When a {1} concurrency control strategy is used there must not be a version property for the class.", currentClass.Name, currentClass.ConcurrencyMode.ToString()));
          }
        }
        if (currentClass.ConcurrencyMode == DataAccessConcurrencyMode.Version || currentClass.ConcurrencyMode == DataAccessConcurrencyMode.Timestamp)
        {
          if (currentClass.ConcurrencyProperty == null)
          {
            this.AddError(currentClass, string.Format("Invalid class '{0}': When a {1} concurrency control strategy is used there must be a version property for the class.", currentClass.Name, currentClass.ConcurrencyMode.ToString()));
          }
        }
        // The version member must be a non-nullable DataAccessType of Int16, Int32, Int64 or
        // DateTime. The `is` test comes first and short-circuits, so a complex or other type fails
        // before any cast. For example, a nullable Int32 fails, and so does a Varchar.
        if (currentClass.ConcurrencyProperty != null)
        {
          if (!(currentClass.ConcurrencyProperty.Type is DataAccessType) || 
                       currentClass.ConcurrencyProperty.Nullable || 
                           (((DataAccessType)currentClass.ConcurrencyProperty.Type) != DataAccessType.Int16 && 
                                  ((DataAccessType)currentClass.ConcurrencyProperty.Type) != DataAccessType.Int32 && 
                                           ((DataAccessType)currentClass.ConcurrencyProperty.Type) != DataAccessType.Int64 && 
                                                      ((DataAccessType)currentClass.ConcurrencyProperty.Type) != DataAccessType.DateTime))
          {
            this.AddError(currentClass, string.Format("Invalid class '{0}': The type of the version member '{1}' is not a supported type. The supported version member types are Int16, Int32, Int64 and DateTime.", currentClass.Name, currentClass.ConcurrencyProperty.Name));
                    }
        }
        // Key rules by inheritance. A root class without keys is an error unless it is a TPC base
        // with derived inheritances. A TPC-derived class without keys is an error, while a keyless
        // class derived another way passes. A TPC base with keys and derived inheritances is an
        // error. A TPH-derived class with keys is an error.
        if (keyProperties.Length == 0)
        {
          if (inheritance == null)
          {
            if (currentClass.InheritanceType != InheritanceType.TablePerConcreteType || derivedInheritances.Count <= 0)
            {
              this.AddError(currentClass, string.Format("Class '{0}' has no primary key.", currentClass.Name));
            }
          }
          else if (inheritance.Type == InheritanceType.TablePerConcreteType)
          {
            this.AddError(currentClass, string.Format("Derived class '{0}' in a TPC inheritance must have a primary key.", currentClass.Name));
          }
        }
        else if (inheritance == null)
        {
          if (currentClass.InheritanceType == InheritanceType.TablePerConcreteType && derivedInheritances.Count > 0)
          {
            this.AddError(currentClass, string.Format("Base class '{0}' in a TPC inheritance cannot have a primary key.", currentClass.Name));
          }
        }
        else if (inheritance.Type == InheritanceType.TablePerHierarchy)
        {
          this.AddError(currentClass, string.Format("Derived class '{0}' cannot have primary key.", currentClass.Name));
        }
        IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> allColumns = currentClass.GetAllColumns(false);
        // Upper bound Count - 1 because the inner loop starts at columnIndex + 1; with zero or one column
        // nothing is compared.
        for (int columnIndex = 0; columnIndex < allColumns.Count - 1; columnIndex = columnIndex + 1)
        {
          KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair = allColumns[columnIndex];
          // Names are compared in the form returned by GetUsedName for each column's own mapping
          // key, not by the raw column name.
          string usedName = keyValuePair.Value.GetUsedName(keyValuePair.Key);
          for (int k = columnIndex + 1; k < allColumns.Count; k = k + 1)
          {
            KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair2 = allColumns[k];
            string usedName2 = keyValuePair2.Value.GetUsedName(keyValuePair2.Key);
            if (usedName == usedName2)
            {
              // The label is the mapping key text, followed by the owning property's name when the
              // column belongs to a PropertyMappingValue.
              string firstPropertyName = keyValuePair.Key.ToString();
              if (keyValuePair.Value.Owner != null && keyValuePair.Value.Owner is EntityDeveloper.Mapping.PropertyMappingValue)
              {
                firstPropertyName += ((EntityDeveloper.Mapping.PropertyMappingValue)keyValuePair.Value.Owner).Property.Name;
              }
              string secondPropertyName = keyValuePair2.Key.ToString();
              if (keyValuePair2.Value.Owner != null && keyValuePair2.Value.Owner is EntityDeveloper.Mapping.PropertyMappingValue)
              {
                secondPropertyName += ((EntityDeveloper.Mapping.PropertyMappingValue)keyValuePair2.Value.Owner).Property.Name;
              }
              this.AddWarning(currentClass, string.Format("Class '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", new object[]
							{
								currentClass.Name,
								firstPropertyName,
								secondPropertyName,
								usedName
							}));
              // Only the first later match is reported for each column. With same-named columns A,
              // B and C, index 0 reports A/B and index 1 reports B/C, giving two warnings rather
              // than three.
              break;
            }
          }
        }
      }
      // Complex types get the same name and struct checks as classes, plus a duplicate-column
      // check among their own properties.
      for (int j = 0; j < this.model.ComplexTypes.Count; j = j + 1)
      {
        DataAccessComplexType dataAccessComplexType = (DataAccessComplexType)this.model.ComplexTypes[j];
        for (int propertyIndex = 0; propertyIndex < dataAccessComplexType.Properties.Count; propertyIndex = propertyIndex + 1)
        {
          DataAccessProperty dataAccessProperty = (DataAccessProperty)dataAccessComplexType.Properties[propertyIndex];
          if (dataAccessComplexType.Name == dataAccessProperty.Name)
          {
            this.AddError(dataAccessComplexType, string.Format("Invalid  type '{0}': The property name '{1}' is not valid. Property name should be different from class name.", dataAccessComplexType.Name, dataAccessProperty.Name));
          }
          if (dataAccessProperty.IsComplexType && !((DataAccessComplexType)dataAccessProperty.Type).IsStruct)
          {
            this.AddError(dataAccessComplexType, string.Format("Invalid type '{0}': The property name '{1}' is not valid. IsStruct for the complex type '{2}' is set to false, and this type will be defined as a reference type. It cannot be used as a class property type.", new object[]
						{
							dataAccessComplexType.Name,
							dataAccessProperty.Name,
							((DataAccessComplexType)dataAccessProperty.Type).Name
						}));
          }
          // Properties with no column name are not used as the first of a pair, and an empty name
          // never equals a non-empty one, so unnamed columns never produce this warning.
          if (!string.IsNullOrEmpty(dataAccessProperty.Column.Name))
          {
            for (int otherPropertyIndex = propertyIndex + 1; otherPropertyIndex < dataAccessComplexType.Properties.Count; otherPropertyIndex = otherPropertyIndex + 1)
            {
              DataAccessProperty dataAccessProperty2 = (DataAccessProperty)dataAccessComplexType.Properties[otherPropertyIndex];
              if (dataAccessProperty.Column.Name == dataAccessProperty2.Column.Name)
              {
                this.AddWarning(dataAccessComplexType, string.Format("Invalid  type '{0}': The properties '{1}' and '{2}' use the same database column '{3}'.", new object[]
								{
									dataAccessComplexType.Name,
									dataAccessProperty.Name,
									dataAccessProperty2.Name,
									dataAccessProperty.Column.Name
								}));
                // As with classes, only the first later match is reported for each property.
                break;
              }
            }
          }
        }
      }
      // Entity set names are collected without duplicates so that each method name can be checked
      // against all of them.
      entitySetNames = new List<string>();
      for (int j = 0; j < this.model.Classes.Count; j = j + 1)
      {
        DataAccessClass dataAccessClass = (DataAccessClass)this.model.Classes[j];
        if (!entitySetNames.Contains(dataAccessClass.EntitySet))
        {
          entitySetNames.Add(dataAccessClass.EntitySet);
        }
      }
      for (int j = 0; j < this.model.Methods.Count; j = j + 1)
      {
        DataAccessMethod dataAccessMethod = (DataAccessMethod)this.model.Methods[j];
        if (entitySetNames.Contains(dataAccessMethod.Name))
        {
          this.AddError(dataAccessMethod, string.Format("Each member name in an OpenAccessContext must be unique. A member with name '{0}' is already defined.", dataAccessMethod.Name));
        }
        if (string.IsNullOrEmpty(dataAccessMethod.Procedure))
        {
          this.AddError(dataAccessMethod, string.Format("Invalid method '{0}': A stored procedure must be specified.", dataAccessMethod.Name));
        }
        // Each signature is compared with every later method, and the error lands on the later
        // one, so the first occurrence stays clean. With three identical signatures, the first two
        // each flag the third, so the third gets two errors.
        for (int otherMethodIndex = j + 1; otherMethodIndex < this.model.Methods.Count; otherMethodIndex = otherMethodIndex + 1)
        {
          if (dataAccessMethod.MethodSignature == this.model.Methods[otherMethodIndex].MethodSignature)
          {
            this.AddError(this.model.Methods[otherMethodIndex], string.Format("Each member name in an OpenAccessContext must be unique. A member with name '{0}' is already defined.", this.model.Methods[otherMethodIndex]));
          }
        }
        // A single complex return type must not be a struct.
        if (dataAccessMethod.ReturnType is DataAccessComplexType && ((DataAccessComplexType)dataAccessMethod.ReturnType).IsStruct)
        {
          this.AddError(dataAccessMethod, string.Format("Invalid method '{0}': IsStruct for the complex type '{1}' is set to true, and this type will be defined as a value type. It cannot be used as a return type of a method.", dataAccessMethod.Name, ((DataAccessComplexType)dataAccessMethod.ReturnType).Name));
        }
        // When the return type is a list, each complex type it contains is checked the same way,
        // and other items are skipped by OfType.
        if (dataAccessMethod.ReturnType is IList)
        {
          foreach (DataAccessComplexType returnedComplexType in ((IList)dataAccessMethod.ReturnType).OfType<DataAccessComplexType>())
          {
            if (returnedComplexType.IsStruct)
            {
              this.AddError(dataAccessMethod, string.Format("Invalid method '{0}': IsStruct for the complex type '{1}' is set to true, and this type will be defined as a value type. It cannot be used as a return type of a method.", dataAccessMethod.Name, returnedComplexType.Name));
            }
          }
        }
      }
      // The base language checks run after the method checks. Associations, inheritances and enum
      // types then report their own error lists, which are added as a whole.
      base.LanguageSpecificChecks();
      for (int j = 0; j < this.model.Associations.Count; j = j + 1)
      {
        DataAccessAssociation dataAccessAssociation = (DataAccessAssociation)this.model.Associations[j];
        this.AddErrorList(dataAccessAssociation, dataAccessAssociation.CheckAssociation(true));
      }
      for (int j = 0; j < this.model.Inheritances.Count; j = j + 1)
      {
        DataAccessInheritance dataAccessInheritance = (DataAccessInheritance)this.model.Inheritances[j];
        this.AddErrorList(dataAccessInheritance, dataAccessInheritance.CheckInheritance(true));
      }
      for (int j = 0; j < this.model.EnumTypes.Count; j = j + 1)
      {
        EnumType enumType = this.model.EnumTypes[j];
        this.AddErrorList(enumType, enumType.CheckEnumType());
      }
    }

    /// <summary>
    /// Base warnings come first, followed by the warnings that associations and inheritances report
    /// themselves, and then the polymorphic column check.
    /// </summary>
    protected override void CheckWarnings()
    {
      base.CheckWarnings();
      
      foreach (Association association in this.model.Associations)
      {
        this.AddWarningList(association, association.GetWarnings());
      }
      foreach (Inheritance inheritance in this.model.Inheritances)
      {
        this.AddWarningList(inheritance, inheritance.GetWarnings());
      }
      foreach (DataAccessClass rootClass in this.model.Classes)
      {
        // Only hierarchy roots are examined. All returns true on an empty collection, so a class
        // with no derived inheritances is also checked, using its own columns alone.
        if (rootClass.DerivedInheritances.All(i => i.Type == InheritanceType.TablePerHierarchy) && rootClass.BaseInheritance == null)
        {
          List<DataAccessColumn> hierarchyColumns = new List<DataAccessColumn>();
          hierarchyColumns.AddRange(from keyValuePair in rootClass.GetAllColumns(true)
          select keyValuePair.Value);
          foreach (DataAccessClass derivedClass in rootClass.DerivedClasses)
          {
            hierarchyColumns.AddRange(from keyValuePair in derivedClass.GetAllColumns(true)
            select keyValuePair.Value);
          }
          // Columns are grouped by GetUsedName without a mapping key, unlike the CheckErrors pass,
          // so the same name from root and derived classes falls into one group.
          using (IEnumerator<IGrouping<string,DataAccessColumn>> enumerator = ((from column in hierarchyColumns
          select column).GroupBy(column => column.GetUsedName())).GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              var grouping = enumerator.Current;
              // A group holding a single column cannot conflict and is skipped.
              if (grouping.Count<DataAccessColumn>() > 1)
              {
                // When no column in the group has a SqlType, the owning properties' types are
                // compared instead, and any two differing types raise one warning for the group.
                if (grouping.All(column => string.IsNullOrEmpty(column.SqlType)))
                {
                  if (grouping.Any(column => column.Owner is EntityDeveloper.Mapping.PropertyMappingValue && grouping.Any(column1 => column1.Owner is EntityDeveloper.Mapping.PropertyMappingValue && column != column1 && !object.Equals(((EntityDeveloper.Mapping.PropertyMappingValue)column1.Owner).Property.Type, ((EntityDeveloper.Mapping.PropertyMappingValue)column.Owner).Property.Type))))
                  {
                    this.AddWarning(rootClass, string.Format("Invalid polymorphic mappings for inheritance base class '{0}'. Types of the properties, mapped to the same column '{1}' must match.", rootClass.Name, grouping.Key));
                  }
                }
                else if (grouping.Any(column => !string.IsNullOrEmpty(column.SqlType) && grouping.Any(column1 => column1 != column && !string.IsNullOrEmpty(column1.SqlType) && !string.Equals(column1.SqlType, column.SqlType, StringComparison.InvariantCultureIgnoreCase))))
                {
                  // When some columns do have SqlTypes, only those are compared,
                  // case-insensitively, so "int" and "INT" match while "int" and "bigint" warn;
                  // columns without a SqlType are ignored here.
                  this.AddWarning(rootClass, string.Format("Invalid polymorphic mappings for the inheritance base class '{0}'. Server type of the column '{1}' in mappings of one property does not matches to the server type of this column in the mappings of another property.", rootClass.Name, grouping.Key));
                }
              }
            }
          }
        }
      }
    }
  }
}
