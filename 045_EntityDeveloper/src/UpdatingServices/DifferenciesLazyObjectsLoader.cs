/*
 * Gives added tables and views an empty handler; other hooks stay inherited.
 */
namespace EntityDeveloper.UpdatingServices {
	public class DifferenciesLazyObjectsLoader : DifferenciesVisitorBase {
		protected internal override void VisitAddedTableBase(DbTableBase obj) {
		}
	}
}
