/*
 * Three paging modes, numbered 0 to 2; Disabled is zero and so the default value.
 */
namespace Devart.Common.Web
{
  public enum DataPagingMode
  {
    Disabled = 0,
    Auto = 1,
    Manual = 2
  }
}
