using System.Collections;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  // A free list of parameters, as command analysis returns them to the report designer.
  internal class DataParameterCollection : IDataParameterCollection
  {
    private readonly ArrayList parameters = new ArrayList();

    public int Add(IDataParameter parameter)
    {
      return parameters.Add(parameter);
    }

    public IEnumerator GetEnumerator()
    {
      return parameters.GetEnumerator();
    }
  }
}
