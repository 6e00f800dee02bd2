/*
 * Values start at 1, so default(SridValueHandling) is no named member.
 */
namespace Devart.Common.Entity
{
  internal enum SridValueHandling
  {
    Implicit = 1,
    Explicit = 2,
    Default = 3,
    NativeExtendedValue = 4
  }
}
