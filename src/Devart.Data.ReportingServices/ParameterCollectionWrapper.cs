using System.Collections;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  // A command's parameters as the report server sees them: adding one adds its ADO.NET parameter to the command.
  internal class ParameterCollectionWrapper : BaseDataWrapper, IDataParameterCollection
  {
    protected internal ParameterCollectionWrapper(System.Data.IDataParameterCollection parameters) : base(parameters)
    {
    }

    private System.Data.IDataParameterCollection Parameters
    {
      get { return (System.Data.IDataParameterCollection)UnderlyingObject; }
    }

    public int Add(IDataParameter parameter)
    {
      // Only DataParameter wrappers can be added. The ADO.NET parameter inside goes into the
      // collection, and its index is returned.
      return Parameters.Add(((DataParameter)parameter).GetParameter());
    }

    internal ParameterCollectionEnumerator GetParameterEnumerator()
    {
      return new ParameterCollectionEnumerator(Parameters.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetParameterEnumerator();
    }

    internal class ParameterCollectionEnumerator : IEnumerator
    {
      private readonly IEnumerator parameters;

      internal ParameterCollectionEnumerator(IEnumerator parameters)
      {
        this.parameters = parameters;
      }

      public bool MoveNext()
      {
        return parameters.MoveNext();
      }

      public void Reset()
      {
        parameters.Reset();
      }

      internal DataParameter GetCurrentParameter()
      {
        // A new DataParameter wraps the current item on every read of Current, so two reads give
        // two different wrapper objects.
        return new DataParameter((System.Data.IDataParameter)parameters.Current);
      }

      object IEnumerator.Current
      {
        get { return GetCurrentParameter(); }
      }
    }
  }
}
