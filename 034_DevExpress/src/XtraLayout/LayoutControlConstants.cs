/*
 * Holds string constants, each an assembly-qualified type name that points at a design-time
 * designer class.
 */
#region Using directives.


#endregion

namespace DevExpress.XtraLayout {
	public class LayoutControlConstants {

		#region Designers
		/// <summary>
		/// Each value is a namespace-qualified class name, then, after the comma, the simple name
		/// of the assembly that holds it, with no version or key.
		/// </summary>
		public const string LayoutControlDesignerName = "DevExpress.XtraLayout.DesignTime.LayoutControlDesigner, Devart.XLayout.Design";
		public const string LayoutConverterDesignerName = "DevExpress.XtraLayout.DesignTime.LayoutConverterDesigner, Devart.XLayout.Design";
		public const string LayoutControlItemDesignerName = "DevExpress.XtraLayout.DesignTime.LayoutControlItemDesigner, Devart.XLayout.Design";
		public const string LayoutControlGroupDesignerName = "DevExpress.XtraLayout.DesignTime.LayouytControlGroupDesigner, Devart.XLayout.Design";
		public const string TabbedGroupDesignerName = "DevExpress.XtraLayout.DesignTime.TabbedGroupDesigner, Devart.XLayout.Design";
		/// <summary>
		/// Unlike the others, this type is in the XtraDataLayout namespace, though it names the
		/// same design assembly.
		/// </summary>
		public const string DataLayoutControlDesignerName = "DevExpress.XtraDataLayout.DesignTime.DataLayoutDesigner, Devart.XLayout.Design";
		#endregion

	}
}
