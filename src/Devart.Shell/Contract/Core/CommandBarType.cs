namespace Devart.Shell
{
    public enum CommandBarType
    {
        ToolBar,
        Toolbar = ToolBar,
        MenuBar,
        Menu = MenuBar,
        PopupMenu,
        PopupList,
        List = PopupList
    }
}
