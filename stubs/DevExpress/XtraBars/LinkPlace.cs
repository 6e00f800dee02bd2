// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // Where a link's tool strip item lives; it decides which kind of item is made.
  internal enum LinkPlace { ToolBar, MainMenu, Menu, StatusBar }
}
