/*
 * Progress callbacks: one sets the maximum, and one steps and can request cancellation.
 */
namespace EntityDeveloper.UpdatingServices
{
	public delegate void InitPorgressDelegate(int max);
	public delegate void StepProgressDelegate(out bool cancel);
}
