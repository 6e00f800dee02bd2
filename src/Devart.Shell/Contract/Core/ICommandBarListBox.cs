namespace Devart.Shell
{
    /// A bar control that shows a list of strings.
    public interface ICommandBarListBox : ICommandBarControl
    {
        string this[int index] { get; }
        int ItemCount { get; }
        int SelectedIndex { get; set; }
        int AddItem(string item);
        void RemoveItem(int index);
        void ClearItems();
    }
}
