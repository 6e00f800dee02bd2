// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.

namespace MSHelpServices
{
  // MS Help 2 is not installed here: creating the COM class fails as an unregistered class does.
  public class HxSessionClass : IHxSession
  {
    public HxSessionClass()
    {
      throw HxNotInstalled.Error("HxSession");
    }

    public void Initialize(string bstrURL, int lOptions) { }
    public object GetNavigationObject(string bstrName, string bstrFilter) { return null; }
  }
}
