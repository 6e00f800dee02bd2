using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
	// The actions of one table's group, sorted by what they do.
	public sealed class TableActions
	{
		private readonly List<ScriptAction> addColumns = new List<ScriptAction>();
		private readonly List<ScriptAction> dropColumns = new List<ScriptAction>();
		private readonly List<ScriptAction> alterColumns = new List<ScriptAction>();
		private readonly List<ScriptAction> renameColumns = new List<ScriptAction>();
		private readonly List<ScriptAction> addConstraints = new List<ScriptAction>();
		private readonly List<ScriptAction> dropConstraints = new List<ScriptAction>();
		private readonly List<ScriptAction> removeDependencies = new List<ScriptAction>();
		private readonly List<ScriptAction> restoreDependencies = new List<ScriptAction>();
		private readonly List<ScriptAction> otherActions = new List<ScriptAction>();

		/// <summary>
		/// The actions are sorted once, here, and the given list itself is not kept.
		/// </summary>
		public TableActions(DbTable table, List<ScriptAction> actions)
		{
			Table = table;
			foreach (ScriptAction action in actions)
				Add(action);
		}

		private void Add(ScriptAction action)
		{
			// Order matters. The dependency categories are tested before the object type, so a
			// column's or constraint's dependency action goes to the dependency lists. A ready
			// ALTER TABLE step goes to OtherActions before the type is looked at.
			if (action.Category == ScriptActionCategory.RemoveDependency)
				removeDependencies.Add(action);
			else if (action.Category == ScriptActionCategory.RestoreDependency)
				restoreDependencies.Add(action);
			else if (action is AlterTableScriptAction)
				otherActions.Add(action);
			else if (action.ObjectType == DbObjectType.Table)
			{
				switch (action.Type)
				{
					// A later action of the same kind replaces the earlier one. For the table
					// itself, Alter is taken as its comment.
					case ScriptActionType.Create: CreateTable = action; break;
					case ScriptActionType.Drop: DropTable = action; break;
					case ScriptActionType.Rename: RenameTable = action; break;
					case ScriptActionType.Alter: CommentTable = action; break;
					default: otherActions.Add(action); break;
				}
			}
			else if (action.ObjectType == DbObjectType.Column)
			{
				switch (action.Type)
				{
					case ScriptActionType.Create: addColumns.Add(action); break;
					case ScriptActionType.Drop: dropColumns.Add(action); break;
					case ScriptActionType.Alter: alterColumns.Add(action); break;
					case ScriptActionType.Rename: renameColumns.Add(action); break;
					default: otherActions.Add(action); break;
				}
			}
			else if (action.Object is DbConstraint && action.Type == ScriptActionType.Create)
				addConstraints.Add(action);
			else if (action.Object is DbConstraint && action.Type == ScriptActionType.Drop)
				dropConstraints.Add(action);
			else
				otherActions.Add(action);
		}

		public DbTable Table { get; private set; }

		public ScriptAction CreateTable { get; set; }
		public ScriptAction DropTable { get; set; }
		public ScriptAction RenameTable { get; set; }
		public ScriptAction CommentTable { get; set; }

		public List<ScriptAction> AddColumns { get { return addColumns; } }
		public List<ScriptAction> DropColumns { get { return dropColumns; } }
		public List<ScriptAction> AlterColumns { get { return alterColumns; } }
		public List<ScriptAction> RenameColumns { get { return renameColumns; } }
		public List<ScriptAction> AddConstraints { get { return addConstraints; } }
		public List<ScriptAction> DropConstraints { get { return dropConstraints; } }
		public List<ScriptAction> RemoveDependencies { get { return removeDependencies; } }
		public List<ScriptAction> RestoreDependencies { get { return restoreDependencies; } }

		// Actions that fit no list above (comments, sequences, ready ALTER TABLE steps); they are
		// kept as they are.
		public List<ScriptAction> OtherActions { get { return otherActions; } }

		// Drops the actions a table drop or create already covers.
		internal void ClearTableParts()
		{
			// Dependencies, other actions, CreateTable and DropTable stay in place.
			addColumns.Clear();
			dropColumns.Clear();
			alterColumns.Clear();
			renameColumns.Clear();
			addConstraints.Clear();
			dropConstraints.Clear();
			RenameTable = null;
			CommentTable = null;
		}
	}
}
