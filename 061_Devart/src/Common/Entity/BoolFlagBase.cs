/*
 * Holds one boolean flag behind a getter and setter overload pair. The constructor sets it to
 * false explicitly, which matches the field default.
 */
namespace Devart.Common.Entity
{
  internal abstract class BoolFlagBase
  {
    public BoolFlagBase()
    {
      this.IsActive(false);
    }

    public bool IsActive()
    {
      return this.isActive;
    }

    public void IsActive(bool value)
    {
        this.isActive = value;
    }

    private bool isActive;
  }
}
