// Stand-in for DevExpress XtraLayout (not available here), written from its callers.
namespace DevExpress.XtraLayout.Utils
{
  public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}
