// Stand-in for DevExpress XtraPrinting (not available here), written from its callers.
namespace DevExpress.XtraPrinting
{
  public static class PrintHelper
  {
    private static PrintingSystem current;

    // The printing system shared by the application's print previews.
    public static PrintingSystem GetCurrentPS()
    {
      if (current == null) current = new PrintingSystem();
      return current;
    }
  }
}
