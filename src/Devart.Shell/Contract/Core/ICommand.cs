using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell
{
    /// <summary>
    /// Command target helpers key handlers on Group and Name. Controls lists the bar controls
    /// showing this command.
    /// </summary>
    public interface ICommand
    {
        string Name { get; }
        string Group { get; }
        string Category { get; }
        string Text { get; set; }
        string ToolTip { get; set; }
        bool Enabled { get; set; }
        bool Checked { get; set; }
        bool Visible { get; set; }
        int ImageId { get; }
        Image Icon { get; set; }
        CommandBehaviour Behaviour { get; }
        IList<ICommandBarControl> Controls { get; }
    }
}
