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
    // The language of the model's code: that of its first used template; C# when it has none.
    public ModelLanguage TemplateLanguage
    {
      get
      {
        foreach (ModelTemplate template in Model.Settings.Templates)
          if (template.IsUsed && template.TemplateObject != null)
            return template.TemplateObject.Language;
        return ModelLanguage.CS;
      }
    }

    public virtual Property AddNewProperty(BaseClass cls, bool undoable)
    {
      Property property = null;
      UndoHelper.ExecuteInTransaction("Add Property", () =>
      {
        property = CreateNewProperty(cls);
        property.Name = NamesValidator.GetValidPropertyName(cls);
        cls.AddProperty(property);
        return true;
      });
      return property;
    }

    // Points the model at another database: its provider and connection string, as one undo step.
    // Services.GetVendor then makes the vendor of the new connection.
    public virtual bool ConnectionChanged(string invariantProviderName, string connectionString)
    {
      return UndoHelper.ExecuteInTransaction("Connection Changed", () =>
      {
        Model.Connection.ProviderName = invariantProviderName;
        Model.Connection.ConnectionString = connectionString;
        return true;
      });
    }

    // The AddNew... edits add a new object named uniquely, as one undo step; with the editor shown
    // the object stays only when the editor is confirmed. They return null when nothing is added.
    public virtual Class AddNewClass(bool showEditor)
    {
      Class cls = Model.CreateNewClass();
      cls.Name = NamesValidator.GetValidClassName(Model);
      return UndoHelper.ExecuteInTransaction("Add Class", () =>
      {
        Model.AddClass(cls);
        return !showEditor || DialogProvider.ShowClassEditor(cls, false, false, true);
      }) ? cls : null;
    }

    public virtual ComplexType AddNewComplexType(bool showEditor)
    {
      if (showEditor)
        return AddNewComplexType();
      ComplexType complexType = Model.CreateNewComplexType();
      complexType.Name = NamesValidator.GetNewComplexTypeName(Model);
      return AddComplexType(complexType, true);
    }

    // The complex type added with its editor; an ORM may make it its own way.
    public virtual ComplexType AddNewComplexType()
    {
      ComplexType complexType = Model.CreateNewComplexType();
      complexType.Name = NamesValidator.GetNewComplexTypeName(Model);
      return AddComplexType(complexType, false);
    }

    // Adds the complex type as one undo step; its editor is shown unless it was made by a New
    // button of another editor, and it stays only when the editor is confirmed.
    protected ComplexType AddComplexType(ComplexType complexType, bool ButtonNewClick)
    {
      return UndoHelper.ExecuteInTransaction("Add Complex Type", () =>
      {
        Model.AddComplexType(complexType);
        return ButtonNewClick || DialogProvider.ShowComplexTypeEditor(complexType, false, false);
      }) ? complexType : null;
    }

    public virtual EnumType AddNewEnumType(bool showEditor)
    {
      EnumType enumType = Model.CreateNewEnumType();
      enumType.Name = NamesValidator.GetNewEnumTypeName(Model);
      return UndoHelper.ExecuteInTransaction("Add Enum", () =>
      {
        Model.AddEnumType(enumType);
        return !showEditor || DialogProvider.ShowEnumTypeEditor(enumType, false);
      }) ? enumType : null;
    }

    // The association editor opens on a new association, which joins the model when confirmed.
    public virtual Association AddNewAssociation()
    {
      Association association = Model.CreateNewAssociation();
      association.Model = Model;
      return UndoHelper.ExecuteInTransaction("Add Association", () =>
      {
        if (!DialogProvider.ShowAssociationEditor(association, true))
          return false;
        NameEnds(association);
        if (!Model.Associations.Contains(association))
          Model.AddAssociation(association);
        return true;
      }) ? association : null;
    }

    // An end the association editor left without a name is named after its class (in the plural
    // for a many end).
    private static void NameEnds(Association association)
    {
      foreach (RelationProperty end in new[] { association.Parent, association.Child })
        if (string.IsNullOrEmpty(end.Name) && end.RelationClass != null)
          end.Name = end.GetValidRelationPropertyName(end.Multiplicity == Multiplicity.Many ? NamesValidator.GetPluralName(end.RelationClass.Name) : end.RelationClass.Name);
    }

    // Adds an association made by the caller, after the association editor when showEditor is set;
    // false when the editor was cancelled.
    public virtual bool AddNewAssociation(Association association, bool showEditor)
    {
      association.Model = Model;
      return UndoHelper.ExecuteInTransaction("Add Association", () =>
      {
        if (showEditor && !DialogProvider.ShowAssociationEditor(association, true))
          return false;
        NameEnds(association);
        // One the caller left unnamed (made without the editor) takes the name of a new association, "Parent_Child".
        if (string.IsNullOrEmpty(association.Name))
          association.RefreshNewName();
        if (!Model.Associations.Contains(association))
          Model.AddAssociation(association);
        return true;
      });
    }

    public virtual Inheritance AddNewInheritance()
    {
      Inheritance inheritance = Model.CreateNewInheritance();
      inheritance.Model = Model;
      return UndoHelper.ExecuteInTransaction("Add Inheritance", () =>
      {
        if (!DialogProvider.ShowInheritanceEditor(inheritance, false, null, true))
          return false;
        if (!Model.Inheritances.Contains(inheritance))
          Model.AddInheritance(inheritance);
        return true;
      }) ? inheritance : null;
    }

    // The new property a class gets; an ORM may make one that fits the class.
    protected virtual Property CreateNewProperty(BaseClass cls)
    {
      return Model.CreateNewProperty();
    }

    public virtual EnumType AddNewEnumType()
    {
      return AddNewEnumType(true);
    }

    // The hooks below are where an ORM with a storage part keeps it in step with the model edits;
    // the model alone has no storage, so they do nothing.
    public virtual bool DeleteStorageObjects(object o, bool completeDelete)
    {
      return false;
    }

    // Puts a copy of source into dest at position (at the end when position is -1), under a name
    // free in dest; with copyMapping the copy is mapped as source is (update: into dest's existing
    // mapping). Returns the copy.
    protected virtual Property CopyProperty(Property source, BaseClass dest, Property parentProperty, bool copyMapping, int position, bool update)
    {
      Property copy = source.Clone();
      copy.Name = NamesValidator.GetValidPropertyName(dest, source.Name);
      InsertProperty(dest, copy, position);
      if (copyMapping)
        CopyColumnMapping(source, copy, dest as Class, update);
      return copy;
    }

    // Moves source into dest at position (at the end when position is -1): dest gets a copy that
    // takes over source's mapping when moveMapping is set, and source leaves its class.
    protected virtual void MoveProperty(Property source, BaseClass dest, Property parentProperty, bool moveMapping, int position)
    {
      BaseClass owner = source.ParentClass;
      Property moved = source.Clone();
      if (owner != null)
        owner.RemoveProperty(source);
      moved.Name = NamesValidator.GetValidPropertyName(dest, source.Name);
      InsertProperty(dest, moved, position);
      if (moveMapping)
        MovePropertyMapping(source, moved, parentProperty);
    }

    private static void InsertProperty(BaseClass cls, Property property, int position)
    {
      if (position >= 0 && position < cls.Properties.Count)
        cls.InsertProperty(position, property);
      else
        cls.AddProperty(property);
    }

    // Moves a relation property (an association end) into destClass; the model alone keeps no
    // mapping of it, so an ORM that maps association ends moves them.
    protected virtual void MoveRelationProperty(RelationProperty relationProperty, BaseClass destClass, Property parentProperty)
    {
    }

    protected virtual void MovePropertyMapping(Property baseProperty, Property destProperty, Property parentProperty)
    {
    }

    protected virtual void CopyColumnMapping(Property source, Property target, Class targetBaseClass, bool update)
    {
    }

    protected virtual bool SplitTable(Class source, Class dest, IList<Property> properties)
    {
      return false;
    }

    // Table splitting: the properties move to a new class of that name mapped to the same table, as
    // one undo step; false where the ORM doesn't split tables.
    public bool SplitTable(Class source, string newClassName, IList<Property> properties)
    {
      return UndoHelper.ExecuteInTransaction("Split Table", () =>
      {
        Class dest = Model.CreateNewClass();
        dest.Name = newClassName;
        return SplitTable(source, dest, properties);
      });
    }

    // Copy and paste of model objects. The copies are made as a clipboard keeps them: the model is
    // written by its serializer and read back into a new model of its kind, and each copied class,
    // and each association between copied classes (with the objects that go with it), is taken
    // from there, in no model of this one's yet.
    public virtual CopiedObjectInfo[] CopyObjects(IList<object> objects)
    {
      ContextModel copy = Services.GetModelDescriptor(Model).CreateContextModel();
      using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
      {
        Services.GetModelSerializer(Model).SaveModel(stream);
        stream.Position = 0;
        Services.GetModelSerializer(copy).LoadModel(stream);
      }
      List<CopiedObjectInfo> copied = objects.OfType<Class>().Select(c => new CopiedObjectInfo(copy.Classes.Single(k => k.Name == c.Name))).ToList();
      List<object> classes = copied.Select(o => o.ModelObject).ToList();
      foreach (Association association in copy.Associations.Where(a => classes.Contains(a.Parent.RelationClass) && classes.Contains(a.Child.RelationClass)))
      {
        CopiedObjectInfo info = new CopiedObjectInfo(association);
        info.DependencyObjects.AddRange(GetAssociationDependencyObjects(association));
        copied.Add(info);
      }
      return copied.ToArray();
    }

    // The copied objects join this model as one undo step, the classes under names (and entity
    // sets) free here; with storage the storage objects they carry join this model's storage
    // (AddPastedDependentObjects), else their mapping is dropped (ClearCopedStorage).
    public virtual bool PasteObjects(CopiedObjectInfo[] copiedObjects, bool withStorage)
    {
      return UndoHelper.ExecuteInTransaction("Paste", () =>
      {
        foreach (Class cls in copiedObjects.Select(o => o.ModelObject).OfType<Class>())
        {
          cls.Name = NamesValidator.GetValidClassName(Model, cls.Name);
          Model.AddClass(cls);
          if (cls.IsEntitySetExists(cls.EntitySet))
            cls.EntitySet = Class.GetValidEntitySetName(cls, cls.EntitySet);
        }
        foreach (Association association in copiedObjects.Select(o => o.ModelObject).OfType<Association>())
          Model.AddAssociation(association, true);
        if (withStorage)
          AddPastedDependentObjects(copiedObjects);
        else
          ClearCopedStorage(copiedObjects);
        return copiedObjects.Length > 0;
      });
    }

    protected virtual void AddPastedDependentObjects(CopiedObjectInfo[] copiedObjects)
    {
    }

    protected virtual void ClearCopedStorage(CopiedObjectInfo[] copiedObjects)
    {
    }

    // The objects that go with an association when it is copied or deleted.
    protected virtual List<object> GetAssociationDependencyObjects(Association association)
    {
      return new List<object>();
    }

    // The query text that selects the class's objects.
    public virtual string GetSelectClass(Class cls, QueryType queryType)
    {
      return LinqQueryInvoker.GetSelectClass(cls);
    }

    // A new member at the end of the enum, named "Member1", "Member2"...; null when not added.
    public virtual EnumTypeMember AddNewEnumTypeMember(EnumType enumType)
    {
      EnumTypeMember member = Model.CreateNewEnumTypeMember();
      member.Name = NamesValidator.GetNewEnumTypeMemberName(enumType);
      return UndoHelper.ExecuteInTransaction("Add Enum Member", () =>
      {
        enumType.AddMember(member);
        return true;
      }) ? member : null;
    }

    // Properties dropped on the empty diagram: they move into a new class, which the diagram
    // then shows (createShapeObject).
    public virtual bool MoveProperties(List<ModelObjectBase> properties, out BaseClass targetClass, out bool createShapeObject)
    {
      Class created = Model.CreateNewClass();
      created.Name = NamesValidator.GetValidClassName(Model);
      bool result = UndoHelper.ExecuteInTransaction("Properties migration", () =>
      {
        Model.AddClass(created);
        return MoveProperties(properties, created, -1) != null;
      });
      targetClass = result ? created : null;
      createShapeObject = result;
      return result;
    }

    // Moves properties (and navigation properties: their association ends) into the class, the
    // plain ones at index (-1: at the end) in their order. Returns the moved objects; null when
    // none moved.
    public virtual List<ModelObjectBase> MoveProperties(List<ModelObjectBase> properties, BaseClass target, int index)
    {
      List<ModelObjectBase> moved = new List<ModelObjectBase>();
      UndoHelper.ExecuteInTransaction("Properties migration", () =>
      {
        foreach (ModelObjectBase item in properties)
        {
          Property property = item as Property;
          if (property != null)
          {
            BaseClass source = property.ParentClass;
            int position = source.Properties.IndexOf(property);
            // Set while the property is still in the model, so the undo step records it.
            property.ParentClass = target;
            source.RemoveProperty(property);
            if (source == target && index > position)
              index--;
            if (index < 0 || index >= target.Properties.Count)
              target.AddProperty(property);
            else
              target.Properties.Insert(index++, property);
            moved.Add(property);
          }
          else if (item is RelationProperty)
          {
            ((RelationProperty)item).OppositeRelationProperty.RelationClass = target;
            moved.Add(item);
          }
        }
        return moved.Count > 0;
      });
      return moved.Count > 0 ? moved : null;
    }

    // Moves enum members into the enum at index (-1: at the end), in their order.
    public virtual void MoveEnumTypeMembers(List<EnumTypeMember> members, EnumType target, int index)
    {
      UndoHelper.ExecuteInTransaction("Enum members migration", () =>
      {
        foreach (EnumTypeMember member in members)
        {
          EnumType source = member.ParentEnum;
          int position = source.Members.IndexOf(member);
          member.ParentEnum = target;
          source.Members.Remove(member);
          if (source == target && index > position)
            index--;
          if (index < 0 || index >= target.Members.Count)
            target.AddMember(member);
          else
            target.Members.Insert(index++, member);
        }
        return members.Count > 0;
      });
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

    // The files the model's templates in use generate.
    public List<OutputFile> TranslateTemplates()
    {
      return TranslateTemplates(Model, ImplicitTemplateReferences, Model.Settings.Templates.Where(t => t.IsUsed));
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

    // Adds the database objects (tables and views, procedures and functions) to the model through
    // its model builder, as one undo step; returns the classes and methods made.
    public virtual List<ModelObjectBase> AddDbObjectsToModel(List<DbSchemaObject> dbObjects)
    {
      List<ModelObjectBase> added = new List<ModelObjectBase>();
      UpdatingServices.ModelBuilder builder = Services.GetModelBuilder(Model);
      UndoHelper.ExecuteInTransaction("Add Objects From Database", () =>
      {
        int journalStart = builder.Journal.Count;
        List<DbTableBase> tables = dbObjects.OfType<DbTableBase>().ToList();
        foreach (DbTableBase table in tables)
          builder.AddTable(table);
        foreach (DbForeignKey foreignKey in tables.OfType<DbTable>().SelectMany(t => t.ForeignKeys).Where(fk => tables.Contains(fk.ReferencedTable)))
          builder.AddForeignKey(foreignKey);
        foreach (DbProcedureBase procedure in dbObjects.OfType<DbProcedureBase>())
          builder.AddProcedure(procedure, false);
        added.AddRange(builder.Journal.Skip(journalStart).Select(item => item.Object).OfType<ModelObjectBase>().Where(o => o is BaseClass || o is Method).Distinct());
        return added.Count > 0;
      });
      return added;
    }

    // Adds the database objects to the model's storage part; a model without one adds nothing.
    public virtual List<ModelObjectBase> AddDbObjectsToStorageModel(List<DbSchemaObject> dbObjects)
    {
      return new List<ModelObjectBase>();
    }

    // Removes a model object with what depends on it, as one undo step; with deleteWithStorage the
    // storage objects it maps to go too (where the ORM's storage deletion took the object along, that
    // is all).
    public virtual bool DeleteObject(object o, bool deleteWithStorage)
    {
      return UndoHelper.ExecuteInTransaction("Delete", () =>
      {
        if (deleteWithStorage && DeleteStorageObjects(o, true))
          return true;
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
        {
          ((Association)o).RemoveRelationProperties();
          return Model.Associations.Remove((Association)o);
        }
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
