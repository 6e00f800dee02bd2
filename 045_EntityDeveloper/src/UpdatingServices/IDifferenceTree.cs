using System.Collections;

namespace EntityDeveloper.UpdatingServices
{
	/// <summary>
	/// The base interface for difference tree between two database schemas.
	/// </summary>
	public interface IDifferenceTree
	{
		/// <summary>
		/// Untyped lists that hold the objects of each comparison group.
		/// </summary>
		IList AddedObjects { get; }
		IList DroppedObjects { get; }
		IList ChangedObjects { get; }
		IList UnchangedObjects { get; }
	}
}
