/*
 * Parameter type for Sugar commands; it adds no members to the shim parameter.
 */
using System.Data.Common;

using Devart.Data.SqlShim;

namespace Devart.Data.Sugar
{
  #region SugarParameter

  public sealed class SugarParameter : SqlShimParameter
  {
    public SugarParameter()
      : base()
    {
    }
  }

  #endregion
}
