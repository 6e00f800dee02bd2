/*
 * Callback that gets an index and may replace the status text through the ref parameter.
 */
namespace EntityDeveloper.StartPage
{
	internal delegate void StatusTextRequestedHandler(int index, ref string text);
}
