/*
 * Fixed reference ids: 0 for None, 4326 for Wgs84, -1 for Unknown.
 */
namespace Devart.Common.Entity
{
  internal static class Srid
  {
    public const int None = 0;
    public const int Wgs84 = 4326;
    public const int Unknown = -1;
  }
}
