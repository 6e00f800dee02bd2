/*
 * Supplies NHibernate-specific model actions: moving a relation property into a complex type,
 * building select text per query type, importing mappings, reconciling filter definitions on paste
 * and turning associations into table-per-type inheritances. Importing runs in two stages. The
 * one-argument ImportMappingFiles sorts its inputs by extension into loose .hbm.xml files,
 * assemblies with embedded .hbm.xml resources, and type resolvers for assemblies and C#/VB
 * sources. It then hands them to the three-argument overload of the provider registered for Model,
 * which runs HibernateModelSerializer.Import inside one undo transaction and returns its error
 * log.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.NHibernate.Serialization;
using System.Xml;
using System.Linq;
using EntityDeveloper.TypeResovler;
using EntityDeveloper.Mapping;
using System.Reflection;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Provides specific Nhibernate methods.
    /// </summary>
	public class HibernateActionProvider : ModelActionProvider
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="HibernateActionProvider"/> class.
        /// </summary>
        public HibernateActionProvider()
        {
        }

        /// <summary>
        /// Moves the source property to the destination class as a new relation property and updates relation Property mappings.
        /// </summary>
        /// <param name="relationProperty">The source relation.</param>
        /// <param name="destClass">The destination class.</param>
        /// <param name="parentProperty">The parent property.</param>
        protected override void MoveRelationProperty(RelationProperty relationProperty, BaseClass destClass, Property parentProperty)
        {
            // The cast requires an NHibernate relation property; moving the parent side of a
            // components collection is refused before anything changes.
            var relProp = (HibernateRelationProperty)relationProperty;
            if (relProp.IsParentOfComponentsCollection)
                throw new EDApplicationException("It is not allowed to move the parent property of a collection of components.");
            // Moving onto its own class does nothing, and a destination that is not a ComplexType
            // is silently ignored.
            if (relationProperty.ParentClass == destClass)
                return;

            if (!(destClass is ComplexType)) return;
            ComplexType destCt = (ComplexType)destClass;

            HibernateAssociation association = (HibernateAssociation)relProp.Association;
            
            // After the move, only the moved side is generated, and the opposite side's relation
            // class points at the destination complex type.
            relProp.Generate = true;
            relProp.OppositeRelationProperty.Generate = false;

            // The mapping is moved under the given parent property, which must be a
            // MapableProperty for this cast.
            relProp.RelationPropertyMapping.MovePropertyMapping((MapableProperty)parentProperty);
            relProp.OppositeRelationProperty.RelationClass = destCt;
        }

        /// <summary>
        /// Moves the property mapping to the destination object.
        /// </summary>
        /// <param name="baseProperty">The base property.</param>
        /// <param name="destProperty">The destination property.</param>
        /// <param name="parentProperty">The parent property.</param>
        protected override void MovePropertyMapping(Property baseProperty, Property destProperty, Property parentProperty)
        {
            base.MovePropertyMapping(baseProperty, destProperty, parentProperty);            
        }

        /// <inheritdoc />
        public override string GetSelectClass(Class cls, QueryType queryType)
        {
            // Stateless queries get only the from clause, HQL gets a full query expression, and
            // every other query type uses the base text.
            if (queryType == QueryType.Stateless)
                return HibernateQueryInvoker.BuildFromClause(cls);
            else if (queryType == QueryType.HQL)
                return HibernateQueryInvoker.BuildQueryExpression(cls);

            return base.GetSelectClass(cls, queryType);
        }

        /// <summary>
        /// Imports NHibernate mapping files and creates model object from them.
        /// </summary>
        /// <param name="fileNames">The list of file names of mapping files to import.</param>
        /// <returns>The error log created during the import.</returns>
        public ErrorLog ImportMappingFiles(IList<string> fileNames)
        {
            // An empty list returns null rather than an error log, so callers must handle null.
            if (fileNames.Count == 0)
                return null;

            List<Assembly> resourceAssemblies = new List<Assembly>();
            List<string> mappingFiles = new List<string>();

            TypeResolverManager typeResolverManager = new TypeResolverManager();

            foreach (string fileName in fileNames)
            {
                // The extension is lower-cased, so "A.DLL" matches too; "x.hbm.xml" yields ".xml"
                // and reaches the default branch, which checks the full suffix.
                switch (System.IO.Path.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".dll":
                    case ".exe":
                        {
                            // Every loaded assembly becomes a type resolver, but it counts as a
                            // mapping source only if one of its manifest resource names ends with
                            // .hbm.xml, in any case.
                            Assembly assembly = Assembly.LoadFrom(fileName);
                            typeResolverManager.RegisterTypeResolver(new AssemblyTypeResolver(assembly));

                            if (assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(".hbm.xml", StringComparison.InvariantCultureIgnoreCase)) != null)
                            {
                                resourceAssemblies.Add(assembly);
                            }
                        }
                        break;
                    case ".csproj":
                    case ".vbproj":
                        {
                            // From a project file, the .hbm.xml entries become mapping files and
                            // the .cs/.vb entries feed one shared source resolver.
                            List<string> files = this.ReadProjectFile(fileName);

                            //add mapping xml files
                            mappingFiles.AddRange(files.Where(f => f.EndsWith(".hbm.xml", StringComparison.InvariantCultureIgnoreCase)));

                            //add source code files to type resolvers                            
                            typeResolverManager.RegisterTypeResolver(
                                new SourceFilesTypeResolver(files.Where(f => string.Equals(System.IO.Path.GetExtension(f), ".vb", StringComparison.InvariantCultureIgnoreCase) ||
                                                                     string.Equals(System.IO.Path.GetExtension(f), ".cs", StringComparison.InvariantCultureIgnoreCase)).ToList()));
                        }
                        break;
                    case ".cs":
                    case ".vb":
                        {
                            typeResolverManager.RegisterTypeResolver(new SourceFilesTypeResolver(new List<string> { fileName }));
                        }
                        break;
                    default:
                        // Files with any other extension are skipped unless they end with
                        // .hbm.xml.
                        if (fileName.EndsWith(".hbm.xml", StringComparison.InvariantCultureIgnoreCase))
                            mappingFiles.Add(fileName);
                        break;
                }
            }

            // Supplying only source files or assemblies without mapping resources ends here with
            // an exception, so nothing is imported.
            if (mappingFiles.Count == 0 && resourceAssemblies.Count == 0)
                throw new EDApplicationException("No files with NHibernate mapping are added.");

            // The work is handed to the provider that Services returns for Model, which is not
            // necessarily this instance.
            HibernateActionProvider hap = (HibernateActionProvider)Services.GetActionProvider(Model);
            return hap.ImportMappingFiles(mappingFiles, resourceAssemblies, typeResolverManager);
        }

        /// <summary>
        /// Imports NHibernate mapping files and creates model object from them.
        /// </summary>
        /// <param name="fileNames">The list of file names of mapping files to import.</param>
        /// <returns>The error log created during the import.</returns>
        public ErrorLog ImportMappingFiles(IList<string> fileNames, IList<Assembly> resourceAssemblies, TypeResovler.TypeResolverManager typeResolverManager)
        {
            // With no mapping files and no resource assemblies, null is returned and the model is
            // untouched.
            if (fileNames.Count > 0 || resourceAssemblies.Count > 0)
            {
                HibernateModelSerializer serializer = new HibernateModelSerializer();
                ((IModelContainer)serializer).Initialize(Model);
                serializer.TypeResolverManager = typeResolverManager;

                serializer.ErrorLogEnabled = true;                

                // The whole import runs as one undo step named "Import Mapping".
                UndoHelper.ExecuteInTransaction("Import Mapping", delegate
                {
                    serializer.Import(fileNames, resourceAssemblies, true);
                    return true;
                });

                // The log collects problems met during Import and is returned to the caller.
                return serializer.ErrorLog;
            }
            return null;
        }

        /// <summary>
        /// Parses project file in order to detect .hbm.xml and source code file names.
        /// </summary>
        /// <param name="projectFileName">Project file name.</param>
        /// <returns>The list of detected files.</returns>
        private List<string> ReadProjectFile(string projectFileName)
        {
            List<string> files = new List<string>();

            // Include paths are resolved against the project file's directory.
            string path = System.IO.Path.GetDirectoryName(projectFileName);

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(projectFileName);

            // Every ItemGroup anywhere in the document is scanned, and child element and attribute
            // names are compared without regard to case.
            foreach (System.Xml.XmlNode node in doc.GetElementsByTagName("ItemGroup"))
            {
                foreach (System.Xml.XmlNode child in node.ChildNodes)
                {
                    if (string.Equals(child.Name, "Compile", StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (System.Xml.XmlAttribute attr in child.Attributes)
                        {
                            // Unlike the filters in ImportMappingFiles, this suffix test is
                            // case-sensitive; ".CS" or ".VB" entries are skipped.
                            if (string.Equals(attr.Name, "Include", StringComparison.InvariantCultureIgnoreCase) &&
                                !string.IsNullOrEmpty(attr.Value) && (attr.Value.EndsWith(".vb") || attr.Value.EndsWith(".cs")))
                            {
                                string fileName = ModelUtils.GetFullFileName(attr.Value, path);
                                files.Add(fileName);
                                // Only the first matching Include attribute of an item is taken.
                                break;
                            }
                        }
                    }

                    if (string.Equals(child.Name, "EmbeddedResource", StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (System.Xml.XmlAttribute attr in child.Attributes)
                        {
                            // Only embedded resources whose path ends with .hbm.xml, in exact
                            // case, are returned.
                            if (string.Equals(attr.Name, "Include", StringComparison.InvariantCultureIgnoreCase) &&
                                !string.IsNullOrEmpty(attr.Value) && attr.Value.EndsWith(".hbm.xml"))
                            {
                                string fileName = ModelUtils.GetFullFileName(attr.Value, path);
                                files.Add(fileName);
                                break;
                            }
                        }
                    }                    
                }
            }

            return files;
        }


        /// <inheritdoc />
        protected override void AddPastedDependentObjects(CopiedObjectInfo[] deserializedObjects)
        {
            // Filter definitions arriving with pasted classes are merged into the model's Filters
            // once the base has added the pasted objects.
            base.AddPastedDependentObjects(deserializedObjects);
            foreach (HibernateClass cls in deserializedObjects.Select(o => o.ModelObject).OfType<HibernateClass>().Where(c => c.Filter != null))
            {                
                // Definitions match on name, condition and parameter count only; parameter names
                // are not compared.
                HibernateFilterDef match = ((HibernateContextModel)Model).Filters.FirstOrDefault(def => def.Name == cls.Filter.FilterDef.Name && def.Condition == cls.Filter.FilterDef.Condition && def.Parameters.Count == cls.Filter.FilterDef.Parameters.Count);
                if (match == null)
                {
                    // An unmatched definition is adopted into the model, so later pastes can match
                    // it.
                    cls.Filter.FilterDef.Model = (HibernateContextModel)Model;
                    ((HibernateContextModel)Model).Filters.Add(cls.Filter.FilterDef);
                }
                else
                {
                    // On a match, the filter is rebuilt on the existing definition and keeps its
                    // own condition. For example, a pasted "active" filter whose definition has
                    // the same condition and one parameter binds to the model's "active"
                    // definition, and the pasted definition is dropped.
                    cls.Filter = new HibernateFilter(match) { Condition = cls.Filter.Condition };
                }
            }

            // The same reconciliation is applied to each side of a pasted association that carries
            // a filter.
            foreach (HibernateAssociation assoc in deserializedObjects.Select(o => o.ModelObject).OfType<HibernateAssociation>().Where(a => ((HibernateRelationProperty)a.Parent).Filter != null || ((HibernateRelationProperty)a.Child).Filter != null))
            {
                List<HibernateRelationProperty> props = new List<HibernateRelationProperty>();
                if (((HibernateRelationProperty)assoc.Parent).Filter != null)
                    props.Add(((HibernateRelationProperty)assoc.Parent));
                if (((HibernateRelationProperty)assoc.Child).Filter != null)
                    props.Add(((HibernateRelationProperty)assoc.Child));

                foreach (HibernateRelationProperty prop in props)
                {
                    HibernateFilterDef match = ((HibernateContextModel)Model).Filters.FirstOrDefault(def => def.Name == prop.Filter.FilterDef.Name && def.Condition == prop.Filter.FilterDef.Condition && def.Parameters.Count == prop.Filter.FilterDef.Parameters.Count);
                    if (match == null)
                    {
                        prop.Filter.FilterDef.Model = (HibernateContextModel)Model;
                        ((HibernateContextModel)Model).Filters.Add(prop.Filter.FilterDef);
                    }
                    else
                    {
                        prop.Filter = new HibernateFilter(match) { Condition = prop.Filter.Condition };
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
        {
            // Each inheritance is added before its association is removed; a failed removal
            // returns false at once, and pairs already handled stay changed.
            foreach (KeyValuePair<Inheritance, Association> pair in convertibleAssociations) {
                Model.AddInheritance(pair.Key);
                if (!Model.RemoveAssociation(pair.Value))
                    return false;
            }

            // The keys must be HibernateInheritance instances whose derived classes are
            // HibernateClass.
            foreach (HibernateInheritance inheritance in convertibleAssociations.Keys) {
                HibernateClass cls = (HibernateClass)inheritance.DerivedClass;

                // Key columns are read while the derived class still has its primary key
                // properties.
                IList<HibernateColumn> columns = cls.GetKeyColumns();
                for (int i = 0; i < columns.Count; i++) {
                    HibernateColumn column = columns[i];

                    HibernateColumn cloneColumn = new HibernateColumn(column);
                    // A cloned column with an empty name gets the name its original column yields
                    // for this inheritance.
                    if (cloneColumn.Name == "")
                        cloneColumn.Name = column.GetColumnName(new PropertyMappingKey(null, inheritance));

                    columns[i] = cloneColumn;
                }
                inheritance.SetKeyColumns(columns);

                // Primary key properties are removed going backwards, so RemoveAt does not shift
                // entries not yet visited.
                for (int i = cls.Properties.Count - 1; i >= 0; i--) {
                    if (cls.Properties[i].PrimaryKey)
                        cls.Properties.RemoveAt(i);
                }
            }
            
            return true;
        }
	}
}
