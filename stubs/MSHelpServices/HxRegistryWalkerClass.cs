// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  // MS Help 2 is not installed here: creating the COM class fails as an unregistered class does.
  public class HxRegistryWalkerClass
  {
    public HxRegistryWalkerClass()
    {
      throw HxNotInstalled.Error("HxRegistryWalker");
    }

    public IHxRegNamespaceList RegisteredNamespaceList(string bstrNamespace) { return null; }
  }
}
