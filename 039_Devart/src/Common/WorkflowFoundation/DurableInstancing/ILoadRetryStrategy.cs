/*
 * Maps a retry attempt number to the delay before that retry.
 */
using System;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{

	public interface ILoadRetryStrategy
	{
		TimeSpan RetryDelay(int retryAttempt);
	}
}
