/*
 * Declares enums for the action a database key takes on change and for the kind of stored routine.
 */
using Devart.Common;
using Devart.ObjectModel;

namespace EntityDeveloper
{
	#region Enums

	public enum DbChangeAction
	{
		None,
		Cascade,
		Restrict,
		NoAction,
		SetNULL,
		SetDefault,
		SetNull = SetNULL,
		// The action a key takes when none is given.
		Default = None
	}

	public enum FunctionType
	{
		StoredProcedure,
		ScalarValuedFunction,
		TableValuedFunction,
		PipelinedFunction,
		ScalarFunction = ScalarValuedFunction,
		TableValuedCollectionFunction = TableValuedFunction,
		ValueFunction = ScalarValuedFunction,
		TableValueFunction = TableValuedFunction,
		/// <summary>
		/// The implicit value is one past the member before it, the alias TableValueFunction (2),
		/// so CollectionFunction is 3 and equals PipelinedFunction; InlineTableValuedFunction then
		/// gets 4, which DataTable shares.
		/// </summary>
		CollectionFunction,
		InlineTableValuedFunction,
		Pipelined = PipelinedFunction,
		Scalar = ScalarValuedFunction,
		Procedure = StoredProcedure,
		TableValued = TableValuedFunction,
		DataTable = InlineTableValuedFunction
	}
	#endregion	
}
