/*
 * Represents one schema in the difference tree, either added or dropped as a whole, or changed in
 * detail. The first constructor covers whole schemas and leaves difference null. The second chains
 * to the first with difference.Source and then stores the difference. The null-or-not state of
 * difference decides both the description text and how child category nodes are built. Changed
 * schemas get a category node only where that category has changes. Whole schemas get every
 * enabled category, with the schema placed in the added list or the dropped list. The parent node
 * supplies the support flags and rootObjectName.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
    /// <summary>
    /// Класс представляет источник данных для отображения различий схем.
    /// </summary>
    internal class DbSchemaDifferenceDataSource : VirtualTreeListData, IDifferenceSource, IDbDataSource
    {
        #region Instance Fields

        /// <summary>
        /// Whether the schema was added, dropped or changed; shown in Text and used to pick the
        /// list for whole schemas.
        /// </summary>
        private DifferenceAction action;
        /// <summary>
        /// The schema the node shows; for a changed schema this is difference.Source.
        /// </summary>
        private DbSchema schema;
        /// <summary>
        /// Null for a whole added or dropped schema, set for a changed one; most member logic
        /// branches on it.
        /// </summary>
        private DbSchemaDifference difference;
        /// <summary>
        /// Used only in Text, to label a schema whose name is empty.
        /// </summary>
        private string rootObjectName;

        #endregion Instance Fields

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="DbSchemaDifferenceDataSource"/>.
        /// </summary>
        /// <param name="schema">Схема базы данных.</param>
        /// <param name="action">Действие с объектом схемы.</param>
        public DbSchemaDifferenceDataSource(DbSchema schema, DifferenceAction action,
            bool proceduresAndFunctionsSupport, bool packageSupport,
            VirtualTreeListData parentNode, string rootObjectName)
            : base(parentNode)
        {
            this.schema = schema;
            this.action = action;
            // A null difference marks the node as a whole added or dropped schema.
            this.difference = null;

            this.ProceduresAndFunctionsSupport = proceduresAndFunctionsSupport;
            this.PackagesSupport = packageSupport;
            this.rootObjectName = rootObjectName;
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="DbSchemaDifferenceDataSource"/>.
        /// </summary>
        /// <param name="difference">Различие схемы базы данных.</param>
        /// <param name="action">Действие с объектом схемы.</param>
        public DbSchemaDifferenceDataSource(DbSchemaDifference difference, DifferenceAction action,
            bool proceduresAndFunctionsSupport, bool packageSupport,
            VirtualTreeListData parentNode, string rootObjectName)
            : this(difference.Source, action, proceduresAndFunctionsSupport, packageSupport, parentNode, rootObjectName)
        {
            // Set after the chained constructor has reset it to null, so this node is treated as a
            // changed schema.
            this.difference = difference;
        }

        #endregion Constructors

        #region Public Properties

        public bool ProceduresAndFunctionsSupport { get; set; }
        public bool PackagesSupport { get; set; }

        #endregion Public Properties

        #region IDifferenceSource Members

        public DbObject DbObject
        {
            get { return this.schema; }
        }

        public DifferenceAction Action
        {
            get { return this.action; }
        }

        public string DescriptionText
        {
            get
            {
                if (difference != null)
                {
                    // A changed schema describes itself through the difference's own change text.
                    return difference.GetChangesText();
                }
                else
                {
                    // For schema "HR" with action Dropped this gives "HR was dropped."; ToLower
                    // uses the current culture.
                    return string.Format("{0} was {1}.", schema.Name, action.ToString().ToLower());
                }
            }
        }

        public DifferenceBase Difference
        {
            get { return this.difference; }
        }

        #endregion IDifferenceSource Members

        #region Protected Methods

        protected override List<VirtualTreeListData> GetGetChildNodesInternal()
        {
            List<VirtualTreeListData> childNodes = new List<VirtualTreeListData>();

            if (this.difference != null)
            {
                // Empty categories are skipped, so a changed schema shows only the categories that
                // hold changes.
                if (!this.difference.TablesAndViews.Empty)
                {
                    // The schema goes into the changed list only, with the added and dropped lists
                    // null.
                    childNodes.Add(new TablesAndViewsDifferenceDataSource(null, null,
                        new List<DbSchemaDifference>() { this.difference }, this));
                }
                if (this.ProceduresAndFunctionsSupport && !this.difference.ProceduresAndFunctions.Empty)
                {
                    childNodes.Add(new ProceduresAndFunctionsDifferenceDataSource(null, null,
                        new List<DbSchemaDifference>() { this.difference }, this));
                }
                if (this.PackagesSupport && !this.difference.Packages.Empty)
                {
                    childNodes.Add(new PackagesDifferenceDataSource(null, null,
                        new List<DbSchemaDifference>() { this.difference }, this));
                }
            }
            else
            {
                // Any action other than Added, including Changed when no difference was given,
                // places the schema in the dropped list.
                if (this.action == DifferenceAction.Added)
                {
                    // Tables and views are always added here; the other two categories depend on
                    // their flags.
                    childNodes.Add(new TablesAndViewsDifferenceDataSource(new List<DbSchema>() { this.schema }, null, null, this));
                    if (this.ProceduresAndFunctionsSupport)
                    {
                        childNodes.Add(new ProceduresAndFunctionsDifferenceDataSource(new List<DbSchema>() { this.schema },
                            null, null, this));
                    }
                    if (this.PackagesSupport)
                    {
                        childNodes.Add(new PackagesDifferenceDataSource(new List<DbSchema>() { this.schema }, 
                            null, null, this));
                    }
                }
                else
                {
                    childNodes.Add(new TablesAndViewsDifferenceDataSource(null, 
                        new List<DbSchema>() { this.schema }, null, this));
                    if (this.ProceduresAndFunctionsSupport)
                    {
                        childNodes.Add(new ProceduresAndFunctionsDifferenceDataSource(null, 
                            new List<DbSchema>() { this.schema }, null, this));
                    }
                    if (this.PackagesSupport)
                    {
                        childNodes.Add(new PackagesDifferenceDataSource(null, 
                            new List<DbSchema>() { this.schema }, null, this));
                    }
                }
            }

            return childNodes;
        }

        #endregion Protected Methods

        #region VirtualTreeListData Members

        public override string Text
        {
            // Shows the name and the action, e.g. "HR (Dropped)"; an empty name with
            // rootObjectName "Schema" gives "< Default Schema > (Added)".
            get { return string.Format("{0} ({1})", 
                !string.IsNullOrEmpty(this.schema.Name) ? this.schema.Name 
                    : string.Format("< Default {0} >", rootObjectName), this.Action); }
        }

        public override int ImageIndex
        {
            // Every schema node uses image 0, whatever its action.
            get { return 0; }
        }

        #endregion VirtualTreeListData Members
    }
}
