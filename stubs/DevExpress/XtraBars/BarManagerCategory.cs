// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // A named group of items, as listed in the customization form.
  public class BarManagerCategory
  {
    internal BarManagerCategory(string name)
    {
      Name = name;
    }

    public string Name { get; set; }

    public override string ToString() => Name;
  }
}
