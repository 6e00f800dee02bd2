/*
 * Parameter directions in which InputOutput's value 3 equals Input2 | Output, that is 1 | 2.
 */
namespace Devart.Common.Entity
{
  internal enum ParameterDirection
  {
    None = 0,
    Input2 = 1,
    Output = 2,
    InputOutput = 3
  }
}
