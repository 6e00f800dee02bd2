/*
 * Walks a difference tree top-down, handing each object back to Visit(state, obj) with Added,
 * Dropped or Modified, so subclasses can filter or forward objects at that single entry. Each
 * collection is walked in the same order: added objects, then dropped, then changed differences.
 * Added and dropped schemas and packages are expanded into their contents with the same state.
 * Added tables are expanded into their keys. Changed objects descend into their own subtrees.
 */
namespace EntityDeveloper.UpdatingServices {
	public class DifferenciesVisitor : DifferenciesVisitorBase {
		/// <summary>
		/// The root is passed as Modified, the state this class uses for every difference object.
		/// </summary>
		public virtual void Visit(DifferenceBase difference) {
			Visit(VisitedObjectState.Modified, difference);
		}

		protected internal override void VisitDatasourceDifference(DbDatabaseDifference difference) {
			foreach (DbSchema schema in difference.Schemas.AddedObjects) {
				Visit(VisitedObjectState.Added, schema);
			}
			foreach (DbSchema schema in difference.Schemas.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, schema);
			}
			foreach (DbSchemaDifference schemaDiff in difference.Schemas.ChangedObjects) {
				Visit(VisitedObjectState.Modified, schemaDiff);
			}
		}

		/// <summary>
		/// Contents are visited in a fixed order: tables, views, procedures, functions, then
		/// packages. An override that returns without calling this method, as IgnorListCreator does
		/// for a schema holding no dragged object, keeps the whole schema's contents from being
		/// visited.
		/// </summary>
		protected internal override void VisitAddedSchema(DbSchema obj) {
			foreach (DbTable table in obj.Tables) {
				Visit(VisitedObjectState.Added, table);
			}
			foreach (DbView view in obj.Views) {
				Visit(VisitedObjectState.Added, view);
			}
			foreach (DbProcedure procedure in obj.Procedures) {
				Visit(VisitedObjectState.Added, procedure);
			}
			foreach (DbFunction function in obj.Functions) {
				Visit(VisitedObjectState.Added, function);
			}
			foreach (DbPackage package in obj.Packages) {
				Visit(VisitedObjectState.Added, package);
			}
		}

		/// <summary>
		/// Same order as an added schema, but everything is visited as Dropped.
		/// </summary>
		protected internal override void VisitDroppedSchema(DbSchema obj) {
			foreach (DbTableBase table in obj.Tables) {
				Visit(VisitedObjectState.Dropped, table);
			}
			foreach (DbTableBase view in obj.Views) {
				Visit(VisitedObjectState.Dropped, view);
			}
			foreach (DbProcedure procedure in obj.Procedures) {
				Visit(VisitedObjectState.Dropped, procedure);
			}
			foreach (DbFunction function in obj.Functions) {
				Visit(VisitedObjectState.Dropped, function);
			}
			foreach (DbPackage package in obj.Packages) {
				Visit(VisitedObjectState.Dropped, package);
			}
		}

		/// <summary>
		/// Tables and views share one collection here, so a table and a view are handled alike and
		/// told apart only by their runtime type.
		/// </summary>
		protected internal override void VisitSchemaDifference(DbSchemaDifference difference) {
			foreach (DbTableBase table in difference.TablesAndViews.AddedObjects) {
				Visit(VisitedObjectState.Added, table);
			}
			foreach (DbTableBase table in difference.TablesAndViews.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, table);
			}
			foreach (DbTableBaseDifference tableDiff in difference.TablesAndViews.ChangedObjects) {
				Visit(VisitedObjectState.Modified, tableDiff);
			}
			// Procedures and functions are visited after all table changes and before packages,
			// through the same added, dropped and changed walk used for packages.
			VisitProcedureBaseDifferenceTree(difference.ProceduresAndFunctions);

			foreach (DbPackage package in difference.Packages.AddedObjects) {
				Visit(VisitedObjectState.Added, package);
			}
			foreach (DbPackage package in difference.Packages.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, package);
			}
			foreach (DbPackageDifference packageDiff in difference.Packages.ChangedObjects) {
				Visit(VisitedObjectState.Modified, packageDiff);
			}
		}

		/// <summary>
		/// Only keys are expanded for an added table; its columns are not visited one by one. The
		/// primary key is visited only when it is not null.
		/// </summary>
		protected internal override void VisitAddedTableBase(DbTableBase obj) {
			if (obj.PrimaryKey != null) {
				Visit(VisitedObjectState.Added, obj.PrimaryKey);
			}
			// Unique and foreign keys are reached only for a DbTable, so an added view contributes
			// at most its primary key.
			if (obj is DbTable) {
				foreach (DbUniqueKey uniqueKey in (obj as DbTable).UniqueKeys) {
					Visit(VisitedObjectState.Added, uniqueKey);
				}
				foreach (DbForeignKey fk in (obj as DbTable).ForeignKeys) {
					Visit(VisitedObjectState.Added, fk);
				}
			}
		}

		/// <summary>
		/// Column changes are visited before any key changes. Key collections follow in the order
		/// primary key, unique keys, foreign keys.
		/// </summary>
		protected internal override void VisitTableBaseDifference(DbTableBaseDifference obj) {
			VisitColumnDifferenceTree(obj.Columns);
			VisitPrimaryKeyDifferenceTree(obj.PrimaryKey);
			VisitUniqueKeyDifferenceTree(obj.UniqueKeys);
			VisitForeignKeyDifferenceTree(obj.ForeignKeys);
		}

		protected internal override void VisitColumnDifferenceTree(DbColumnDifferenceTree obj) {
			foreach (DbColumn column in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, column);
			}
			foreach (DbColumn column in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, column);
			}
			foreach (DbColumnDifference columnDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, columnDiff);
			}
		}

		/// <summary>
		/// A changed primary key arrives as a single difference object rather than as a drop plus
		/// an add.
		/// </summary>
		protected internal override void VisitPrimaryKeyDifferenceTree(DbPrimaryKeyDifferenceTree obj) {
			foreach (DbPrimaryKey pk in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, pk);
			}
			foreach (DbPrimaryKey pk in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, pk);
			}
			foreach (DbPrimaryKeyDifference pkDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, pkDiff);
			}
		}

		protected internal override void VisitUniqueKeyDifferenceTree(DbUniqueKeyDifferenceTree obj) {
			foreach (DbUniqueKey uniqueKeyDiff in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, uniqueKeyDiff);
			}
			foreach (DbUniqueKey uniqueKeyDiff in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, uniqueKeyDiff);
			}
			foreach (DbUniqueKeyDifference uniqueKeyDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, uniqueKeyDiff);
			}
		}

		protected internal override void VisitForeignKeyDifferenceTree(DbForeignKeyDifferenceTree obj) {
			foreach (DbForeignKey fk in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, fk);
			}
			foreach (DbForeignKey fk in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, fk);
			}
			foreach (DbForeignKeyDifference fkDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, fkDiff);
			}
		}

		/// <summary>
		/// A changed procedure or function descends only into its parameters.
		/// </summary>
		protected internal override void VisitProcedureBaseDifference(DbProcedureBaseDifference obj) {
			VisitParameterDifferenceTree(obj.Parameters);
		}

		protected internal override void VisitProcedureBaseDifferenceTree(DbProcedureBaseDifferenceTree obj) {
			foreach (DbProcedureBase procedure in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, procedure);
			}
			foreach (DbProcedureBase procedure in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, procedure);
			}
			foreach (DbProcedureBaseDifference procedureDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, procedureDiff);
			}
		}

		protected internal override void VisitParameterDifferenceTree(DbProcedureParameterDifferenceTree obj) {
			foreach (DbProcedureParameter p in obj.AddedObjects) {
				Visit(VisitedObjectState.Added, p);
			}
			foreach (DbProcedureParameter p in obj.DroppedObjects) {
				Visit(VisitedObjectState.Dropped, p);
			}
			foreach (DbProcedureParameterDifference pDiff in obj.ChangedObjects) {
				Visit(VisitedObjectState.Modified, pDiff);
			}
		}

		/// <summary>
		/// A package's procedures and functions are visited as Added, so handlers for added
		/// procedures see them as they would standalone ones.
		/// </summary>
		protected internal override void VisitAddedPackage(DbPackage obj) {
			foreach (DbProcedure procedure in obj.Procedures) {
				Visit(VisitedObjectState.Added, procedure);
			}
			foreach (DbFunction function in obj.Functions) {
				Visit(VisitedObjectState.Added, function);
			}
		}

		/// <summary>
		/// Mirrors the added case, with every member visited as Dropped.
		/// </summary>
		protected internal override void VisitDroppedPackage(DbPackage obj) {
			foreach (DbProcedure procedure in obj.Procedures) {
				Visit(VisitedObjectState.Dropped, procedure);
			}
			foreach (DbFunction function in obj.Functions) {
				Visit(VisitedObjectState.Dropped, function);
			}
		}

		/// <summary>
		/// A changed package reuses the shared procedure walk for its members.
		/// </summary>
		protected internal override void VisitPackageDifference(DbPackageDifference obj) {
			VisitProcedureBaseDifferenceTree(obj.ProceduresAndFunctions);
		}
	}
}
