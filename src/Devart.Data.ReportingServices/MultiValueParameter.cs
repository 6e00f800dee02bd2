namespace Devart.Data.ReportingServices
{
  // The other half of 007's MultiValueParameter: the list of values it holds.
  internal partial class MultiValueParameter
  {
    private object[] values;
  }
}
