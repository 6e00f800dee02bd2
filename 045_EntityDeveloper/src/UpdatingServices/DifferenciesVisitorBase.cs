/*
 * Routes each object handed to Visit to a typed hook according to whether it was added, dropped or
 * modified. Every hook is an empty virtual method, so a subclass overrides only the ones it needs.
 * Added and dropped objects arrive as plain database objects, while modified ones arrive as their
 * difference objects. Separate hooks exist for the per-kind difference trees and for Initialize
 * and Finalize, but Visit never calls them.
 */
using System;

namespace EntityDeveloper.UpdatingServices
{
	public class DifferenciesVisitorBase
	{
		/// <summary>
		/// Empty. A subclass may override it, and when it runs is up to the caller.
		/// </summary>
		protected internal virtual void Initialize()
		{
		}

		/// <summary>
		/// Also empty, with its timing left to the caller, as with Initialize.
		/// </summary>
		protected internal virtual void Finalize()
		{
		}

		/// <summary>
		/// Types are tested in a fixed order and only the first match is called, so an object whose
		/// type derives from one tested earlier goes to that earlier hook. A null obj or an
		/// unlisted type matches nothing and is ignored.
		/// </summary>
		protected internal virtual void Visit(VisitedObjectState visitedObjectState, Object obj)
		{
			switch (visitedObjectState)
			{
				#region Added

				// The Added and Dropped cases test plain database objects, not difference
				// wrappers.
				case VisitedObjectState.Added:
					{
						if (obj is DbSchema)
						{
							VisitAddedSchema((DbSchema)obj);
						}
						else if (obj is DbTableBase)
						{
							VisitAddedTableBase((DbTableBase)obj);
						}
						else if (obj is DbColumn)
						{
							VisitAddedColumn((DbColumn)obj);
						}
						else if (obj is DbPrimaryKey)
						{
							VisitAddedPrimaryKey((DbPrimaryKey)obj);
						}
						else if (obj is DbUniqueKey)
						{
							VisitAddedUniqueKey((DbUniqueKey)obj);
						}
						else if (obj is DbForeignKey)
						{
							VisitAddedForeignKey((DbForeignKey)obj);
						}
						else if (obj is DbProcedureBase)
						{
							VisitAddedProcedureBase((DbProcedureBase)obj);
						}
						else if (obj is DbProcedureParameter)
						{
							VisitAddedParameter((DbProcedureParameter)obj);
						}
						else if (obj is DbPackage)
						{
							VisitAddedPackage((DbPackage)obj);
						}
						break;
					}
				#endregion

				#region Dropped

				// Mirrors the Added case with the same type order, but routes to the dropped
				// hooks.
				case VisitedObjectState.Dropped:
					{
						if (obj is DbSchema)
						{
							VisitDroppedSchema((DbSchema)obj);
						}
						else if (obj is DbTableBase)
						{
							VisitDroppedTableBase((DbTableBase)obj);
						}
						else if (obj is DbColumn)
						{
							VisitDroppedColumn((DbColumn)obj);
						}
						else if (obj is DbPrimaryKey)
						{
							VisitDroppedPrimaryKey((DbPrimaryKey)obj);
						}
						else if (obj is DbUniqueKey)
						{
							VisitDroppedUniqueKey((DbUniqueKey)obj);
						}
						else if (obj is DbForeignKey)
						{
							VisitDroppedForeignKey((DbForeignKey)obj);
						}
						else if (obj is DbProcedureBase)
						{
							VisitDroppedProcedureBase((DbProcedureBase)obj);
						}
						else if (obj is DbProcedureParameter)
						{
							VisitDroppedParameter((DbProcedureParameter)obj);
						}
						else if (obj is DbPackage)
						{
							VisitDroppedPackage((DbPackage)obj);
						}
						break;
					}
				#endregion

				#region Modified

				// Modified objects are difference instances, and DbDatabaseDifference is routed to
				// VisitDatasourceDifference.
				case VisitedObjectState.Modified:
					{
						if (obj is DbDatabaseDifference)
						{
							VisitDatasourceDifference((DbDatabaseDifference)obj);
						}
						else if (obj is DbSchemaDifference)
						{
							VisitSchemaDifference((DbSchemaDifference)obj);
						}
						else if (obj is DbTableBaseDifference)
						{
							VisitTableBaseDifference((DbTableBaseDifference)obj);
						}
						else if (obj is DbColumnDifference)
						{
							VisitColumnDifference((DbColumnDifference)obj);
						}
						else if (obj is DbPrimaryKeyDifference)
						{
							VisitPrimaryKeyDifference((DbPrimaryKeyDifference)obj);
						}
						else if (obj is DbUniqueKeyDifference)
						{
							VisitUniqueKeyDifference((DbUniqueKeyDifference)obj);
						}
						else if (obj is DbForeignKeyDifference)
						{
							VisitForeignKeyDifference((DbForeignKeyDifference)obj);
						}
						else if (obj is DbProcedureBaseDifference)
						{
							VisitProcedureBaseDifference((DbProcedureBaseDifference)obj);
						}
						else if (obj is DbProcedureParameterDifference)
						{
							VisitParameterDifference((DbProcedureParameterDifference)obj);
						}
						else if (obj is DbPackageDifference)
						{
							VisitPackageDifference((DbPackageDifference)obj);
						}
						break;
					}
				#endregion

				// Any other state value calls no hook.
				default:
					break;
			}
		}

		//=================================================================
		// Datasource operations 
		//=================================================================
		#region DbDatasource
		
		protected internal virtual void VisitDatasourceDifference(DbDatabaseDifference difference)
		{ 
		}
		#endregion

		//=================================================================
		// Schema operations 
		//=================================================================
		#region DbSchema

		protected internal virtual void VisitAddedSchema(DbSchema obj)
		{ 
		}

		/// <summary>
		/// Every hook below is an empty default, so leaving one unoverridden simply skips that kind
		/// of object.
		/// </summary>
		protected internal virtual void VisitDroppedSchema(DbSchema obj)
		{ 
		}

		protected internal virtual void VisitSchemaDifference(DbSchemaDifference difference)
		{
		}
		#endregion

		//=================================================================
		// Table operations 
		//=================================================================
		#region DbTable

		protected internal virtual void VisitAddedTableBase(DbTableBase obj)
		{ 
		}

		/// <summary>
		/// Tables and views both arrive here when they are DbTableBase instances, since the schema
		/// comparison collects them that way. A subclass can test for DbTable to tell them apart.
		/// </summary>
		protected internal virtual void VisitDroppedTableBase(DbTableBase obj)
		{ 
		}

		/// <summary>
		/// Receives table and view differences alike. UniqueKeys and ForeignKeys hold no entries
		/// when either side was not a DbTable.
		/// </summary>
		protected internal virtual void VisitTableBaseDifference(DbTableBaseDifference obj)
		{
		}
		#endregion

		//=================================================================
		// Column operations 
		//=================================================================
		#region DbColumn
		
		protected internal virtual void VisitAddedColumn(DbColumn obj)
		{ 
		}

		protected internal virtual void VisitDroppedColumn(DbColumn obj)
		{ 
		}
		
		protected internal virtual void VisitColumnDifference(DbColumnDifference obj)
		{
		}

        /// <summary>
        /// Tree-level hooks like this one are not reached through Visit, which never tests for a
        /// difference tree, so code that wants them has to call them directly.
        /// </summary>
        protected internal virtual void VisitColumnDifferenceTree(DbColumnDifferenceTree obj)
        {
        }

		#endregion

		//=================================================================
		// Primary Key operations 
		//=================================================================
		#region DbPrimaryKey
		
		protected internal virtual void VisitAddedPrimaryKey(DbPrimaryKey obj)
		{ 
		}

		protected internal virtual void VisitDroppedPrimaryKey(DbPrimaryKey obj)
		{ 
		}

		protected internal virtual void VisitPrimaryKeyDifference(DbPrimaryKeyDifference obj)
		{
		}

		
		protected internal virtual void VisitPrimaryKeyDifferenceTree(DbPrimaryKeyDifferenceTree obj)
		{
		}
		#endregion

		//=================================================================
		// Unique Key operations 
		//=================================================================
		#region DbUniqueKeys
		
		protected internal virtual void VisitUniqueKeyDifferenceTree(DbUniqueKeyDifferenceTree obj)
		{
		}

		protected internal virtual void VisitAddedUniqueKey(DbUniqueKey obj)
		{ 
		}

		protected internal virtual void VisitDroppedUniqueKey(DbUniqueKey obj)
		{ 
		}

		protected internal virtual void VisitUniqueKeyDifference(DbUniqueKeyDifference obj)
		{
		}
		#endregion

		//=================================================================
		// Foreign Key operations 
		//=================================================================
		#region DbForeignKey
		
		protected internal virtual void VisitForeignKeyDifferenceTree(DbForeignKeyDifferenceTree obj)
		{
		}

		protected internal virtual void VisitAddedForeignKey(DbForeignKey obj)
		{ 
		}

		protected internal virtual void VisitDroppedForeignKey(DbForeignKey obj)
		{ 
		}

		protected internal virtual void VisitForeignKeyDifference(DbForeignKeyDifference obj)
		{
		}
		#endregion

		//=================================================================
		// Procedure Base operations 
		//=================================================================
		#region DbProcedureBase

		protected internal virtual void VisitAddedProcedureBase(DbProcedureBase obj)
		{ 
		}

		protected internal virtual void VisitDroppedProcedureBase(DbProcedureBase obj)
		{ 
		}

		/// <summary>
		/// Covers procedures and functions alike, because the schema comparison merges them into
		/// one list.
		/// </summary>
		protected internal virtual void VisitProcedureBaseDifference(DbProcedureBaseDifference obj)
		{
		}

		protected internal virtual void VisitProcedureBaseDifferenceTree(DbProcedureBaseDifferenceTree obj)
		{
		}
		#endregion

		//=================================================================
		// Parameter operations 
		//=================================================================
		#region DbParameter
		
		protected internal virtual void VisitAddedParameter(DbProcedureParameter obj)
		{ 
		}

		/// <summary>
		/// DbProcedureParameter is tested after DbProcedureBase, so an object reaches this hook
		/// only if it is not also a DbProcedureBase.
		/// </summary>
		protected internal virtual void VisitDroppedParameter(DbProcedureParameter obj)
		{ 
		}

		protected internal virtual void VisitParameterDifference(DbProcedureParameterDifference obj)
		{
		}

		protected internal virtual void VisitParameterDifferenceTree(DbProcedureParameterDifferenceTree obj)
		{ 
		}
		#endregion

		//=================================================================
		// Package operations 
		//=================================================================
		#region Package

		protected internal virtual void VisitAddedPackage(DbPackage obj)
		{ 
		}

		/// <summary>
		/// Packages are tested last in both the Added and the Dropped chains.
		/// </summary>
		protected internal virtual void VisitDroppedPackage(DbPackage obj)
		{ 
		}

		/// <summary>
		/// Last in the Modified chain, so it is reached only when the object is none of the earlier
		/// difference types.
		/// </summary>
		protected internal virtual void VisitPackageDifference(DbPackageDifference obj)
		{
		}
		#endregion
	}
}
