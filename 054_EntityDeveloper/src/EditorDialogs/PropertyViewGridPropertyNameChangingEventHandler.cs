/*
 * Declares an internal event handler delegate that takes no arguments and returns nothing.
 */
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs
{
	internal delegate void PropertyViewGridPropertyNameChangingEventHandler();
}
