/*
 * Chooses no encoding or GZip; implicit values, None 0, GZip 1.
 */
namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
	public enum InstanceEncodingOption
	{
		None,
		GZip
	}
}
