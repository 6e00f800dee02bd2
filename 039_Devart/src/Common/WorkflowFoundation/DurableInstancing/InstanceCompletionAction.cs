/*
 * Selects between DeleteNothing (0) and DeleteAll (1) on instance completion.
 */
namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
	public enum InstanceCompletionAction
	{
		DeleteNothing = 0,
		DeleteAll = 1,
	}
}
