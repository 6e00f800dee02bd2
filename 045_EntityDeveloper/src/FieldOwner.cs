using Devart.Common;
using Devart.ObjectModel;

namespace EntityDeveloper
{
	#region Enums

	/// <summary>
	/// Referential action run on a related row when the parent row is deleted or updated.
	/// </summary>
	public enum DbChangeAction
	{
		None,
		Cascade,
		Restrict,
		NoAction,
		SetNULL,
		SetDefault,
		SetNull = SetNULL
	}

	public enum FunctionType
	{
		StoredProcedure,
		ScalarValuedFunction,
		TableValuedFunction,
		PipelinedFunction,
		ScalarFunction = ScalarValuedFunction,
		TableValuedCollectionFunction = TableValuedFunction,
		CollectionFunction,
		InlineTableValuedFunction,
		Procedure = StoredProcedure,
		Scalar = ScalarValuedFunction,
		TableValued = TableValuedFunction,
		DataTable = InlineTableValuedFunction
	}
	#endregion	
}
