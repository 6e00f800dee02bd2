using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  /// <summary>
  /// Commit and Rollback go to the wrapped ADO.NET transaction. GetUnderlyingTransaction lets
  /// callers reach it directly.
  /// </summary>
  internal class TransactionWrapper : BaseDataWrapper, IDbTransaction
  {
    protected internal TransactionWrapper(System.Data.IDbTransaction transaction) : base(transaction)
    {
    }

    internal System.Data.IDbTransaction GetUnderlyingTransaction()
    {
      return (System.Data.IDbTransaction)UnderlyingObject;
    }

    public void Commit()
    {
      GetUnderlyingTransaction().Commit();
    }

    public void Rollback()
    {
      GetUnderlyingTransaction().Rollback();
    }
  }
}
