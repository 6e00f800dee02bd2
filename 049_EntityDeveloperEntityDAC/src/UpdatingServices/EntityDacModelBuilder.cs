/*
 * Keeps an entity model in step with a database schema by turning tables, columns, keys, foreign
 * keys and procedures into classes, properties, associations and methods. Each class's source
 * name, in the quoted form GetClassSource builds, is cached in classDetails: filled when an update
 * begins, refreshed when a table is converted, and cleared when the update ends. Every lookup from
 * a database object to its model objects goes through that cache, matching names
 * case-insensitively unless the server is case sensitive. When no primary key exists, unique-key
 * columns become the entity key. When the update ends, pure link classes can be folded into
 * many-to-many associations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.EntityDAC.UpdatingServices {
    internal class EntityDacModelBuilder : ModelBuilder {
        /// <summary>
        /// Maps a class to its quoted source string. FindMappedClasses searches only these values,
        /// so a class that is missing here is never found for any table, whatever its Source says.
        /// </summary>
        private Dictionary<Class, string> classDetails;

        public EntityDacModelBuilder(ContextModel model) : base(model) {
            this.classDetails = new Dictionary<Class, string>();
        }

        #region Public Properties

        /// <summary>
        /// A new generator is built on every read, from the vendor's server version. ConvertColumn
        /// and ConvertProcedureParameter each read it once per item.
        /// </summary>
        public IBaseDataTypeGenerator DataTypeGenerator {
            get { return TargetServer.CreateDataTypeGenerator(Services.GetVendor(Model).ServerVersion); }
        }
        #endregion

        #region Model Builder Basics
        /// <summary>
        /// Fills the cache before any conversion runs, so that tables already bound to classes can
        /// be found by the lookups that follow.
        /// </summary>
        protected override void InternalBeginUpdate() {
            base.InternalBeginUpdate();

            // this code cache classes details
            // table name + schema name for classes that linked with table
            foreach (EntityClass cls in Model.Classes) {
                if (!string.IsNullOrEmpty(cls.Source)) {
                    try {
                        // parse source and fill details dictionary for speed of work
                        string schema, table;
                        // Splits the stored Source into schema and table parts. Any exception here
                        // or in Add skips just this class, which then stays out of the cache.
                        this.TargetServer.ParseTableName(cls.Source, out schema, out table);
                        // A source with no schema gets the target schema, or else the vendor's
                        // current schema. This keeps the cached key in line with what
                        // GetClassSource gives for a database table, which always carries its
                        // schema. For example, Source Orders with an empty TargetSchema and
                        // current schema SALES is cached as SALES.Orders, each part quoted as
                        // needed.
                        if (string.IsNullOrEmpty(schema) && TargetServer.IsSchemasSupported && Model.Settings.PreserveSchemaName) {
                            schema = (!string.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetSchema)) ? Model.Settings.ModelFirstSettings.TargetSchema : Services.GetVendor(Model).CurrentSchema;
                        }
                        this.classDetails.Add(cls, GetClassSource(schema, table));
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The cache is emptied before many-to-many detection. Detection works only from Model and
        /// Journal, so it does not need the cache.
        /// </summary>
        protected override void InternalEndUpdate() {
            base.InternalEndUpdate();

            this.classDetails.Clear();

            if (Model.Settings.DetectManyToManyAssociations) {
                this.DetectManyToManyAssociations();
            }
        }

        /// <summary>
        /// Finds many-to-many associations whose JoinTable string equals this table's quoted
        /// source. The third argument of string.Compare is ignoreCase, so the match ignores case
        /// unless the server is case sensitive.
        /// </summary>
        protected override List<Association> GetManyToManyAssociations(DbTable table) {
            string tableName = GetClassSource(table.Schema.Name, table.Name);
            bool caseSensitive = this.TargetServer.CaseSensitive;
            return Model.Associations.OfType<EntityAssociation>()
                .Where(a => a.Cardinality == AssociationCardinality.ManyToMany && string.Compare(a.JoinTable, tableName, !caseSensitive) == 0)
                .OfType<Association>()
                .ToList();
        }

        #endregion

        #region Many-to-Many Associations

        /// <summary>
        /// The query groups entity associations by the class at their child end and keeps groups
        /// with exactly two one-to-many associations. It then drops any class that appears as a
        /// parent end anywhere, so only leaf link classes remain as candidates.
        /// </summary>
        private void DetectManyToManyAssociations() {
            var assocList = Model.Associations.OfType<EntityAssociation>()
                .GroupBy(pr => pr.Child.RelationClass)
                .Where(g => g.Count(a => a.Cardinality == AssociationCardinality.OneToMany) == 2)
                .Select(g => new {
                    Class = g.Key,
                    ParentRelations = g.ToList(),
                    ChildRelations = Model.Associations.OfType<EntityAssociation>().Where(ca => ca.Parent.RelationClass == g.Key)
                })
                .Where(e => e.ChildRelations.Count() == 0);

            foreach (var a in assocList) {
                // The two child ends are the link class's roles, and their Properties are its
                // foreign-key properties. The two parent ends give the classes to be joined.
                EntityRelationProperty firstRole = a.ParentRelations[0].Child;
                EntityRelationProperty secondRole = a.ParentRelations[1].Child;

                EntityClass firstClass = (EntityClass)a.ParentRelations[0].Parent.RelationClass;
                EntityClass secondClass = (EntityClass)a.ParentRelations[1].Parent.RelationClass;
                // The test below requires the link class to have exactly the role properties and
                // nothing else. For example, a class with OrderId and ProductId, each in one role,
                // passes because 2 == 1 + 1. Adding a Quantity property makes the count 3, so the
                // class stays an entity.
                EntityClass linkClass = (EntityClass)a.Class;

                // check count of fields - linked class must consist only of fields from roles
                if (linkClass.Properties.Count == firstRole.Properties.Count + secondRole.Properties.Count && linkClass.Properties.ToList().TrueForAll(c => firstRole.Properties.Contains(c) || secondRole.Properties.Contains(c))
                    && firstRole.Properties.ToList().TrueForAll(c => linkClass.Properties.Contains(c))
                    && secondRole.Properties.ToList().TrueForAll(c => linkClass.Properties.Contains(c))) {
                    // Collects existing associations that link the roles' relation classes in
                    // either order with both ends ZeroOrMany. A new association is created only
                    // when this list is empty and both parent classes are set, so running
                    // detection again does not add a duplicate.
                    var lst = Model.Associations.OfType<EntityAssociation>().Where(
                        assoc => ((assoc.Parent.RelationClass == firstRole.RelationClass && assoc.Child.RelationClass == secondRole.RelationClass)
                        || (assoc.Parent.RelationClass == secondRole.RelationClass && assoc.Child.RelationClass == firstRole.RelationClass))
                        && (assoc.Parent.Multiplicity == Multiplicity.ZeroOrMany
                        && assoc.Child.Multiplicity == Multiplicity.ZeroOrMany))
                        .ToList();

                    if (lst.Count == 0 && firstClass != null && secondClass != null) {
                        // create new Many-To-Many Association
                        EntityAssociation newAssociation = (EntityAssociation) Model.CreateNewAssociation();
                        // JoinTable takes the link class's quoted Source, the same form that
                        // GetManyToManyAssociations later compares against a table's source.
                        newAssociation.JoinTable = linkClass.Source;
                        newAssociation.Cardinality = AssociationCardinality.ManyToMany;

                        // The parent end is the first joined class. Its Properties come from the
                        // opposite side of the first role, and its LinkColumns are the column
                        // sources of the first role in the link class. The child end is built the
                        // same way from the second role.
                        newAssociation.Parent.RelationClass = firstClass;
                        newAssociation.Parent.Multiplicity = Multiplicity.ZeroOrMany;
                        foreach (EntityProperty property in firstRole.OppositeRelationProperty.Properties) {
                            newAssociation.Parent.Properties.Add(property);
                        }
                        foreach (EntityProperty property in firstRole.Properties) {
                            newAssociation.Parent.LinkColumns.Add(property.Source);
                        }

                        newAssociation.Child.RelationClass = secondClass;
                        newAssociation.Child.Multiplicity = Multiplicity.ZeroOrMany;
                        foreach (EntityProperty property in secondRole.OppositeRelationProperty.Properties) {
                            newAssociation.Child.Properties.Add(property);
                        }
                        foreach (EntityProperty property in secondRole.Properties) {
                            newAssociation.Child.LinkColumns.Add(property.Source);
                        }

                        // Once the new association is in place, the link class and its two
                        // one-to-many associations are removed. Their journal entries go as well,
                        // so the journal keeps nothing about objects that have left the model.
                        Model.AddAssociation(newAssociation);

                        // remove linked class
                        Model.RemoveClass(linkClass);
                        this.Journal.RemoveAll(j => j.Object == linkClass);

                        Model.RemoveAssociation(firstRole.Association);
                        this.Journal.RemoveAll(j => j.Object == firstRole.Association);

                        Model.RemoveAssociation(secondRole.Association);
                        this.Journal.RemoveAll(j => j.Object == secondRole.Association);
                    }
                }
            }
        }

        #endregion

        #region Table Builder

        /// <summary>
        /// Source and Name change only when the computed source differs from the stored one. A
        /// table whose source is unchanged therefore keeps its class's current name.
        /// </summary>
        protected override void ConvertTable(DbTableBase table, Class cls) {
            EntityClass eCls = (EntityClass)cls;
            // setup table settings
            string tableSource = GetClassSource(table.Schema.Name, table.Name);
            if (!string.Equals(eCls.Source, tableSource)) {
                eCls.Source = tableSource;
                cls.Name = GetValidClassName(table.Schema.Name, table.Name, cls.Name);
            }

            // The class is marked as a view when the table object is a DbView, and cleared
            // otherwise.
            eCls.IsView = table is DbView;

            if (Model.Settings.UseDatabaseСomments)
                cls.Documentation.Summary = ModelUtils.SanitizeXmlString(table.Comment, false);

            // Stores the source under the class, whether the class is new or already cached.
            // Lookups later in the same update then find it under its current source.
            if (this.classDetails.ContainsKey(cls))
                this.classDetails[cls] = eCls.Source;
            else
                this.classDetails.Add(cls, eCls.Source);
        }
        
        /// <summary>
        /// Builds the key that classes and tables are matched by. With schemas supported,
        /// PreserveSchemaName on and schema S, table T gives QuoteIfNeed(S) + "." + QuoteIfNeed(T).
        /// An empty schema, or either setting off, gives only the quoted table name.
        /// </summary>
        protected string GetClassSource(string schemaName, string tableName) {
            if (string.IsNullOrEmpty(schemaName) || !TargetServer.IsSchemasSupported || !Model.Settings.PreserveSchemaName) {
                return TargetServer.QuoteIfNeed(tableName);
            } else {
                return TargetServer.QuoteIfNeed(schemaName) + "." + TargetServer.QuoteIfNeed(tableName);
            }
        }

        /// <summary>
        /// Sets up a fallback key. It returns at once if any property is already a primary key.
        /// Otherwise every unique-key part becomes a primary key, and identity-generated ones sync
        /// on insert. With no unique-key parts, the class is left without a key.
        /// </summary>
        private void CalcEntityKey(Class cls) {
            if (cls.Properties.Any(c => c.PrimaryKey)) {
                return;
            }
            foreach (EntityProperty property in cls.Properties.Where(c => ((EntityProperty)c).IsUniqueKeyPart).ToList()) {
                property.PrimaryKey = true;
                if (property.IdGenerator is IdentityGenerator) {
                    property.AutoSync = EntityPropertyAutoSync.OnInsert;
                }
            }
        }

        /// <summary>
        /// Clears the primary key flag on every property, including flags that CalcEntityKey set
        /// from unique keys.
        /// </summary>
        private void ClearEntityKey(Class cls) {
            foreach (Property property in cls.Properties) {
                property.PrimaryKey = false;
            }
        }

        /// <summary>
        /// The base call builds or updates the classes first. Each class mapped to the table then
        /// gets a fallback key if it has no primary key.
        /// </summary>
        public override void AddTable(DbTableBase table) {
            base.AddTable(table);
            foreach (Class cls in GetMultipleMappedModelObjects(table).ToList()) {
                CalcEntityKey(cls);
            }
        }

        /// <summary>
        /// Clearing comes before the base call, so the flags the base call sets are not wiped.
        /// Flags taken from unique keys do not remain beside the new key.
        /// </summary>
        public override void AddPrimaryKey(DbPrimaryKey pk) {
            foreach (Class cls in GetMultipleMappedModelObjects(pk.Table).ToList()) {
                ClearEntityKey(cls);
            }
            base.AddPrimaryKey(pk);
        }

        /// <summary>
        /// The fallback key is computed after the base call, once the primary key flags are
        /// cleared, so the unique-key columns can become the entity key.
        /// </summary>
        public override void DropPrimaryKey(DbPrimaryKey pk) {
            base.DropPrimaryKey(pk);
            foreach (Class cls in GetMultipleMappedModelObjects(pk.Table).ToList()) {
                CalcEntityKey(cls);
            }
        }

        /// <summary>
        /// The order of steps matters. Nullable reads PrimaryKey, so a key property is never
        /// nullable. Expression columns set AutoSync to Always after identity keys set OnInsert, so
        /// Always wins when both apply. Row-version settings come last and override ReadOnly,
        /// AutoSync and UpdateCheck.
        /// </summary>
        protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls, ModelBuilder.PropertyUpdates ignoreUpdates) {
            base.ConvertColumn(column, property, cls, ignoreUpdates);

            EntityProperty entProperty = (EntityProperty) property;

            // The CLR type is left alone when the caller asked to ignore type updates.
            if (!ignoreUpdates.HasFlag(PropertyUpdates.Type))
                entProperty.Type = EntityDacTypeHelper.ToEntityType(column.DataType);

            entProperty.Source = TargetServer.QuoteIfNeed(column.Name);

            // The server data type is stored through the internal setter, with the generator's
            // second argument set to true.
            entProperty.SetServerDataTypeInternal(DataTypeGenerator.GetServerDataType(column, true));

            // Only an exact, case-sensitive "DATE" server type forces Precision to 0.
            if (string.Equals(column.ServerDataType, "DATE"))
                entProperty.Precision = 0;

            entProperty.Nullable = !entProperty.PrimaryKey && column.Nullable;
            if (column.IsIdentity)
                entProperty.IdGenerator = new EntityIdentityGenerator();
            if (column.IsIdentity && column.IsPrimaryKey) {
                entProperty.AutoSync = EntityPropertyAutoSync.OnInsert;
            }
            if (column.IsExpression) {
                entProperty.AutoSync = EntityPropertyAutoSync.Always;
            }
            entProperty.ReadOnly = column.IsReadOnly;
            // This flag is what CalcEntityKey reads when choosing a fallback key.
            entProperty.IsUniqueKeyPart = column.IsUnique;
            // Long columns, and types the server excludes from update checks, are never used in
            // concurrency checks.
            if (column.IsLong || TargetServer.GetIsNeverUpdateCheck(column.ServerDataType)) {
                entProperty.UpdateCheck = EntityUpdateCheck.Never;
            }
            if (column.IsRowVersion) {
                entProperty.ReadOnly = false;
                entProperty.IsVersion = true;
                entProperty.AutoSync = EntityPropertyAutoSync.Always;
                entProperty.UpdateCheck = EntityUpdateCheck.Never;
            }
        }

        #endregion

        #region DbUniqueKey Converting

        /// <summary>
        /// Every mapped property of every key column becomes a unique-key part. Unique is set only
        /// for a single-column key. For example, a key on (A, B) marks A and B as key parts, but
        /// neither as Unique.
        /// </summary>
        public override void AddUniqueKey(DbUniqueKey dbUniqueKey) {
            foreach (EntityClass cls in this.FindMappedClasses(dbUniqueKey.Table)) {
                foreach (DbColumn column in dbUniqueKey.Columns) {
                    foreach (EntityProperty property in this.FindMappedProperties(column, cls)) {
                        property.IsUniqueKeyPart = true;
                        property.Unique = dbUniqueKey.Columns.Count == 1;
                    }
                }
            }
        }

        /// <summary>
        /// Clears both flags on each property mapped to a column of this key.
        /// </summary>
        public override void DropUniqueKey(DbUniqueKey dbUniqueKey) {
            foreach (EntityClass cls in this.FindMappedClasses(dbUniqueKey.Table)) {
                foreach (DbColumn column in dbUniqueKey.Columns) {
                    foreach (EntityProperty property in this.FindMappedProperties(column, cls)) {
                        property.IsUniqueKeyPart = false;
                        property.Unique = false;
                    }
                }
            }
        }

        #endregion

        #region ForeignKey Builder

        /// <summary>
        /// Associations are found by the old key's tables and columns, and then take the new key's
        /// delete action.
        /// </summary>
        public override void UpdateForeignKey(DbForeignKey oldForeignKey, DbForeignKey newForeignKey) {
            foreach (EntityAssociation assoc in this.FindMappedAssociations(oldForeignKey)) {
                this.SetEntityAssociationProperties(assoc, newForeignKey);
            }
        }

        protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association) {
            base.ConvertForeignKey(foreignKey, association);

            this.SetEntityAssociationProperties((EntityAssociation)association, foreignKey);
        }

        /// <summary>
        /// Maps the foreign key's delete action onto the association. Only Cascade sets
        /// CascadeInternal, and no case resets it. Any unlisted action becomes None.
        /// </summary>
        private void SetEntityAssociationProperties(EntityAssociation association, DbForeignKey foreignKey) {
            switch (foreignKey.DeleteAction) {
                case DbChangeAction.Cascade:
                    association.DeleteRule = AssociationDeleteAction.Cascade;
                    association.CascadeInternal = true;
                    break;
                case DbChangeAction.Restrict:
                    association.DeleteRule = AssociationDeleteAction.Restrict;
                    break;
                case DbChangeAction.NoAction:
                    association.DeleteRule = AssociationDeleteAction.NoAction;
                    break;
                case DbChangeAction.SetDefault:
                    association.DeleteRule = AssociationDeleteAction.SetDefault;
                    break;
                case DbChangeAction.SetNull:
                    association.DeleteRule = AssociationDeleteAction.SetNULL;
                    break;
                default:
                    association.DeleteRule = AssociationDeleteAction.None;
                    break;
            }
        }

        #endregion

        #region Procedure Builder

        /// <summary>
        /// Source is rebuilt from schema, package and name. Pipelined is only ever set here, never
        /// cleared. A return type is taken only for scalar functions.
        /// </summary>
        protected override void ConvertProcedure(DbProcedureBase procedure, Method method) {
            base.ConvertProcedure(procedure, method);
            EntityMethod entMethod = (EntityMethod) method;

            entMethod.Source = this.GetEntityMethodSource(procedure);

            if (procedure.FunctionType == FunctionType.Pipelined) {
                entMethod.Pipelined = true;
            }

            DbFunction dbFunction = procedure as DbFunction;
            if (dbFunction != null && dbFunction.FunctionType == FunctionType.Scalar) {
                entMethod.ReturnType = EntityDacTypeHelper.ToEntityType(dbFunction.ReturnDataType);
            }
        }

        /// <summary>
        /// Each part is quoted as needed and joined with dots. For example, schema S, package P and
        /// procedure F give S.P.F when schemas are supported and preserved and packages are
        /// supported. With PreserveSchemaName off, the result is P.F. The name itself is quoted
        /// with the extra argument set to true.
        /// </summary>
        private string GetEntityMethodSource(DbProcedureBase procedure) {
            StringBuilder source = new StringBuilder();
            bool isPackaged = TargetServer.IsPackagesSupported && procedure.Package != null && !string.IsNullOrEmpty(procedure.Package.Name);

            if (TargetServer.IsSchemasSupported && !string.IsNullOrEmpty(procedure.Schema.Name) && Model.Settings.PreserveSchemaName) {
                source.Append(TargetServer.QuoteIfNeed(procedure.Schema.Name) + ".");
            }

            if (isPackaged) {
                source.Append(TargetServer.QuoteIfNeed(procedure.Package.Name) + ".");
            }

            source.Append(TargetServer.QuoteIfNeed(procedure.Name, true));

            return source.ToString();
        }

        /// <summary>
        /// Two properties match when name, server data type, source and type are all equal. An
        /// argument that is not an EntityProperty throws.
        /// </summary>
        protected override bool SameComplexTypeProperties(Property source, Property target) {
            EntityProperty sourceProperty = source as EntityProperty;
            if (sourceProperty == null)
                throw new ArgumentNullException("sourceProperty");
            EntityProperty targetProperty = target as EntityProperty;
            if (targetProperty == null)
                throw new ArgumentNullException("targetProperty");
            return
              sourceProperty.Name == targetProperty.Name
              && sourceProperty.ServerDataType == targetProperty.ServerDataType
              && sourceProperty.Source == targetProperty.Source
              && object.Equals(sourceProperty.Type, targetProperty.Type);
        }

        /// <summary>
        /// Parameters whose server type is REF CURSOR, in any letter case, are skipped, so the
        /// method gets no parameter for them.
        /// </summary>
        protected override void AddProcedureParameter(Method method, DbProcedureParameter parameter) {
            if (!string.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
                base.AddProcedureParameter(method, parameter);
        }

        /// <summary>
        /// Source keeps the raw parameter name, unlike column properties, which are quoted.
        /// FindMappedParameters unquotes Source before it compares, so either form matches.
        /// </summary>
        protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter) {
            base.ConvertProcedureParameter(methodParam, dbParameter);
            EntityMethodParameter entMethodParam = (EntityMethodParameter) methodParam;

            entMethodParam.Source = dbParameter.Name;
            entMethodParam.Type = EntityDacTypeHelper.ToEntityType(dbParameter.DataType);
            entMethodParam.DbType = DataTypeGenerator.GetServerDataType(dbParameter);
        }


        #endregion


        #region Find Mapped Model Objects

        /// <summary>
        /// A table can map to several classes, so the single-object lookup is refused, and callers
        /// must use the multiple-object lookup.
        /// </summary>
        protected override ModelObjectBase GetMappedModelObject(DbObject dbObject) {
            throw new InvalidOperationException("Only GetMultipleMappedModelObjects() method can be used.");
        }

        /// <summary>
        /// Sends the object to the finder for its kind. Any kind not listed throws
        /// InvalidOperationException.
        /// </summary>
        protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject) {
            if (dbObject is DbTableBase) {
                return FindMappedClasses((DbTableBase)dbObject).OfType<ModelObjectBase>().ToList();
            } else if (dbObject is DbColumn) {
                return FindMappedProperties((DbColumn)dbObject).OfType<ModelObjectBase>().ToList();
            } else if (dbObject is DbForeignKey) {
                return FindMappedAssociations((DbForeignKey)dbObject).OfType<ModelObjectBase>().ToList();
            } else if (dbObject is DbProcedureBase) {
                return FindMappedMethods((DbProcedureBase)dbObject).OfType<ModelObjectBase>().ToList();
            } else if (dbObject is DbProcedureParameter) {
                return FindMappedParameters((DbProcedureParameter)dbObject).OfType<ModelObjectBase>().ToList();
            } else {
                throw new InvalidOperationException(string.Format("Unexpected DbObject type '{0}'.", dbObject.GetType().Name));
            }
        }

        /// <summary>
        /// Matches against the cached values, not against each class's Source. A class whose source
        /// failed to parse, or that has no source, is never returned.
        /// </summary>
        private List<EntityClass> FindMappedClasses(DbTableBase dbTable) {
            string tableSource = GetClassSource(dbTable.Schema.Name, dbTable.Name);
            bool caseSensitive = TargetServer.CaseSensitive;
            return this.classDetails
                .Where(f => string.Compare(f.Value, tableSource, !caseSensitive) == 0)
                .Select(fm => fm.Key)
                .OfType<EntityClass>()
                .ToList();
        }

        /// <summary>
        /// The child end (assoc.Child) must hold the child's foreign-key properties and the parent
        /// end the referenced key properties; each end's ParentClass is the opposite class. The
        /// matching is in both directions and ignores order. Foreign-key columns with no
        /// mapped property are left out, so partial mappings can still match on counts.
        /// </summary>
        private List<EntityAssociation> FindMappedAssociations(DbForeignKey dbForeignKey) {
            List<EntityAssociation> list = new List<EntityAssociation>();

            // Every pair of a class mapped to the foreign key's table and a class mapped to its
            // referenced table is tried. Each column contributes only its first matching property.
            foreach (EntityClass childClass in FindMappedClasses(dbForeignKey.Table)) {
                foreach (EntityClass parentClass in FindMappedClasses(dbForeignKey.ReferencedTable)) {
                    List<EntityProperty> childProperties = new List<EntityProperty>();
                    foreach (DbColumn fkColumn in dbForeignKey.Columns) {
                        EntityProperty childProperty = this.FindMappedProperties(fkColumn, childClass).FirstOrDefault();
                        if (childProperty != null) {
                            childProperties.Add(childProperty);
                        }
                    }

                    List<EntityProperty> parentProperties = new List<EntityProperty>();
                    foreach (DbColumn fkRefColumn in dbForeignKey.ReferencedColumns) {
                        EntityProperty parentProperty = this.FindMappedProperties(fkRefColumn, parentClass).FirstOrDefault();
                        if (parentProperty != null) {
                            parentProperties.Add(parentProperty);
                        }
                    }

                    foreach (EntityAssociation assoc in childClass.Model.Associations) {
                        // Equal counts together with the containment checks below make the
                        // property sets match. A candidate that fails any test is skipped without
                        // stopping the search.
                        if (assoc.Child.ParentClass == parentClass && assoc.Parent.ParentClass == childClass && assoc.Child.Properties.Count == childProperties.Count && assoc.Parent.Properties.Count == parentProperties.Count) {
                            bool tablePropsEqualed = true;
                            foreach (var prop in childProperties) {
                                if (!assoc.Child.Properties.Contains(prop)) {
                                    tablePropsEqualed = false;
                                    break;
                                }
                            }
                            if (tablePropsEqualed) {
                                foreach (var prop in parentProperties) {
                                    if (!assoc.Parent.Properties.Contains(prop)) {
                                        tablePropsEqualed = false;
                                        break;
                                    }
                                }
                            }
                            if (tablePropsEqualed) {
                                list.Add(assoc);
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Collects the column's properties across every class mapped to the column's owner table,
        /// which is cast to DbTableBase.
        /// </summary>
        private List<EntityProperty> FindMappedProperties(DbColumn column) {
            List<EntityProperty> list = new List<EntityProperty>();
            foreach (EntityClass cls in FindMappedClasses((DbTableBase)column.Owner)) {
                list.AddRange(this.FindMappedProperties(column, cls));
            }
            return list;
        }

        /// <summary>
        /// The property's Source is unquoted before it is compared with the bare column name, so
        /// quoted and unquoted sources both match.
        /// </summary>
        private List<EntityProperty> FindMappedProperties(DbColumn column, BaseClass cls) {
            bool caseSensitive = TargetServer.CaseSensitive;
            return cls.Properties
                .OfType<EntityProperty>()
                .Where(p => string.Compare(TargetServer.UnQuoteName(p.Source), column.Name, !caseSensitive) == 0)
                .ToList();
        }

        /// <summary>
        /// Each method's Source is parsed into schema, package and name. The schema is compared
        /// only when schemas are supported and preserved, and the package only when packages are
        /// supported. A procedure with no package is compared against an empty string. A Source
        /// that fails to parse skips that method.
        /// </summary>
        private List<EntityMethod> FindMappedMethods(DbProcedureBase procedure) {
            bool caseSensitive = TargetServer.CaseSensitive;
            List<EntityMethod> list = new List<EntityMethod>();
            foreach(EntityMethod mth in Model.Methods) {
                if (!string.IsNullOrEmpty(mth.Source)) {
                    try {
                        string schemaName, packageName, methodName;
                        TargetServer.ParseProcedureName(mth.Source, this.Model.Settings.PreserveSchemaName, out schemaName, out packageName, out methodName); 
                        if ((!TargetServer.IsSchemasSupported || !this.Model.Settings.PreserveSchemaName || string.Compare(schemaName, procedure.Schema.Name, !caseSensitive) == 0)
                            && (!TargetServer.IsPackagesSupported || string.Compare(packageName, procedure.Package != null ? procedure.Package.Name : string.Empty, !caseSensitive) == 0)
                            && string.Compare(methodName, procedure.Name, !caseSensitive) == 0)
                            list.Add(mth);
                    }
                    catch { }
                }
            }
            return list;
        }

        /// <summary>
        /// Looks for parameters only within the methods mapped to the parameter's procedure,
        /// matching their unquoted Source against the parameter's name.
        /// </summary>
        private List<EntityMethodParameter> FindMappedParameters(DbProcedureParameter parameter) {
            bool caseSensitive = TargetServer.CaseSensitive;
            List<EntityMethodParameter> list = new List<EntityMethodParameter>();
            foreach (EntityMethod method in this.FindMappedMethods(parameter.Procedure)) {
                list.AddRange(method.Parameters.OfType<EntityMethodParameter>().Where(p => string.Compare(TargetServer.UnQuoteName(p.Source), parameter.Name, !caseSensitive) == 0).ToList());
            }
            return list;
        }


        #endregion


    }
}
