/*
 * Whether a visited object was added, dropped or modified.
 */
namespace EntityDeveloper.UpdatingServices
{
	public enum VisitedObjectState
	{
		Added,
		Dropped,
		Modified
	}
}
