/*
 * Represents one Alter action on a table that gathers that table's column drops, adds, alterations
 * and renames, plus its constraint drops and adds. Each list is created the first time its
 * property is read. Each Has flag reads the field directly, so checking for content never
 * allocates an empty list.
 */
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    public sealed class AlterTableScriptAction : ScriptAction
    {
		/// <summary>
		/// All six fields stay null until their property is read; a null field and an empty list
		/// both mean there are no changes of that kind.
		/// </summary>
		private List<DbColumn> dropColumns;
		private List<DbColumn> addColumns;
		private List<DbColumnDifference> alterColumns;
		private List<DbColumnDifference> renameColumns;

		private List<DbConstraint> dropConstraints;
		private List<DbConstraint> addConstraints;

		
		/// <summary>
		/// The action type is fixed to Alter. Callers fill the change lists through the properties
		/// after construction.
		/// </summary>
		public AlterTableScriptAction(DbTable table)
            :base(ScriptActionType.Alter, table, null)
        {
        }
        
        #region Public Properties

        /// <summary>
        /// Returns the live list, so callers add items to it directly instead of replacing it. The
        /// other five list properties follow the same lazy pattern.
        /// </summary>
        public List<DbColumn> DropColumns
        {
            get
            {
                if (dropColumns == null)
                {
                    dropColumns = new List<DbColumn>();
                }

                return dropColumns;
            }
        }

        /// <summary>
        /// False both before DropColumns is first read and while its list is empty. The other Has
        /// properties follow the same rule for their own lists.
        /// </summary>
        public bool HasDropColumns
        {
            get { return dropColumns != null && dropColumns.Count > 0; }
        }

        public List<DbColumn> AddColumns
        {
            get
            {
                if (addColumns == null)
                {
                    addColumns = new List<DbColumn>();
                }

                return addColumns;
            }
        }

        public bool HasAddColumns
        {
            get { return addColumns != null && addColumns.Count > 0; }
        }

        public List<DbColumnDifference> AlterColumns
        {
            get
            {
                if (alterColumns == null)
                {
                    alterColumns = new List<DbColumnDifference>();
                }

                return alterColumns;
            }
        }

        public bool HasAlterColumns
        {
            get { return alterColumns != null && alterColumns.Count > 0; }
        }

        public List<DbColumnDifference> RenameColumns
        {
            get
            {
                if (renameColumns == null)
                {
                    renameColumns = new List<DbColumnDifference>();
                }

                return renameColumns;
            }
        }

        public bool HasRenameColumns
        {
            get { return renameColumns != null && renameColumns.Count > 0; }
        }

        public List<DbConstraint> DropConstraints
        {
            get
            {
                if (dropConstraints == null)
                {
                    dropConstraints = new List<DbConstraint>();
                }

                return dropConstraints;
            }
        }

        public bool HasDropConstraints
        {
            get { return dropConstraints != null && dropConstraints.Count > 0; }
        }

        public List<DbConstraint> AddConstraints
        {
            get
            {
                if (addConstraints == null)
                {
                    addConstraints = new List<DbConstraint>();
                }

                return addConstraints;
            }
        }

        public bool HasAddConstraints
        {
            get { return addConstraints != null && addConstraints.Count > 0; }
        }

        #endregion
    }
}
