using System;
using System.Drawing;

namespace Devart.Shell
{
    public interface ICommandBar
    {
        string Name { get; }
        string DisplayName { get; }
        Guid Id { get; }
        string ParentName { get; }
        CommandBarType Type { get; }
        Visibility Visibility { get; set; }
        bool Visible { get; set; }
        ICommandBarControlCollection Controls { get; }
        /// <summary>
        /// Places a control for the command on this bar at the given position. Controls lists what
        /// is already placed.
        /// </summary>
        ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position);
        void RemoveControl(ICommandBarControl control);
        void Delete();
        void ShowPopup(Point position, ICommandTarget primaryCommandTarget);
        event EventHandler Popup;
    }
}
