/*
 * Drawing callback for a ContentListBox item; it returns a bool and may set doNotDrawBackground
 * through the ref parameter.
 */
using System.Windows.Forms;

namespace EntityDeveloper.StartPage
{
	internal delegate bool DrawItemHandler(ContentListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground);
}
