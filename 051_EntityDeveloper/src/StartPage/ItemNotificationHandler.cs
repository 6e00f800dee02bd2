/*
 * Callback that is given an item index and returns a bool.
 */
namespace EntityDeveloper.StartPage
{
	internal delegate bool ItemNotificationHandler(int index);
}
