/*
 * Handles SQL DELETE for QuickBooks entities through DeleteCommandBase. Each statement is handed
 * to a nested DeleteOrDeactivateCommand. For every row the base must read the key columns,
 * SyncToken, and each property marked RequiredForUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.Data.Expressions;
namespace Devart.Data.QuickBooks
{
	internal sealed partial class QuickBooksDeleteCommand : DeleteCommandBase<IQuickBooksService, DmlPlan>
	{
		internal QuickBooksDeleteCommand(IQuickBooksService service, SqlDelete statement) : base(service, statement)
		{
		}
		protected override ba CreateDeleteCommand(SqlDelete statement)
		{
			return new QuickBooksDeleteCommand.DeleteOrDeactivateCommand(base.GetService(), statement);
		}
		protected override FieldMetadata[] GetDeleteColumns(EntityReferences entity)
		{
			List<FieldMetadata> list = new List<FieldMetadata>(base.GetKeyColumns(entity))
			{
				entity.GetColumn("SyncToken")
			};
			// Casts every property to QuickBooksColumn, so a property of any other type would
			// throw InvalidCastException.
			list.AddRange(entity.GetProperties().Where(field => ((QuickBooksColumn)field).RequiredForUpdate));
			return list.ToArray();
		}
	}
}
