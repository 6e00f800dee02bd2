using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Storage;

namespace EntityDeveloper.UpdatingServices
{
  // Database first: walks the differences between the database and the model and brings the
  // model in line: tables become classes, columns properties, foreign keys associations and
  // routines methods. Each ORM refines the conversions and how it finds the model object of a
  // database object. What changed is kept in the journal.
  public abstract class ModelBuilder : DifferenciesVisitor
  {
    [Flags]
    public enum PropertyUpdates
    {
      None = 0,
      Name = 1,
      Type = 2,
      DataType = 4,
      Identifier = 8,
      StoreGeneratedPattern = 16,
      Summary = 32,
      Description = 64
    }

    public class JournalItem
    {
      public JournalItem(object obj, string comment)
      {
        Object = obj;
        Comment = comment;
      }

      public object Object { get; private set; }

      public string Comment { get; private set; }
    }

    private readonly ContextModel model;
    private readonly List<JournalItem> journal = new List<JournalItem>();
    private readonly Dictionary<DbObject, ModelObjectBase> mappedObjects = new Dictionary<DbObject, ModelObjectBase>();

    protected ModelBuilder(ContextModel model)
    {
      this.model = model;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    public List<JournalItem> Journal
    {
      get { return journal; }
    }

    // What an ORM's builder keeps between the steps of one update (for example the mappings of the
    // foreign keys it drops).
    public object Tag { get; set; }

    protected Vendor Vendor
    {
      get { return Services.GetVendor(model); }
    }

    protected ServerInfoBase TargetServer
    {
      get { return Vendor.ServerInfo; }
    }

    protected virtual bool IsAutoCreateMethodReturnTypeComplexType
    {
      get { return true; }
    }

    public override void Visit(DifferenceBase difference)
    {
      journal.Clear();
      InternalBeginUpdate();
      try
      {
        base.Visit(difference);
      }
      finally
      {
        InternalEndUpdate();
      }
    }

    // For updates made outside Visit: opens the update (a new journal) until EndUpdate.
    public void BeginUpdate()
    {
      journal.Clear();
      InternalBeginUpdate();
    }

    public void EndUpdate()
    {
      InternalEndUpdate();
    }

    protected virtual void InternalBeginUpdate()
    {
    }

    protected virtual void InternalEndUpdate()
    {
      mappedObjects.Clear();
    }

    #region Differences

    protected internal override void VisitAddedTableBase(DbTableBase obj) { AddTable(obj); }
    protected internal override void VisitDroppedTableBase(DbTableBase obj) { DropTable(obj); }

    protected internal override void VisitTableBaseDifference(DbTableBaseDifference obj)
    {
      UpdateTable(obj.Source, obj.Target);
      base.VisitTableBaseDifference(obj);
    }

    protected internal override void VisitAddedColumn(DbColumn obj) { AddColumn(obj); }
    protected internal override void VisitDroppedColumn(DbColumn obj) { DropColumn(obj); }
    protected internal override void VisitColumnDifference(DbColumnDifference obj) { UpdateColumn(obj.Source, obj.Target); }
    protected internal override void VisitAddedPrimaryKey(DbPrimaryKey obj) { AddPrimaryKey(obj); }
    protected internal override void VisitDroppedPrimaryKey(DbPrimaryKey obj) { DropPrimaryKey(obj); }

    protected internal override void VisitPrimaryKeyDifference(DbPrimaryKeyDifference obj)
    {
      DropPrimaryKey(obj.Source);
      AddPrimaryKey(obj.Target);
    }

    protected internal override void VisitAddedUniqueKey(DbUniqueKey obj) { AddUniqueKey(obj); }
    protected internal override void VisitDroppedUniqueKey(DbUniqueKey obj) { DropUniqueKey(obj); }
    protected internal override void VisitAddedForeignKey(DbForeignKey obj) { AddForeignKey(obj); }
    protected internal override void VisitDroppedForeignKey(DbForeignKey obj) { DropForeignKey(obj); }
    protected internal override void VisitForeignKeyDifference(DbForeignKeyDifference obj) { UpdateForeignKey(obj.Source, obj.Target); }
    protected internal override void VisitAddedProcedureBase(DbProcedureBase obj) { AddProcedure(obj, false); }
    protected internal override void VisitDroppedProcedureBase(DbProcedureBase obj) { DropProcedure(obj); }

    protected internal override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj)
    {
      UpdateProcedure(obj.Source, obj.Target, false);
      base.VisitProcedureBaseDifference(obj);
    }

    protected internal override void VisitAddedParameter(DbProcedureParameter obj) { AddProcedureParameter(obj); }
    protected internal override void VisitDroppedParameter(DbProcedureParameter obj) { DropProcedureParameter(obj); }
    protected internal override void VisitParameterDifference(DbProcedureParameterDifference obj) { UpdateProcedureParameter(obj.Source, obj.Target); }

    #endregion

    #region Tables and columns

    public virtual void AddTable(DbTableBase table)
    {
      Class cls = Model.CreateNewClass();
      ConvertTable(table, cls);
      Model.AddClass(cls);
      Map(table, cls, "Class added.");
      foreach (DbColumn column in table.Columns)
        AddColumn(cls, column);
      if (table.PrimaryKey != null)
        AddPrimaryKey(table.PrimaryKey);
    }

    public virtual void DropTable(DbTableBase table)
    {
      Class cls = MappedModelObject(table) as Class;
      if (cls == null)
        return;
      foreach (Association association in Model.Associations.Where(a => a.Parent.RelationClass == cls || a.Child.RelationClass == cls).ToList())
        Model.Associations.Remove(association);
      Model.RemoveClass(cls);
      journal.Add(new JournalItem(cls, "Class removed."));
    }

    public virtual void UpdateTable(DbTableBase oldTable, DbTableBase newTable)
    {
      Class cls = MappedModelObject(oldTable) as Class;
      if (cls != null)
        mappedObjects[newTable] = cls;
    }

    public virtual void AddColumn(DbColumn column)
    {
      Class cls = MappedModelObject(column.Owner) as Class;
      if (cls != null)
        AddColumn(cls, column);
    }

    protected virtual void AddColumn(Class cls, DbColumn column)
    {
      Property property = Model.CreateNewProperty();
      // Added first: the plug-ins' conversions reach the class and the model through the property.
      cls.AddProperty(property);
      ConvertColumn(column, property, cls, PropertyUpdates.None);
      Map(column, property, null);
    }

    public virtual void DropColumn(DbColumn dbColumn)
    {
      Property property = MappedModelObject(dbColumn) as Property;
      if (property != null && property.ParentClass != null)
      {
        property.ParentClass.RemoveProperty(property);
        journal.Add(new JournalItem(property, "Property removed."));
      }
    }

    public virtual void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
    {
      Property property = MappedModelObject(oldColumn) as Property;
      if (property == null)
        return;
      ConvertColumn(newColumn, property, property.ParentClass, PropertyUpdates.Name);
      mappedObjects[newColumn] = property;
    }

    public virtual void AddPrimaryKey(DbPrimaryKey pk)
    {
      SetPrimaryKey(pk, true);
    }

    public virtual void DropPrimaryKey(DbPrimaryKey pk)
    {
      SetPrimaryKey(pk, false);
    }

    private void SetPrimaryKey(DbPrimaryKey pk, bool value)
    {
      if (pk == null)
        return;
      foreach (Property property in pk.Columns.SelectMany(c => MappedModelObjects(c)).OfType<Property>())
        property.PrimaryKey = value;
    }

    // The common model keeps no unique keys, triggers or storage objects; ORMs with a storage
    // layer keep them there.
    public virtual void AddUniqueKey(DbUniqueKey dbUniqueKey) { }
    public virtual void DropUniqueKey(DbUniqueKey dbUniqueKey) { }
    public virtual void AddTrigger(DbTrigger dbTrigger) { }
    public virtual void DropTrigger(DbTrigger dbTrigger) { }
    public virtual void AddStorageTableBase(StorageTableBase storageTableBase) { }
    public virtual void AddStorageTableBaseWithRelations(StorageTableBase storageTableBase) { AddStorageTableBase(storageTableBase); }
    public virtual void AddStorageRelationBase(StorageRelationBase storageRelationBase) { }
    public virtual void AddStorageFunctionBase(StorageFunctionBase storageFunctionBase) { }

    // The table becomes a class named by the entity naming rules.
    protected virtual void ConvertTable(DbTableBase table, Class cls)
    {
      if (string.IsNullOrEmpty(cls.Name))
        cls.Name = NamesValidator.GetValidClassName(Model, NamesValidator.ConvertPropertyName(table.Name, Model.Settings.DatabaseFirstSettings.EntityRules));
      if (!string.IsNullOrEmpty(table.Comment))
        cls.Documentation.Summary = ModelUtils.SanitizeXmlString(table.Comment, false);
    }

    protected virtual void ConvertColumn(DbColumn column, Property property, BaseClass cls, PropertyUpdates ignoreUpdates)
    {
      if ((ignoreUpdates & PropertyUpdates.Name) == 0)
        property.Name = NamesValidator.GetValidPropertyName(cls, NamesValidator.ConvertPropertyName(column.Name, Model.Settings.DatabaseFirstSettings.MemberRules));
      if ((ignoreUpdates & (PropertyUpdates.Type | PropertyUpdates.DataType)) == 0 && column.DataType != null)
        property.Type = column.DataType;
      property.Nullable = column.Nullable;
      property.MaxLength = column.MaxLength;
      property.Precision = column.Precision;
      property.Scale = column.Scale;
      property.DefaultValue = ModelUtils.SanitizeXmlString(column.DefaultValue, true);
      if ((ignoreUpdates & PropertyUpdates.Summary) == 0 && !string.IsNullOrEmpty(column.Comment))
        property.Documentation.Summary = ModelUtils.SanitizeXmlString(column.Comment, false);
    }

    #endregion

    #region Associations

    public virtual void AddForeignKey(DbForeignKey foreignKey)
    {
      Association association = Model.CreateNewAssociation();
      ConvertForeignKey(foreignKey, association);
      if (association.Parent.RelationClass == null || association.Child.RelationClass == null)
        return;
      // Named after its ends' classes (Parent_Child), made unique in the model.
      association.Name = association.Parent.RelationClass.Name + "_" + association.Child.RelationClass.Name;
      Model.AddAssociation(association, true);
      Map(foreignKey, association, "Association added.");
    }

    public virtual void DropForeignKey(DbForeignKey foreignKey)
    {
      Association association = MappedModelObject(foreignKey) as Association;
      if (association != null && Model.Associations.Remove(association))
        journal.Add(new JournalItem(association, "Association removed."));
    }

    public virtual void UpdateForeignKey(DbForeignKey oldForeignKey, DbForeignKey newForeignKey)
    {
      DropForeignKey(oldForeignKey);
      AddForeignKey(newForeignKey);
    }

    // The referenced table is the one end, the table of the key the many end; the key's columns
    // give the child's properties.
    protected virtual void ConvertForeignKey(DbForeignKey foreignKey, Association association)
    {
      association.Parent.RelationClass = MappedModelObject(foreignKey.ReferencedTable) as BaseClass;
      association.Child.RelationClass = MappedModelObject(foreignKey.Table) as BaseClass;
      association.Parent.Multiplicity = foreignKey.Columns.Any(c => c.Nullable) ? Multiplicity.ZeroOrOne : Multiplicity.One;
      association.Child.Multiplicity = Multiplicity.Many;
      association.Parent.Properties.Clear();
      association.Child.Properties.Clear();
      foreach (Property property in foreignKey.ReferencedColumns.SelectMany(c => MappedModelObjects(c)).OfType<Property>())
        association.Parent.Properties.Add(property);
      foreach (Property property in foreignKey.Columns.SelectMany(c => MappedModelObjects(c)).OfType<Property>())
        association.Child.Properties.Add(property);
      if (association.Parent.RelationClass != null && association.Child.RelationClass != null)
        SetDefaultRelationNames(association);
    }

    // Each end is named after its own class, in the plural on a many end when the naming settings
    // say so, unique in the class at the other end.
    protected void SetDefaultRelationNames(Association association)
    {
      foreach (RelationProperty end in new[] { association.Parent, association.Child })
        end.Name = NamesValidator.GetValidPropertyName(end.OppositeRelationProperty.RelationClass, end.Multiplicity == Multiplicity.Many && Model.Settings.DatabaseFirstSettings.PluralizeCollectionNavigationPropertyName ? NamesValidator.GetPluralName(end.RelationClass.Name) : end.RelationClass.Name);
    }

    protected virtual List<Association> GetManyToManyAssociations(DbTable table)
    {
      return new List<Association>();
    }

    protected virtual List<string> GetRelationFKPropertiesNames(RelationProperty relationProperty)
    {
      return relationProperty.Properties.Select(p => p.Name).ToList();
    }

    #endregion

    #region Procedures

    public virtual Method AddProcedure(DbProcedureBase procedure, bool prompt)
    {
      Method method = Model.CreateNewMethod();
      ConvertProcedure(procedure, method);
      foreach (DbProcedureParameter parameter in procedure.Parameters)
        AddProcedureParameter(method, parameter);
      Model.AddMethod(method);
      Map(procedure, method, "Method added.");
      return method;
    }

    public virtual void DropProcedure(DbProcedureBase procedure)
    {
      Method method = MappedModelObject(procedure) as Method;
      if (method != null && Model.Methods.Remove(method))
        journal.Add(new JournalItem(method, "Method removed."));
    }

    public virtual void UpdateProcedure(DbProcedureBase oldProcedure, DbProcedureBase newProcedure, bool prompt)
    {
      Method method = MappedModelObject(oldProcedure) as Method;
      if (method == null)
        return;
      mappedObjects[newProcedure] = method;
    }

    public virtual void AddProcedureParameter(DbProcedureParameter parameter)
    {
      Method method = MappedModelObject(parameter.Procedure) as Method;
      if (method != null)
        AddProcedureParameter(method, parameter);
    }

    protected virtual void AddProcedureParameter(Method method, DbProcedureParameter parameter)
    {
      MethodParameter methodParameter = Model.CreateNewMethodParameter();
      ConvertProcedureParameter(methodParameter, parameter);
      method.AddParameter(methodParameter);
      Map(parameter, methodParameter, null);
    }

    public virtual void DropProcedureParameter(DbProcedureParameter parameter)
    {
      MethodParameter methodParameter = MappedModelObject(parameter) as MethodParameter;
      if (methodParameter != null)
        methodParameter.Method.RemoveParameter(methodParameter);
    }

    public virtual void UpdateProcedureParameter(DbProcedureParameter oldProcedureParameter, DbProcedureParameter newProcedureParameter)
    {
      MethodParameter methodParameter = MappedModelObject(oldProcedureParameter) as MethodParameter;
      if (methodParameter == null)
        return;
      ConvertProcedureParameter(methodParameter, newProcedureParameter);
      mappedObjects[newProcedureParameter] = methodParameter;
    }

    protected virtual void ConvertProcedure(DbProcedureBase procedure, Method method)
    {
      if (string.IsNullOrEmpty(method.Name))
        method.Name = NamesValidator.GetValidIdentifier(NamesValidator.GetValidName(procedure.Name, Model.Settings.DatabaseFirstSettings.MemberRules));
      if (!string.IsNullOrEmpty(procedure.Comment))
        method.Documentation.Summary = ModelUtils.SanitizeXmlString(procedure.Comment, false);
    }

    protected virtual void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
    {
      if (string.IsNullOrEmpty(methodParam.Name) && methodParam.Method != null)
        methodParam.Name = GetValidParameterName(methodParam.Method, NamesValidator.ConvertParameterName(dbParameter.Name), methodParam.Name);
      else if (string.IsNullOrEmpty(methodParam.Name))
        methodParam.Name = NamesValidator.ConvertParameterName(dbParameter.Name);
      if (dbParameter.DataType != null)
        methodParam.Type = dbParameter.DataType;
      methodParam.MaxLength = dbParameter.Length;
      methodParam.Precision = dbParameter.Precision;
      methodParam.Scale = dbParameter.Scale;
    }

    // A database object's name with its schema in front when the settings ask for that.
    private static string PrefixWithSchema(ContextModel model, string schema, string name)
    {
      if (model.Settings.DatabaseFirstSettings.UseSchemaAsPrefix && !string.IsNullOrEmpty(schema))
        return schema + "_" + name;
      return name;
    }

    // A free class name for the table schema.name, built by the entity naming rules.
    public static string GetValidClassName(ContextModel model, string schema, string name)
    {
      return NamesValidator.GetValidClassName(model, NamesValidator.ConvertPropertyName(PrefixWithSchema(model, schema, name), model.Settings.DatabaseFirstSettings.EntityRules));
    }

    // As above, but currentName (the class's own name) counts as free.
    protected virtual string GetValidClassName(string schema, string name, string currentName)
    {
      string baseName = NamesValidator.ConvertPropertyName(PrefixWithSchema(Model, schema, name), Model.Settings.DatabaseFirstSettings.EntityRules);
      string result = baseName;
      for (int i = 1; !string.Equals(result, currentName) && !NamesValidator.IsValidClassName(Model, result); i++)
        result = baseName + i;
      return result;
    }

    // A method name for the routine schema.name that no method with the same parameter types has.
    public static string GetValidMethodName(ContextModel model, string schema, string name, Method method)
    {
      string baseName = NamesValidator.ConvertPropertyName(PrefixWithSchema(model, schema, name), model.Settings.DatabaseFirstSettings.MemberRules);
      string result = baseName;
      for (int i = 1; !NamesValidator.IsValidMethodName(model, result, method.Parameters); i++)
        result = baseName + i;
      return result;
    }

    // A free property name in cls; currentName (the property's own name) counts as free.
    protected virtual string GetValidPropertyName(BaseClass cls, string name, string currentName)
    {
      string baseName = NamesValidator.GetValidIdentifier(name);
      string result = baseName;
      for (int i = 1; !string.Equals(result, currentName) && !NamesValidator.IsValidPropertyName(cls, result); i++)
        result = baseName + i;
      return result;
    }

    // Moves item to the given index of list (clamped to the list), as a database object's position changed.
    protected void UpdateObjectPosition(System.Collections.IList list, object item, int position)
    {
      int index = list.IndexOf(item);
      if (index < 0)
        return;
      if (position < 0)
        position = 0;
      if (position >= list.Count)
        position = list.Count - 1;
      if (index == position)
        return;
      list.RemoveAt(index);
      list.Insert(position, item);
    }

    protected virtual string GetValidParameterName(Method method, string name, string currentName)
    {
      string result = name;
      for (int i = 1; !string.Equals(result, currentName) && !NamesValidator.IsValidParameterName(method, result); i++)
        result = name + i;
      return result;
    }

    // Database first asks before it runs a procedure to learn its result sets.
    public bool PromptToObtainProcedureResultSet { get; set; } = true;

    // Only the storage part of the model is updated from the database; no classes or methods are
    // made from the storage objects.
    public bool UpdateStorageModelOnly { get; set; }

    // The result sets of the procedure (run to learn them, after asking when prompt is set) give
    // the method its return type.
    protected void AddResultSets(Method method, DbProcedureBase procedure, bool prompt)
    {
      AddResultSets(method, procedure.GetResultSets(prompt));
    }

    // The same for a routine known by its names only (schema, package, name; a function when it
    // has a return type): it is run through the model's connection; source says where the names
    // come from, for the journal.
    protected void AddResultSets(Method method, string schemaName, string packageName, string name, string returnType, string source, bool prompt)
    {
      DbSchema schema = new DbDataSource().AddNewSchema();
      schema.Name = schemaName;
      DbPackage package = null;
      if (!string.IsNullOrEmpty(packageName))
      {
        package = schema.AddNewPackage();
        package.Name = packageName;
      }
      DbProcedureBase procedure;
      if (string.IsNullOrEmpty(returnType))
        procedure = package == null ? (DbProcedureBase)schema.AddNewProcedure() : package.AddNewProcedure();
      else
      {
        DbFunction function = package == null ? schema.AddNewFunction() : package.AddNewFunction();
        function.ReturnType = returnType;
        procedure = function;
      }
      procedure.Name = name;
      DbObjectsProvider.FillProcedureResultSets(Vendor, procedure, prompt);
      if (procedure.ResultSets.Count > 0)
        LogAction(method, "Result set " + source);
      AddResultSets(method, procedure.ResultSets);
    }

    protected virtual void AddResultSets(Method method, List<DbCursor> resultSets)
    {
      if (!IsAutoCreateMethodReturnTypeComplexType || resultSets.Count == 0)
        return;
      ComplexType complexType = CreateComplexTypeForResultSet(resultSets[0]);
      ComplexType existing = FindEqualComplexTypeForResultSet(complexType);
      if (existing == null)
      {
        Model.AddComplexType(complexType);
        existing = complexType;
      }
      method.ReturnType = existing;
    }

    // A complex type with one property for each column of the result set.
    protected virtual ComplexType CreateComplexTypeForResultSet(DbCursor cursor)
    {
      ComplexType complexType = Model.CreateNewComplexType();
      complexType.Name = NamesValidator.GetValidClassName(Model, NamesValidator.GetValidIdentifier(cursor.Name) + "Result");
      foreach (DbColumn column in cursor.Columns)
      {
        Property property = Model.CreateNewProperty();
        ConvertColumn(column, property, complexType, PropertyUpdates.None);
        complexType.AddProperty(property);
      }
      return complexType;
    }

    protected virtual ComplexType FindEqualComplexTypeForResultSet(ComplexType generatedComplex)
    {
      return Model.ComplexTypes.FirstOrDefault(c => c.Properties.Count == generatedComplex.Properties.Count
        && c.Properties.Zip(generatedComplex.Properties, SameComplexTypeProperties).All(same => same));
    }

    protected virtual bool SameComplexTypeProperties(Property source, Property target)
    {
      return source.Name == target.Name && Equals(source.Type, target.Type) && source.Nullable == target.Nullable;
    }

    #endregion

    #region Mapping

    // Adds the object with the comment (empty when there is nothing to say) to the journal.
    protected void LogAction(object obj, string comment)
    {
      journal.Add(new JournalItem(obj, comment));
    }

    private void Map(DbObject dbObject, ModelObjectBase modelObject, string comment)
    {
      mappedObjects[dbObject] = modelObject;
      if (comment != null)
        journal.Add(new JournalItem(modelObject, comment));
    }

    // The model object made from the database object in this update or, before that, the one of
    // its name.
    protected virtual ModelObjectBase GetMappedModelObject(DbObject dbObject)
    {
      return MappedModelObject(dbObject);
    }

    // The builder's own lookups go through these, so an ORM that maps one database object to
    // several model objects (and so refuses the single lookup) overrides only
    // GetMultipleMappedModelObjects.
    private ModelObjectBase MappedModelObject(DbObject dbObject)
    {
      return MappedModelObjects(dbObject).FirstOrDefault();
    }

    private List<ModelObjectBase> MappedModelObjects(DbObject dbObject)
    {
      if (dbObject == null)
        return new List<ModelObjectBase>();
      ModelObjectBase result;
      if (mappedObjects.TryGetValue(dbObject, out result))
        return new List<ModelObjectBase> { result };
      return GetMultipleMappedModelObjects(dbObject);
    }

    // Whether the database object is in the model already, as this update finds it.
    public bool IsMapped(DbObject dbObject)
    {
      return MappedModelObjects(dbObject).Count > 0;
    }

    protected virtual List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
    {
      List<ModelObjectBase> result = new List<ModelObjectBase>();
      if (dbObject is DbTableBase)
        result.AddRange(Model.Classes.Where(c => SameName(c.Name, dbObject.Name, Model.Settings.DatabaseFirstSettings.EntityRules)));
      else if (dbObject is DbColumn)
      {
        DbColumn column = (DbColumn)dbObject;
        foreach (BaseClass cls in GetMultipleMappedModelObjects(column.Owner).OfType<BaseClass>())
          result.AddRange(cls.Properties.Where(p => SameName(p.Name, column.Name, Model.Settings.DatabaseFirstSettings.MemberRules)));
      }
      else if (dbObject is DbProcedureBase)
        result.AddRange(Model.Methods.Where(m => SameName(m.Name, dbObject.Name, Model.Settings.DatabaseFirstSettings.MemberRules)));
      else if (dbObject is DbProcedureParameter)
      {
        DbProcedureParameter parameter = (DbProcedureParameter)dbObject;
        foreach (Method method in GetMultipleMappedModelObjects(parameter.Procedure).OfType<Method>())
          result.AddRange(method.Parameters.Where(p => p.Name == NamesValidator.ConvertParameterName(parameter.Name)));
      }
      return result;
    }

    private static bool SameName(string modelName, string dbName, NamingRules rules)
    {
      return modelName == dbName || modelName == NamesValidator.ConvertPropertyName(dbName, rules);
    }

    #endregion
  }
}
