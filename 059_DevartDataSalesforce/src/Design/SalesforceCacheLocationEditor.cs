/*
 * Lets a property grid pick a cache file path through a modal open-file dialog. The chosen file
 * name becomes the new value, and the old value comes back unchanged if the dialog is cancelled or
 * throws.
 */
namespace Devart.Data.Salesforce.Design
{
	using System;
	using Microsoft.Win32;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing.Design;
	using System.Data.Common;

	public class SalesforceCacheLocationEditor : UITypeEditor
	{
		public SalesforceCacheLocationEditor()
		{
		}

		/// <summary>
		/// Modal, which gives the property an ellipsis button, applies only when a component
		/// instance is being edited; otherwise the UITypeEditor default of no editor is used.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle (context);
		}

 		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "db files (*.db;*.sqlite)|*.db;*.sqlite|All files (*.*)|*.*";
				// FilterIndex is 1-based, so 2 preselects the second filter, All files.
				dialog.FilterIndex = 2;
				dialog.FileName = value as string;
				// The file need not exist yet, so a new name can be typed, but its folder must
				// exist.
				dialog.CheckFileExists = false;
				dialog.CheckPathExists  = true;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					value = dialog.FileName;
				}
			}
			catch
			{	
			}
			return value;
		}
	}
}
