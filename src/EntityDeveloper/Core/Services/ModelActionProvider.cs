using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
  // The model edits that an ORM may refine: adding and deleting properties, inheritance changes.
  // Each edit is one undo step.
  public abstract class ModelActionProvider : ModelService
  {
    public virtual Property AddNewProperty(BaseClass cls, bool undoable)
    {
      Property property = null;
      UndoHelper.ExecuteInTransaction("Add Property", () =>
      {
        property = Model.CreateNewProperty();
        cls.AddProperty(property);
        return true;
      });
      return property;
    }

    // A property that is a key of an association end can't be deleted.
    public virtual bool CanDeleteProperty(Property property, bool throwException)
    {
      bool used = Model.Associations.Any(a => a.Parent.Properties.Contains(property) || a.Child.Properties.Contains(property));
      if (used && throwException)
        throw new EDApplicationException(string.Format("Property '{0}' is used in an association and can't be deleted.", property.Name));
      return !used;
    }

    public virtual bool SetClassInheritanceModifier(Class cls, ClassInheritanceModifier value)
    {
      return UndoHelper.ExecuteInTransaction("Inheritance Modifier change", () =>
      {
        cls.InheritanceModifier = value;
        return true;
      });
    }

    // Replaces each one-to-one association by the inheritance it is paired with.
    public virtual bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
    {
      return UndoHelper.ExecuteInTransaction("Transform to TPT", () =>
      {
        foreach (KeyValuePair<Inheritance, Association> pair in convertibleAssociations)
        {
          pair.Key.DerivedClass.InheritanceType = InheritanceType.TPT;
          Model.AddInheritance(pair.Key);
          Model.Associations.Remove(pair.Value);
        }
        return true;
      });
    }

    public virtual bool TransformClassesToTpcInheritances(Class baseClass, IEnumerable<BaseClass> classes)
    {
      return UndoHelper.ExecuteInTransaction("Transform to TPC", () =>
      {
        foreach (Class cls in classes.OfType<Class>().Where(c => c != baseClass))
        {
          Inheritance inheritance = Model.CreateNewInheritance();
          inheritance.BaseClass = baseClass;
          inheritance.DerivedClass = cls;
          cls.InheritanceType = InheritanceType.TPC;
          Model.AddInheritance(inheritance);
        }
        return true;
      });
    }

    // The assemblies and namespaces every template of the model sees: the designer core.
    public virtual List<TemplateReference> ImplicitTemplateReferences
    {
      get
      {
        return new List<TemplateReference>
        {
          new TemplateReference("EntityDeveloper", typeof(ContextModel).Assembly.Location),
          new TemplateReference("EntityDeveloper.TemplateEngine", typeof(OutputFile).Assembly.Location)
        };
      }
    }

    // Compiles each template with the model and the template's property values as its
    // variables, runs it and gathers the files it writes.
    public static List<OutputFile> TranslateTemplates(ContextModel model, List<TemplateReference> references, IEnumerable<ModelTemplate> templates)
    {
      List<OutputFile> files = new List<OutputFile>();
      foreach (ModelTemplate template in templates)
      {
        if (template.TemplateObject == null)
          throw new EDApplicationException(string.Format("The template '{0}' is not valid.", template.Name));
        List<TemplateParameter> parameters = new List<TemplateParameter> { new TemplateParameter("model", model) };
        parameters.AddRange(template.Properties.Where(p => p.Value != null).Select(p => new TemplateParameter(p.Property.Name, p.Value)));
        Assembly assembly = TemplateCompiller.Compile(template.TemplateObject, parameters.ToArray(), references.ToArray());
        Type executorType = assembly.GetType("CurrentTemplateExecuter", true);
        object executor = Activator.CreateInstance(executorType);
        foreach (TemplateParameter parameter in parameters)
        {
          FieldInfo field = executorType.GetField(parameter.Name);
          if (field != null)
            field.SetValue(executor, parameter.Value);
        }
        files.AddRange((List<OutputFile>)executorType.GetMethod("Execute").Invoke(executor, null));
      }
      return files;
    }

    // Removes a model object with what depends on it, as one undo step.
    public virtual bool DeleteObject(object o, bool deleteWithStorage)
    {
      return UndoHelper.ExecuteInTransaction("Delete", () =>
      {
        if (o is Class)
        {
          Class cls = (Class)o;
          foreach (Association association in Model.Associations.Where(a => a.Parent.RelationClass == cls || a.Child.RelationClass == cls).ToList())
            Model.Associations.Remove(association);
          foreach (Inheritance inheritance in Model.Inheritances.Where(i => i.BaseClass == cls || i.DerivedClass == cls).ToList())
            Model.RemoveInheritance(inheritance);
          return Model.RemoveClass(cls);
        }
        if (o is ComplexType)
          return Model.ComplexTypes.Remove((ComplexType)o);
        if (o is EnumType)
          return Model.EnumTypes.Remove((EnumType)o);
        if (o is Association)
          return Model.Associations.Remove((Association)o);
        if (o is Inheritance)
          return Model.RemoveInheritance((Inheritance)o);
        if (o is Method)
          return Model.Methods.Remove((Method)o);
        if (o is MethodParameter)
        {
          MethodParameter parameter = (MethodParameter)o;
          parameter.Method.RemoveParameter(parameter);
          return true;
        }
        if (o is Property)
        {
          Property property = (Property)o;
          return CanDeleteProperty(property, true) && property.ParentClass.RemoveProperty(property);
        }
        return false;
      });
    }

    // A one-to-one association between the keys of two classes can become a TPT inheritance:
    // the class on its principal end becomes the base class.
    public virtual Dictionary<Inheritance, Association> GetTptConvertibleAssociations(List<Association> associations)
    {
      Dictionary<Inheritance, Association> result = new Dictionary<Inheritance, Association>();
      foreach (Association association in associations)
      {
        Class baseClass = association.Parent.RelationClass as Class;
        Class derivedClass = association.Child.RelationClass as Class;
        if (baseClass == null || derivedClass == null || baseClass == derivedClass
          || association.Parent.Multiplicity == Multiplicity.Many || association.Child.Multiplicity == Multiplicity.Many
          || !association.CanBeConvertedToInheritance())
          continue;
        if (Model.Inheritances.Any(i => i.DerivedClass == derivedClass) || result.Keys.Any(i => i.DerivedClass == derivedClass))
          continue;
        Inheritance inheritance = Model.CreateNewInheritance();
        inheritance.BaseClass = baseClass;
        inheritance.DerivedClass = derivedClass;
        result.Add(inheritance, association);
      }
      return result;
    }

    // Moves the properties into a new complex type and puts a property of that type in their
    // place.
    public virtual bool MovePropertiesExtractingComplexType(List<ModelObjectBase> properties, BaseClass cls, string complexTypeName, out ComplexType complexType)
    {
      ComplexType created = Model.CreateNewComplexType();
      bool result = UndoHelper.ExecuteInTransaction("Extract Complex Type", () =>
      {
        created.Name = complexTypeName;
        Model.AddComplexType(created);
        foreach (Property property in properties.OfType<Property>())
        {
          cls.RemoveProperty(property);
          created.AddProperty(property);
        }
        AddComplexTypeProperty(cls, created);
        return true;
      });
      complexType = result ? created : null;
      return result;
    }

    // In each class the properties named like the complex type's members give way to one
    // property of the complex type.
    public virtual bool TransformClassesUsingComplexType(IEnumerable<Property> properties, IEnumerable<BaseClass> classes, ComplexType complexType)
    {
      List<string> names = properties.Select(p => p.Name).ToList();
      return UndoHelper.ExecuteInTransaction("Use Complex Type", () =>
      {
        foreach (BaseClass cls in classes)
        {
          foreach (Property property in cls.Properties.Where(p => names.Contains(p.Name)).ToList())
            cls.RemoveProperty(property);
          AddComplexTypeProperty(cls, complexType);
        }
        return true;
      });
    }

    private void AddComplexTypeProperty(BaseClass cls, ComplexType complexType)
    {
      Property property = Model.CreateNewProperty();
      property.Name = NamesValidator.GetValidPropertyName(cls, complexType.Name);
      property.Type = complexType;
      cls.AddProperty(property);
    }
  }
}
