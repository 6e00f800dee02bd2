// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
  public class BarManagerAppearances
  {
    public AppearanceObject Bar { get; } = new AppearanceObject();
  }
}
