using System;
using System.Linq;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices {
	/// <summary>
	/// A differency visitor which initializes all lazy objects when visiting nodes.
	/// </summary>
	public class DbDifferenceInitializer : DifferenciesVisitor {
		/// <summary>
		/// These lists are never cleared, so a second Visit on the same instance also processes the
		/// objects from the first one.
		/// </summary>
		List<DbTable> tables = new List<DbTable>();
		List<DbView> views = new List<DbView>();
		List<DbProcedure> procedures = new List<DbProcedure>();
		List<DbFunction> functions = new List<DbFunction>();

		/// <summary>
		/// Start the process of visiting the difference tree.
		/// </summary>
		/// <param name="difference">The difference tree to visit.</param>
		/// <param name="initProgressDelegate">A progress initializing delegate with the total count of tables, views, procedures and functions.</param>
		/// <param name="stepProgressDelegate">A progress updating delegate.</param>
		public void Visit(DifferenceBase difference, InitPorgressDelegate initProgressDelegate, StepProgressDelegate stepProgressDelegate) {
			// First pass: collect the added tables and views. The total is known only after this
			// pass, so progress can be set up only afterwards.
			Visit(difference);
			if (initProgressDelegate != null) {
				initProgressDelegate(tables.Count + views.Count + procedures.Count + functions.Count);
			}
			// The predicate result is discarded. Calling it reads Columns, ForeignKeys or
			// Parameters, which is what loads a lazy object.
			VisitAll(tables, t => t.Columns.Count + t.ForeignKeys.Count > 0, stepProgressDelegate);
			VisitAll(views, v => v.Columns.Count > 0, stepProgressDelegate);
			VisitAll(procedures, p => p.Parameters.Count > 0, stepProgressDelegate);
			VisitAll(functions, f => f.Parameters.Count > 0, stepProgressDelegate);
		}

		protected internal override void VisitAddedSchema(DbSchema obj) {
			tables.AddRange(obj.Tables);
			views.AddRange(obj.Views);
			base.VisitAddedSchema(obj);
		}

		protected internal override void VisitSchemaDifference(DbSchemaDifference difference) {
			tables.AddRange(difference.TablesAndViews.AddedObjects.OfType<DbTable>());
			views.AddRange(difference.TablesAndViews.AddedObjects.OfType<DbView>());
			base.VisitSchemaDifference(difference);
		}

		static void VisitAll<TSource>(List<TSource> list, Func<TSource, bool> predicate, StepProgressDelegate stepProgressDelegate) {
			foreach (TSource element in list) {
				predicate(element);
				bool needCancel = false;
				if (stepProgressDelegate != null) {
					stepProgressDelegate(out needCancel);
				}
				if (needCancel) {
					// Cancellation is checked after each element, so the element in progress is
					// always completed before the run stops.
					throw new OperationAbortException("Operation was canceled");
				}
			}
		}
	}
}
