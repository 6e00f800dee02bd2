/*
 * A ListSourceDataController subclass that adds no members of its own.
 */
using DevExpress.Data;

namespace DevExpress.XtraDataLayout {
	public class DataController : DevExpress.Data.ListSourceDataController {
		public DataController() {
		}
	}
}
