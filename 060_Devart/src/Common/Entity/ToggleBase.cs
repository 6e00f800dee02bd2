/*
 * Abstract base with one Active flag, which the constructor sets false through its setter.
 */
namespace Devart.Common.Entity
{
  internal abstract class ToggleBase
  {
    private bool active;

    public ToggleBase()
    {
      this.Active = false;
    }

    public bool Active
    {
      get
      {
        return this.active;
      }
      set
      {
        this.active = value;
      }
    }
  }
}
