/*
 * Validates a LINQ context model through a fixed series of checks over classes, complex types,
 * methods, language rules, associations, inheritances and enum types, then warnings. Findings are
 * recorded with the base class's AddError, AddErrorList, AddWarning and AddWarningList. The
 * synchronous path runs the checks and then BindErrors, which updates status and calls Finish. The
 * background path runs the same checks from a DoWork handler and does not call BindErrors itself.
 * GetAllValidableObjects extends the base list with the model's inheritances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace EntityDeveloper.Linq
{
  internal class LinqContextModelValidator : AsyncModelValidator {
    /// <summary>
    /// Same model that was passed to the base, kept with its LINQ type so the LINQ-specific
    /// collections can be read without casting.
    /// </summary>
    private LinqContextModel LinqModel;

    public LinqContextModelValidator(LinqContextModel linqModel) : base(linqModel) {
      LinqModel = linqModel;
    }

    /// <summary>
    /// Returns the base list with every inheritance appended.
    /// </summary>
    protected override List<IValidable> GetAllValidableObjects() {
      List<IValidable> result = base.GetAllValidableObjects();

      foreach (IValidable item in LinqModel.Inheritances)
        result.Add(item);

      return result;
    }

    protected override void BindErrors() {
      this.UpdateStatus();
      Finish();
    }

    /// <summary>
    /// Validating ContextModel synchronously.
    /// </summary>
    protected override void ValidateModel() {
      DoValidateModel();
      BindErrors();
    }

    /// <summary>
    /// Runs as a DoWork handler, so only the checks run here and binding is not done in this
    /// method.
    /// </summary>
    protected override void AsyncValidateModel(object sender, DoWorkEventArgs e) {
      DoValidateModel();
    }

    /// <summary>
    /// Do validation of ContextModel.
    /// </summary>
    private void DoValidateModel() {
      // The order of these calls is the order in which errors are appended. Warnings are always
      // gathered last.
      ValidateClasses();
      ValidateComplexTypes();
      ValidateMethods();
      LanguageSpecificChecks();
      ValidateAssociations();
      ValidateInheritances();
      ValidateEnumTypes();
      CheckWarnings();
    }

    /// <summary>
    /// Validate source class model.
    /// </summary>
    private void ValidateClasses() {
      foreach (LinqClass @class in LinqModel.Classes) {
        // For each property, the checks run in this order: name equal to the class name,
        // unsupported server type, invalid identifier, then duplicate Source.
        for (int i = 0; i < @class.Properties.Count; i++) {
          if (@class.Name == @class.Properties[i].Name) {
            AddError(@class, string.Format("The property name '{0}' in the class '{1}' is not valid. Property name should be different from class name.",
              @class.Properties[i].Name, @class.Name));
          }

          // Skipped when no target server is set, for complex or enum properties, and for an empty
          // ServerDataType. The error is attached to the property itself, not the class.
          if (TargetServer != null && !@class.Properties[i].IsComplexType && !@class.Properties[i].IsEnumType &&
            !string.IsNullOrEmpty(((LinqProperty)@class.Properties[i]).ServerDataType) &&
            !TargetServer.CheckPredefinedServerType(((LinqProperty)@class.Properties[i]).ServerDataType))
            AddError(@class.Properties[i], string.Format("The ServerDataType value of the Column element '{0}' in the Type element '{1}' is not valid. The data type '{2}' is not supported.",
              @class.Properties[i].Name, @class.Name, ((LinqProperty)@class.Properties[i]).ServerDataType));

          if (!NamesValidator.IsValidIdentifier(@class.Properties[i].Name)) {
            AddError(@class, string.Format("The property name '{0}' in the class '{1}' is not valid.", @class.Properties[i].Name, @class.Name));
            // An invalid identifier stops checking this class's remaining properties, so later
            // properties of the class are not checked at all.
            break;
          }

          // Each property is compared only with those after it, and the break limits it to one
          // error per property. For example, three properties sharing Source "ID" produce two
          // errors, from i=0 and i=1.
          for (int j = i + 1; j < @class.Properties.Count; j++) {
            if (((LinqProperty)@class.Properties[i]).Source != String.Empty &&
              ((LinqProperty)@class.Properties[i]).Source == ((LinqProperty)@class.Properties[j]).Source) {
              AddError(@class, string.Format("The property Source '{0}' in the class '{1}' has been used already.", ((LinqProperty)@class.Properties[i]).Source, @class.Name));
              break;
            }
          }
        }
      }

      // No break here, so every matching pair is reported. Three classes mapped to one table give
      // three errors: two on the first class and one on the second.
      for (int i = 0; i < LinqModel.Classes.Count - 1; i++) {
        for (int j = i + 1; j < LinqModel.Classes.Count; j++) {
          if (((LinqClass)LinqModel.Classes[i]).Source != String.Empty &&
            ((LinqClass)LinqModel.Classes[i]).Source == ((LinqClass)LinqModel.Classes[j]).Source) {
            AddError(LinqModel.Classes[i], string.Format("The Table element '{0}' has been used already. Mapping multiple classes to the same table may lead to runtime errors.",
              ((LinqClass)LinqModel.Classes[i]).Source));
          }
        }
      }
    }

    /// <summary>
    /// Validate source complex type model.
    /// </summary>
    private void ValidateComplexTypes() {
      // Same per-property checks as for classes, including stopping at an invalid identifier.
      // There is no cross-type table check for complex types.
      foreach (LinqComplexType complexType in LinqModel.ComplexTypes) {
        for (int i = 0; i < complexType.Properties.Count; i++) {
          if (complexType.Name == complexType.Properties[i].Name) {
            AddError(complexType, string.Format("The property name '{0}' in the type '{1}' is not valid. Property name should be different from class name.",
              complexType.Properties[i].Name, complexType.Name));
          }

          if (TargetServer != null && !complexType.Properties[i].IsComplexType && !complexType.Properties[i].IsEnumType &&
            !string.IsNullOrEmpty(((LinqProperty)complexType.Properties[i]).ServerDataType) &&
            !TargetServer.CheckPredefinedServerType(((LinqProperty)complexType.Properties[i]).ServerDataType)) {
            AddError(complexType.Properties[i], string.Format("The ServerDataType value of the property '{0}' in the type '{1}' is not valid. The data type '{2}' is not supported.",
              complexType.Properties[i].Name, complexType.Name, ((LinqProperty)complexType.Properties[i]).ServerDataType));
          }

          if (!NamesValidator.IsValidIdentifier(complexType.Properties[i].Name)) {
            AddError(complexType, string.Format("The property name '{0}' in the type '{1}' is not valid.", complexType.Properties[i].Name, complexType.Name));
            break;
          }

          for (int j = i + 1; j < complexType.Properties.Count; j++) {
            if (((LinqProperty)complexType.Properties[i]).Source != String.Empty &&
              ((LinqProperty)complexType.Properties[i]).Source == ((LinqProperty)complexType.Properties[j]).Source) {
              AddError(complexType, string.Format("The property Source '{0}' in the type '{1}' has been used already.",
                ((LinqProperty)complexType.Properties[i]).Source, complexType.Name));
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Validate source methods model.
    /// </summary>
    private void ValidateMethods() { 
      // Maps each entity set name to the first class that uses it, so a repeated EntitySet does
      // not throw on Add.
      var existingFunctionNames = new Dictionary<string, LinqClass>();
      foreach (LinqClass table in LinqModel.Classes) {
        if (!(existingFunctionNames.Keys.Contains(table.EntitySet)))
          existingFunctionNames.Add(table.EntitySet, table);
      }

      foreach (Method method in LinqModel.Methods) {
        // A method whose name equals an entity set name is reported as a duplicate member.
        if (existingFunctionNames.Keys.Contains(method.Name))
          AddError(method, string.Format("Each member name in an DataContext must be unique. A member with name '{0}' is already defined.", method.Name));

        // Each parameter is cast to LinqMethodParameter. Its DbType is checked only when a target
        // server is set and the DbType is not empty.
        foreach (LinqMethodParameter parameter in method.Parameters) {
          if (TargetServer != null && !string.IsNullOrEmpty(parameter.DbType) &&
            !TargetServer.CheckPredefinedServerType(parameter.DbType))
            AddError(method, string.Format("The DbType value of the parameter '{0}' in the method '{1}' is not valid. The data type '{2}' is not supported.",
              parameter.Name, method.Name, parameter.DbType));
        }
      }

      for (int i = 0; i < LinqModel.Methods.Count; i++) {
        for (int j = i + 1; j < LinqModel.Methods.Count; j++) {
          // Every equal pair is reported on the later method. With three identical signatures,
          // method 1 gets one error and method 2 gets two.
          if (LinqModel.Methods[i].MethodSignature == LinqModel.Methods[j].MethodSignature) {
            AddError(LinqModel.Methods[j], string.Format("Each member name in an DataContext must be unique. A member with name '{0}' is already defined.", LinqModel.Methods[j]));
          }
        }
      }
    }

    /// <summary>
    /// Validate source associations model.
    /// </summary>
    private void ValidateAssociations() {
      foreach (LinqAssociation association in LinqModel.Associations) {
        // The association and inheritance checks themselves live in those classes; this method
        // only attaches the returned messages to each object.
        AddErrorList(association, association.CheckAssociation(true));
      }
    }

    /// <summary>
    /// Validate source inheritances model.
    /// </summary>
    private void ValidateInheritances() {
      foreach (LinqInheritance inheritance in LinqModel.Inheritances) {
        AddErrorList(inheritance, inheritance.CheckInheritance(true));
      }
    }

    /// <summary>
    /// Validate sorce enum types.
    /// </summary>
    private void ValidateEnumTypes() {
      foreach (EnumType enumType in LinqModel.EnumTypes) {
        AddErrorList(enumType, enumType.CheckEnumType());
      }
    }

    /// <summary>
    /// Add warnings to source model, which do not affect the model.
    /// </summary>
    protected override void CheckWarnings() {
      // Base warnings are added before the LINQ-specific ones.
      base.CheckWarnings();

      // warnings for Column element.
      foreach (LinqClass @class in LinqModel.Classes) {
        foreach (LinqProperty property in @class.Properties) {
          // For a generated primary key, both OnInsert and Always are accepted. Any other AutoSync
          // value warns.
          if (property.PrimaryKey && property.AutoGeneratedValue && property.AutoSync != LinqPropertyAutoSync.OnInsert &&
            property.AutoSync != LinqPropertyAutoSync.Always)
            AddWarning(@class, string.Format("The AutoSync attribute of the property '{0}' in the class '{1}' needs to be 'OnInsert' when IsDbGenerated and IsPrimaryKey are 'True'.",
              property.Name, @class.Name));

          // Unlike the rule above, Always also warns here; only OnInsert is accepted for a version
          // primary key.
          if (property.IsVersion && property.PrimaryKey && property.AutoSync != LinqPropertyAutoSync.OnInsert)
            AddWarning(@class, string.Format("The AutoSync attribute of the property '{0}' in the class '{1}' needs to be 'OnInsert' IsVersion and IsPrimaryKey are 'True'.",
              property.Name, @class.Name));

          // object.Equals matches only when Type equals the string "System.Object". A Type held as
          // a model object never matches.
          if (object.Equals(property.Type, "System.Object"))
            AddWarning(@class, string.Format("The property '{0}' in the class '{1}' has type System.Object. You should set the type to a particular type because entities with System.Object properties can not be used properly with LinqConnect.",
              property.Name, @class.Name));
        }
      }

      // warnings for Association element.
      foreach (LinqAssociation association in LinqModel.Associations) {
        AddWarningList(association, association.GetWarnings());
      }

      // warnings for Inheritance element.
      foreach (LinqInheritance inheritance in LinqModel.Inheritances) {
        AddWarningList(inheritance, inheritance.GetWarnings());
      }
    }

    /// <summary>
    /// After the base naming checks, each parameter name the language cannot use adds its own
    /// warning on the owning method.
    /// </summary>
    protected override void CheckNamingWarnings(ModelLanguage language) {
      base.CheckNamingWarnings(language);

      // warnings for Parameter element.
      foreach (Method method in ContextModel.Methods) {
        foreach (MethodParameter parameter in method.Parameters) {
          if (!CheckIdentifier(parameter.Name, language))
            AddWarning(method, string.Format("The {0} name '{1}' is not compatible with the current language option. It will be changed during generation.", "parameter", parameter.Name));
        }
      }
    }
  }
}
