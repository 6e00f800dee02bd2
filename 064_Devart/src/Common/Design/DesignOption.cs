/*
 * Twelve members with default numbering, so Option01 is 0 and Option12 is 11.
 */
namespace Devart.Common.Design
{
  enum DesignOption
  {
    Option01,
    Option02,
    Option03,
    Option04,
    Option05,
    Option06,
    Option07,
    Option08,
    Option09,
    Option10,
    Option11,
    Option12,
  }
}
