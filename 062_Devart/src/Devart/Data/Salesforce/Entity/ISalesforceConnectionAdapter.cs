/*
 * Exposes the SalesforceConnection that an adapter object sits on.
 */
namespace Devart.Data.Salesforce.Entity
{
  public interface ISalesforceConnectionAdapter
  {
    #region Public Properties

    SalesforceConnection Connection { get; }

    #endregion
  }
}
