/*
 * Property-grid editor that picks a path with an open-file dialog. It reports a modal style only
 * when the context has an instance. EditValue returns the chosen file name, or the incoming value
 * unchanged if the dialog is cancelled or anything throws.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Devart.Common.Design
{
	public class CrmCacheLocationEditor : UITypeEditor
	{
		public CrmCacheLocationEditor()
			: base()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			//ms docs: Indicates that the associated editor requires modal dialog UI access when it is invoked. 
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = "db files (*.db;*.sqlite)|*.db;*.sqlite|All files (*.*)|*.*";

				// FilterIndex is one-based, so 2 preselects the all-files filter rather than the
				// database filter.
				ofd.FilterIndex = 2;

				ofd.FileName = (value as string);
				ofd.CheckFileExists = false;
				ofd.CheckPathExists = true;
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					value = ofd.FileName;
				}
			}
			catch
			{
			}
			return value;
		}
	}
}
