namespace Devart.Shell
{
    public enum CommandBarControlType
    {
        Button,
        Command = Button,
        ToggleButton,
        SplitButton,
        SplitDropDownButton,
        // A button with the list of its attached popup bar as its drop-down (Undo, Redo).
        Combo = SplitButton,
        PopupMenu,
        SubMenu = PopupMenu,
        ComboBox,
        DropDownComboBox,
        EditComboBox,
        EditBox,
        Edit,
        MRUEdit,
        MRUCombo = MRUEdit,
        ComboListBox = ComboBox
    }
}
