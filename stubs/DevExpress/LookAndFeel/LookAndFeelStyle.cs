// Stand-in for DevExpress LookAndFeel (not available here), written from its callers.
namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
}
