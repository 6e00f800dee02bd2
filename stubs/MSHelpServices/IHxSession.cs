// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxSession
  {
    void Initialize(string bstrURL, int lOptions);
    object GetNavigationObject(string bstrName, string bstrFilter);
  }
}
