/*
 * Parameter type for QuickBooks commands; all behaviour comes from SqlShimParameter.
 */
using Devart.Common;

namespace Devart.Data.QuickBooks
{
  public sealed class QuickBooksParameter : SqlShimParameter
  {
    public QuickBooksParameter()
    {
    }
  }
}
