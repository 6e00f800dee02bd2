/*
 * An abstract component base whose subclasses must implement Accept for a BaseVisitor. It is
 * hidden from COM.
 */
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout {
	[System.Runtime.InteropServices.ComVisible(false)]
	public abstract class SupportVisitor : System.ComponentModel.Component {
		public abstract void Accept(BaseVisitor visitor);
		protected SupportVisitor(){}
	}
}
