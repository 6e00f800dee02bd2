/*
 * Counts each visit in the Added state of a DbTableBase, DbProcedureBase or DbPackage; dropped and
 * modified visits leave it unchanged.
 */
namespace EntityDeveloper.UpdatingServices {
	public class DifferenciesLazyObjectsCounter : DifferenciesVisitorBase {
		int count;

		protected internal override void Visit(VisitedObjectState visitedObjectState, object obj) {
			if (visitedObjectState == VisitedObjectState.Added) {
				if (obj is DbTableBase || obj is DbProcedureBase || obj is DbPackage) {
					++count;
				}
			}
		}
	}
}
