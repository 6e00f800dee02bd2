// Stand-in for DevExpress XtraPrinting (not available here), written from its callers.
using System.ComponentModel;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
  // Page settings and printer shared by the links that print through it.
  public class PrintingSystem : Component
  {
    public PrintingSystem() { PageSettings = new PageSettings(); PrinterSettings = new PrinterSettings(); }

    public PageSettings PageSettings { get; private set; }
    public PrinterSettings PrinterSettings { get; private set; }
  }
}
