/*
 * Sets up a default layout for a DataLayoutControl from the columns of its data controller, and
 * creates a names manager for the same owner. CreateDefaultLayout first checks CanBuildLayout,
 * which needs both an owner and a data source. The per-column item and control factories are
 * virtual and return null in this class.
 */
using System.Windows.Forms;

using DevExpress.XtraLayout;
using DevExpress.Data;
using DevExpress.XtraLayout.Customization;

namespace DevExpress.XtraDataLayout {
	public class ColumnLayoutBuilder {
		DataLayoutControl owner;
		NamesManager namesManager;
		public ColumnLayoutBuilder(DataLayoutControl owner) {
			this.owner = owner;
			this.namesManager = new NamesManager(owner);
		}
		protected DataLayoutControl Owner { get { return owner; } }
		protected virtual bool CanBuildLayout {
			get {
				if(Owner == null) return false;
				if(Owner.DataSource == null) return false;
				return true;
			}
		}
		public virtual void CreateDefaultLayout() {
			if(!CanBuildLayout) return;
			foreach(DataColumnInfo info in Owner.DataControllerCore.Columns) {
			}
		}
		protected virtual BaseLayoutItem CreateLayoutItem(DevExpress.Data.DataColumnInfo info) {
			return null;
		}
		protected virtual Control CreateControl(DevExpress.Data.DataColumnInfo info) {
			return null;
		}
	}
	public class NamesManager {
		DataLayoutControl owner;
		public NamesManager(DataLayoutControl owner) {
			this.owner = owner;
		}
		/// <summary>
		/// This version treats any name as unique, and SuggestName returns an empty string.
		/// Subclasses can override both.
		/// </summary>
		virtual public bool CheckUniqueName(string name) {
			return true;
		}
		virtual public string SuggestName(System.ComponentModel.Component component) {
			return "";	
		}
	}
}
