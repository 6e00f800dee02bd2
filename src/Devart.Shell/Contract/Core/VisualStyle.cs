namespace Devart.Shell.Controls
{
    /// Look of the shell. Styles from Office2003 on are drawn without the classic inset border;
    /// the aliases are the spellings used by different callers.
    public enum VisualStyle
    {
        Default = 0,
        Classic = Default,
        Changeable = Default,
        VS2005 = Default,
        DevExpress = 1,
        OfficeXP = 2,
        Office2003 = 3,
        VStudio2005 = Office2003,
        VisualStyle2005 = Office2003,
        Windows = 4,
        ExplorerBar = 5,
        Office2007 = 6,
        Office2007Blue = 7,
        Office2007Silver = 8,
        Office2007Black = 9,
        Office2007Seven = 10,
        DarkSide = 11,
        Glass = 12,
        MacOS = 13
    }
}
