namespace Devart.Shell
{
    public interface ICommandBarComboBox : ICommandBarListBox
    {
        string Text { get; set; }
        int Width { get; set; }
    }
}
