/*
 * Reads NHibernate XML mappings into the context model, from mapping files, from embedded .hbm.xml
 * resources or from the designer's own model stream, and also formats index elements and values
 * for writing. Import and LoadModel both reset shared state, pass each stream through
 * LoadFromStream, and only then call ResolveReferences, so inheritance, relations and join keys
 * can point at classes read from any stream of the load. LoadFromStream walks the
 * hibernate-mapping root and hands each child to ReadClass, ReadSqlQuery, ReadFilterDef or
 * ReadTypeDef, which recurse into properties, columns, caches and filters. Readers push an
 * ErrorObject before their work and pop it in finally, so logged messages are keyed by the element
 * path where they arose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using EntityDeveloper.Mapping;
using EntityDeveloper.NHibernate.Serialization.Extensions;
using EntityDeveloper.Serialization;
using EntityDeveloper.TypeResovler;
using EntityDeveloper.Common;

namespace EntityDeveloper.NHibernate.Serialization
{
    /// <summary>
    /// Implements NHibernate metadata serialization
    /// </summary>
    public partial class HibernateModelSerializer : ModelSerializer
    {
        /// <summary>
        /// Writes the index element of an indexed collection, choosing its form from the index
        /// type. A complex type gives composite-index with one exported property per member; an
        /// entity class gives index-many-to-many; anything else gives a plain index, whose type
        /// attribute is written only when a type is set. Only the last two forms write the index
        /// columns, and the single WriteEndElement at the end closes whichever element was opened.
        /// </summary>
        private void WriteRelationIndex(XmlWriter writer, HibernateRelationProperty property)
        {
            if (property.IndexType is HibernateComplexType)
            {
                writer.WriteStartElement("composite-index");
                var type = (HibernateComplexType)property.IndexType;
                // When ReplaceAssembly is set, an empty assembly is passed to GetFullName instead
                // of the type's own assembly.
                string assembly = string.IsNullOrEmpty(ReplaceAssembly) ? type.Assembly : "";
                writer.WriteAttributeString("class", BaseClass.GetFullName(type.Name, type.Namespace, assembly));

                // Built once from the relation's IndexMappingKey and shared by every member, so
                // each member property is exported under the same index mapping key.
                var propertyKey = new PropertyMappingKey(property.IndexMappingKey);

                foreach (HibernateProperty subProperty in type.Properties)
                {
                    ExportProperty(writer, subProperty, propertyKey);        
                }
            }
            else
            {
                if (property.IndexType is HibernateClass)
                {
                    writer.WriteStartElement("index-many-to-many");
                    var type = (HibernateClass)property.IndexType;
                    string assembly = string.IsNullOrEmpty(ReplaceAssembly) ? type.Assembly : "";
                    writer.WriteAttributeString("class", BaseClass.GetFullName(type.Name, type.Namespace, assembly));
                }
                else
                {
                    writer.WriteStartElement("index");
                    if (property.IndexType != null)
                    {
                        writer.WriteAttributeString("type", GetColumnTypeName(property.IndexType));
                    }
                }

                // Both the many-to-many and the plain index forms take their columns from
                // GetIndexColumns, and each column is written as a child before the element is
                // closed.
                var columns = property.GetIndexColumns();

                foreach (HibernateColumn column in columns)
                {
                    ExportColumn(writer, column);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the lowercase spelling used in mapping XML, unlike bool.ToString, which gives
        /// True or False.
        /// </summary>
        private string BoolToText(bool value)
        {
            if (!value)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Turns an enum name into the dashed lowercase form used in mapping XML. Spaces are
        /// removed first, then a dash is inserted before each capital that follows a character
        /// other than a comma, and the result is lowercased. For example PascalcaseUnderscore
        /// becomes pascalcase-underscore, and a combined flags value printed as "ReadWrite,
        /// NonLazy" becomes "ReadWrite,NonLazy" and then read-write,non-lazy, with no dash after
        /// the comma.
        /// </summary>
        private string EnumToDashedName(Enum value)
        {
            Regex regex = new Regex("([^,])([A-Z])");
            string newName = value.ToString().Replace(" ", "");
            newName = regex.Replace(newName, "$1-$2").ToLower();
            return newName;
        }

        /// <summary>
        /// The default mode is written as its dashed name alone; any other mode gets a dot and the
        /// dashed PascalcaseUnderscore naming strategy appended, so a non-default mode is always
        /// written as its dashed name followed by .pascalcase-underscore.
        /// </summary>
        private string AccessModeToText(HibernateAccessMode mode)
        {
            if (mode == HibernateAccessMode.Default)
            {
                return EnumToDashedName(mode);
            }
            return EnumToDashedName(mode) + "." + EnumToDashedName(HibernateNamingStrategy.PascalcaseUnderscore);
        }

        /// <summary>
        /// Gives the type name written into a type attribute. Binary maps to Byte[], an enum type
        /// maps to a full name built from its namespace and an assembly, and anything else falls
        /// back to ToString. The result depends on the serializerMode field, which LoadFromStream
        /// sets, so the same enum can be named differently in XmlMapping and Model modes.
        /// </summary>
        private string GetColumnTypeName(object type, HibernateEnumStorageMode? enumStorageMode = null)
        {
            if (type is HibernateType && ((HibernateType)type) == HibernateType.Binary)
            {
                return "Byte[]";
            }
            if (type is HibernateEnumType)
            {
                // The assembly is empty when ReplaceAssembly is set; otherwise XmlMapping mode
                // uses AssemblyUsed and every other mode uses Assembly.
                var assembly = string.IsNullOrEmpty(ReplaceAssembly) ? serializerMode == HibernateSerializerMode.XmlMapping ?
                    ((HibernateEnumType)type).AssemblyUsed : ((HibernateEnumType)type).Assembly : "";

                var name = ((HibernateEnumType)type).Name;

                // An explicit storage mode from the caller wins; null falls back to the model's
                // DefaultEnumStorageMode.
                enumStorageMode = enumStorageMode.HasValue ? enumStorageMode.Value : Model.DefaultEnumStorageMode;
                // Only XmlMapping mode with string storage appends the suffix; for an enum named
                // Color this gives ColorEnumStringType in the enum's namespace instead of Color.
                if (serializerMode == HibernateSerializerMode.XmlMapping && enumStorageMode.Value == HibernateEnumStorageMode.String)
                {
                    name = name + "EnumStringType";
                }

                return BaseClass.GetFullName(name, ((HibernateEnumType)type).NamespaceUsed, assembly);
            }
            return type.ToString();
        }

        /// <summary>
        /// Loads mapping files first and then every embedded resource whose name ends in .hbm.xml,
        /// in any case, from the given assemblies, all into one model. References are resolved once
        /// at the end, so a class in one file can refer to a class in another. When ErrorLogEnabled
        /// is true a failing stream only adds its message to the log and loading continues;
        /// otherwise the first failure leaves Import before ResolveReferences runs.
        /// </summary>
        public void Import(IList<string> fileNames, IList<Assembly> resourceAssemblies, bool setDefaults)
        {
            Reset();

            foreach (string file in fileNames)
            {
                // The file name becomes the outermost error context, so every message logged while
                // reading this stream is keyed under it; the pop in finally keeps the stack
                // balanced even when reading fails.
                errorStack.Push(new ErrorObject("", file));

                try
                {
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        LoadFromStream(stream, HibernateSerializerMode.XmlMapping, setDefaults);
                        // Root defaults go to the model only from the first stream that loads
                        // without throwing; a stream that fails before this line leaves
                        // setDefaults unchanged, so the next stream gets the chance.
                        setDefaults = false;
                    }
                }
                catch (Exception e)
                {
                    if (ErrorLogEnabled)
                    {
                        // errorLog is indexed by the current error stack, so the message is filed
                        // under the file entry pushed above.
                        errorLog[errorStack].Messages.Add(e.Message);
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    errorStack.Pop();
                }
            }

            // Resource names come from GetManifestResourceNames, so embedded resources not ending
            // in .hbm.xml are skipped without being opened.
            foreach (var assembly in resourceAssemblies)
            {
                foreach (string file in assembly.GetManifestResourceNames())
                {
                    if (file.EndsWith(".hbm.xml", StringComparison.InvariantCultureIgnoreCase))
                    {
                        errorStack.Push(new ErrorObject("", file));

                        try
                        {
                            using (Stream stream = assembly.GetManifestResourceStream(file))
                            {
                                LoadFromStream(stream, HibernateSerializerMode.XmlMapping, setDefaults);
                                setDefaults = false;
                            }
                        }
                        catch (Exception e)
                        {
                            if (ErrorLogEnabled)
                            {
                                errorLog[errorStack].Messages.Add(e.Message);
                            }
                            else
                            {
                                throw;
                            }
                        }
                        finally
                        {
                            errorStack.Pop();
                        }
                   }   
                }
            }

            // Runs once after every stream, so the inheritance, relation and join-table data
            // gathered from all files is handled against the full set of classes read in this
            // load.
            ResolveReferences();
        }

        /// <summary>
        /// Reads a single designer model stream in Model mode and passes setDefaults as true, so
        /// its root defaults are applied to the model. No catch is placed here: an exception that
        /// no reader below logs reaches the caller, and ResolveReferences is then skipped.
        /// </summary>
        public override void LoadModel(Stream stream)
        {
            Reset();
            LoadFromStream(stream, HibernateSerializerMode.Model, true);
            ResolveReferences();
        }

        /// <summary>
        /// Starts a fresh error stack and log and empties the deferred component, inheritance and
        /// join-table lists. Those lists accumulate across every stream of one load, so without
        /// this call entries left from an earlier load would still be present when
        /// ResolveReferences runs.
        /// </summary>
        private void Reset()
        {
            errorStack = new Stack<ErrorObject>();
            errorLog = new ErrorLog(null, null);
            pendingComponents.Clear();
            inheritanceInfos.Clear();
            joinTableInfos.Clear();
        }

        private void ResolveReferences()
        {
           ApplyInheritanceKeys();
           FlushPendingRelations();
           MapAllProperties();
           ApplyJoinTableKeys();
        }

        /// <summary>
        /// Reads one hibernate-mapping document. serializerMode is stored in a field for the
        /// methods that format types, pendingFilters collects filter references only for the
        /// duration of this call, and mappingDefaults is replaced for each stream, so one file's
        /// root defaults never carry over into the next.
        /// </summary>
        private void LoadFromStream(Stream stream, HibernateSerializerMode serializerMode, bool setDefaults)
        {
            this.serializerMode = serializerMode;

            pendingFilters = new List<KeyValuePair<FilterKey, ModelObjectBase>>();

            try
            {
                using (XmlTextReader reader = new XmlTextReader(stream))
                {
                    // With no resolver and DTD processing set to Ignore, any DOCTYPE the file
                    // declares is neither fetched nor processed, and the document is parsed
                    // without it.
                    reader.XmlResolver = null;
                    reader.DtdProcessing = DtdProcessing.Ignore;

                    // Skips everything before the hibernate-mapping element; if the document has
                    // none, the loop ends at end of input.
                    while (reader.Read())
                    {
                        if (reader.Name == "hibernate-mapping")
                        {
                            break;
                        }
                    }

                    mappingDefaults = new MappingDefaults();

                    errorStack.Push(new ErrorObject("hibernate-mapping"));
                    try
                    {
                        // The first mapping read (the model file itself) gives the model its
                        // defaults, so its classes don't take them as their own.
                        ReaderContext root = new ReaderContext { Reader = reader, Context = new ModelContext { Model = Model, State = new ImportState { ApplyToModel = setDefaults, Serializer = this } } };
                        ReadAttributes(reader, root.ReadRootAttribute);
                    }
                    finally
                    {
                        errorStack.Pop();
                    }

                    // Each child of the root is dispatched by element name; class and all three
                    // subclass forms go to ReadClass with no inheritance info, and any other
                    // element name is ignored.
                    ReadNestedNodes(reader, delegate
                                                {
                                                    switch (reader.Name)
                                                    {
                                                        case "class":
                                                            ReadClass(reader, null);
                                                            break;

                                                        case "subclass":
                                                            ReadClass(reader, null);
                                                            break;

                                                        case "joined-subclass":
                                                            ReadClass(reader, null);
                                                            break;

                                                        case "union-subclass":
                                                            ReadClass(reader, null);
                                                            break;

                                                        case "sql-query":
                                                            ReadSqlQuery(reader);
                                                            break;

                                                        case "filter-def":
                                                            // Filter definitions join the model at once, so the
                                                            // pending references resolved below can match
                                                            // definitions from this stream and from earlier
                                                            // streams of the same load.
                                                            Model.Filters.Add(ReadFilterDef(reader));
                                                            break;

                                                        case "typedef":
                                                            Model.TypeDefs.Add(ReadTypeDef(reader));
                                                            break;
                                                    }
                                                });
                }

                // References are resolved only after the whole document is read, so a filter
                // element may come before the filter-def it names. A reference whose name matches
                // no definition is dropped without an error.
                foreach (KeyValuePair<FilterKey, ModelObjectBase> pair in pendingFilters)
                {
                    HibernateFilterDef def = Model.Filters.FirstOrDefault(delegate(HibernateFilterDef filterDef)
                                                                       {
                                                                           return filterDef.Name == pair.Key.Key;
                                                                       });

                    if (def != null)
                    {
                        HibernateFilter filter = new HibernateFilter(def);
                        // The reference's own condition replaces the filter's only when it is not
                        // empty; otherwise Condition stays as HibernateFilter was built from the
                        // definition.
                        if (!string.IsNullOrEmpty(pair.Key.Value))
                        {
                            filter.Condition = pair.Key.Value;
                        }

                        // Only classes and relation properties receive the filter; a pending
                        // reference owned by any other model object is left unapplied.
                        if (pair.Value is HibernateClass)
                        {
                            ((HibernateClass)pair.Value).Filter = filter;
                        }
                        else if (pair.Value is HibernateRelationProperty)
                        {
                            ((HibernateRelationProperty)pair.Value).Filter = filter;
                        }
                    }
                }
            }
            finally
            {
                // Because the list is cleared and nulled here, ReadFilterReference works only
                // while LoadFromStream is running; a call outside it would find no list.
                pendingFilters.Clear();
                pendingFilters = null;
            }
        }

        /// <summary>
        /// Creates one class from a class or subclass element, reads its attributes and child
        /// elements, and adds it to the model only after all of them are read. Two reserved names
        /// route the element to the complex-type or enum-type readers instead, and then no class is
        /// created. When inheritance info is passed, the new class is attached to it and the info
        /// is queued in inheritanceInfos for ResolveReferences.
        /// </summary>
        private void ReadClass(XmlReader reader, InheritanceInfo inheritance)
        {
            // entity-name takes precedence over name, and the reserved-name checks run only when
            // entity-name is absent, so an element with entity-name $ComplexTypes is read as an
            // ordinary class.
            string className = reader.GetAttribute("entity-name");
            if (string.IsNullOrEmpty(className))
            {
                className = StripPlusSign(reader.GetAttribute("name"));
                if (className == "$ComplexTypes")
                {
                    ReadComplexTypes(reader);
                    return;
                }
                if (className == "$EnumTypes")
                {
                    ReadEnumTypes(reader);
                    return;
                }
            }

            if (string.IsNullOrEmpty(className))
            {
                // A class with neither name gets one from NamesValidator based on Class, so a
                // nameless element still loads.
                className = NamesValidator.GetValidClassName(Model, "Class");
            }

            errorStack.Push(new ErrorObject(reader.Name, className));

            try
            {
                HibernateClass tclass = new HibernateClass();
                tclass.IntitializeModel(Model);

                try
                {
                    tclass.Name = className;
                }
                catch (EDApplicationException ex)
                {   // Skip class if such name already exists
                    // The early return sits inside the outer try, so the error entry is still
                    // popped, and the skipped class never reaches Model.AddClass.
                    if (ErrorLogEnabled)
                    {
                        errorLog[errorStack].Messages.Add(ex.Message);
                    }
                    else
                    {
                        throw;
                    }
                    return;
                }

                if (inheritance != null)
                {
                    // ToArray copies the current error context, because the stack is popped long
                    // before the queued entry is processed; the copy keeps this class's context
                    // available after that.
                    inheritance.derivedClass = tclass;
                    inheritance.errorObjects = errorStack.ToArray();
                    inheritanceInfos.Add(inheritance);
                }

                // Attributes map onto class properties one at a time. batch-size uses int.Parse
                // and lazy, mutable and the other flags use bool.Parse, so a malformed value
                // throws a FormatException out of ReadClass, with the error entry still popped.
                // Any attribute not listed is kept through SetCustomAttribute.
                ReadAttributes(reader, delegate
                                           {
                                               string value = reader.Value;
                                               switch (reader.Name)
                                               {
                                                   // entity-name and name were already consumed above;
                                                   // these empty cases stop them from falling through
                                                   // to the custom-attribute default.
                                                   case "entity-name":
                                                       break;

                                                   case "name":
                                                       break;

                                                   case "schema":
                                                       tclass.Schema = value;
                                                       break;

                                                   case "assembly":
                                                       tclass.Assembly = value;
                                                       break;

                                                   case "namespace":
                                                       tclass.Namespace = value;
                                                       break;

                                                   case "table":
                                                       tclass.Table = value;
                                                       break;

                                                   case "catalog":
                                                       tclass.Catalog = value;
                                                       break;

                                                   case "proxy":
                                                       tclass.Proxy = value;
                                                       break;

                                                   case "where":
                                                       tclass.Where = value;
                                                       break;

                                                   case "batch-size":
                                                       tclass.BatchSize = int.Parse(value);
                                                       break;

                                                   case "lazy":
                                                       tclass.Lazy = bool.Parse(value);
                                                       break;

                                                   case "mutable":
                                                       tclass.Mutable = bool.Parse(value);
                                                       break;

                                                   case "dynamic-update":
                                                       tclass.DynamicUpdate = bool.Parse(value);
                                                       break;

                                                   case "dynamic-insert":
                                                       tclass.DynamicInsert = bool.Parse(value);
                                                       break;

                                                   case "select-before-update":
                                                       tclass.SelectBeforeUpdate = bool.Parse(value);
                                                       break;

                                                   case "optimistic-lock":
                                                       tclass.OptimisticLock = ParseEnum<HibernateLockMode>(value);
                                                       break;

                                                   case "entity-mode":
                                                       tclass.EntityMode = value;
                                                       break;

                                                   case "rowid":
                                                       tclass.RowId = value;
                                                       break;

                                                   case "persister":
                                                       tclass.Persister = value;
                                                       break;

                                                   case "polymorphism":
                                                       // Only the exact values implicit and explicit are
                                                       // recognised; any other value leaves Polymorphism as
                                                       // it was.
                                                       if (value == "implicit")
                                                       {
                                                           tclass.Polymorphism = HibernatePolymorphism.Implicit;
                                                       }
                                                       else if (value == "explicit")
                                                       {
                                                           tclass.Polymorphism = HibernatePolymorphism.Explicit;
                                                       }
                                                       break;

                                                   default:
                                                       SetCustomAttribute(tclass, reader.Name, value);
                                                       break;
                                               }
                                           });

                // Values from the hibernate-mapping root fill in only what the class left empty,
                // and only when they differ from the model's own defaults, so under a root that
                // merely repeats the model defaults the class keeps its fields empty.
                HibernateContextModel model = Model;
                if (mappingDefaults.defaultName != model.DefaultAssembly && string.IsNullOrEmpty(tclass.Assembly))
                {
                    tclass.Assembly = mappingDefaults.defaultName;
                }
                if (mappingDefaults.defaultSchema != model.DefaultNamespace && string.IsNullOrEmpty(tclass.Namespace))
                {
                    tclass.Namespace = mappingDefaults.defaultSchema;
                }
                if (mappingDefaults.defaultAssembly != model.DefaultSchema && string.IsNullOrEmpty(tclass.Schema))
                {
                    tclass.Schema = mappingDefaults.defaultAssembly;
                }
                // Lazy is copied only when the class set no lazy attribute itself, which HasValue
                // on the nullable flag shows.
                if (mappingDefaults.Lazy != model.DefaultLazy)
                {
                    if (!tclass.Lazy.HasValue)
                    {
                        tclass.Lazy = mappingDefaults.Lazy;
                    }
                }

                // Child elements fill the class in document order. Properties are attached as they
                // are read, while filter references and join tables are recorded for passes that
                // run after the document or the whole load.
                ReadNestedNodes(reader, delegate
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "id":
                                                        // Id, version, timestamp and plain properties all go
                                                        // through ReadScalarProperty with an empty mapping key,
                                                        // so they map straight to the property's own column
                                                        // rather than to a component-specific mapping.
                                                        ReadScalarProperty(reader, tclass, null, new PropertyMappingKey());
                                                        break;

                                                    case "composite-id":
                                                        ReadIdentifier(reader, tclass);
                                                        break;

                                                    case "discriminator":
                                                        // The discriminator object belongs to the class and
                                                        // is filled in place rather than replaced.
                                                        ReadDiscriminator(reader, tclass.Discriminator);
                                                        break;

                                                    case "version":
                                                        // ReadScalarProperty already assigns VersionProperty, but
                                                        // only for a newly created property; assigning it
                                                        // here also covers a version element whose property
                                                        // already exists.
                                                        tclass.VersionProperty = ReadScalarProperty(reader, tclass, null, new PropertyMappingKey());
                                                        break;

                                                    case "timestamp":
                                                        ReadScalarProperty(reader, tclass, null, new PropertyMappingKey());
                                                        break;

                                                    case "property":
                                                        ReadScalarProperty(reader, tclass, null, new PropertyMappingKey());
                                                        break;

                                                    case "many-to-one":
                                                        ReadManyToOne(reader, tclass);
                                                        break;

                                                    case "one-to-one":
                                                        ReadOneToOne(reader, tclass);
                                                        break;

                                                    case "component":
                                                        // component and dynamic-component share one reader;
                                                        // the class is passed both as owner and as main
                                                        // class, and the component path starts empty.
                                                        ReadComponentProperty(reader, tclass, tclass, new PropertyMappingKey());
                                                        break;

                                                    case "dynamic-component":
                                                        ReadComponentProperty(reader, tclass, tclass, new PropertyMappingKey());
                                                        break;

                                                    case "bag":
                                                        // All five collection kinds share ReadCollection; no
                                                        // kind is passed, so only the reader's current
                                                        // element tells them apart.
                                                        ReadCollection(reader, tclass);
                                                        break;

                                                    case "set":
                                                        ReadCollection(reader, tclass);
                                                        break;

                                                    case "array":
                                                        ReadCollection(reader, tclass);
                                                        break;
                                                     
                                                    case "map":
                                                        ReadCollection(reader, tclass);
                                                        break;
                        
                                                    case "list":
                                                        ReadCollection(reader, tclass);
                                                        break;

                                                    case "subclass":
                                                        // A nested subclass is read as a separate class with
                                                        // no inheritance info, and it reaches the model
                                                        // before its parent, because the parent is added
                                                        // only after this loop ends.
                                                        ReadClass(reader, null);
                                                        break;

                                                    case "filter":
                                                        ReadFilterReference(reader, tclass);
                                                        break;

                                                    case "sql-query":
                                                        // Named queries may appear inside a class as well as
                                                        // at the root, and both places use ReadSqlQuery.
                                                        ReadSqlQuery(reader);
                                                        break;

                                                    case "join":
                                                        ReadJoinTable(reader, tclass);
                                                        break;

                                                    case "cache":
                                                        ReadCache(reader, tclass.Cache);
                                                        break;

                                                    case "synchronize":
                                                        // Table names are kept as one text, separated by
                                                        // semicolons.
                                                        tclass.SynchronizeTables = string.IsNullOrEmpty(tclass.SynchronizeTables) ? reader.GetAttribute("table") : tclass.SynchronizeTables + ";" + reader.GetAttribute("table");
                                                        break;
                                                }
                                            });

                // Adding the class last means a class whose children throw while being read never
                // reaches the model.
                Model.AddClass(tclass);
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Fills the class's cache object in place from usage, region and include. An unrecognised
        /// usage or include value leaves the earlier setting, and other attributes are ignored.
        /// </summary>
        private void ReadCache(XmlReader reader, HibernateCache cache)
        {
            errorStack.Push(new ErrorObject(reader.Name));

            try
            {
                ReadAttributes(reader, delegate
                                           {
                                               string value = reader.Value;
                                               switch (reader.Name)
                                               {
                                                   case "usage":
                                                       switch (value)
                                                       {
                                                           case "transactional":
                                                               cache.Usage = HibernateCacheUsage.Transactional;
                                                               break;

                                                           case "read-write":
                                                               cache.Usage = HibernateCacheUsage.ReadWrite;
                                                               break;

                                                           case "nonstrict-read-write":
                                                               cache.Usage = HibernateCacheUsage.NonstrictReadWrite;
                                                               break;

                                                           case "read-only":
                                                               cache.Usage = HibernateCacheUsage.ReadOnly;
                                                               break;
                                                       }
                                                       break;

                                                   case "region":
                                                       cache.Region = value;
                                                       break;

                                                   case "include":
                                                       switch (value)
                                                       {
                                                           case "all":
                                                               cache.IncludeMode = HibernateCacheInclude.All;
                                                               break;

                                                           case "non-lazy":
                                                               cache.IncludeMode = HibernateCacheInclude.NonLazy;
                                                               break;
                                                       }
                                                       break;
                                               }
                                           });
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Records a filter element for LoadFromStream to resolve once the document ends, paired
        /// with the object that owns it. A reference without filter-name is dropped; a missing
        /// filter-condition is stored as null, which later leaves the condition as built from the
        /// definition.
        /// </summary>
        private void ReadFilterReference(XmlReader reader, ModelObjectBase modelObject)
        {
            string filterName = null;
            string filterCondition = null;

            errorStack.Push(new ErrorObject(reader.Name));

            try
            {
                ReadAttributes(reader, delegate
                                           {
                                               switch (reader.Name)
                                               {
                                                   case "filter-name":
                                                       filterName = reader.Value;
                                                       break;

                                                   case "filter-condition":
                                                       filterCondition = reader.Value;
                                                       break;
                                               }
                                           });
            }
            finally
            {
                errorStack.Pop();
            }

            if (!string.IsNullOrEmpty(filterName))
            {
                pendingFilters.Add(
                        new KeyValuePair<FilterKey, ModelObjectBase>(
                            new FilterKey(filterName, filterCondition), modelObject));
            }
        }

        /// <summary>
        /// Reads a join element into a new join table held by a JoinKeyHolder for the class. The
        /// required table attribute is read before the error entry is pushed, so a missing table is
        /// reported under the class rather than under the join. Key columns go into the holder, and
        /// the holder is queued in joinTableInfos for ResolveReferences.
        /// </summary>
        private void ReadJoinTable(XmlReader reader, HibernateClass tclass)
        {
            var joinKeyHolder = new JoinKeyHolder(tclass);
            var joinTable = joinKeyHolder.joinTable;
            joinTable.Table = GetRequiredAttribute(reader, "table");

            errorStack.Push(new ErrorObject(reader.Name, joinTable.Table));
            try
            {
                this.ReadAttributes(reader, delegate
                                                {
                                                    string value = reader.Value;
                                                    switch (reader.Name)
                                                    {
                                                        case "table":
                                                            joinTable.Table = value;
                                                            break;

                                                        case "schema":
                                                            joinTable.Schema = value;
                                                            break;

                                                        case "catalog":
                                                            joinTable.Catalog = value;
                                                            break;

                                                        case "fetch":
                                                            // fetch and the two flags use the extension parsers
                                                            // with an explicit fallback value, unlike the
                                                            // bool.Parse calls in ReadClass.
                                                            joinTable.Fetch = value.ToEnum<HibernateRelationFetch>(HibernateRelationFetch.Select);
                                                            break;

                                                        case "inverse":
                                                            joinTable.Inverse = value.ToBool(false);
                                                            break;

                                                        case "optional":
                                                            joinTable.Optional = value.ToBool(false);
                                                            break;
                                                    }
                                                });

                this.ReadNestedNodes(reader, delegate
                                                 {
                                                     switch (reader.Name)
                                                     {
                                                         case "key":
                                                             ReadColumns(reader, joinKeyHolder.keyColumns);
                                                             break;
                                                     }
                                                 });
            }
            finally
            {
                errorStack.Pop();
            }

            // The join table is added to the class and queued only when reading finished; an
            // exception above skips both.
            tclass.JoinTables.Add(joinTable);
            joinTableInfos.Add(joinKeyHolder);
        }

        #region Discrimination
        /// <summary>
        /// Every discriminator attribute is passed by name to SetCustomAttribute, with no
        /// per-attribute handling here; the only child read is formula, whose text becomes the
        /// formula.
        /// </summary>
        private void ReadDiscriminator(XmlReader reader, HibernateDiscriminator discrimination)
        {
            errorStack.Push(new ErrorObject("discriminator"));

            try
            {
                this.ReadAttributes(reader, delegate
                                                {
                                                    this.SetCustomAttribute(discrimination, reader.Name, reader.Value);
                                                });

                this.ReadNestedNodes(reader, delegate
                                         {
                                             if (reader.Name == "formula")
                                             {
                                                 discrimination.Formula = reader.ReadString();
                                             }
                                         });
            }
            finally
            {
                errorStack.Pop();
            }
        }
        #endregion

        /// <summary>
        /// Reads property, many-to-one and component children of a grouping element straight into
        /// the class, as if they were its own children. Unlike ReadClass, scalar properties here
        /// get the class as mainClass, and any other child element is skipped.
        /// </summary>
        private void ReadClassContents(XmlReader reader, HibernateClass tclass, bool isNaturalId)
        {
            errorStack.Push(new ErrorObject(reader.Name));

            try
            {
                ReadNestedNodes(reader, delegate
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "property":
                                                        ReadScalarProperty(reader, tclass, tclass, new PropertyMappingKey());
                                                        break;

                                                    case "many-to-one":
                                                        ReadManyToOne(reader, tclass);
                                                        break;

                                                    case "component":
                                                        ReadComponentProperty(reader, tclass, tclass, new PropertyMappingKey());
                                                        break;
                                                }
                                            });
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Reads id, version, timestamp and property elements. A property the class already has by
        /// that name is reused and only its column data is read; otherwise a new one is created,
        /// typed from the element kind, the type attribute or the type resolver, and added to the
        /// class. When the mapping key carries a component path, the column is recorded as a
        /// component-specific mapping instead of changing the property's own column. Returns the
        /// property, new or reused.
        /// </summary>
        private HibernateProperty ReadScalarProperty(XmlReader reader, BaseClass bclass, Class mainClass, PropertyMappingKey propertyMappingKey)
        {
            string name;
            // id alone may omit name, and then the property is called Id; every other element must
            // carry a name.
            if (reader.Name == "id")
            {
                name = reader.GetAttribute("name");
                if (name == null)
                {
                    name = "Id";
                }
            }
            else
            {
                name = GetRequiredAttribute(reader, "name");
            }

            errorStack.Push(new ErrorObject(reader.Name, name));

            try
            {
                // Lookup is by exact name among the class's own properties; a match skips
                // creation, the first attribute pass and type resolution below.
                HibernateProperty property = (HibernateProperty)bclass.Properties.FirstOrDefault(delegate(Property p) { return p.Name == name; });

                if (property == null)
                {
                    bool typeRead = false;
                    property = new HibernateProperty();
                    property.ParentClass = bclass;
                    property.Name = name;
                    bclass.AddProperty(property);

                    // Kind-specific settings apply only to entity classes, not to complex types.
                    // timestamp and version set typeRead, so the resolver below does not replace
                    // their fixed types, though a type attribute read next still can.
                    if (bclass is HibernateClass)
                    {
                        switch (reader.Name)
                        {
                            case "id":
                                property.PrimaryKey = true;
                                break;

                            case "timestamp":
                                property.Type = HibernateType.Timestamp;
                                ((HibernateClass)bclass).VersionProperty = property;
                                typeRead = true;
                                break;

                            case "version":
                                property.Type = HibernateType.Int32;
                                ((HibernateClass)bclass).VersionProperty = property;
                                typeRead = true;
                                break;
                        }
                    }

                    ReadAttributes(reader, delegate
                                               {
                                                   switch (reader.Name)
                                                   {
                                                       case "type":
                                                           bool isNullable;
                                                           // An explicit type attribute marks the type as read
                                                           // and turns off the resolver lookup; the nullable
                                                           // flag from ResolveType is not used here.
                                                           property.Type = ResolveType(reader.Value, out isNullable);
                                                           typeRead = true;
                                                           break;

                                                       case "access":
                                                           property.Access = ParseAccessMode(reader.Value);
                                                           break;
                                                       default:
                                                           // The model file's designer attribute, written only when false.
                                                           if (reader.LocalName == "nullable")
                                                               property.Nullable = bool.Parse(reader.Value);
                                                           break;
                                                   }
                                               });

                    HibernateContextModel model = Model;
                    // A root-level access default is copied only when it differs from the model's
                    // default and the property has no access of its own, in the same way as the
                    // class-level defaults in ReadClass.
                    if (mappingDefaults.accessMode != model.DefaultAccess)
                    {
                        if (!property.Access.HasValue)
                        {
                            property.Access = mappingDefaults.accessMode;
                        }
                    }

                    // With a resolver present and no type from the mapping, the type and
                    // nullability come from the resolver, looked up by namespace, class name and
                    // property name.
                    if (TypeResolverManager != null && !typeRead)
                    {
                        // bclass must be an entity class or a complex type here; the namespace
                        // falls back to the model's default when the class has none.
                        string classNamespace = bclass is HibernateClass ? ((HibernateClass)bclass).Namespace : ((HibernateComplexType)bclass).Namespace;
                        if (string.IsNullOrEmpty(classNamespace))
                        {
                            classNamespace = Model.GetDefaultNamespace();
                        }

                        ResolverTypeInfo resolverTypeInfo = TypeResolverManager.ResolvePropertyType(classNamespace, bclass.Name, property.Name);
                        if (resolverTypeInfo != null)
                        {
                            // The resolver's nullability is applied first, and a non-nullable
                            // result also turns on ValidateRequired. If the type name then parses
                            // as a Hibernate type, its nullable flag can only set Nullable to
                            // true, never back to false.
                            property.Nullable = resolverTypeInfo.Nullable;
                            if (!property.Nullable)
                            {
                                property.ValidateRequired = true;
                            }

                            HibernateType hibernateType;
                            bool nullable;
                            if (HibernateTypes.TryParse(resolverTypeInfo.TypeName, out hibernateType, out nullable))
                            {
                                property.Type = hibernateType;
                                if (nullable)
                                {
                                    property.Nullable = nullable;
                                }
                            }
                        }
                    }
                }

                bool columnRead = false;
                HibernateColumn column;
                // Inside a component, where the path is not empty, the column is a clone of the
                // shared mapping source, so the edits below stay local to this mapping; at the top
                // level the property's own column object is edited in place.
                if (propertyMappingKey.PropertyPath.Count > 0)
                {
                    column = (HibernateColumn)property.PropertyMapping.Source.Clone();
                }
                else
                {
                    column = property.Column;
                }

                // The first pass left the reader on an attribute, so it is moved back to the
                // element before the column attribute is read and the children are entered. This
                // second pass runs for new and reused properties alike.
                reader.MoveToElement();
                ReadAttributes(reader, delegate
                                           {
                                               switch (reader.Name)
                                               {
                                                   case "column":
                                                       column.Name = reader.Value;
                                                       columnRead = true;
                                                       break;
                                               }
                                           });

                ReadNestedNodes(reader, delegate
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "column":
                                                        ReadColumn(reader, column);
                                                        columnRead = true;
                                                        break;
                                                    case "generator":
                                                        // A generator child is honoured only for a primary
                                                        // key property. For a reused property, PrimaryKey
                                                        // comes from how it was first read, not from this
                                                        // element.
                                                        if (property.PrimaryKey)
                                                            property.IdGenerator = LoadIdGenerator(reader);
                                                        break;
                                                }
                                            });

                // Component-scoped reads add a PropertyMappingValue to SpecificSource. With a
                // column, the value ties the key and main class to the cloned column; without one
                // it is built with no column. For example, a component property City read with
                // column CUST_CITY points its value at a clone named CUST_CITY, while the base
                // column keeps its own name.
                if (propertyMappingKey.PropertyPath.Count > 0)
                {
                    PropertyMappingValue mappingValue;
                    if (columnRead)
                    {
                        mappingValue = new PropertyMappingValue(propertyMappingKey, mainClass, property, column);
                    }
                    else
                    {
                        mappingValue = new PropertyMappingValue(propertyMappingKey, mainClass, property);
                    }
                    property.PropertyMapping.SpecificSource.Add(mappingValue);
                }

                return property;
            }
            finally
            {
                errorStack.Pop();
            }
        }

        #region Components

        /// <summary>
        /// Returns null unless the reader is on a generator element; otherwise the generator is
        /// created from the class attribute.
        /// </summary>
        protected override IdGenerator LoadIdGenerator(XmlReader reader)
        {
            IdGenerator result = null;

            if (reader.Name == "generator")
            {
                string className = reader.GetAttribute("class");
                result = HibernateGenerators.CreateGenerator(className);
                // The param children become the generator's parameters; the reader ends after the
                // generator.
                ReadNestedNodes(reader, new GeneratorParamReader { Reader = reader, Generator = result }.ReadGeneratorParam);
            }

            return result;
        }
        #endregion

        #region Package Definitions

        /// <summary>
        /// Handles the reserved $ComplexTypes element; each child goes to a ComplexTypesState that
        /// holds the reader and this serializer.
        /// </summary>
        private void ReadComplexTypes(XmlReader reader)
        {
            ReadNestedNodes(reader, new ComplexTypesState { Reader = reader, Serializer = this }.ReadComponentAttribute);
        }

        /// <summary>
        /// Handles the reserved $EnumTypes element in the same way, through an EnumTypeReader.
        /// </summary>
        private void ReadEnumTypes(XmlReader reader)
        {
            ReadNestedNodes(reader, new EnumTypeReader { Reader = reader, Serializer = this }.ReadEnumTypeElement);
        }

        /// <summary>
        /// Builds a filter definition from its name and condition attributes and from each
        /// filter-param child, whose name and resolved type become a parameter. A self-closing
        /// element returns at once, since reading on would move into the following siblings.
        /// Otherwise the loop stops at the filter-def end tag, and other children are skipped.
        /// </summary>
        private HibernateFilterDef ReadFilterDef(XmlReader reader)
        {
            HibernateFilterDef filter = new HibernateFilterDef(Model);

            ReadAttributes(reader, delegate
                                       {
                                           switch (reader.Name)
                                           {
                                               case "name":
                                                   filter.Name = reader.Value;
                                                   break;

                                               case "condition":
                                                   filter.Condition = reader.Value;
                                                   break;
                                           }
                                       });

            if (reader.IsEmptyElement)
            {
                return filter;
            }

            HibernateFilterDefParameter param = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "filter-param")
                        {
                            param = new HibernateFilterDefParameter(filter);
                            ReadAttributes(reader, delegate
                                                       {
                                                           switch (reader.Name)
                                                           {
                                                               case "name":
                                                                   param.Name = reader.Value;
                                                                   break;

                                                               case "type":
                                                                   bool isNullable;
                                                                   // The resolved type is stored as text through
                                                                   // Convert.ToString, so a null result becomes an
                                                                   // empty string.
                                                                   param.Type = Convert.ToString(ResolveType(reader.Value, out isNullable));
                                                                   break;
                                                           }
                                                       }); 

                            filter.Parameters.Add(param);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == "filter-param")
                        {
                            param = null;
                        }
                        if (reader.Name == "filter-def")
                        {
                            return filter;
                        }
                        break;
                }
            }

            return filter;
        }

        /// <summary>
        /// Builds a type definition from name and class, plus default parameter values from param
        /// children. A param with a non-empty name is added, and its trimmed text or CDATA becomes
        /// its value. A nameless param is still tracked, so its text is read, but that object is
        /// never added. Reading stops at the typedef end tag.
        /// </summary>
        private HibernateTypeDef ReadTypeDef(XmlReader reader)
        {
            HibernateTypeDef typeDef = new HibernateTypeDef(Model);

            ReadAttributes(reader, delegate
                                       {
                                           switch (reader.Name)
                                           {
                                               case "name":
                                                   typeDef.Name = reader.Value;
                                                   break;

                                               case "class":
                                                   typeDef.FullTypeName = reader.Value;
                                                   break;
                                           }
                                       });

            if (reader.IsEmptyElement)
            {
                return typeDef;
            }

            HibernateTypeDefParameterValue param = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "param")
                        {
                            param = new HibernateTypeDefParameterValue(typeDef);

                            string name = reader.GetAttribute("name");
                            if (!string.IsNullOrEmpty(name))
                            {
                                param.Name = name;
                                typeDef.DefaultParameterValues.Add(param);                         
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == "param")
                        {
                            param = null;
                        }
                        if (reader.Name == "typedef")
                        {
                            return typeDef;
                        }
                        break;

                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        if (param != null)
                        {
                            // When a value is split across several text or CDATA nodes, each node
                            // overwrites the last, so only the final piece is kept.
                            param.Value = reader.Value.Trim();                      
                        }
                        break;
                }
            }

            return typeDef;
        }
        #endregion

        #region Queries
        /// <summary>
        /// Reads a sql-query element into a new method: attributes first, then the SQL text and the
        /// query-param, synchronize, return-scalar, return, documentation and attribute children.
        /// Each child element is read under its own try, so with ErrorLogEnabled a failing child is
        /// logged and the next node is still read. Reading stops at the sql-query end tag, compared
        /// without regard to case.
        /// </summary>
        private HibernateMethod ReadSqlQuery(XmlReader reader)
        {
            HibernateMethod method = new HibernateMethod();
            method.IntitializeModel(Model);
            ReadAttributes(reader, delegate
                                       {
                                           string value = reader.Value;
                                           switch (reader.Name)
                                           {
                                               case "name":
                                                   method.Name = value;
                                                   break;

                                               case "cachable":
                                                   method.Cacheable = bool.Parse(value);
                                                   break;

                                               case "cache-region":
                                                   method.CacheRegion = value;
                                                   break;

                                               case "fetch-size":
                                                   method.FetchSize = int.Parse(value);
                                                   break;

                                               case "flush-mode":
                                                   method.FlushMode = value.ToEnum<HibernateFlushMode>(HibernateFlushMode.Auto);
                                                   break;

                                               case "read-only":
                                                   method.ReadOnly = bool.Parse(value);
                                                   break;

                                               case "timeout":
                                                   method.Timeout = int.Parse(value);
                                                   break;

                                               case "callable":
                                                   method.IsCallable = value.ToBool(false);
                                                   // A callable query takes its procedure name from the
                                                   // element's name attribute, read directly so
                                                   // attribute order does not matter; a non-empty
                                                   // Procedure then keeps the body text from being
                                                   // stored as SQL.
                                                   if (method.IsCallable)
                                                   {
                                                       method.Procedure = reader.GetAttribute("name");
                                                   }
                                                   break;

                                               //Custom attributes
                                               case "count":
                                                   method.IsCountable = value.ToBool(false);
                                                   break;

                                               default:
                                                   SetCustomAttribute(method, reader.Name, value);
                                                   break;
                                           }
                                       });

            // A self-closing query has no body or children, so it returns with its attributes
            // only.
            if (reader.IsEmptyElement)
            {
                return method;
            }

            reader.MoveToElement();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        // Each text or CDATA node overwrites SQL, so text split around a child
                        // element keeps only its last piece, trimmed.
                        if (string.IsNullOrEmpty(method.Procedure))
                        {
                            method.SQL = reader.Value.Trim();
                        }
                        break;

                    case XmlNodeType.Element:
                        try
                        {
                            switch (reader.Name)
                            {
                                case "query-param":
                                    {
                                        var param = ReadQueryParameter(reader);
                                        param.ParentMethod = method;
                                        method.Parameters.Add(param);
                                    }
                                    break;

                                case "synchronize":
                                    {
                                        // Tables accumulate into one semicolon-separated text, as
                                        // in ReadClass; an empty table attribute is skipped, so
                                        // two elements naming A and B give A;B.
                                        string table = reader.GetAttribute("table");
                                        if (!string.IsNullOrEmpty(table))
                                        {
                                            if (!string.IsNullOrEmpty(method.SynchronizeTables))
                                            {
                                                method.SynchronizeTables += ";";
                                            }
                                            method.SynchronizeTables += table;
                                        }
                                        break;
                                    }

                                case "return-scalar":
                                    {
                                        bool isNullable;
                                        method.ReturnType = ResolveType(reader.GetAttribute("type"), out isNullable);
                                        break;
                                    }

                                case "return":
                                    {
                                        // The return type is looked up by qualified full name,
                                        // among complex types first and then classes; if neither
                                        // matches, the plain class name string is kept. A missing
                                        // class attribute gives the literal (None).
                                        string className = StripPlusSign(reader.GetAttribute("class"));
                                        if (string.IsNullOrEmpty(className))
                                        {
                                            method.ReturnType = "(None)";
                                        }
                                        else
                                        {
                                            string fullName = QualifyClassName(className);

                                            ComplexType returnComplexType = Model.ComplexTypes.FirstOrDefault(delegate(ComplexType type) { return type.FullName == fullName; });
                                            object returnObject = returnComplexType;
                                            method.ReturnType = returnComplexType;

                                            if (returnObject == null)
                                            {
                                                returnObject = Model.Classes.FirstOrDefault(delegate(Class type) { return type.FullName == fullName; });
                                            }

                                            if (returnObject == null)
                                            {
                                                returnObject = className;
                                            }

                                            method.ReturnType = returnObject;
                                        }

                                        // Per-column mappings are read only when the method
                                        // enables result type mapping details; ReadReturnMappings
                                        // consumes the children of the return element.
                                        if (method.IsResultTypeMappingDetailsEnabled)
                                        {
                                            ReadReturnMappings(reader, method);
                                        }

                                        string returnAlias = reader.GetAttribute("alias");
                                        if (!string.IsNullOrEmpty(returnAlias))
                                        {
                                            method.ReturnAlias = returnAlias;                                       
                                        }

                                        break;
                                    }

                                default:
                                    // Other children are matched by local name, so Documentation
                                    // and Attributes are read whatever prefix they carry.
                                    switch (reader.LocalName)
                                    {
                                        case "Documentation":
                                            ReadDocumentation(reader, method.Documentation);
                                            break;

                                        case "Attributes":
                                            LoadModelObjectAttributes(reader, method);
                                            break;
                                    }
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // With logging on, the message goes under the current error context
                            // and reading continues with the next node; otherwise the exception
                            // leaves ReadSqlQuery.
                            if (ErrorLogEnabled)
                            {
                                errorLog[errorStack].Messages.Add(e.Message);
                            }
                            else
                            {
                                throw;
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (string.Equals(reader.LocalName, "sql-query", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return method;
                        }
                        break;
                }
            }

            return method;
        }

        /// <summary>
        /// Reads a query-param's name and resolved type into a new parameter; the caller sets its
        /// parent method.
        /// </summary>
        private HibernateParameter ReadQueryParameter(XmlReader reader)
        {
            HibernateParameter param = new HibernateParameter();

            errorStack.Push(new ErrorObject(reader.Name));

            try
            {
                ReadAttributes(reader, delegate
                {
                    switch (reader.Name)
                    {
                        case "name":
                            param.Name = reader.Value;
                            break;

                        case "type":
                            bool isNullable;
                            param.Type = ResolveType(reader.Value, out isNullable);
                            break;
                    }
                });
            }
            finally
            {
                errorStack.Pop();
            }

            return param;
        }

        /// <summary>
        /// Reads return-property children of a return element and sets custom column names in the
        /// method's result mappings. The method's return type must already be a model class or
        /// complex type, since it is cast to BaseClass. A column attribute on return-property maps
        /// the property directly; return-column children map one column each and, for a
        /// complex-typed property, fill its members by name or by position.
        /// </summary>
        private void ReadReturnMappings(XmlReader reader, Method method)
        {
            if (!reader.IsEmptyElement)
            {
                BaseClass returnType = (BaseClass)method.ReturnType;

                Property propertyModel = null;
                int columnIndex = -1;
                while (reader.Read())
                {
                    string nodeName = reader.Name;

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (nodeName == "return-property")
                            {
                                string propName = reader.GetAttribute("name");
                                if (string.IsNullOrEmpty(propName))
                                {
                                    break;
                                }

                                // Stored procedures look the property up among the return type's
                                // declared properties; other methods search AllProperties, which
                                // needs the return type to be a Class.
                                Property foundProperty = (method.MethodType == MethodType.StoredProcedure) ?
                                     returnType.Properties.FirstOrDefault(delegate(Property prop) { return prop.Name == propName; }) :
                                     ((Class) returnType).AllProperties.FirstOrDefault(delegate(Property prop) { return prop.Name == propName; });

                                if (foundProperty == null)
                                {
                                    break;
                                }

                                propertyModel = foundProperty;
                                // Finding a property starts a new column sequence, so its first
                                // return-column gets index 0.
                                columnIndex = -1;

                                string returnColumnName = reader.GetAttribute("column");
                                if (string.IsNullOrEmpty(returnColumnName))
                                {
                                    break;
                                }

                                if (!foundProperty.IsComplexType)
                                {
                                    // First throws when no result mapping has a property with this
                                    // name; the exception reaches ReadSqlQuery's per-element
                                    // handler, which logs or rethrows it.
                                    method.ResultTypeMapping.ResultPropertyMappings.First(delegate(MethodResultPropertyMapping mapping)
                                                                                              {
                                                                                                  return ((HibernateProperty)mapping.Property).Name == propName;
                                                                                              }).SetCustomPropertyMapping(returnColumnName);
                                }
                                else
                                {
                                    method.ResultTypeMapping.ResultPropertyMappings.First(delegate(MethodResultPropertyMapping mapping)
                                                                                              {
                                                                                                  return ((HibernateProperty)mapping.Property).Name == propName;
                                                                                              }).SetCustomPropertyMapping(returnColumnName);
                                }
                                break;
                            }

                            if ((nodeName == "return-column") && propertyModel != null)
                            {
                                // The index counts every return-column of the current property,
                                // including nameless ones, so a nameless column still takes up a
                                // position.
                                columnIndex++;

                                string returnColumnName = reader.GetAttribute("name");
                                if (!string.IsNullOrEmpty(returnColumnName))
                                {
                                    if (!propertyModel.IsComplexType)
                                    {
                                        method.ResultTypeMapping.ResultPropertyMappings.First(delegate(MethodResultPropertyMapping mapping)
                                                                                                  {
                                                                                                      return ((HibernateProperty)mapping.Property) == propertyModel;
                                                                                                  }).SetCustomPropertyMapping(returnColumnName);
                                    }
                                    else
                                    {
                                        // For a complex-typed property, a namespaced property
                                        // attribute names the target member; without it, the
                                        // column's position picks the member. With members Street
                                        // and City, a second return-column lacking that attribute
                                        // has index 1 and maps City. Members that are complex
                                        // themselves are skipped, and a member with no result
                                        // mapping is ignored.
                                        string propRefName = reader.GetAttribute("property", "http://devart.com/schemas/EntityDeveloper/1.0");

                                        Property hbMappingProperty = null;
                                        if (!string.IsNullOrEmpty(propRefName))
                                        {
                                            hbMappingProperty = ((ComplexType)propertyModel.Type).Properties.FirstOrDefault(delegate(Property prop) { return prop.Name == propRefName; });
                                        }
                                        else if (columnIndex >= 0 && columnIndex < ((ComplexType) propertyModel.Type).Properties.Count)
                                        {
                                            hbMappingProperty = ((ComplexType) propertyModel.Type).Properties[columnIndex];
                                        }

                                        if (hbMappingProperty != null && !hbMappingProperty.IsComplexType)
                                        {
                                            MethodResultPropertyMapping propMapping = method.ResultTypeMapping.ResultPropertyMappings.FirstOrDefault(delegate(MethodResultPropertyMapping mapping) { return ((HibernateProperty)mapping.Property) == hbMappingProperty; });
                                            if (propMapping != null)
                                            {
                                                propMapping.SetCustomPropertyMapping(returnColumnName);
                                            }
                                        }
                                    }
                                }
                            }
                            break;

                        case XmlNodeType.EndElement:
                            // Leaving a return-property clears the current property, so
                            // return-column elements outside any return-property are ignored.
                            if (nodeName == "return-property")
                            {
                                propertyModel = null;
                                columnIndex = -1;
                            }

                            // Stops at the end of the return element, or at the end of the
                            // enclosing sql-query.
                            if (nodeName == "return" || nodeName == "sql-query")
                            {
                                return;
                            }
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
