// Stand-in for the OLE standard types (stdole, not in the reference assemblies here), written from its callers.
namespace stdole
{
  public interface StdFont
  {
  }
}
