using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices {
	/// <summary>
	/// Converts DIM differences to UpdateActions of several types (Add, Drop, Alter).
	/// </summary>
	public class DifferenceToAddActionConverter : DifferenciesVisitorBase {
		/// <summary>
		/// Main action list supplied by the caller; constraint actions are held in the four lists
		/// below and merged into it only in Finalize.
		/// </summary>
		protected List<UpdateAction> actions;
		protected List<UpdateAction> dropPrimaryKeyActions = new List<UpdateAction>();
		protected List<UpdateAction> dropForeignKeyActions = new List<UpdateAction>();
		protected List<UpdateAction> createPrimaryKeyActions = new List<UpdateAction>();
		protected List<UpdateAction> createForeignKeyActions = new List<UpdateAction>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DifferenceToAddActionConverter"/> class.
		/// </summary>
		/// <param name="actions">The list for newly created actions.</param>
		public DifferenceToAddActionConverter(List<UpdateAction> actions) {
			if (actions == null) {
				throw new ArgumentNullException("actions");
			}
			this.actions = actions;
		}

		/// <summary>
		/// Clears the pending constraint lists so one converter can serve several runs without
		/// carrying actions over from an earlier difference.
		/// </summary>
		protected internal override void Initialize() {
			this.dropPrimaryKeyActions.Clear();
			this.dropForeignKeyActions.Clear();
			this.createPrimaryKeyActions.Clear();
			this.createForeignKeyActions.Clear();
		}

		/// <summary>
		/// Each InsertRange at index 0 goes in front of what was inserted before, so the final
		/// order is: foreign key drops, then primary/unique key drops, then the main actions, then
		/// primary/unique key creates, then foreign key creates. Dropping foreign keys first and
		/// creating them last keeps every referenced key present while they exist.
		/// </summary>
		protected internal override void Finalize() {
			this.actions.InsertRange(0, this.dropPrimaryKeyActions);
			this.actions.InsertRange(0, this.dropForeignKeyActions);
			this.actions.AddRange(this.createPrimaryKeyActions);
			this.actions.AddRange(this.createForeignKeyActions);
		}

		protected internal override void VisitAddedTableBase(DbTableBase obj) {
			AddAction(this.actions, UpdateActionType.Create, obj);
		}

		/// <summary>
		/// Primary and unique keys share one pending list because both must exist before the
		/// foreign keys that may reference them are created.
		/// </summary>
		protected internal override void VisitAddedPrimaryKey(DbPrimaryKey obj) {
			AddAction(this.createPrimaryKeyActions, UpdateActionType.Create, obj);
		}

		protected internal override void VisitAddedUniqueKey(DbUniqueKey obj) {
			AddAction(this.createPrimaryKeyActions, UpdateActionType.Create, obj);
		}

		protected internal override void VisitAddedForeignKey(DbForeignKey obj) {
			AddAction(this.createForeignKeyActions, UpdateActionType.Create, obj);
		}

		protected internal override void VisitAddedProcedureBase(DbProcedureBase obj) {
			AddAction(this.actions, UpdateActionType.Create, obj);
		}

		/// <summary>
		/// Adds a new action of the specified type to the specified list if such action doesn't exist.
		/// </summary>
		/// <param name="list">The list for newly created action.</param>
		/// <param name="updateActionType">Type of the action.</param>
		/// <param name="obj">The object for which the action is being created.</param>
		/// <returns><see langword="true"/> if action was added, <see langword="false"/> otherwise.</returns>
		protected internal virtual bool AddAction(List<UpdateAction> list, UpdateActionType updateActionType, object obj) {
			// Duplicates are matched by action type and reference equality of the source, so the
			// same object reached by two paths gives a single action.
			UpdateAction existingAction = list.Find(delegate(UpdateAction a) {
				return a.ActionType == updateActionType && a.Source == obj;
			});
			if (existingAction == null) {
				list.Add(new UpdateAction(updateActionType, obj));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Optionally adds a Drop action for Primary/Unique Keys and Foreign Keys in the "dependencies" collection (see ScriptDbObject.GetDependencies) 
		/// and Create actions to recreate them if "needRecreate" is set.
		/// </summary>
		/// <param name="dependencies">A collection containing dependencies of the deleting/updating object.</param>
		/// <param name="needRecreate">A value indicating whether to recreate constraints.</param>
		protected internal virtual void ProcessDependencies(List<DbObject> dependencies, bool needRecreate) {
			// Generate actions for dependet constraints
			if (dependencies == null) {
				return;
			}
			// Only keys whose drop action was new are queued for re-creation, so a key reached
			// twice is not created twice.
			List<DbObject> createDependencies = null;
			if (needRecreate) {
				createDependencies = new List<DbObject>();
			}
			foreach (DbObject obj in dependencies) {
				// Dependencies other than primary, unique or foreign keys get no action here.
				if (obj is DbPrimaryKey || obj is DbUniqueKey) {
					if (AddAction(this.dropPrimaryKeyActions, UpdateActionType.Drop, obj)) {
						if (needRecreate) {
							createDependencies.Add(obj);
						}
					}
				} else if (obj is DbForeignKey) {
					if (AddAction(this.dropForeignKeyActions, UpdateActionType.Drop, obj)) {
						if (needRecreate) {
							createDependencies.Add(obj);
						}
					}
				}
			}
			if (needRecreate) {
				foreach (DbObject obj in createDependencies) {
					if (obj is DbPrimaryKey || obj is DbUniqueKey) {
						AddAction(this.createPrimaryKeyActions, UpdateActionType.Create, obj);
					} else if (obj is DbForeignKey) {
						AddAction(this.createForeignKeyActions, UpdateActionType.Create, obj);
					}
				}
			}
		}
	}
}
