/*
 * Lets a property grid edit an EntityColumn through a modal dialog when the edited object exposes
 * a model through IModelAccessor. GetEditStyle offers the button only for such objects. EditValue
 * then binds a column frame to that model, seeds its not-null default from a Property's Nullable
 * flag, shows the frame through the model's dialog provider, and returns the same column reference
 * it received.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Common.Modeling;

namespace EntityDeveloper.EntityFrameworkCore
{
	class ColumnEditor : System.Drawing.Design.UITypeEditor
	{
		public ColumnEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context.Instance is IModelAccessor && value is EntityColumn)
			{
				ModelDialogProvider dialogProvider = Services.GetDialogProvider(((IModelAccessor)context.Instance).Model);

				Dialogs.EntityColumnFrame frameEditor = new Dialogs.EntityColumnFrame()
				{
					Model = ((IModelAccessor)context.Instance).Model,
				};
				
				if (context.Instance is Property)
				{
					frameEditor.DefaultNotNull = !((Property)context.Instance).Nullable;
				}

				frameEditor.Column = value as EntityColumn;
				
				dialogProvider.ShowDialog(frameEditor, "Column edit", true);
				
				return value;
			}
			
			return base.EditValue(context, provider, value);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context.Instance is IModelAccessor)
			{
				return UITypeEditorEditStyle.Modal;
			}
			
			return UITypeEditorEditStyle.None;
		}
	}
}
