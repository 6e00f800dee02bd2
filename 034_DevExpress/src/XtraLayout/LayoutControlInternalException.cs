/*
 * An Exception subtype whose single constructor passes the reason string on as its message.
 */
using System;

namespace DevExpress.XtraLayout {
	public class LayoutControlInternalException : System.Exception {
		public LayoutControlInternalException(string reason) : base(reason) {}
	}
}
