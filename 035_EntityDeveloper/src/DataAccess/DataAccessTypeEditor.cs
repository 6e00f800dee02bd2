using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using EntityDeveloper.Common;
using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;

namespace EntityDeveloper.DataAccess
{
	#region DataAccessTypeEditor

	// ReSharper disable once InconsistentNaming
	class DataAccessTypeEditor : UITypeEditor
	{
		#region EditValue(context, provider, value)

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <param name="provider">An <see cref="T:System.IServiceProvider"/> that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>
		/// The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
		/// </returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without the editor service no drop-down can be shown, and the value is returned
			// unchanged.
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService != null)
			{
				// Enables every group apart from the custom-type node, so ShowCustom stays false.
				DataAccessTypeControl typeControl = new DataAccessTypeControl(editorService);
				typeControl.ShowNoneType = true;
				typeControl.ShowEnumTypes = true;
				typeControl.ShowComplexTypes = true;
				typeControl.ShowClasses = true;
				// This editor assumes the edited instance is a DataAccessMethod whose model is a
				// DataAccessContextModel; any other instance causes an invalid cast.
				DataAccessMethod operation = (DataAccessMethod)context.Instance;
				typeControl.Model = (DataAccessContextModel)operation.Model;
				typeControl.SelectedType = operation.ReturnType;
				// Blocks until the control closes the drop-down, either by picking a node or by
				// dismissing it.
				editorService.DropDownControl(typeControl);
				// Whatever the control holds is returned; when the drop-down is dismissed without
				// a pick, this is the return type it started with.
				return typeControl.SelectedType;
			}
			return value;
		}

		#endregion

		#region GetEditStyle(context)

		/// <summary>
		/// Edits the object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <returns>
		/// A <see cref="T:System.Drawing.Design.UITypeEditorEditStyle"/> value that indicates the style of editor used by the <see cref="M:System.Drawing.Design.UITypeEditor.EditValue"/> method. If the <see cref="T:System.Drawing.Design.UITypeEditor"/> does not support this method, then <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> returns <see cref="F:System.Drawing.Design.UITypeEditorEditStyle.None"/>.
		/// </returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		#endregion
	}

	#endregion
}
