using System;
using Devart.Common;

namespace Devart.Data.Sugar
{
#region ProductInfo

public class ProductInfo
{
  // General product information
  public const string VersionBase = "2.1.10";      // do not localize
  public const string Version = VersionBase + ".0";      // do not localize
}

#endregion

}
