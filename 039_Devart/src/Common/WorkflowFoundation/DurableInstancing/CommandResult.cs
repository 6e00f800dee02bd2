/*
 * Names numeric result codes, each value fixed explicitly: Success is 0, the other named results
 * run from 1 to 14, and Unknown is 99.
 */
namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
	public enum CommandResult
	{
		CleanupInProgress = 13,
		HostLockExpired = 11,
		HostLockNotFound = 12,
		InstanceAlreadyExists = 5,
		InstanceAlreadyLockedToOwner = 14,
		InstanceCompleted = 7,
		InstanceLockLost = 6,
		InstanceLockNotAcquired = 2,
		InstanceNotFound = 1,
		KeyAlreadyExists = 3,
		KeyDisassociated = 8,
		KeyNotFound = 4,
		StaleInstanceVersion = 10,
		Success = 0,
		Unknown = 99,
	}
}
