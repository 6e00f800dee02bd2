// Stand-in for the Reporting Services extension base interface (not available here), written from the data
// extension's callers.
namespace Microsoft.ReportingServices.Interfaces
{
  public interface IExtension
  {
    string LocalizedName { get; }
    void SetConfiguration(string configuration);
  }
}
