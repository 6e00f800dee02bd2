/*
 * Controls editing of a raw SQL query property on objects implementing IRawSQLQuery. The converter
 * refuses typed text unless the instance reports CanEditRawSQLQuery. Under the same condition the
 * editor offers a modal button that opens the entity dialog provider's SQL query dialog for the
 * class.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.Common.Mapping;
using EntityDeveloper.Common.Modeling;

namespace EntityDeveloper.EntityFrameworkCore
{
	class RawSqlQueryConverter : System.ComponentModel.StringConverter
	{
		public RawSqlQueryConverter()
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null &&
				context.Instance is IRawSQLQuery &&
				((IRawSQLQuery)context.Instance).CanEditRawSQLQuery() &&
				base.CanConvertFrom(context, sourceType);
		}
	}
	
	class RawSqlQueryEditor : UITypeEditor
	{
		public RawSqlQueryEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if((context.Instance is BaseClass) &&
				(context.Instance is IRawSQLQuery))
			{
				BaseClass entityClass = context.Instance as BaseClass;
				
				((Dialogs.EntityDialogProvider)Services.GetDialogProvider(entityClass.Model)).ShowSQLQueryDialog(entityClass, true);
				
				// The new value is read from the instance after the dialog closes, not taken from
				// the value passed in.
				return ((IRawSQLQuery)entityClass).RawSQLQuery;
			}
			
			return base.EditValue(context, provider, value);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context.Instance is IRawSQLQuery && ((IRawSQLQuery)context.Instance).CanEditRawSQLQuery())
			{
				return UITypeEditorEditStyle.Modal;
			}

			return UITypeEditorEditStyle.None;
		}
	}
}
