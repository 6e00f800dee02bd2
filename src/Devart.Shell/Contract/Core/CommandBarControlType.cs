namespace Devart.Shell
{
    public enum CommandBarControlType
    {
        Button,
        Command = Button,
        ToggleButton,
        SplitButton,
        SplitDropDownButton,
        PopupMenu,
        SubMenu = PopupMenu,
        ComboBox,
        DropDownComboBox,
        EditComboBox,
        EditBox,
        Edit,
        MRUEdit
    }
}
