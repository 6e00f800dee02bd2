// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars.Localization
{
  public enum BarString { CustomizeWindowCaption, NewToolbarCaption, RenameToolbarCaption, NewToolbarName, ToolbarNameEmpty }
}
