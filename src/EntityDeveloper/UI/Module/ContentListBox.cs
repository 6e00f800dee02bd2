using System.Windows.Forms;

namespace EntityDeveloper.StartPage
{
    // A list of the start page's content (recent models, actions) whose items its owner draws.
    internal class ContentListBox : ListBox
    {
    }
}
