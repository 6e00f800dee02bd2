namespace Devart.Shell
{
    public enum CommandBarType
    {
        ToolBar,
        Toolbar = ToolBar,
        // A toolbar hidden until shown (its default visibility is given when it is added).
        ToolbarHidden = ToolBar,
        MenuBar,
        Menu = MenuBar,
        MainMenu = MenuBar,
        PopupMenu,
        LocalContext = PopupMenu,
        PopupList,
        List = PopupList,
        PopupBar = PopupList,
        Popup = PopupMenu
    }
}
