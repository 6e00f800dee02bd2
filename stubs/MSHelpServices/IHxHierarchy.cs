// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxHierarchy
  {
    int GetRoot();
    string GetURL(int hNode);
    int GetNextFromUrl(string bstrURL);
    int GetPrevFromUrl(string bstrURL);
  }
}
