using System.Collections.Generic;

namespace Devart.Shell
{
    /// A command whose menu shows a list of items filled on update.
    public interface IListCommand : ICommand
    {
        int SelectedIndex { get; set; }
        bool FillItems { get; set; }
        IList<string> Items { get; }
        string HighlightItem { get; set; }
    }
}
