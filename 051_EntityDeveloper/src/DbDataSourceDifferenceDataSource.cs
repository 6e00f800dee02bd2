/*
 * Builds the root node of a tree that shows the schema differences between two database models.
 * The constructor stores the difference and the grouping flag, turns on all three support flags
 * and capitalizes the root object name. When the tree asks for children, the node builds them on
 * demand. With grouping on and a difference present, it makes one schema node per added, dropped
 * or changed schema, sorted by name. Otherwise it makes category nodes that share the collected
 * schema lists. The support flags have public setters, so changes made before the children are
 * built decide which category nodes appear.
 */
using System.Collections.Generic;
using System.Globalization;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
    /// <summary>
    /// Класс представляет источник данных для отображения различий моделей базы данных.
    /// </summary>
    internal class DbDataSourceDifferenceDataSource : VirtualTreeListData
    {
        #region Instance Fields

        /// <summary>
        /// Chooses between one child per schema and one child per object category. It only takes
        /// effect when databaseDifference is not null.
        /// </summary>
        private bool groupBySchemas;
        /// <summary>
        /// Source of the added, dropped and changed schema collections; may be null, which yields
        /// category nodes built over empty lists.
        /// </summary>
        private DbDatabaseDifference databaseDifference;
        /// <summary>
        /// Handed to each schema node, where it labels schemas whose name is empty.
        /// </summary>
        private string rootObjectName;

        #endregion Instance Fields

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="DbDataSourceDifferenceDataSource"/>.
        /// </summary>
        /// <param name="databaseDifference">Различия моделей базы данных.</param>
        /// <param name="groupBySchemas">Использовать ли группировку по основным схемам.</param>
        /// <param name="rootObjectName">Имя корневого объекта.</param>
        public DbDataSourceDifferenceDataSource(DbDatabaseDifference databaseDifference,
            bool groupBySchemas, string rootObjectName)
            : base(null)
        {
            this.groupBySchemas = groupBySchemas;
            this.databaseDifference = databaseDifference;
            // All three flags start as true; callers clear them through the setters before the
            // children are built.
            this.SchemasSupport = true;
            this.ProceduresAndFunctionsSupport = true;
            this.PackagesSupport = true;

            if (!string.IsNullOrEmpty(rootObjectName))
            {
                // Upper-cases only the first character with the invariant culture, so "schema"
                // becomes "Schema"; a null or empty name is stored as string.Empty.
                this.rootObjectName = char.ToUpper(rootObjectName[0], CultureInfo.InvariantCulture) + rootObjectName.Substring(1);
            }
            else
            {
                this.rootObjectName = string.Empty;
            }
        }

        #endregion Constructors

        #region Protected Methods

        protected override List<VirtualTreeListData> GetGetChildNodesInternal()
        {
            List<VirtualTreeListData> childNodes = new List<VirtualTreeListData>();

            // Grouping with a null difference falls through to the category branch, so the tree
            // still shows category nodes.
            if (this.groupBySchemas && this.databaseDifference != null)
            {
                foreach (DbSchema schema in this.databaseDifference.Schemas.AddedObjects)
                {
                    // Every schema node gets this node as its parent and inherits the current
                    // procedure and package flags.
                    childNodes.Add(new DbSchemaDifferenceDataSource(schema, DifferenceAction.Added,
                        this.ProceduresAndFunctionsSupport, this.PackagesSupport, this, this.rootObjectName));
                }

                foreach (DbSchema schema in this.databaseDifference.Schemas.DroppedObjects)
                {
                    childNodes.Add(new DbSchemaDifferenceDataSource(schema, DifferenceAction.Dropped,
                        this.ProceduresAndFunctionsSupport, this.PackagesSupport, this, this.rootObjectName));
                }

                foreach (DbSchemaDifference difference in this.databaseDifference.Schemas.ChangedObjects)
                {
                    childNodes.Add(new DbSchemaDifferenceDataSource(difference, DifferenceAction.Changed,
                        this.ProceduresAndFunctionsSupport, this.PackagesSupport, this, this.rootObjectName));
                }

                // The cast holds because every child added in this branch is a
                // DbSchemaDifferenceDataSource. Names are compared with string.CompareTo, which is
                // culture-sensitive.
                childNodes.Sort((p1, p2) => ((IDifferenceSource)p1).DbObject.Name.CompareTo(((IDifferenceSource)p2).DbObject.Name));
            }
            else
            {
                // Copying into lists gives the category nodes plain lists; with a null difference
                // they stay empty.
                List<DbSchema> addedSchemas = new List<DbSchema>();
                List<DbSchema> droppedSchemas = new List<DbSchema>();
                List<DbSchemaDifference> changedSchemas = new List<DbSchemaDifference>();

                if (this.databaseDifference != null)
                {
                    foreach (DbSchema schema in this.databaseDifference.Schemas.AddedObjects)
                    {
                        addedSchemas.Add(schema);
                    }

                    foreach (DbSchema schema in this.databaseDifference.Schemas.DroppedObjects)
                    {
                        droppedSchemas.Add(schema);
                    }

                    foreach (DbSchemaDifference difference in this.databaseDifference.Schemas.ChangedObjects)
                    {
                        changedSchemas.Add(difference);
                    }
                }

                // The same three lists are passed to every category node, so they all see the same
                // schema set. SchemasSupport is passed here but not to the schema nodes above.
                childNodes.Add(new TablesAndViewsDifferenceDataSource(addedSchemas, droppedSchemas, changedSchemas,
                    this.SchemasSupport, this));

                // The procedures-and-functions category exists only while the flag is true when
                // the children are built.
                if (this.ProceduresAndFunctionsSupport)
                {
                    childNodes.Add(new ProceduresAndFunctionsDifferenceDataSource(addedSchemas, droppedSchemas,
                        changedSchemas,
                        this.SchemasSupport, this));
                }

                if (this.PackagesSupport)
                {
                    childNodes.Add(new PackagesDifferenceDataSource(addedSchemas, droppedSchemas, changedSchemas,
                        this.SchemasSupport, this));
                }
            }

            return childNodes;
        }

        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Also forwarded to each schema node when grouping by schemas.
        /// </summary>
        public bool ProceduresAndFunctionsSupport { get; set; }

        /// <summary>
        /// Получает или задает значение, указывающее, поддерживает ли Data Source использование
        /// схем.
        /// </summary>
        public bool SchemasSupport { get; set; }

        public bool PackagesSupport { get; set; }

        #endregion Public Properties

        #region VirtualTreeListData Members

        public override string Text
        {
            get
            {
                // A fixed label that does not depend on the difference data.
                return "root";
            }
        }

        #endregion VirtualTreeListData Members
    }
}
