using System.Collections;

namespace Devart.Shell
{
    public interface IWindow
    {
        string Caption { get; set; }
        bool Visible { get; set; }
        object SelectedObject { get; set; }
        ICollection SelectedObjects { get; set; }
        IHelpContext HelpContext { get; set; }
        void Activate();
        /// <summary>
        /// Shows the window without the activation that Activate performs.
        /// </summary>
        void ShowNoActivate();
        void Close();
    }
}
