/*
 * Whether an update creates, alters or drops an object.
 */
namespace EntityDeveloper
{
	public enum UpdateActionType
	{
		Create,
		Alter,
		Drop
	}
}
