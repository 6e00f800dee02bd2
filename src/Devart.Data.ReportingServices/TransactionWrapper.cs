using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  internal class TransactionWrapper : BaseDataWrapper, IDbTransaction
  {
    protected internal TransactionWrapper(System.Data.IDbTransaction transaction) : base(transaction)
    {
    }

    internal System.Data.IDbTransaction ad()
    {
      return (System.Data.IDbTransaction)UnderlyingObject;
    }

    public void Commit()
    {
      ad().Commit();
    }

    public void Rollback()
    {
      ad().Rollback();
    }
  }
}
