/*
 * Four procedure kinds; runnable-instance loading binds with InstanceLock.
 */
namespace Devart.Data.MySql.DurableInstancing
{
	enum StoredProcedureKind
	{
		Create,
		Update,
		Delete,
		InstanceLock
	}
}
