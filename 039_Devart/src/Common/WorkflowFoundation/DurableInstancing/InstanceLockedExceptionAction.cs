/*
 * Three retry levels, explicitly numbered 0 to 2, none to aggressive.
 */
namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
	public enum InstanceLockedExceptionAction
	{
		NoRetry = 0,
		BasicRetry = 1,
		AggressiveRetry = 2
	}
}
