using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  // The other half of 007's DbCommandWrapper: the wrappers it hands out and the command type it reads.
  internal partial class DbCommandWrapper
  {
    private ParameterCollectionWrapper parameterCollection;
    private TransactionWrapper transactionWrapper;

    protected CommandType GetCommandType()
    {
      return (CommandType)GetDbCommand().CommandType;
    }
  }
}
