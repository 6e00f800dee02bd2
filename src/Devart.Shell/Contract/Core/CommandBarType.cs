namespace Devart.Shell
{
    public enum CommandBarType
    {
        ToolBar,
        Toolbar = ToolBar,
        MenuBar,
        Menu = MenuBar,
        PopupMenu,
        LocalContext = PopupMenu,
        PopupList,
        List = PopupList
    }
}
