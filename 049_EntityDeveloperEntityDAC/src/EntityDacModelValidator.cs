/*
 * Checks an EntityContextModel for errors and warnings, either synchronously through ValidateModel
 * or as a background-worker DoWork handler through AsyncValidateModel. Both paths run
 * ValidateMetadata, which calls CheckErrors and then CheckWarnings, and every finding builds up
 * through the base AddError, AddWarning and their list forms. Only the synchronous path then calls
 * BindErrors to update status and finish. The checks cover identifier validity, server data types,
 * duplicate sources, entity-set and method name clashes, and missing primary keys. Associations,
 * inheritances and enum types report through their own check and warning methods.
 */
using System;
using System.Collections.Generic;

using EntityDeveloper;
using EntityDeveloper.Common;
using ModelValidator = EntityDeveloper.ModelValidator;
using System.Windows.Forms;
using System.Linq;

namespace EntityDeveloper.EntityDAC
{
  internal class EntityDacModelValidator : AsyncModelValidator
  {
    /// <summary>
    /// The same model passed to the base, kept under its concrete type so Inheritances,
    /// ComplexTypes, Associations and EnumTypes can be read without casts.
    /// </summary>
    private EntityContextModel entityDACModel;

    public EntityDacModelValidator(EntityContextModel model) : base(model)
    {
      entityDACModel = model;
    }

    /// <summary>
    /// Adds every model inheritance to the base list of validable objects, so inheritances are
    /// included with the other model objects.
    /// </summary>
    protected override List<IValidable> GetAllValidableObjects()
    {
      List<IValidable> result = base.GetAllValidableObjects();

      foreach (var item in entityDACModel.Inheritances)
      {
        result.Add(item);
      }
      return result;
    }

    /// <summary>
    /// Runs after ValidateMetadata in the synchronous path, once all errors and warnings have been
    /// collected.
    /// </summary>
    protected override void BindErrors()
    {
      UpdateStatus();
      Finish();
    }

    protected override void ValidateModel()
    {
      ValidateMetadata();
      BindErrors();
    }

    /// <summary>
    /// DoWork handler: it only collects errors and warnings and does not call BindErrors itself.
    /// </summary>
    protected override void AsyncValidateModel(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      ValidateMetadata();
    }

    private void ValidateMetadata()
    {
      CheckErrors();
      CheckWarnings();
    }

    private void CheckErrors()
    {
      int i, j;

      // Loops over a ToList copy of the classes, and each one is cast to EntityClass, so any other
      // class type throws InvalidCastException.
      foreach (var _class in entityDACModel.Classes.ToList())
      {
        EntityClass entityClass = (EntityClass)_class;

        // The error needs all three conditions: the class is abstract, it has a base or at least
        // one derived inheritance, and its inheritance type is TablePerType.
        if ((entityClass.InheritanceModifier == ClassInheritanceModifier.Abstract) && ((entityClass.BaseInheritance != null) || (entityClass.DerivedInheritances.Count > 0)))
        {
          if (entityClass.InheritanceType == InheritanceType.TablePerType)
            AddError(entityClass, string.Format("Abstract class '{0}' cannot participate in a Table Per Type inheritance.", entityClass.Name));
        }
        if (!NamesValidator.IsValidIdentifier(entityClass.Name))
        {
          this.AddError(entityClass, string.Format("The class name '{0}' is not valid.", entityClass.Name));
        }

        // For each property the loop checks the server type, then the name, then duplicate Source
        // values; the break on an invalid name ends the loop, so later properties in that class
        // skip all three checks.
        for (i = 0; i < entityClass.Properties.Count; i++)
        {
          // The type check is skipped when there is no target server, for complex or enum
          // properties, and when ServerDataType is empty.
          if ((TargetServer != null) && !entityClass.Properties[i].IsComplexType && !entityClass.Properties[i].IsEnumType && !string.IsNullOrEmpty(((EntityProperty)entityClass.Properties[i]).ServerDataType))
          {
            if (!TargetServer.CheckPredefinedServerType(((EntityProperty)entityClass.Properties[i]).ServerDataType))
            {
              this.AddError(entityClass.Properties[i], string.Format("The ServerDataType value of the Column element '{0}' in the Type element '{1}' is not valid. The data type '{2}' is not supported.", entityClass.Properties[i].Name, entityClass.Name, ((EntityProperty)entityClass.Properties[i]).ServerDataType));
            }
          }
          if (!NamesValidator.IsValidIdentifier(entityClass.Properties[i].Name))
          {
            this.AddError(entityClass, string.Format("The property name '{0}' in the class '{1}' is not valid.", entityClass.Properties[i].Name, entityClass.Name));
            break;
          }

          // Compares property i only with later properties and stops at the first match. Three
          // properties all sourced "ID" give two errors, one from i=0 matching 1 and one from i=1
          // matching 2. Empty sources are skipped.
          for (j = i + 1; j < entityClass.Properties.Count; j++)
          {
            if (((EntityProperty)entityClass.Properties[i]).Source != String.Empty && ((EntityProperty)entityClass.Properties[i]).Source == (((EntityProperty)entityClass.Properties[j]).Source))
            {
              this.AddError(entityClass, string.Format("The property Source '{0}' in the class '{1}' has been used already.", ((EntityProperty)entityClass.Properties[i]).Source, entityClass.Name));
              break;
            }
          }
        }

        Property[] keyProperties = entityClass.Properties.Where(p => p.PrimaryKey).ToArray();

        Inheritance inh = entityClass.BaseInheritance;
        // Only root classes (no BaseInheritance) must declare a key, because derived classes are
        // exempt here.
        if (inh == null && keyProperties.Count() == 0)
          this.AddError(entityClass, string.Format("Class '{0}' has no primary key.", entityClass.Name));

        // Stops at the first invalid navigation property name, so each class reports at most one.
        foreach (RelationProperty relationProperty in entityClass.RelationProperties)
        {
          if (!NamesValidator.IsValidIdentifier(relationProperty.Name))
          {
            this.AddError(entityClass, string.Format("The navigation property name '{0}' in the class '{1}' is not valid.", relationProperty.Name, entityClass.Name));
            break;
          }
        }
      }

      // Pairwise check with no break, and each error is attached to the earlier class. Three
      // classes on one table give pairs (0,1), (0,2) and (1,2), which is two errors on class 0 and
      // one on class 1.
      for (int i1 = 0; i1 < (this.entityDACModel.Classes.Count - 1); i1++)
      {
        for (int j1 = i1 + 1; j1 < this.entityDACModel.Classes.Count; j1++)
        {
          if (((EntityClass)(this.entityDACModel.Classes[i1])).Source != String.Empty && ((EntityClass)(this.entityDACModel.Classes[i1])).Source == ((EntityClass)(this.entityDACModel.Classes[j1])).Source)
          {
            this.AddError(this.entityDACModel.Classes[i1], string.Format("The Table element '{0}' has been used already. Mapping multiple classes to the same table may lead to runtime errors.", ((EntityClass)this.entityDACModel.Classes[i1]).Source));
          }
        }
      }

      // Repeats the class property checks for complex types, with the same break behaviour but no
      // primary-key check.
      foreach (EntityComplexType complexType in entityDACModel.ComplexTypes)
      {
        if (!NamesValidator.IsValidIdentifier(complexType.Name))
        {
          this.AddError(complexType, string.Format("The complex type name '{0}' is not valid.", complexType.Name));
        }

        for (i = 0; i < complexType.Properties.Count; i++)
        {
          if ((TargetServer != null) && !complexType.Properties[i].IsComplexType && !complexType.Properties[i].IsEnumType && !string.IsNullOrEmpty(((EntityProperty)complexType.Properties[i]).ServerDataType))
          {
            if (!TargetServer.CheckPredefinedServerType(((EntityProperty)complexType.Properties[i]).ServerDataType))
            {
              this.AddError(complexType.Properties[i], string.Format("The ServerDataType value of the property '{0}' in the type '{1}' is not valid. The data type '{2}' is not supported.", complexType.Properties[i].Name, complexType.Name, ((EntityProperty)complexType.Properties[i]).ServerDataType));
            }
          }
          if (!NamesValidator.IsValidIdentifier(complexType.Properties[i].Name))
          {
            this.AddError(complexType, string.Format("The property name '{0}' in the type '{1}' is not valid.", complexType.Properties[i].Name, complexType.Name));
            break;
          }

          for (j = i + 1; j < complexType.Properties.Count; j++)
          {
            if (((EntityProperty)complexType.Properties[i]).Source != String.Empty && ((EntityProperty)complexType.Properties[i]).Source == (((EntityProperty)complexType.Properties[j]).Source))
            {
              this.AddError(complexType, string.Format("The property Source '{0}' in the type '{1}' has been used already.", ((EntityProperty)complexType.Properties[i]).Source, complexType.Name));
              break;
            }
          }
        }

      }

      {
        // Maps each EntitySet name to the first class that uses it; later classes with the same
        // set are not added.
        Dictionary<string, EntityClass> myDict = new Dictionary<string, EntityClass>();
        foreach (EntityClass entityClass in entityDACModel.Classes)
        {
          if (!myDict.Keys.Contains(entityClass.EntitySet))
          {
            myDict.Add(entityClass.EntitySet, entityClass);
          }
        }

        foreach (Method method in entityDACModel.Methods)
        {
          // A method whose name equals an entity set name clashes as a context member.
          if (myDict.Keys.Contains(method.Name))
          {
            this.AddError(method, string.Format("Each member name in an DataContext must be unique. A member with name '{0}' is already defined.", method.Name));
          }

          foreach (EntityMethodParameter methodParameter in method.Parameters)
          {
            if ((TargetServer != null) && !string.IsNullOrEmpty(methodParameter.DbType))
            {
              if (!TargetServer.CheckPredefinedServerType(methodParameter.DbType))
              {
                this.AddError(method, string.Format("The DbType value of the parameter '{0}' in the method '{1}' is not valid. The data type '{2}' is not supported.", methodParameter.Name, method.Name, methodParameter.DbType));
              }
            }
          }
        }


        // Pairwise signature comparison; the error goes on the later method j2, so the first
        // method with a signature stays free of this error.
        for (int i2 = 0; i2 < entityDACModel.Methods.Count; i2++)
        {
          for (int j2 = i2 + 1; j2 < entityDACModel.Methods.Count; j2++)
          {
            if (entityDACModel.Methods[i2].MethodSignature == (entityDACModel.Methods[j2]).MethodSignature)
            {
              this.AddError(entityDACModel.Methods[j2], string.Format("Each member name in an DataContext must be unique. A member with name '{0}' is already defined.", entityDACModel.Methods[j2]));
            }
          }
        }

        LanguageSpecificChecks();

        foreach (EntityAssociation assoc in entityDACModel.Associations.ToList())
        {
          // Each association, inheritance and enum type returns its own error list, which is
          // recorded under that object.
          this.AddErrorList(assoc, assoc.CheckAssociation(true));
        }

        foreach (EntityInheritance inheritance in entityDACModel.Inheritances.ToList())
        {
          this.AddErrorList(inheritance, inheritance.CheckInheritance(true));
        }

        foreach (EnumType enumType in entityDACModel.EnumTypes.ToList())
        {
          AddErrorList(enumType, enumType.CheckEnumType());
        }
      }
    }

    protected override void CheckWarnings()
    {
      // Base warnings are collected first, then the EntityDAC-specific ones are added.
      base.CheckWarnings();


      foreach (EntityClass entityClass in entityDACModel.Classes)
      {
        foreach (EntityProperty entityProperty in entityClass.Properties)
        {
          // With an IdentityGenerator key, an AutoSync of Never or OnUpdate warns, while OnInsert
          // and Always pass.
          if (entityProperty.PrimaryKey &&
            (entityProperty.IdGenerator is IdentityGenerator) &&
            (entityProperty.AutoSync != EntityPropertyAutoSync.OnInsert) &&
            (entityProperty.AutoSync != EntityPropertyAutoSync.Always))
          {
            this.AddWarning(entityClass, string.Format("The AutoSync attribute of the property '{0}' in the class '{1}' needs to be 'OnInsert' when IdGenerator is IdentityGenerator and IsPrimaryKey is 'True'.", new object[] { entityProperty.Name, entityClass.Name }));
          }

          string name = entityProperty.Name;
          // A single leading '&' is removed before the keyword test, so "&type" is checked as
          // "type" and the warning names the stripped form.
          if (!String.IsNullOrEmpty(name) && name[0] == '&')
          {
            name = name.Substring(1);
          }
          if (NamesValidator.IsKeyword(name))
          {
            this.AddWarning(entityClass, string.Format("The property name '{0}' in the class '{1}' is a Delphi reserved word.", new object[] { name, entityClass.Name }));
          }

        }
      }

      foreach (EntityClass entityClass in entityDACModel.Classes)
      {
        foreach (EntityProperty entityProperty in entityClass.Properties)
        {
          // Unlike the identity check above, Always also warns here: a version key with AutoSync
          // Always gets this warning, and only OnInsert passes.
          if (entityProperty.IsVersion && entityProperty.PrimaryKey && (entityProperty.AutoSync != EntityPropertyAutoSync.OnInsert))
          {
            this.AddWarning(entityClass, string.Format("The AutoSync attribute of the property '{0}' in the class '{1}' needs to be 'OnInsert' IsVersion and IsPrimaryKey are 'True'.", new object[] { entityProperty.Name, entityClass.Name }));
          }
        }
      }

      foreach (EntityAssociation assoc in entityDACModel.Associations)
      {
        this.AddWarningList(assoc, assoc.GetWarnings());
      }

      foreach (EntityInheritance inheritance in entityDACModel.Inheritances)
      {
        AddWarningList(inheritance, inheritance.GetWarnings());
      }

    }

    /// <summary>
    /// Adds a check of method parameter names against the chosen language, and the warning is
    /// attached to the method that owns the parameter.
    /// </summary>
    protected override void CheckNamingWarnings(ModelLanguage language)
    {
      base.CheckNamingWarnings(language);
      foreach (Method method in ContextModel.Methods)
      {
        foreach (MethodParameter parameter in method.Parameters)
        {
          if (!CheckIdentifier(parameter.Name, language))
            AddWarning(method, string.Format("The {0} name '{1}' is not compatible with the current language option. It will be changed during generation.", "parameter", parameter.Name));
        }
      }
    }
  }
}
