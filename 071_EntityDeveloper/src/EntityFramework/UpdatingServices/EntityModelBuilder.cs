/*
 * Turns database schema objects and their changes (tables, views, columns, primary and foreign
 * keys, procedures and parameters) into a two-layer entity model: a storage layer of storage
 * entities, columns, relations and functions, and a conceptual layer of entity classes,
 * properties, associations and methods mapped onto it. Each Add, Update and Drop override first
 * finds the storage object for the database object through GetMappedModelObject. It then edits
 * that storage object and carries the change to every class, property, association or method whose
 * mapping refers to it. A new table goes through AddTableToStorage and then CreateClass, and a new
 * column goes through SetColumnProperties and then ConvertColumn. When an update batch ends,
 * InternalEndUpdate can replace pure link tables with many-to-many associations. All settings, the
 * manifest provider and the storage model are read through the Model property, which narrows the
 * base model to EntityContextModel.
 */
using EntityDeveloper.Common;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.Storage;
using EntityDeveloper.UpdatingServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace EntityDeveloper.EntityFramework.UpdatingServices
{
  public class EntityModelBuilder : ModelBuilder
  {
    public EntityModelBuilder(ContextModel contextModel, DbObjectMap objectMap)
      : base(contextModel)
    {
    }

    /// <summary>
    /// Builds a class for the storage entity and then its associations in both directions.
    /// ParentRelations are relations in which this entity is the child, so the existing parent
    /// classes become the parents. ChildRelations are relations in which it is the parent, so the
    /// existing child classes become the children.
    /// </summary>
    public override void AddStorageTableBaseWithRelations(StorageTableBase storageTableBase)
    {
        StorageEntity sef = (StorageEntity)storageTableBase;

      EntityClass entityClass = this.AddStorageEntity((StorageEntity) storageTableBase);
      foreach (StorageRelation storageRelation in sef.ParentRelations)
      {
        // A relation whose parent and child tables are the same is skipped here and left to the
        // ChildRelations loop, so it is not built twice by the two loops.
        if (storageRelation.Parent.RelationTable != storageRelation.Child.RelationTable)
          this.AddStorageRelationBase(storageRelation, this.GetEntityClassesByStorageEntity(storageRelation.Parent.RelationTable), new List<EntityClass>(){ entityClass });
      }
      foreach (StorageRelation childRelation in sef.ChildRelations)
        this.AddStorageRelationBase(childRelation, new List<EntityClass>(){ entityClass }, this.GetEntityClassesByStorageEntity(childRelation.Child.RelationTable));
    }

    /// <summary>
    /// Creates only the class and adds no associations, unlike AddStorageTableBaseWithRelations.
    /// </summary>
    public override void AddStorageTableBase(StorageTableBase storageTableBase)
    {
      this.AddStorageEntity((StorageEntity) storageTableBase);
    }

    /// <summary>
    /// Adds the storage entity to the model as the entity class.
    /// </summary>
    /// <param name="storageEntity">The storage entity.</param>
    /// <returns>Generated Entity Class.</returns>
    public EntityClass AddStorageEntity(StorageEntity storageEntity)
    {
      // CreateClass throws when the model has no connection vendor, so nothing is added to the
      // model in that case.
      EntityClass entityClass = this.CreateClass(storageEntity);
      this.Model.AddClass(entityClass);
      // The journal entry gets an empty comment. Only storage entities are logged with the "has no
      // primary key" text that AddPrimaryKeyToStorageEntity searches for.
      this.LogAction(entityClass, string.Empty);
      return entityClass;
    }

    public override void AddStorageRelationBase(StorageRelationBase storageRelationBase)
    {
      StorageRelation storageRelation = (StorageRelation) storageRelationBase;
      // Both sides are resolved to root classes by GetEntityClassesByStorageEntity, so a table
      // shared by a TPH hierarchy contributes its root class once.
      this.AddStorageRelationBase(storageRelation, this.GetEntityClassesByStorageEntity(storageRelation.Parent.RelationTable), this.GetEntityClassesByStorageEntity(storageRelation.Child.RelationTable));
    }

    /// <summary>
    /// Creates one association for each pair of parent class and child class. For example, two
    /// parent classes and one child class give two associations, each built from the same storage
    /// relation.
    /// </summary>
    public void AddStorageRelationBase(StorageRelation storageRelation, List<EntityClass> parentClasses, List<EntityClass> childClasses)
    {
      foreach (EntityClass parentClass in parentClasses)
      {
        foreach (EntityClass childClass in childClasses)
        {
          EntityAssociation associationTemp = EntityModelBuilder.CreateAssociation(storageRelation, parentClass, childClass, this.Model);
          this.Model.AddAssociation(associationTemp, false);
          // Default role names are assigned first, and the relation's internal names then override
          // them role by role.
          this.SetDefaultRelationNames(associationTemp);
          // InternalName works as a three-way switch. A non-empty value becomes the role's
          // property name after validation. Null turns off generation of the navigation property.
          // An empty string keeps the default name from SetDefaultRelationNames.
          if (!string.IsNullOrEmpty(storageRelation.Parent.InternalName))
            associationTemp.Parent.Name = associationTemp.Parent.GetValidRelationPropertyName(storageRelation.Parent.InternalName);
          else if (storageRelation.Parent.InternalName == null)
            associationTemp.Parent.Generate = false;
          // The child role follows the same three-way rule as the parent role above.
          if (!string.IsNullOrEmpty(storageRelation.Child.InternalName))
            associationTemp.Child.Name = associationTemp.Child.GetValidRelationPropertyName(storageRelation.Child.InternalName);
          else if (storageRelation.Child.InternalName == null)
            associationTemp.Child.Generate = false;
        }
      }
    }

    public override void AddStorageFunctionBase(StorageFunctionBase storageFunctionBase)
    {
      // PromptToObtainProcedureResultSet decides whether the result-set lookup inside InitMethod
      // may prompt the user.
      EntityMethod method = this.CreateMethod((StorageFunction) storageFunctionBase, this.PromptToObtainProcedureResultSet);
      this.Model.AddMethod(method);
      this.LogAction(method, string.Empty);
    }

    /// <summary>
    /// Adds the database table to the context model.
    /// </summary>
    /// <param name="table">The table.</param>
    public override void AddTable(DbTableBase table)
    {
      // The Express check runs before any lookup, so a refused add leaves both the storage model
      // and the class model unchanged.
      if (!Services.ExpressConditionValid(this.Model))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);

      // An existing storage entity for this table is reused, so adding a table that is already in
      // storage creates only another class and no second storage entity.
      StorageEntity storageEntity = (StorageEntity) this.GetMappedModelObject(table);
      if (storageEntity == null)
          storageEntity = this.AddTableToStorage(table);

      // When UpdateStorageModelOnly is set, the table reaches the storage layer only and no class
      // is created for it.
      if (!this.UpdateStorageModelOnly)
        this.AddStorageTableBase(storageEntity);
    }

    /// <summary>
    /// Updates the database table mapped to the context model.
    /// </summary>
    /// <param name="oldTable">The table.</param>
    /// <param name="newTable">The new table.</param>
    public override void UpdateTable(DbTableBase oldTable, DbTableBase newTable)
    {
        // The storage entity is found by the old table's schema and name, because the new table
        // may already carry a different name.
        StorageEntity storageEntity = (StorageEntity) this.GetMappedModelObject(oldTable);
      bool nameChanged = false;
      bool descriptionChanged = false;
      if (storageEntity == null)
        throw new ArgumentNullException("storageEntity");


      // The storage name is the database name with dots removed. For example, a table named
      // "Order.Lines" is compared against "OrderLines", and a rename passes through
      // CreateUniqueEntityName, which may change that name again to keep it unique in the storage
      // model.
      if (storageEntity.Name != newTable.Name.Replace(".", ""))
      {
          storageEntity.Name = StorageNames.CreateUniqueEntityName(this.Model.StorageModel, newTable.Name.Replace(".", ""));
          nameChanged = true;
      }
      // Source always holds the raw database name. GetStorageEntity and CreateClass prefer it over
      // Name.
      storageEntity.Source = newTable.Name;
      StorageEntityType entityType;
      // A view is stored as a View entity and a table as a Table entity.
      if (!(newTable is DbView))
        entityType = StorageEntityType.Table;
      else
        entityType = StorageEntityType.View;
      storageEntity.Type = entityType;
      string comment = ModelUtils.SanitizeXmlString(newTable.Comment, false);
      // The summary is replaced only when database comments are enabled and the sanitized comment
      // differs from the current summary.
      if (!string.Equals(storageEntity.Documentation.Summary, comment) && this.Model.Settings.UseDatabaseComments)
      {
        storageEntity.Documentation.Summary = comment;
        descriptionChanged = true;
      }

      // Source and table/view type are already updated on storage. Classes are touched only when
      // the name or the summary changed.
      if (!nameChanged && !descriptionChanged)
        return;
      foreach (EntityClass entityClass in this.GetEntityClassesByStorageEntity(storageEntity))
      {
        // A class is skipped when its base class is mapped to exactly this one table. Only classes
        // that do not inherit the table from a base class are renamed or re-documented.
        if (entityClass.BaseClass == null || ((EntityClass)entityClass.BaseClass).ClassMapping.TableMappings.Count != 1 || ((EntityClass)entityClass.BaseClass).ClassMapping.TableMappings[0].Table != storageEntity)
        {
          if (nameChanged)
              entityClass.Name = this.GetValidClassName(newTable.Schema.Name, newTable.Name, entityClass.Name);

          if (descriptionChanged)
            entityClass.Documentation.Summary = comment;
        }
      }
    }

    /// <summary>
    /// Drops the database table mapped to the context model.
    /// </summary>
    /// <param name="table">The table.</param>
    public override void DropTable(DbTableBase table)
    {
        // Dropping a table that has no storage entity throws an ArgumentNullException rather than
        // being ignored.
        StorageEntity entity = (StorageEntity)this.GetMappedModelObject(table);
      if (entity == null)
        throw new ArgumentNullException("storageEntity");
      this.Model.StorageModel.RemoveEntity(entity, true);
    }

    /// <summary>
    /// Creates the class by storage entity.
    /// </summary>
    /// <param name="storageEntity">The storage entity.</param>
    /// <returns>Entity Class.</returns>
    /// <exception cref="ApplicationException">This exception throws if connection wasn't initialized.</exception>
    public EntityClass CreateClass(StorageEntity storageEntity)
    {
      // A vendor is required here and again for each CreateProperty call below, so no class can be
      // built without an initialized connection.
      if (Services.GetVendor(this.Model) == null)
          throw new EDApplicationException("Connection must be initialized for this operation.");
      EntityClass entityClass = new EntityClass();

      EntityContextModel entityContextModel = storageEntity.StorageModel.EntityContextModel;

      // The class is attached to the storage entity's own context model before naming, so name
      // validation in GetValidClassName sees that model's existing classes.
      entityClass.IntitializeModel(entityContextModel);
      string schema = storageEntity.Schema;
      string name = storageEntity.Name;
      // Source is preferred because Name has dots stripped and may carry a uniqueness suffix. For
      // example, a storage entity with Name "Orders1" and Source "Orders" gets its class name
      // built from "Orders".
      if (!string.IsNullOrEmpty(storageEntity.Source))
        name = storageEntity.Source;
      entityClass.Name = ModelBuilder.GetValidClassName(entityContextModel, schema, name);
      EntityTableMapping entityTableMapping = new EntityTableMapping(entityClass, storageEntity);
      // Properties and column mappings are created in storage column order, so the class property
      // order matches the table's column order.
      foreach (StorageColumn column in storageEntity.Columns)
      {
        Property property = this.CreateProperty(column, entityClass, Services.GetVendor(this.Model));

        entityClass.Properties.Add(property);
          entityTableMapping.ColumnMappings.Add(new EntityDeveloper.Mapping.ColumnMapping(column, property));
      }
      // The table mapping is attached only after all its column mappings are filled in.
      entityClass.ClassMapping.TableMappings.Add(entityTableMapping);
      entityClass.Documentation.Summary = storageEntity.Documentation.Summary;
      entityClass.Documentation.LongDescription = storageEntity.Documentation.LongDescription;
      return entityClass;
    }

    /// <summary>
    /// Creates the storage entity from the database table or view.
    /// </summary>
    /// <param name="table">The table or view.</param>
    /// <returns>Storage entity.</returns>
    public StorageEntity AddTableToStorage(DbTableBase table)
    {
      StorageEntity storageEntity = new StorageEntity();
      storageEntity.StorageModel = this.Model.StorageModel;
      StorageEntityType entityType;
      // Views become View entities and every other table type becomes a Table entity. UpdateTable
      // applies the same rule on changes.
      if (!(table is DbView))
        entityType = StorageEntityType.Table;
      else
        entityType = StorageEntityType.View;
      storageEntity.Type = entityType;
      // The entity name is the table name without dots, made unique within the storage model.
      // Source keeps the raw name for later lookups.
      storageEntity.Name = StorageNames.CreateUniqueEntityName(this.Model.StorageModel, table.Name.Replace(".", ""));
      storageEntity.Source = table.Name;
      // Without PreserveSchemaName the schema stays empty, and GetStorageEntity then compares the
      // table's schema with the vendor's current schema.
      if (this.Model.Settings.PreserveSchemaName)
        storageEntity.Schema = table.Schema.Name;
      if (this.Model.Settings.UseDatabaseComments)
        storageEntity.Documentation.Summary = ModelUtils.SanitizeXmlString(table.Comment, false);
      // Columns are added in table order. AddColumnToStorage places each one by its index in the
      // database table.
      foreach (DbColumn column in table.Columns)
        this.AddColumnToStorage(storageEntity, column);
      // The key is inferred before the entity joins the storage model. If no primary key exists
      // and unique or non-nullable columns are found, the journal entry gets a message that
      // AddPrimaryKeyToStorageEntity later looks for.
      bool isEntityKeyCalculated = this.CalcEntityKey(storageEntity);

      this.Model.StorageModel.AddEntity(storageEntity);
      this.LogAction(storageEntity, isEntityKeyCalculated ? string.Format("Table or view '{0}' has no primary key columns, and the entity key for the corresponding storage entity was calculated automatically from other fields.", table.ToString()) : string.Empty);
      return storageEntity;
    }

    /// <summary>
    /// Gets the entity class by database table column and adds the database table column to the corresponding storage entity.
    /// </summary>
    /// <param name="column">The column.</param>
    /// <exception cref="ArgumentNullException">Storage entity was not found.</exception>
    public override void AddColumn(DbColumn column)
    {
        // The storage entity is looked up from the column's owning table. A table that was never
        // imported makes the call throw.
        StorageEntity storageEntity = (StorageEntity) this.GetMappedModelObject(column.Owner);
      if (storageEntity == null)
        throw new ArgumentNullException("storageEntity");

      // The storage column is inserted first, so its index in the storage entity is known when
      // properties are placed below.
      StorageColumn storageColumn = this.AddColumnToStorage(storageEntity, column);
      List<Property> propertyList = new List<Property>();
      foreach (EntityClass entityClass in this.Model.Classes)
      {
          // Only the first table mapping of each class that points at this storage entity receives
          // the new column.
          EntityTableMapping entityTableMapping = entityClass.ClassMapping.TableMappings.OfType<EntityTableMapping>().FirstOrDefault<EntityTableMapping>(tm => tm.StorageEntity == storageEntity);
        if (entityTableMapping != null)
        {
          // As in UpdateTable, a class that inherits this table from a single-table base class is
          // skipped.
          if (entityClass.BaseClass == null || ((EntityClass)entityClass.BaseClass).ClassMapping.TableMappings.Count != 1 || ((EntityClass)entityClass.BaseClass).ClassMapping.TableMappings[0].Table != storageEntity)
          {
            EntityClass targetClass = entityClass;
            Property property = null;
            // In a TPH hierarchy the property belongs on the root class. propertyList makes sure
            // that several derived classes mapped to the same table share one root property. For
            // example, B and C both derived from A: visiting B creates the property on A, and
            // visiting C reuses it, while each table mapping still gets its own column mapping.
            if (entityClass.BaseClass != null && entityClass.InheritanceType == InheritanceType.TPH)
            {
              while (targetClass.BaseClass != null)
                targetClass = (EntityClass)targetClass.BaseClass;
              Property rootProperty = propertyList.FirstOrDefault<Property>(p => p.ParentClass == targetClass);
              if (rootProperty == null)
              {
                rootProperty = this.CreateProperty(storageColumn, targetClass, Services.GetVendor(this.Model));
                propertyList.Add(rootProperty);
              }
                property = rootProperty;
            }
            else
                property = this.CreateProperty(storageColumn, targetClass, Services.GetVendor(this.Model));
            // The Contains check keeps a shared root property from being inserted into the root
            // class more than once.
            if (!targetClass.Properties.Contains(property))
            {
              // The property goes in at the column's storage index when that index falls inside
              // the current property list, and is appended otherwise. For example, index 2 inserts
              // into a class with 5 properties and appends to a class with 2.
              int index = storageColumn.Parent.Columns.IndexOf(storageColumn);
              if (index >= 0 && index < targetClass.Properties.Count)
                targetClass.InsertProperty(index, property);
              else
                  targetClass.AddProperty(property);
            }
            entityTableMapping.ColumnMappings.Add(new EntityDeveloper.Mapping.ColumnMapping(storageColumn, property));
          }
        }
      }
    }

    protected override void AddColumn(Class cls, DbColumn column)
    {
      // Column additions in this builder go through AddColumn(DbColumn), which works from the
      // storage entity, so this class-based overload throws.
      throw new NotSupportedException("void AddColumn(Class cls, DbColumn column)");
    }

    /// <summary>
    /// Gets the database table column by column that has been mapped to the context model.
    /// </summary>
    /// <param name="oldColumn">The mapped column.</param>
    /// <param name="newColumn">The column that has those properties that needed to be update on the previous.</param>
    /// <exception cref="ArgumentNullException">Storage column and Storage table column were not found.</exception>
    public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
    {
        // The storage column is found through the old column's table and name, before any new
        // values are applied.
        StorageColumn storageColumn = (StorageColumn) this.GetMappedModelObject(oldColumn);
        if (storageColumn == null)
            throw new ArgumentNullException("storageColumn");
        // Name, summary, long description and store pattern are saved before SetColumnProperties
        // overwrites them. They show what an unedited property would look like.
        string name = storageColumn.Name;
        string summary = ((StorageColumnBase)storageColumn).Documentation.Summary;
      string longDescription = storageColumn.Documentation.LongDescription;
      StoreGeneratedPattern storeGeneratedPattern = storageColumn.StoreGeneratedPattern;

      this.SetColumnProperties(storageColumn, newColumn);

      // Each mapped property is compared with what the old column would have produced. Any
      // difference marks a manual edit, and that aspect is excluded from the update so the edit
      // survives.
      foreach (EntityProperty property in this.GetEntityPropertiesByStorageColumn(storageColumn))
      {
        ModelBuilder.PropertyUpdates ignoreUpdates = ModelBuilder.PropertyUpdates.None;
        // If the name generated from the old column name differs from the property's current name,
        // the property was renamed and keeps its name.
        if (this.GetValidPropertyName(property.ParentClass, name, property.Name) != property.Name)
          ignoreUpdates |= ModelBuilder.PropertyUpdates.Name;
        if (storeGeneratedPattern != property.StoreGeneratedPattern)
          ignoreUpdates |= ModelBuilder.PropertyUpdates.StoreGeneratedPattern;
        if (longDescription != property.Documentation.LongDescription)
          ignoreUpdates |= ModelBuilder.PropertyUpdates.Description;
        if (summary != property.Documentation.Summary)
          ignoreUpdates |= ModelBuilder.PropertyUpdates.Summary;
        // A property whose type is not a plain EntityDataType keeps its type. ConvertColumn would
        // otherwise overwrite it with the column's primitive type.
        if (!(property.Type is EntityDataType))
          ignoreUpdates |= ModelBuilder.PropertyUpdates.Type;
          this.ConvertColumn(storageColumn, property, ignoreUpdates);
      }
      //update scaffolded associations multiplicities
      if (oldColumn.Nullable != newColumn.Nullable || oldColumn.IsPrimaryKey != newColumn.IsPrimaryKey)
        EntityModelBuilder.UpdateAssociationsFunctionalDependency(storageColumn);
    }

    /// <summary>
    /// Updates the database foreign key mapped to the context model.
    /// </summary>
    /// <param name="oldForeignKey">The database foreign key.</param>
    /// <param name="newForeignKey">The new database foreign key.</param>
    public override void UpdateForeignKey(DbForeignKey oldForeignKey, DbForeignKey newForeignKey)
    {
        // A foreign key that is not found in storage throws. A foreign key that is found is
        // compared only on its delete action.
        StorageRelation storageRelation = (StorageRelation) this.GetMappedModelObject(oldForeignKey);
      if (storageRelation == null)
        throw new ArgumentNullException("storageRelation");
      // Only the delete action is synchronized here. When it is unchanged, nothing else about the
      // relation is touched.
      if (storageRelation.DeleteAction == this.TranslateChangeAction(newForeignKey.DeleteAction))
        return;
        storageRelation.DeleteAction = this.TranslateChangeAction(newForeignKey.DeleteAction);
      // Each association mapped to the relation mirrors the storage action: cascade sets
      // DeleteCascaded, and anything else clears it.
      foreach (EntityAssociation entityAssociation in this.Model.GetStorageRelationMappedObjects(storageRelation))
          entityAssociation.DeleteCascaded = storageRelation.DeleteAction == ChangeAction.Cascade;
    }

    private ChangeAction TranslateChangeAction(DbChangeAction action)
    {
      // Cascade is the only database action that carries over. Every other delete action maps to
      // None.
      if (action == DbChangeAction.Cascade)
        return ChangeAction.Cascade;
      return ChangeAction.None;
    }

    private static void UpdateAssociationsFunctionalDependency(StorageColumn updatedStorageColumn)
    {
      // Walks every relation in the storage model that uses the column on either side.
      for (int index = updatedStorageColumn.StorageModel.Relations.Count - 1; index >= 0; --index)
      {
        StorageRelation storageRelation = (StorageRelation)updatedStorageColumn.StorageModel.Relations[index];
        if (storageRelation.Child.Columns.Contains(updatedStorageColumn) || storageRelation.Parent.Columns.Contains(updatedStorageColumn))
        {
          // Multiplicities are recalculated first, because the association ends copy them just
          // below.
          EntityModelBuilder.CalcStorageRelationMultiplicities(storageRelation);
          foreach (EntityAssociation entityAssociation in ((EntityStorageModel)updatedStorageColumn.StorageModel).EntityContextModel.GetStorageRelationMappedObjects(storageRelation))
          {
            entityAssociation.Child.Multiplicity = storageRelation.Child.Multiplicity;
            entityAssociation.Parent.Multiplicity = storageRelation.Parent.Multiplicity;
            // Mappings and role properties are cleared before remapping, so column mappings built
            // for the old multiplicity do not remain next to the new ones.
            entityAssociation.AssociationMapping.Clear();
            entityAssociation.Parent.Properties.Clear();
            entityAssociation.Child.Properties.Clear();
            // The same independent-association rule as in CreateAssociation applies: storage
            // columns are mapped directly when foreign keys stay out of the model or the framework
            // version is 1.
            if (!((EntityContextModel)entityAssociation.Model).Settings.IncludeForeignKeysInModel || ((EntityContextModel)entityAssociation.Model).Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
              entityAssociation.AssociationMapping.MapRelation(storageRelation.Child, storageRelation.Parent, storageRelation);
            EntityModelBuilder.InitReferentialConstraint(entityAssociation, storageRelation);
          }
        }
      }
    }

    /// <summary>
    /// Drops the database table column mapped to the context model.
    /// </summary>
    /// <param name="column">The column.</param>
    /// <exception cref="ArgumentNullException">Storage column and Storage table column were not found.</exception>
    public override void DropColumn(DbColumn column)
    {
        // Both the storage column and its parent entity must exist. A missing one throws an
        // ArgumentNullException named after the missing object.
        StorageColumn storageColumn = (StorageColumn)this.GetMappedModelObject(column);
      if (storageColumn == null)
        throw new ArgumentNullException("storageColumn");
        StorageEntity parent = storageColumn.Parent;
      if (parent == null)
        throw new ArgumentNullException("parentTable");
      parent.RemoveColumn(storageColumn, true);
    }

    /// <summary>
    /// Initialized the entity class' property, corresponding to the storage column.
    /// </summary>
    /// <param name="storageColumn">The storage column.</param>
    /// <param name="parent">The parent class.</param>
    /// <param name="vendor">The database connection vendor.</param>
    /// <returns>The <see cref="EntityProperty"/>.</returns>
    /// <exception cref="ApplicationException">This exception throws if connection wasn't initialized.</exception>
    public EntityProperty CreateProperty(StorageColumn storageColumn, BaseClass parent, Vendor vendor)
    {
      EntityProperty entityProperty = new EntityProperty();
      // ParentClass is set before ConvertColumn because the generated property name is validated
      // against that class.
      entityProperty.ParentClass = parent;
      this.ConvertColumn(storageColumn, entityProperty, ModelBuilder.PropertyUpdates.None);
      return entityProperty;
    }

    /// <summary>
    /// Converts the database table's column to the property.
    /// </summary>
    /// <param name="column">The column.</param>
    /// <param name="property">The property.</param>
    /// <param name="cls">The parent.</param>
    /// <param name="ignoreUpdates">The property updates to skip.</param>
    protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls, ModelBuilder.PropertyUpdates ignoreUpdates)
    {
        // The temporary storage column has no parent entity, so an unsupported type raises the
        // shorter error message in ConvertColumn.
        StorageColumn storageColumn = new StorageColumn();

      this.SetColumnProperties(storageColumn, column);

      this.ConvertColumn(storageColumn, (EntityProperty)property, ModelBuilder.PropertyUpdates.None);
    }

    /// <summary>
    /// Initialize the entity class' property, corresponding to the storage column.
    /// </summary>
    /// <param name="storageColumn">The storage column.</param>
    /// <param name="property">The entity class property.</param>
    /// <param name="ignoreUpdates">The property updates to skip.</param>
    private void ConvertColumn(StorageColumn storageColumn, EntityProperty property, ModelBuilder.PropertyUpdates ignoreUpdates)
    {
      // Each block below that tests ignoreUpdates is skipped when UpdateColumn found a manual edit
      // of that aspect. Nullability, key flag, required validation, lengths, precision and default
      // are always refreshed.
      if ((ignoreUpdates & ModelBuilder.PropertyUpdates.Name) != ModelBuilder.PropertyUpdates.Name)
          property.Name = this.GetValidPropertyName(property.ParentClass, storageColumn.Name, property.Name);
        // The key flag is cleared only while Nullable is read and is restored right after. The
        // property therefore gets the column's nullability as read with no key flag set.
        bool localPrimaryKey = storageColumn.PrimaryKey;
        storageColumn.PrimaryKey = false;
        property.Nullable = storageColumn.Nullable;
        storageColumn.PrimaryKey = localPrimaryKey;
        property.PrimaryKey = storageColumn.PrimaryKey;

      if ((ignoreUpdates & ModelBuilder.PropertyUpdates.StoreGeneratedPattern) != ModelBuilder.PropertyUpdates.StoreGeneratedPattern)
          property.StoreGeneratedPattern = storageColumn.StoreGeneratedPattern;
        // Unlike Nullable above, this value is read with the key flag back in place.
        property.ValidateRequired = !storageColumn.Nullable;
        // The primitive type is resolved even when type updates are ignored, because the length,
        // precision and scale rules below depend on it.
        StoragePrimitiveType manifestedType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);
      if ((ignoreUpdates & ModelBuilder.PropertyUpdates.Type) != ModelBuilder.PropertyUpdates.Type)
      {
        // A column type the manifest provider does not know stops the conversion. The message
        // names the entity when the column belongs to one.
        if (manifestedType == null)
        {
          if (storageColumn.Parent != null)
            throw new EDApplicationException($"The column '{storageColumn.Name}' has unsupported data type '{storageColumn.DataType}'. Cannot create class for entity '{storageColumn.Parent.Name}'.");
          throw new EDApplicationException($"The column '{storageColumn.Name}' has unsupported data type '{storageColumn.DataType}'.");
        }
          property.Type = manifestedType.EntityDataType;
      }
      // Only String and Binary carry a length. For other types MaxLength is -1 and length
      // validation is cleared.
      if (manifestedType.EntityDataType == EntityDataType.String || manifestedType.EntityDataType == EntityDataType.Binary)
      {
          property.MaxLength = storageColumn.MaxLength;
          property.ValidateMaxLength = storageColumn.MaxLength;
      }
      else
      {
          property.MaxLength = -1;
          property.ValidateMaxLength = new int?();
      }
      // Fixed length and Unicode apply to strings only. Other types get false for both.
      if (manifestedType.EntityDataType == EntityDataType.String)
      {
          property.FixedLength = storageColumn.FixedLength;
          property.Unicode = storageColumn.Unicode;
      }
      else
      {
          property.FixedLength = false;
          property.Unicode = false;
      }
      // Decimal takes precision and scale from the provider. Time, DateTime and DateTimeOffset
      // take precision only, and a primitive type named "DATE" gets precision 0. All other types
      // get -1 for both.
      if (manifestedType.EntityDataType == EntityDataType.Decimal)
      {
          property.Precision = this.Model.ManifestProvider.ManifestizeCSDLPrecision(manifestedType, storageColumn.Precision);
          property.Scale = this.Model.ManifestProvider.ManifestizeCSDLScale(manifestedType, storageColumn.Scale);
      }
      else if (manifestedType.EntityDataType == EntityDataType.Time || manifestedType.EntityDataType == EntityDataType.DateTime || manifestedType.EntityDataType == EntityDataType.DateTimeOffset)
      {
          property.Precision = string.Equals(manifestedType.Name, "DATE") ? 0 : this.Model.ManifestProvider.ManifestizeCSDLPrecision(manifestedType, storageColumn.Precision);
        property.Scale = -1;
      }
      else
      {
          property.Precision = -1;
        property.Scale = -1;
      }
      // The default value is copied only when the provider accepts it for this type. A rejected or
      // null default leaves the property's default unchanged.
      if (storageColumn.DefaultValue != null && this.Model.ManifestProvider.IsValidDefaultValue(storageColumn, manifestedType))
          property.DefaultValue = storageColumn.DefaultValue;
      if ((ignoreUpdates & ModelBuilder.PropertyUpdates.Summary) != ModelBuilder.PropertyUpdates.Summary)
          property.Documentation.Summary = ((StorageColumnBase)storageColumn).Documentation.Summary;
      if ((ignoreUpdates & ModelBuilder.PropertyUpdates.Description) != ModelBuilder.PropertyUpdates.Description)
          property.Documentation.LongDescription = ((StorageModelObjectBase)storageColumn).Documentation.LongDescription;
    }

    /// <summary>
    /// Adds the database column to storage entity from the database table or view.
    /// </summary>
    /// <param name="storageClass">The storage entity.</param>
    /// <param name="column">The column.</param>
    /// <returns>The <see cref="StorageColumn"/>.</returns>
    public StorageColumn AddColumnToStorage(StorageEntity storageClass, DbColumn column)
    {
        StorageColumn storageColumn = new StorageColumn();

      this.SetColumnProperties(storageColumn, column);
      // The column's index in its database table decides its place. For example, with table
      // columns [Id, Name, Price], Name has index 1: it is inserted at 1 when storage already has
      // 2 columns, and appended when storage has only 1.
      int insertIndex = ((DbTableBase)column.Owner).Columns.IndexOf(column);
      if (insertIndex >= 0 && insertIndex < storageClass.Columns.Count)
          storageClass.InsertColumn(insertIndex, storageColumn);
      else
        storageClass.AddColumn(storageColumn);
      return storageColumn;
    }

    /// <summary>
    /// Shared by AddColumnToStorage, UpdateColumn and the DbColumn overload of ConvertColumn. It
    /// copies database facts onto the storage column and derives its store-generated pattern.
    /// </summary>
    private void SetColumnProperties(StorageColumn storageColumn, DbColumn column)
    {
      storageColumn.Name = column.Name;
      storageColumn.DataType = column.ServerDataType;
      storageColumn.IsUnique = column.IsUnique;
      storageColumn.Scale = column.Scale;
      storageColumn.Precision = column.Precision;
      storageColumn.MaxLength = column.MaxLength;
      storageColumn.Unicode = column.Unicode;
      storageColumn.Collation = column.Collation;
      storageColumn.FixedLength = this.TargetServer.GetIsFixedLength(column.ServerDataType);
      storageColumn.Nullable = column.Nullable;
      // The conceptual type is taken from the column's CLR type, and CalcEntityKey reads it to
      // exclude binary columns from inferred keys.
      storageColumn.EntityDataType = EntityModelBuilder.DataTypeToEntityDataTypes(column.DataType);
      bool isExtendedStorePattern = false;

      // Identity wins over computed. Expression or read-only columns are computed. Only the
      // remaining columns copy a default value and may be promoted to Identity below.
      if (column.IsIdentity)
        storageColumn.StoreGeneratedPattern = StoreGeneratedPattern.Identity;
      else if (column.IsExpression || column.IsReadOnly)
        storageColumn.StoreGeneratedPattern = StoreGeneratedPattern.Computed;
      else
      {
          storageColumn.StoreGeneratedPattern = StoreGeneratedPattern.None;
        storageColumn.DefaultValue = ModelUtils.SanitizeXmlString(column.DefaultValue, true);
        // With DetectFunctionBasedColumnDefault on, a non-empty default other than NULL (any
        // letter case) that the provider rejects as a literal for the column's type marks the
        // column as store-generated Identity.
        if (this.Model.Settings.DetectFunctionBasedColumnDefault && !string.IsNullOrEmpty(storageColumn.DefaultValue) && storageColumn.DefaultValue.ToUpper() != "NULL")
        {
          StoragePrimitiveType primitiveType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);
          if (primitiveType != null)
          {
            if (!this.Model.ManifestProvider.IsValidDefaultValue(storageColumn, primitiveType))
                storageColumn.StoreGeneratedPattern = StoreGeneratedPattern.Identity;
          }
          else
            isExtendedStorePattern = true;
        }
      }
      if (this.Model.Settings.UseDatabaseComments)
        storageColumn.Documentation.Summary = ModelUtils.SanitizeXmlString(column.Comment, false);
        // The provider gets the final say on the storage column's values before the postponed
        // default check runs.
        this.Model.ManifestProvider.ManifestizeColumn(storageColumn, column);
      if (!isExtendedStorePattern)
        return;
      // The postponed check uses the same rule as above, with the type looked up again after
      // manifestizing. An unknown type still leaves the pattern at None.
      StoragePrimitiveType edmPrimitiveType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);
      if (edmPrimitiveType != null && !this.Model.ManifestProvider.IsValidDefaultValue(storageColumn, edmPrimitiveType))
          storageColumn.StoreGeneratedPattern = StoreGeneratedPattern.Identity;
    }

    /// <summary>
    /// Adds the database primary key object information to mapped entity class properties.
    /// </summary>
    /// <param name="pk">The database primary key object.</param>
    public override void AddPrimaryKey(DbPrimaryKey pk)
    {
        // A key on a table that is not in storage is ignored silently, unlike DropPrimaryKey,
        // which throws.
        StorageEntity storageEntity = (StorageEntity) this.GetMappedModelObject(pk.Table);
      if (storageEntity == null)
        return;
      this.AddPrimaryKeyToStorageEntity(storageEntity, pk);
    }

    /// <summary>
    /// Updates the entity class properties according primary key columns.
    /// </summary>
    /// <param name="storageEntity">The storage entity.</param>
    /// <param name="pk">The database primary key.</param>
    public void AddPrimaryKeyToStorageEntity(StorageEntity storageEntity, DbPrimaryKey pk)
    {
      // The entity's journal entry with the inferred-key message is replaced by a plain one, since
      // the table now has a real key.
      JournalItem builderJournalItem = this.Journal.Where<JournalItem>(itm => itm.Object == storageEntity && itm.Comment != null && itm.Comment.Contains("has no primary key")).FirstOrDefault<JournalItem>();
      if (builderJournalItem != null)
      {
          this.LogAction(storageEntity, string.Empty);
        this.Journal.Remove(builderJournalItem);
      }
      // All key flags are cleared first, on the storage entity and on every property of each
      // mapped root class, so that any inferred key is removed before the real key columns are
      // flagged.
      EntityModelBuilder.ResetStorageEntityKey(storageEntity);
      foreach (EntityClass entityClass in this.GetEntityClassesByStorageEntity(storageEntity))
        EntityModelBuilder.ResetClassKey(entityClass);
      // Key columns are matched by name. A key column with no matching storage column is skipped.
      foreach (DbColumn column in pk.Columns)
      {
            StorageColumn storageColumn = this.GetStorageColumnByStorageEntityAndTableColumn(storageEntity, column);
        if (storageColumn != null)
        {
            storageColumn.PrimaryKey = true;
          foreach (EntityProperty property in this.GetEntityPropertiesByStorageColumn(storageColumn))
            property.PrimaryKey = true;
        }
      }
    }

    /// <summary>
    /// Drops the database primary key object information from entity class properties.
    /// </summary>
    /// <param name="pk">The database primary key object.</param>
    public override void DropPrimaryKey(DbPrimaryKey pk)
    {
        // A dropped key on a table that is not in storage throws an ArgumentNullException.
        StorageEntity storageEntity = (StorageEntity) this.GetMappedModelObject(pk.Table);
      if (storageEntity == null)
        throw new ArgumentNullException("storageEntity");
      foreach (DbColumn column in pk.Columns)
      {
          StorageColumn columnByStorageEntity = this.GetStorageColumnByStorageEntityAndTableColumn(storageEntity, column);
          columnByStorageEntity.PrimaryKey = false;
        foreach (EntityProperty property in this.GetEntityPropertiesByStorageColumn(columnByStorageEntity))
          property.PrimaryKey = false;
      }
      // Storage entities still need a key, so one is inferred again from unique or non-nullable
      // columns. Its result is not logged here.
      this.CalcEntityKey(storageEntity);
      // The inferred key stays in storage only: every property mapped to the entity's columns ends
      // with its key flag cleared.
      foreach (StorageColumn column in storageEntity.Columns)
      {
        foreach (EntityProperty property in this.GetEntityPropertiesByStorageColumn(column))
          property.PrimaryKey = false;
      }
    }

    /// <summary>
    /// Automatically calulate entity class key by unique and non nullable columns.
    /// </summary>
    /// <param name="storageEntity">The storage entity.</param>
    /// <returns>True - if finded columns for primary key.</returns>
    public bool CalcEntityKey(StorageEntity storageEntity)
    {
      // An existing key is left as it is and reports false. Otherwise every unique column becomes
      // key. When no column is unique, every non-nullable non-binary column becomes key. For
      // example, with Id (nullable, unique), Name (not null) and Data (not null, binary) only Id
      // is chosen; without the unique flag only Name would be. True means a key was inferred.
      if (storageEntity.Columns.Any<StorageColumnBase>(c => c.PrimaryKey))
        return false;
      if (storageEntity.Columns.Any<StorageColumnBase>(c => c.IsUnique))
      {
        foreach (StorageColumn column in storageEntity.Columns)
        {
          if (column.IsUnique)
            column.PrimaryKey = true;
        }
        return true;
      }
      if (storageEntity.Columns.Any<StorageColumnBase>(c => !c.Nullable && ((StorageColumn) c).EntityDataType != EntityDataType.Binary))
      {
        foreach (StorageColumn column in storageEntity.Columns)
        {
          if (!column.Nullable && column.EntityDataType != EntityDataType.Binary)
            column.PrimaryKey = true;
        }
        return true;
      }
      return false;
    }

    private static void ResetStorageEntityKey(StorageEntity storageEntity)
    {
      foreach (StorageColumn column in storageEntity.Columns)
        column.PrimaryKey = false;
    }

    private static void ResetClassKey(Class cls)
    {
      foreach (Property property in cls.Properties)
        property.PrimaryKey = false;
    }

    /// <summary>
    ///  Adds the database foreign key to mapped entity classes property.
    /// </summary>
    /// <param name="foreignKey">The database foreign key object.</param>
    public override void AddForeignKey(DbForeignKey foreignKey)
    {
        // A foreign key that is already in storage is skipped, so repeated imports add no second
        // relation or association.
        StorageRelation storageRelation = (StorageRelation) this.GetMappedModelObject(foreignKey);
      if (storageRelation != null)
        return;
        // A null result means the referenced table, the owning table or one of their columns is
        // not in storage. Neither a relation nor an association is created then.
        storageRelation = this.AddRelationToStorage(foreignKey);
      if (storageRelation == null)
        return;
      this.AddStorageRelationBase(storageRelation);
    }

    /// <summary>
    /// Drops the database foreign key from mapped entity classes property.
    /// </summary>
    /// <param name="foreignKey">The database foreign key object.</param>
    /// <exception cref="ArgumentNullException">Storage relation with database foreign key object was not found.</exception>
    public override void DropForeignKey(DbForeignKey foreignKey)
    {
        StorageRelation storageRelation = (StorageRelation)this.GetMappedModelObject(foreignKey);
      if (storageRelation == null)
        throw new ArgumentNullException("storageRelation");
      this.Model.StorageModel.RemoveRelation(storageRelation, true);
    }

    /// <summary>
    /// Creates the entity class association by storage or database relation.
    /// </summary>
    /// <param name="relation">The storage relation.</param>
    /// <param name="parent">The parent entity class.</param>
    /// <param name="child">The child entity class.</param>
    /// <param name="context">The EntityContextModel.</param>
    /// <returns>The entity class association.</returns>
    public static EntityAssociation CreateAssociation(StorageRelation relation, EntityClass parent, EntityClass child, EntityContextModel context)
    {
      EntityAssociation entityAssociation = new EntityAssociation();

      // The association joins the model before naming, because GetValidName checks against that
      // model.
      entityAssociation.IntitializeModel(context);
      entityAssociation.Parent.RelationClass = parent;
      entityAssociation.Child.RelationClass = child;
      entityAssociation.Child.Multiplicity = relation.Child.Multiplicity;
      entityAssociation.Parent.Multiplicity = relation.Parent.Multiplicity;
      if (relation.DeleteAction == ChangeAction.Cascade)
        entityAssociation.DeleteCascaded = true;
      // The association takes the storage relation's name only when it is not blank. The name is
      // turned into an identifier and made valid within the model.
      if (!string.IsNullOrEmpty(relation.Name.Trim()))
      {
        string relationName = relation.Name.Trim();
        entityAssociation.Name = entityAssociation.GetValidName(NamesValidator.GetValidIdentifier(relationName));
      }
      // With foreign keys left out of the model, or in version 1, the association is mapped
      // straight onto the relation's storage columns. Otherwise the referential constraint in
      // InitReferentialConstraint ties it to foreign-key properties.
      if (!context.Settings.IncludeForeignKeysInModel || context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
        entityAssociation.AssociationMapping.MapRelation(relation.Child, relation.Parent, relation);
      EntityModelBuilder.InitReferentialConstraint(entityAssociation, relation);
      return entityAssociation;
    }

    /// <summary>
    /// Creates the storage releationship relation related with database foreign key object.
    /// </summary>
    /// <param name="foreignKey">The database foreign key object.</param>
    /// <returns>The storage relation.</returns>
    public StorageRelation AddRelationToStorage(DbForeignKey foreignKey)
    {
      // The relation is built completely before it is added. Any early null return leaves the
      // storage model without a partial relation.
      StorageRelation storageRelation = new StorageRelation();
      storageRelation.DeleteAction = this.TranslateChangeAction(foreignKey.DeleteAction);
      storageRelation.Name = StorageNames.CreateUniqueConstraintName(this.Model.StorageModel, foreignKey.Name);
      storageRelation.Parent.RelationTable = (StorageEntity) this.GetMappedModelObject(foreignKey.ReferencedTable);
      if (storageRelation.Parent.RelationTable == null)
        return null;

      // Parent columns follow the order of the referenced columns. Every one of them must already
      // be in storage, or no relation is created.
      foreach (DbColumn referencedColumn in foreignKey.ReferencedColumns)
      {
        if (this.GetMappedModelObject(referencedColumn) is StorageColumn storageColumn)
        {
            storageRelation.Parent.Columns.Add(storageColumn);
        }
        else
          return null;
      }
        storageRelation.Child.RelationTable = (StorageEntity) this.GetMappedModelObject(foreignKey.Table);
      if (storageRelation.Child.RelationTable == null)
        return null;
      // Child columns follow the order of the foreign key's columns and must also all be in
      // storage.
      foreach (DbColumn column in foreignKey.Columns)
      {
        if (this.GetMappedModelObject(column) is EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn)
        {
            storageRelation.Child.Columns.Add(storageColumn);
        }
        else
          return null;
      }

        // Multiplicities depend on key and nullability flags, so they are calculated only after
        // both column lists are complete.
        EntityModelBuilder.CalcStorageRelationMultiplicities(storageRelation);
        this.Model.StorageModel.AddRelation(storageRelation);
      return storageRelation;
    }

    private static void CalcStorageRelationMultiplicities(StorageRelation relation)
    {
      // When both sides are exactly their tables' full primary keys the result is 1 to 0..1, for
      // example a details table keyed by its parent's key. Otherwise, a non-empty child column
      // list with no nullable column gives 1 to many (a NOT NULL CustomerId), and anything else
      // gives 0..1 to many (a nullable CustomerId).
      if (relation.Parent.Columns.All<StorageColumn>(c => c.PrimaryKey) && relation.Parent.Columns.Count == relation.Parent.RelationTable.Columns.Count<StorageColumnBase>(c => c.PrimaryKey) && (relation.Child.Columns.All<StorageColumn>(c => c.PrimaryKey) && relation.Child.Columns.Count == relation.Child.RelationTable.Columns.Count<StorageColumnBase>(c => c.PrimaryKey)))
      {
        relation.Parent.Multiplicity = Multiplicity.One;
        relation.Child.Multiplicity = Multiplicity.ZeroOrOne;
      }
      else
      {
        if (relation.Child.Columns.Count != 0 && relation.Child.Columns.FirstOrDefault<StorageColumn>(c => c.Nullable) == null)
        {
          relation.Parent.Multiplicity = Multiplicity.One;
          relation.Child.Multiplicity = Multiplicity.Many;
        }
        else
        {
          relation.Parent.Multiplicity = Multiplicity.ZeroOrOne;
          relation.Child.Multiplicity = Multiplicity.Many;
        }
      }
    }

    /// <summary>
    /// Initialize referential constraint for relation.
    /// </summary>
    /// <param name="ass">The entity class association.</param>
    /// <param name="relation">The storage relation.</param>
    public static void InitReferentialConstraint(EntityAssociation ass, StorageRelation relation)
    {
      // Nothing happens when either argument is null or the relation has its referential
      // constraint turned off.
      if (ass == null || relation == null || !relation.ReferentialConstraintEnabled)
        return;
      // For independent associations the association carries the foreign-key columns. Each non-key
      // child property mapped to one of them is removed along with its column mapping, while key
      // properties stay.
      if (((EntityContextModel)ass.Model).Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1 || !((EntityContextModel)ass.Model).Settings.IncludeForeignKeysInModel)
      {
        foreach (StorageColumn column in relation.Child.Columns)
        {
          EntityProperty entityProperty = ((EntityClass)ass.Child.RelationClass).ClassMapping.FindProperty(column) as EntityProperty;
          if (entityProperty != null && !entityProperty.PrimaryKey)
          {
            ((EntityClass)ass.Child.RelationClass).ClassMapping.RemoveColumnMapping(column);
            ((EntityClass)ass.Child.RelationClass).Properties.Remove(entityProperty);
          }
        }
      }
      EntityContextModel model = (EntityContextModel) ass.Model;
      EntityModelSettings settings = model.Settings;
      // Relation properties are mapped when the parent end is One, or ZeroOrOne with foreign keys
      // in the model and a version after 1. For example, a nullable foreign key in version 1 gets
      // no mapped properties.
      if (ass.Parent.Multiplicity != Multiplicity.One && (ass.Parent.Multiplicity != Multiplicity.ZeroOrOne || settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1 || !settings.IncludeForeignKeysInModel))
        return;
      ass.MapRelationProperties(relation);
    }

    #region Mapped Objects

    /// <summary>
    /// Dispatches on the database object's type. Procedures and parameters are matched with
    /// parameter-count checking on. Any other object type gives null.
    /// </summary>
    protected override ModelObjectBase GetMappedModelObject(DbObject dbObject)
    {
      if (dbObject is DbTableBase)
        return this.GetStorageEntity((DbTableBase) dbObject);
      if (dbObject is DbColumn)
        return this.GetStorageColumn((DbColumn) dbObject);
      if (dbObject is DbForeignKey)
        return this.GetStorageRelation((DbForeignKey) dbObject);
      if (dbObject is DbProcedureBase)
        return this.GetStorageFunction((DbProcedureBase) dbObject, true);
      if (dbObject is DbProcedureParameter)
        return this.GetStorageParameter((DbProcedureParameter) dbObject, true);
      return null;
    }

    private StorageEntity GetStorageEntity(DbTableBase dbTable)
    {
      // Entities defined by a query never match. The schema falls back to the vendor's current
      // schema when the entity stores none, the name falls back to Name when Source is empty, and
      // comparisons ignore case unless the server is case sensitive. The first match wins.
      return this.Model.StorageModel.Entities.OfType<StorageEntity>().FirstOrDefault<StorageEntity>(ent =>
      {
        if (string.IsNullOrEmpty(ent.DefiningQuery) && string.Compare(dbTable.Schema.Name, (!string.IsNullOrEmpty(ent.Schema) ? ent.Schema : this.Vendor.CurrentSchema), !this.TargetServer.CaseSensitive)==0)
        return string.Compare(dbTable.Name, (!string.IsNullOrEmpty(ent.Source) ? ent.Source : ent.Name), !this.TargetServer.CaseSensitive) == 0;
        return false;
      });
    }

    private StorageColumn GetStorageColumn(DbColumn dbColumn)
    {
        return this.GetStorageColumnByStorageEntityAndTableColumn(this.GetStorageEntity((DbTableBase) dbColumn.Owner), dbColumn);
    }

    private StorageColumn GetStorageColumnByStorageEntityAndTableColumn(StorageEntity storageEntity, DbColumn dbColumn)
    {
      // Columns are matched by name alone within the given entity. A null entity gives null.
      if (storageEntity != null)
        return (StorageColumn) storageEntity.Columns.FirstOrDefault<StorageColumnBase>(c => string.Compare(c.Name, dbColumn.Name, !this.TargetServer.CaseSensitive) == 0);
      return null;
    }

    private StorageRelation GetStorageRelation(DbForeignKey foreignKey)
    {
      StorageEntity parentEntity = this.GetStorageEntity(foreignKey.ReferencedTable);
      StorageEntity childEntity = this.GetStorageEntity(foreignKey.Table);
      // Both tables must be in storage before any relation is compared.
      if (parentEntity != null && childEntity != null)
      {
          foreach (StorageRelation relation in this.Model.StorageModel.Relations)
        {
          // Candidates must join the same two entities and have as many columns as the foreign
          // key. Each column pair is then checked by name.
          if (relation.Parent.RelationTable == parentEntity && relation.Child.RelationTable == childEntity && (relation.Parent.Columns.Count == foreignKey.Columns.Count && relation.Child.Columns.Count == foreignKey.ReferencedColumns.Count))
          {
            bool matchedColumns = true;
            for (int i = 0; i < foreignKey.ReferencedColumns.Count; ++i)
            {
              // Membership is tested with Contains, so column order does not matter. For example,
              // foreign key columns (A, B) referencing (X, Y) match a relation whose parent
              // columns are stored as Y, X.
              if (!relation.Parent.Columns.Contains((StorageColumn)(object) parentEntity.Columns.First<StorageColumnBase>(c => string.Compare(c.Name, foreignKey.ReferencedColumns[i].Name, !this.TargetServer.CaseSensitive) == 0)))
              {
                matchedColumns = false;
                break;
              }
              if (!relation.Child.Columns.Contains((StorageColumn)(object) childEntity.Columns.First<StorageColumnBase>(c => string.Compare(c.Name, foreignKey.Columns[i].Name, !this.TargetServer.CaseSensitive) == 0)))
              {
                matchedColumns = false;
                break;
              }
            }
            if (matchedColumns)
              return relation;
          }
        }
      }
      return null;
    }

    private StorageFunction GetStorageFunction(DbProcedureBase proc, bool matchParameters)
    {
        // Procedures in a package are compared as "package.name", which matches the
        // StoreProcedureName written by SetStorageFunctionProperties.
        string qualifiedName = proc.Package != null && !string.IsNullOrEmpty(proc.Package.Name) ? proc.Package.Name + "." + proc.Name : proc.Name;
      return this.Model.StorageModel.Functions.OfType<StorageFunction>().FirstOrDefault<StorageFunction>(f =>
      {
        // Functions defined by command text never match a database procedure.
        if (string.IsNullOrEmpty(f.CommandText))
        {
          if(string.Compare(proc.Schema.Name, !string.IsNullOrEmpty(f.Schema) ? f.Schema : this.Vendor.CurrentSchema, !this.TargetServer.CaseSensitive)==0) 
          {
            if (string.Compare(qualifiedName, !string.IsNullOrEmpty(f.StoreProcedureName) ? f.StoreProcedureName : f.Name, !this.TargetServer.CaseSensitive) == 0)
            {
              // REF CURSOR parameters are left out of the count because AddProcedureToStorage
              // never stores them. Overloads are then told apart by their remaining parameter
              // count.
              if (matchParameters)
                return f.Parameters.Count == proc.Parameters.Count<DbProcedureParameter>(p => !string.Equals(p.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase));
              return true;
            }
          }
        }
        return false;
      });
    }

    private StorageParameter GetStorageParameter(DbProcedureParameter procParameter, bool matchFuncParams)
    {
      // The parameter is matched by its stripped Name or by its raw OriginalName, using exact,
      // case-sensitive comparison.
      StorageFunction storageFunction = this.GetStorageFunction(procParameter.Procedure, matchFuncParams);
      if (storageFunction != null)
        return storageFunction.Parameters.OfType<StorageParameter>().Where<StorageParameter>(p => p.Name == procParameter.Name || p.OriginalName == procParameter.Name).FirstOrDefault<StorageParameter>();
      return null;
    }

    private List<EntityClass> GetEntityClassesByStorageEntity(StorageEntity storageEntity)
    {
      List<EntityClass> entityClassList = new List<EntityClass>();
      foreach (EntityClass entityClass in this.Model.Classes)
      {
        // Only classes with exactly one table mapping are considered. TPH-derived classes are
        // replaced by their root, and duplicates are dropped. For example, root A with TPH
        // children B and C on one table gives just [A].
        if (entityClass.ClassMapping.TableMappings.Count == 1 && ((EntityTableMapping) entityClass.ClassMapping.TableMappings[0]).StorageEntity == storageEntity)
        {
          EntityClass targetClass = entityClass;
          if (entityClass.BaseInheritance != null && entityClass.BaseInheritance.Type == InheritanceType.TPH)
          {
            while (targetClass.BaseClass != null)
              targetClass = (EntityClass) targetClass.BaseClass;
          }
          if (!entityClassList.Contains(targetClass))
            entityClassList.Add(targetClass);
        }
      }
      return entityClassList;
    }

    /// <summary>
    /// Collects each property whose class's first mapping for the column's table has a column
    /// mapping to this column. A property shared by several such mappings is listed once for each
    /// mapping.
    /// </summary>
    private List<EntityProperty> GetEntityPropertiesByStorageColumn(StorageColumn storageColumn)
    {
      List<EntityProperty> entityPropertyList = new List<EntityProperty>();
      foreach (Class @class in this.Model.Classes)
      {
          ClassMapping classMapping = ((EntityClass)@class).ClassMapping;
        EntityTableMapping entityTableMapping = classMapping.TableMappings.OfType<EntityTableMapping>().FirstOrDefault<EntityTableMapping>(tm => tm.StorageEntity == storageColumn.Parent);
        if (entityTableMapping != null)
        {
          foreach (EntityDeveloper.Mapping.ColumnMapping columnMapping in entityTableMapping.ColumnMappings)
          {
            if (columnMapping.Column == storageColumn && columnMapping.Property != null)
              entityPropertyList.Add((EntityProperty) columnMapping.Property);
          }
        }
      }
      return entityPropertyList;
    }

    #endregion Mapped Objects

    #region Procedures

    public override Method AddProcedure(DbProcedureBase procedure, bool prompt)
    {
      // As in AddTable, the Express check runs before the storage function is looked up or
      // created.
      if (!Services.ExpressConditionValid(this.Model))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);

      StorageFunction storageFunction = (StorageFunction) this.GetMappedModelObject(procedure);
      // The storage function is reused or created even when method creation is turned off. In that
      // case the method returns null after this step.
      if (storageFunction == null)
          storageFunction = this.AddProcedureToStorage(procedure);

      if (IsMethodCreationEnabled)
      {
        EntityMethod method = new EntityMethod();
        method.Model = Model;
        method.StorageProcedure = storageFunction;
        string schemaName;
        string packageName;
        string funcName;
        // Splits the stored procedure name into schema, package and function parts for the server.
        // The parts feed the method name.
        storageFunction.ParseName(this.TargetServer, out schemaName, out packageName, out funcName);
        foreach (StorageParameter storageParameter in storageFunction.Parameters)
        {
          MethodParameter methodParameter = this.CreateParameter(method, storageParameter);
          methodParameter.Method = method;
          method.Parameters.Add(methodParameter);
        }

        // SetMethodNames throws for composable functions that are not table-valued under version 5
        // or later.
        this.SetMethodNames(method, storageFunction, schemaName, funcName);
        // Result sets are looked up for non-composable procedures and for functions with an empty
        // or "void" return type (any letter case). A function with a real scalar return type gets
        // none.
        if (!storageFunction.IsComposable || string.IsNullOrEmpty(storageFunction.ReturnType) || !(storageFunction.ReturnType.ToLower() != "void"))
          this.AddResultSets(method, procedure, prompt);
        this.Model.AddMethod(method);
        return method;
      }
      return null;
    }

    public override void UpdateProcedure(DbProcedureBase oldProcedure, DbProcedureBase newProcedure, bool prompt)
    {
        StorageFunction storageFunction = (StorageFunction)this.GetMappedModelObject(oldProcedure);
        if (storageFunction == null)
            throw new ArgumentNullException("storageFunction");
        bool descriptionChanged = false;
        // Only the comment is synchronized on update. The summary changes, and reaches the mapped
        // methods, only when it differs and database comments are enabled.
        string summary = ModelUtils.SanitizeXmlString(newProcedure.Comment, false);

        if (!string.Equals(storageFunction.Documentation.Summary, summary) && this.Model.Settings.UseDatabaseComments)
        {
            storageFunction.Documentation.Summary = summary;
            descriptionChanged = true;
        }
            foreach (EntityMethod entityMethod in this.GetEntityMethodsByStorageFunction(storageFunction))
            {
                if(descriptionChanged)
                    entityMethod.Documentation.Summary = summary;
            }
    }

    public override void DropProcedure(DbProcedureBase procedure)
    {
        // A dropped procedure that is not in storage throws an ArgumentNullException.
        StorageFunction storageFunction = (StorageFunction) this.GetMappedModelObject(procedure);
      if (storageFunction == null)
        throw new ArgumentNullException("storageFunction");
      this.Model.StorageModel.RemoveFunction(storageFunction, true);
    }

    private StorageFunction AddProcedureToStorage(DbProcedureBase procedure)
    {
      StorageFunction storageFunction = new StorageFunction();
      storageFunction.StorageModel = Model.StorageModel;
      this.SetStorageFunctionProperties(storageFunction, procedure);
      // REF CURSOR parameters are not stored as parameters. A non-return REF CURSOR instead names
      // the result-set parameter, and the last such parameter wins.
      foreach (DbProcedureParameter parameter in procedure.Parameters)
      {
        if (!string.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
        {
            this.AddParameterToStorage(storageFunction, parameter);
        }
        else if (parameter.ParameterDirection != ParameterDirection.ReturnValue)
        {
          storageFunction.ResultSetParameterName = parameter.Name;
        }
      }
      // The provider adjusts the function before it is added to the storage model.
      Model.ManifestProvider.ManifestizeFunction(storageFunction);

      Model.StorageModel.AddFunction(storageFunction);
      return storageFunction;
    }

    private void SetStorageFunctionProperties(StorageFunction storageFunc, DbProcedureBase proc)
    {
      // The name is replaced only when it differs from the dot-free procedure name, and it is made
      // unique among storage functions. A new function always receives a name here.
      if (storageFunc.Name != proc.Name.Replace(".", ""))
      {
          storageFunc.Name = StorageNames.CreateUniqueFunctionName(this.Model.StorageModel, proc.Name.Replace(".", ""));
      }
      if (this.Model.Settings.PreserveSchemaName)
        storageFunc.Schema = proc.Schema.Name;
      // The package prefix is added only on servers that support packages. GetStorageFunction
      // builds the same qualified name when it matches.
      if (this.TargetServer.IsPackagesSupported && proc.Package != null && !string.IsNullOrEmpty(proc.Package.Name))
          storageFunc.StoreProcedureName = proc.Package.Name + "." + proc.Name;
      else
          storageFunc.StoreProcedureName = proc.Name;
      storageFunc.BuiltIn = false;
      storageFunc.Aggregate = false;
      storageFunc.NiladicFunction = false;
      if (this.Model.Settings.UseDatabaseComments)
        storageFunc.Documentation.Summary = ModelUtils.SanitizeXmlString(proc.Comment, false);
      DbFunction dbFunction = proc as DbFunction;
      if (dbFunction != null)
      {
          DbFunction func = dbFunction;
        // A function with result columns under version 5 or later is stored as a composable
        // table-valued function with an empty return type and its result columns. Otherwise the
        // scalar return type is manifested and, when non-empty, marks the function composable.
        if (this.Model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5 && func.ResultColumns.Count > 0)
        {
          storageFunc.IsComposable = true;
          storageFunc.ReturnType = string.Empty;
          foreach (DbColumn column in func.ResultColumns)
              this.AddColumnToStorageTableValuedFunction(storageFunc, column);
        }
        else
        {
            storageFunc.ReturnType = this.Model.ManifestProvider.ManifestizeReturnType(func.ReturnDataType, func.ReturnType, func.ReturnTypeLength, func.ReturnTypePrecision, func.ReturnTypeScale, false, false);
          if (!string.IsNullOrEmpty(storageFunc.ReturnType))
          {
              storageFunc.IsComposable = true;
            return;
          }
        }
      }
      else
      {
          // Plain procedures have no return type and are never composable.
          storageFunc.ReturnType = string.Empty;
          storageFunc.IsComposable = false;
      }
    }

    /// <summary>
    /// Creates the entity method by storage function.
    /// </summary>
    /// <param name="storageFunction">The storage function.</param>
    /// <param name="propmt">Determines whether interactive dialog alert should be shown.</param>
    /// <returns>The mapped entity method.</returns>
    /// <exception cref="ApplicationException">Connection must be initialized for this operation. </exception>
    public EntityMethod CreateMethod(StorageFunction storageFunction, bool propmt)
    {
      // The method gets the model before InitMethod runs, since name validation there uses the
      // model.
      EntityMethod method = new EntityMethod();
      method.Model = Model;
      this.InitMethod(method, storageFunction, propmt);
      return method;
    }

    /// <summary>
    /// Initializes the entity method's property by storage function.
    /// </summary>
    /// <param name="method">The mapped entity method.</param>
    /// <param name="storageFunction">The storage function.</param>
    /// <param name="propmt">Determines whether interactive dialog alert should be shown.</param>
    /// <exception cref="ApplicationException">Connection must be initialized for this operation. </exception>
    public void InitMethod(EntityMethod method, StorageFunction storageFunction, bool propmt)
    {
      if (Services.GetVendor(this.Model) == null)
        throw new EDApplicationException("Connection must be initialized for this operation.");
      method.StorageProcedure = storageFunction;
      string schemaName;
      string packageName;
      string funcName;
      storageFunction.ParseName(this.TargetServer, out schemaName, out packageName, out funcName);
      foreach (StorageParameter storageParameter in storageFunction.Parameters)
      {
        // Parameters are created in storage order, and each one is attached to the method before
        // it is added.
        MethodParameter methodParameter = this.CreateParameter(method, storageParameter);
        methodParameter.Method = method;
        method.Parameters.Add(methodParameter);
      }

      SetMethodNames(method, storageFunction, schemaName, funcName);
      // For a table-valued function, a detached database procedure with one result set is built
      // from the stored result columns. The result-set code that reads database objects can then
      // create the method's result type from it.
      if (storageFunction.IsComposable && storageFunction.ResultColumns.Count > 0 && this.Model.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5)
      {
        DbSchema schema = new DbDataSource().AddNewSchema();
        schema.Name = schemaName;
        DbPackage dbPackage = null;
        if (!string.IsNullOrEmpty(packageName))
        {
          dbPackage = schema.AddNewPackage();
          dbPackage.Name = packageName;
        }
        DbProcedure dbSp = !(dbPackage != null) ? schema.AddNewProcedure() : dbPackage.AddNewProcedure();
        dbSp.Name = funcName;
        DbCursor resultSet = dbSp.AddNewResultSet();
        foreach (StorageTableValuedFunctionColumn column in storageFunction.ResultColumns)
        {
          DbColumn dbColumn = resultSet.AddNewColumn();
          dbColumn.Name = column.Name;
          dbColumn.Nullable = column.Nullable;
          dbColumn.MaxLength = column.MaxLength;
          dbColumn.Collation = column.Collation;
          dbColumn.Unicode = column.Unicode;
          dbColumn.Precision = column.Precision;
          dbColumn.Scale = column.Scale;
          dbColumn.DefaultValue = ModelUtils.SanitizeXmlString(column.DefaultValue, true);
          // The CLR type is set only when the provider knows the storage type. The server type
          // name is always copied, and the provider then reverses its own manifesting on the
          // column.
          StoragePrimitiveType primitiveType = this.Model.ManifestProvider.GetEdmPrimitiveType(column.DataType, column.Precision, column.Scale);
          if (primitiveType != null)
            dbColumn.DataType = ModelToDbConverter.ToClrType(primitiveType.EntityDataType);
          dbColumn.ServerDataType = column.DataType;
          this.Model.ManifestProvider.DemanifestizeColumn(dbColumn, column);
          dbColumn.IsLong = this.TargetServer.GetIsLong(dbColumn.ServerDataType);
        }
        this.AddResultSets(method, dbSp.ResultSets);
      }
      else
      {
        // Other functions use the same result-set rule as AddProcedure and fetch the result sets
        // by name. The prompt flag allows user interaction.
        if (!storageFunction.IsComposable || string.IsNullOrEmpty(storageFunction.ReturnType) || !(storageFunction.ReturnType.ToLower() != "void"))
          this.AddResultSets(method, schemaName, packageName, funcName, storageFunction.ReturnType, "from EF storage part", propmt);
      }
    }

    private void SetMethodNames(EntityMethod method, StorageFunction storageFunction, string schemaName, string funcName)
    {
      if (Services.GetVendor(this.Model) == null)
        throw new EDApplicationException("Connection must be initialized for this operation.");
      // Composable functions are refused unless they are table-valued, meaning they have result
      // columns under version 5 or later, so plain scalar functions never become methods.
      if (storageFunction.IsComposable && (storageFunction.ResultColumns.Count <= 0 || this.Model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version5))
        throw new EDApplicationException($"Cannot create method for a storage function '{storageFunction.Name}' that can be composed. Only stored procedures may be mapped.");

      method.Name = ModelBuilder.GetValidMethodName(this.Model, schemaName, funcName, method);

      method.Documentation.Summary = storageFunction.Documentation.Summary;
      method.Documentation.LongDescription = storageFunction.Documentation.LongDescription;
      // A composable function with a non-void return type gets its method return type from the
      // provider's primitive type. An unknown return type throws.
      if (storageFunction.IsComposable && !string.IsNullOrEmpty(storageFunction.ReturnType) && storageFunction.ReturnType.ToLower() != "void")
      {
          StoragePrimitiveType manifestType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageFunction.ReturnType, -1, -1);
        if (manifestType == null)
          throw new EDApplicationException($"The function '{storageFunction.Name}' has unsupported return type '{storageFunction.ReturnType}'.");
          method.ReturnType = manifestType.EntityDataType;
      }
    }

    private List<EntityMethod> GetEntityMethodsByStorageFunction(StorageFunction storageFunction)
    {
      return this.Model.Methods.OfType<EntityMethod>().Where<EntityMethod>(m => m.StorageProcedure == storageFunction).ToList<EntityMethod>();
    }

    /// <summary>
    /// Gathers the insert, update and delete mappings of every class that call this function.
    /// </summary>
    private List<EntityClassMethodMapping> GetEntityClassMethodMappingsByStorageFunction(StorageFunction storageFunction)
    {
      List<EntityClassMethodMapping> entityClassMethodMappingList = new List<EntityClassMethodMapping>();
      foreach (EntityClass entityClass in this.Model.Classes)
      {
          EntityClassMethodMapping methodMapping = entityClass.InsertMethodMapping;
        if (methodMapping.Function == storageFunction)
          entityClassMethodMappingList.Add(methodMapping);
          methodMapping=entityClass.UpdateMethodMapping;
        if (methodMapping.Function == storageFunction)
          entityClassMethodMappingList.Add(methodMapping);
          methodMapping = entityClass.DeleteMethodMapping;
        if (methodMapping.Function == storageFunction)
          entityClassMethodMappingList.Add(methodMapping);
      }
      return entityClassMethodMappingList;
    }

    public override void AddProcedureParameter(DbProcedureParameter parameter)
    {
      // REF CURSOR parameters are never stored, so adding one changes nothing.
      if (string.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
        return;
      // Parameter counts are not checked here, because the database procedure already has the new
      // parameter while the storage function does not.
      StorageFunction storageFunction = this.GetStorageFunction(parameter.Procedure, false);
      if (storageFunction == null)
        throw new ArgumentNullException("storageFunction");
      StorageParameter storageParameter = this.AddParameterToStorage(storageFunction, parameter);
      foreach (EntityMethod entityMethod in this.GetEntityMethodsByStorageFunction(storageFunction))
      {
          EntityMethodParameter methodParameter = this.CreateParameter(entityMethod, storageParameter);
          methodParameter.Method = entityMethod;
          // The method parameter takes the storage parameter's index when that index fits the
          // method's list, and is appended otherwise.
          int index = storageFunction.Parameters.IndexOf(storageParameter);
        if (index >= 0 && index < entityMethod.Parameters.Count)
            entityMethod.Parameters.Insert(index, methodParameter);
        else
            entityMethod.Parameters.Add(methodParameter);
      }
    }

    public override void UpdateProcedureParameter(DbProcedureParameter oldProcedureParameter, DbProcedureParameter newProcedureParameter)
    {
        StorageParameter storageParameter = (StorageParameter) this.GetMappedModelObject(oldProcedureParameter);
      if (storageParameter == null)
        throw new ArgumentNullException("storageParameter");
        this.SetStorageParameterProperties(storageParameter, newProcedureParameter);
      StorageFunction storageFunction = (StorageFunction) this.GetMappedModelObject(newProcedureParameter.Procedure);
      if (storageFunction == null)
        throw new ArgumentNullException("storageFunction");
        // Database positions start at 1, while list positions start at 0, hence the minus one.
        this.UpdateObjectPosition(storageFunction.Parameters, storageParameter, newProcedureParameter.Position - 1);
      foreach (EntityMethod entityMethod in this.GetEntityMethodsByStorageFunction(storageFunction))
      {
          EntityMethodParameter methodParameter = entityMethod.FindMethodParameter(storageParameter);
          this.SetEntityMethodParameterPeroperties(methodParameter, storageParameter);
          this.UpdateObjectPosition(entityMethod.Parameters, methodParameter, newProcedureParameter.Position - 1);
      }
    }

    public override void DropProcedureParameter(DbProcedureParameter parameter)
    {
      // Parameter counts are not checked, so the function is still found while the database and
      // storage parameter lists differ.
      StorageParameter storageParameter = this.GetStorageParameter(parameter, false);
      if (storageParameter == null)
        throw new ArgumentNullException("storageParameter");

      storageParameter.Function.RemoveParameter(storageParameter, true);
    }

    private StorageParameter AddParameterToStorage(StorageFunction storageFunction, DbProcedureParameter parameter)
    {
      StorageParameter storageParameter = new StorageParameter();
      storageParameter.Function = storageFunction;
      this.SetStorageParameterProperties(storageParameter, parameter);
      // Position is 1-based. Position 1 inserts at index 0, and a position of 0 or past the end
      // appends.
      int insertIndex = parameter.Position - 1;
      if (insertIndex >= 0 && insertIndex < storageFunction.Parameters.Count)
        storageFunction.InsertParameter(insertIndex, storageParameter);
      else
        storageFunction.AddParameter(storageParameter);
      return storageParameter;
    }

    private void SetStorageParameterProperties(StorageParameter storageParameter, DbProcedureParameter parameter)
    {
      // A "$" prefix is replaced by "p", for example "$id" becomes "pid". Otherwise leading '@'
      // and ':' are stripped, so "@id" becomes "id". OriginalName keeps the raw name, which
      // GetStorageParameter also matches.
      if (parameter.Name.StartsWith("$"))
          storageParameter.Name = "p" + parameter.Name.TrimStart(new char[] { '$' });
      else
          storageParameter.Name = parameter.Name.TrimStart(new char[] { '@', ':' });
        storageParameter.OriginalName = parameter.Name;
        storageParameter.MaxLength = parameter.Length;
        storageParameter.Precision = parameter.Precision;
        storageParameter.Scale = parameter.Scale;
        storageParameter.Direction = parameter.ParameterDirection;
        storageParameter.Type = parameter.ServerDataType;
        // The primitive type is resolved before the provider manifests the parameter.
        // SetEntityMethodParameterPeroperties resolves it again only when it is null.
        storageParameter.StoragePrimitiveType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageParameter.Type, storageParameter.Precision, storageParameter.Scale);
        this.Model.ManifestProvider.ManifestizeParameter(storageParameter, parameter.DataType, parameter.Length, parameter.Precision, parameter.Scale, parameter.IsUnsigned, false);
    }

    private StorageTableValuedFunctionColumn AddColumnToStorageTableValuedFunction(StorageFunction storageFunction, DbColumn column)
    {
      StorageTableValuedFunctionColumn valuedFunctionColumn = new StorageTableValuedFunctionColumn();
        valuedFunctionColumn.Parent = storageFunction;
        this.SetStorageTableValuedFunctionColumnProperties(valuedFunctionColumn, column);
      storageFunction.AddResultColumn(valuedFunctionColumn);
      return valuedFunctionColumn;
    }

    /// <summary>
    /// Mirrors SetColumnProperties for table-valued result columns, without store-generated
    /// patterns, comments or a conceptual type.
    /// </summary>
    private void SetStorageTableValuedFunctionColumnProperties(StorageTableValuedFunctionColumn storageColumn, DbColumn column)
    {
        storageColumn.Name = column.Name;
        storageColumn.DataType = column.ServerDataType;
        storageColumn.IsUnique = column.IsUnique;
        storageColumn.Scale = column.Scale;
        storageColumn.Precision = column.Precision;
        storageColumn.MaxLength = column.MaxLength;
        storageColumn.Unicode = column.Unicode;
        storageColumn.Collation = column.Collation;
        storageColumn.FixedLength = this.TargetServer.GetIsFixedLength(column.ServerDataType);
        storageColumn.Nullable = column.Nullable;
        storageColumn.DefaultValue = ModelUtils.SanitizeXmlString(column.DefaultValue, true);
        this.Model.ManifestProvider.ManifestizeColumn(storageColumn, column);
    }

    /// <summary>
    /// Creates the entity method parameter by storage function parameter.
    /// </summary>
    /// <param name="method">The method parameter.</param>
    /// <param name="storageParam">The storage function parameter.</param>
    /// <returns>The entity method parameter.</returns>
    /// <exception cref="ApplicationException">Connection must be initialized for this operation.</exception>
    public EntityMethodParameter CreateParameter(EntityMethod method, StorageParameter storageParam)
    {
      EntityMethodParameter entityMethodParameter = new EntityMethodParameter();
      // Method is set before properties are applied because the parameter name is validated
      // against that method.
      entityMethodParameter.Method = method;
      this.SetEntityMethodParameterPeroperties(entityMethodParameter, storageParam);
      return entityMethodParameter;
    }

    private void SetEntityMethodParameterPeroperties(EntityMethodParameter parameter, StorageParameter storageParam)
    {
        parameter.Name = GetValidParameterName(parameter.Method, storageParam.Name, parameter.Name);
        parameter.Direction = storageParam.Direction;
      // A missing primitive type is resolved late when a vendor exists. If it still cannot be
      // resolved, the method cannot be created and an exception names the parameter and function.
      if (storageParam.StoragePrimitiveType == null && this.Vendor != null)
          storageParam.StoragePrimitiveType = this.Model.ManifestProvider.GetEdmPrimitiveType(storageParam.Type, storageParam.Precision, storageParam.Scale);
      if (storageParam.StoragePrimitiveType != null)
          parameter.Type = storageParam.StoragePrimitiveType.EntityDataType;
      else
        throw new EDApplicationException($"The parameter '{storageParam.Name}' has unsupported data type '{storageParam.Type}'. Cannot create method for function '{storageParam.Function.Name}'.");
      // The length, precision and scale rules match those for entity properties in ConvertColumn,
      // except that only Decimal carries precision and scale.
      if (storageParam.StoragePrimitiveType.EntityDataType == EntityDataType.String || storageParam.StoragePrimitiveType.EntityDataType == EntityDataType.Binary)
          parameter.MaxLength = storageParam.MaxLength;
      else
          parameter.MaxLength = -1;
      if (storageParam.StoragePrimitiveType.EntityDataType == EntityDataType.Decimal)
      {
          parameter.Precision = this.Model.ManifestProvider.ManifestizeCSDLPrecision(storageParam.StoragePrimitiveType, storageParam.Precision);
          parameter.Scale = this.Model.ManifestProvider.ManifestizeCSDLScale(storageParam.StoragePrimitiveType, storageParam.Scale);
      }
      else
      {
          parameter.Precision = -1;
        parameter.Scale = -1;
      }
    }

    /// <summary>
    /// Initializes the database procedure or function parameter according to mapped entity method parameter.
    /// </summary>
    /// <param name="methodParam">Entity method parameter.</param>
    /// <param name="dbParameter">Database procedure or function parameter</param>
    protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
    {
      // Parameters here flow only from storage into methods, so converting the other way always
      // throws.
      throw new NotSupportedException();
    }

    protected override string GetValidParameterName(Method method, string name, string currentName)
    {
      // Prefixes are stripped and the name converted. The current name is kept if it already
      // equals the result. Otherwise numeric suffixes are tried from 1 upward, for example "@id"
      // becomes "id", then "id1", "id2" until the method accepts one.
      string s = name.TrimStart('@', '$',':');
      s = NamesValidator.ConvertParameterName(s);
      if (!string.IsNullOrEmpty(currentName) && s == currentName)
        return currentName;
      int suffix = 1;
      string str = s;
      while (!NamesValidator.IsValidParameterName(method, str))
        str = s + suffix++.ToString();
      return str;
    }

    #endregion Procedures

    protected override void InternalEndUpdate()
    {
      // Many-to-many detection runs after the base update has finished, so it sees every relation
      // and class added during the batch.
      base.InternalEndUpdate();
      if (!this.Model.Settings.DetectManyToManyAssociations)
        return;
      this.DetectManyToManyAssociations();
    }

    protected override List<string> GetRelationFKPropertiesNames(RelationProperty relationProperty)
    {
        EntityAssociation association = (EntityAssociation)relationProperty.Association;
      // With a referential constraint the base logic applies. Otherwise only the child-side
      // relation property gets names, taken from the parent-side column mappings, and any other
      // property gets an empty list.
      if (association.IsReferentialConstraintExist)
        return base.GetRelationFKPropertiesNames(relationProperty);

      List<string> stringList = new List<string>();
      if (association.AssociationMapping.Child.RelationProperty == relationProperty)
      {
        foreach (EntityDeveloper.Mapping.ColumnMapping columnMapping in association.AssociationMapping.Parent.ColumnMappings)
          stringList.Add(columnMapping.Column.Name);
      }
      return stringList;
    }

    private void DetectManyToManyAssociations()
    {
      EntityStorageModel storageModel = this.Model.StorageModel;
      // Link-table candidates are child tables in exactly two one-to-many relations that are
      // parent in no relation. For example, OrderProduct with foreign keys to Orders and Products
      // qualifies if no other table references it.
      foreach (var storageTableWithTheirFKRelations in storageModel.Relations.OfType<StorageRelation>().GroupBy<StorageRelation, StorageEntity>(fk => fk.Child.RelationTable).Where<IGrouping<StorageEntity, StorageRelation>>(t => t.Count<StorageRelation>(r => r.Parent.Multiplicity == Multiplicity.One && r.Child.Multiplicity == Multiplicity.Many) == 2).Select(t => new
      {
        Entity = t.Key,
        ParentRelations = t.ToList<StorageRelation>(),
        ChildRelations = storageModel.Relations.OfType<StorageRelation>().Where<StorageRelation>((Func<StorageRelation, bool>) (fk => fk.Parent.RelationTable == t.Key))
      }).Where(t => t.ChildRelations.Count<StorageRelation>() == 0))
      {
        StorageRole firstChildRole = storageTableWithTheirFKRelations.ParentRelations[0].Child;
        StorageRole secondChildRole = storageTableWithTheirFKRelations.ParentRelations[1].Child;
        StorageRole secondParentRole = null;
        StorageEntity firstParentTable = storageTableWithTheirFKRelations.ParentRelations[0].Parent.RelationTable;
        StorageEntity secondParentTable = storageTableWithTheirFKRelations.ParentRelations[1].Parent.RelationTable;
        StorageEntity storageTable = storageTableWithTheirFKRelations.Entity;
        // When both foreign keys point at the same table, the second parent role is passed on so
        // MapRoles can keep the two sides apart.
        if (firstParentTable == secondParentTable)
          secondParentRole = storageTableWithTheirFKRelations.ParentRelations[1].Parent;
        // The table must consist solely of the two foreign keys' columns. For example,
        // OrderProduct(OrderId, ProductId) passes, but adding a Quantity column makes 3 columns
        // against 2 foreign-key columns and it stays a class.
        if (storageTable.Columns.Count == firstChildRole.Columns.Count + secondChildRole.Columns.Count && storageTable.Columns.OfType<StorageColumn>().ToList<StorageColumn>().TrueForAll(c => firstChildRole.Columns.Contains(c) || secondChildRole.Columns.Contains(c)) && (firstChildRole.Columns.ToList<StorageColumn>().TrueForAll(c => storageTable.Columns.Contains(c)) && secondChildRole.Columns.ToList<StorageColumn>().TrueForAll(c => storageTable.Columns.Contains(c))))
        {
          EntityClass firstParentClass = this.Model.Classes.OfType<EntityClass>().Where<EntityClass>(ec => ec.ClassMapping.TableMappings.Count > 0 && ec.ClassMapping.TableMappings[0].Table == firstParentTable).FirstOrDefault<EntityClass>();
          EntityClass secondParentClass = this.Model.Classes.OfType<EntityClass>().Where<EntityClass>(ec => ec.ClassMapping.TableMappings.Count > 0 && ec.ClassMapping.TableMappings[0].Table == secondParentTable).FirstOrDefault<EntityClass>();
          // A new association is created only when the model has no many-to-many association
          // mapped onto this link table yet and a class exists for each parent table.
          if (this.Model.Associations.OfType<EntityAssociation>().Where<EntityAssociation>(a => (a.AssociationMapping.Parent.StorageEntity == firstChildRole.RelationTable && a.AssociationMapping.Child.StorageEntity == secondChildRole.RelationTable || a.AssociationMapping.Parent.StorageEntity == secondChildRole.RelationTable && a.AssociationMapping.Child.StorageEntity == firstChildRole.RelationTable) && (a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many)).ToList<EntityAssociation>().Count == 0 && firstParentClass != null && secondParentClass != null)
          {
              EntityAssociation relation = (EntityAssociation)this.Model.CreateNewAssociation();
              ((Association)relation).Parent.RelationClass = firstParentClass;
              ((Association)relation).Child.RelationClass = secondParentClass;
              ((Association)relation).Child.Multiplicity = Multiplicity.Many;
              ((Association)relation).Parent.Multiplicity = Multiplicity.Many;
              relation.AssociationMapping.MapRoles(firstChildRole, secondChildRole, secondParentRole);
              // The name is refreshed once both ends are set, before the association enters the
              // model.
              relation.RefreshNewName();
              this.Model.AddAssociation(relation);
              this.SetDefaultRelationNames(relation);
          }
          // The link table's classes and their associations are removed even when no new association
          // was created, because an existing many-to-many association already covers them.
          foreach (EntityClass joinClass in this.Model.Classes.OfType<EntityClass>().Where<EntityClass>(ec => ec.ClassMapping.TableMappings.Any<TableMapping>(tm => tm.Table == storageTable)).ToList<EntityClass>())
          {
            foreach (Association joinAssociation in this.Model.Associations.Where<Association>(a => a.Parent.RelationClass == joinClass || a.Child.RelationClass == joinClass).ToList<Association>())
              this.Model.RemoveAssociation(joinAssociation);
            this.Model.RemoveClass(joinClass);
            // Journal entries for the removed link classes are dropped as well, so the log does
            // not list classes that no longer exist.
            this.Journal.RemoveAll(j => j.Object == joinClass);
          }
        }
      }
    }

    public static EntityDataType DataTypeToEntityDataTypes(Type type)
    {
      // A missing CLR type falls back to String.
      if (type == null)
        return EntityDataType.String;
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Char:
        case TypeCode.String:
          return EntityDataType.String;
        // Unsigned integers map to the signed type of the same width, for example UInt32 to Int32.
        // Byte and SByte keep their own types.
        case TypeCode.Int64:
        case TypeCode.UInt64:
          return EntityDataType.Int64;
        case TypeCode.Boolean:
          return EntityDataType.Boolean;
        case TypeCode.Double:
          return EntityDataType.Double;
        case TypeCode.Int32:
        case TypeCode.UInt32:
          return EntityDataType.Int32;
        case TypeCode.DateTime:
          return EntityDataType.DateTime;
        case TypeCode.Single:
          return EntityDataType.Single;
        case TypeCode.Decimal:
          return EntityDataType.Decimal;
        case TypeCode.Int16:
        case TypeCode.UInt16:
          return EntityDataType.Int16;
        case TypeCode.Byte:
          return EntityDataType.Byte;
        case TypeCode.SByte:
          return EntityDataType.SByte;
        default:
          // Types without a matching type code are checked by identity: byte arrays and types
          // whose full name ends in ".Data.Linq.Binary" become Binary, Guid becomes Guid, and
          // TimeSpan becomes Time. Anything else, such as DateTimeOffset, becomes String.
          if (type == typeof (byte[]) || type != null && type.FullName.EndsWith(".Data.Linq.Binary"))
            return EntityDataType.Binary;
          if (type == typeof (Guid))
            return EntityDataType.Guid;
          if (type == typeof (TimeSpan))
            return EntityDataType.Time;
          return EntityDataType.String;
      }
    }
    /// <summary>
    /// Defaults to false, so AddProcedure adds storage functions without methods until this is
    /// turned on.
    /// </summary>
    private bool isMethodCreationEnabled;

    public bool IsMethodCreationEnabled
    {
        get { return isMethodCreationEnabled; }
        set { isMethodCreationEnabled = value; }
    }


    /// <summary>
    /// Hides the base Model with the Entity Framework context type that every member here relies
    /// on. The cast throws if the builder was given any other model type.
    /// </summary>
    public new EntityContextModel Model
    {
      get
      {
        return (EntityContextModel) base.Model;
      }
    }
  }
}
