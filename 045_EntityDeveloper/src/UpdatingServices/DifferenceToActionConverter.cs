/*
 * Extends the add-only converter so that dropped and changed objects also become Drop and Alter
 * actions. Table, column, procedure and parameter actions go into the caller's list. Key drops and
 * creates go into the separate key lists, which the base Finalize splices in, drops at the front
 * and creates at the end. Renamed tables and dropped or changed columns pass their dependencies to
 * ProcessDependencies, where AddAction's check on type and source keeps a shared key from being
 * queued twice.
 */
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices {
	/// <summary>
	/// Converts DIM differences to UpdateActions of several types (Add, Drop, Alter).
	/// </summary>
	public class DifferenceToActionConverter : DifferenceToAddActionConverter {
		/// <summary>
		/// Initializes a new instance of the <see cref="DifferenceToActionConverter"/> class.
		/// </summary>
		/// <param name="actions">The list for newly created actions.</param>
		public DifferenceToActionConverter(List<UpdateAction> actions)
			: base(actions) {
		}

		protected internal override void VisitDroppedTableBase(DbTableBase obj) {
			AddAction(this.actions, UpdateActionType.Drop, obj);

			// A dropped table's foreign keys go to the foreign-key drop list, which Finalize
			// places ahead of all other actions, so they are dropped before the table they belong
			// to.
			if (obj is DbTable) {
				foreach (DbForeignKey fk in (obj as DbTable).ForeignKeys) {
					AddAction(this.dropForeignKeyActions, UpdateActionType.Drop, fk);
				}
			}
		}

		protected internal override void VisitTableBaseDifference(DbTableBaseDifference obj) {
			// A table difference with no flagged elements and no rename queues no action here.
			if (obj.Differences != DbTableDifferenceElements.None || obj.Renamed) {
				AddAction(this.actions, UpdateActionType.Alter, obj);
			}
			// On a rename, keys that depend on the target are dropped and then recreated after the
			// main actions.
			if (obj.Renamed) {
				ProcessDependencies(obj.Target.GetDependencies(), true);
			}
		}

		protected internal override void VisitAddedColumn(DbColumn obj) {
			AddAction(this.actions, UpdateActionType.Create, obj);
		}

		protected internal override void VisitDroppedColumn(DbColumn obj) {
			AddAction(this.actions, UpdateActionType.Drop, obj);
			// Keys that depend on a dropped column are dropped and not recreated.
			ProcessDependencies(obj.GetDependencies(), false);
		}

		protected internal override void VisitColumnDifference(DbColumnDifference obj) {
			AddAction(this.actions, UpdateActionType.Alter, obj);
			// Example: altering a column that is part of a primary key puts the key's Drop in the
			// front key list and its Create in the end list, around the column's Alter.
			ProcessDependencies(obj.Target.GetDependencies(), true);
		}

		protected internal override void VisitDroppedPrimaryKey(DbPrimaryKey obj) {
			AddAction(this.dropPrimaryKeyActions, UpdateActionType.Drop, obj);
		}

		protected internal override void VisitPrimaryKeyDifference(DbPrimaryKeyDifference obj) {
			base.VisitPrimaryKeyDifference(obj);
			AddAction(this.dropPrimaryKeyActions, UpdateActionType.Drop, obj.Target);
			AddAction(this.createPrimaryKeyActions, UpdateActionType.Create, obj.Source);
		}

		protected internal override void VisitDroppedUniqueKey(DbUniqueKey obj) {
			AddAction(this.dropPrimaryKeyActions, UpdateActionType.Drop, obj);
		}

		protected internal override void VisitDroppedForeignKey(DbForeignKey obj) {
			AddAction(this.dropForeignKeyActions, UpdateActionType.Drop, obj);
		}

		protected internal override void VisitForeignKeyDifference(DbForeignKeyDifference obj) {
			AddAction(this.actions, UpdateActionType.Alter, obj);
		}

		protected internal override void VisitDroppedProcedureBase(DbProcedureBase obj) {
			AddAction(this.actions, UpdateActionType.Drop, obj);
		}

		protected internal override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj) {
			base.VisitProcedureBaseDifference(obj);
			AddAction(this.actions, UpdateActionType.Alter, obj);
		}

		protected internal override void VisitAddedParameter(DbProcedureParameter obj) {
			AddAction(this.actions, UpdateActionType.Create, obj);
		}

		protected internal override void VisitDroppedParameter(DbProcedureParameter obj) {
			AddAction(this.actions, UpdateActionType.Drop, obj);
		}

		protected internal override void VisitParameterDifference(DbProcedureParameterDifference obj) {
			AddAction(this.actions, UpdateActionType.Alter, obj);
		}
	}
}
