/*
 * Stores four boolean switches as getter and setter overload pairs, with no logic tying one switch
 * to another.
 */
namespace Devart.Common.Entity
{
  internal class ConnectionFlags
  {
    /// <summary>
    /// All four start false. These calls match the field defaults, so they spell out the starting
    /// state rather than change it.
    /// </summary>
    public ConnectionFlags()
    {
      this.EnableLogging(false);
      this.EnableCaching(false);
      this.EnableValidation(false);
      this.EnableTracing(false);
    }

    public bool EnableLogging()
    {
      return this.enableLogging;
    }

    public void EnableLogging(bool value)
    {
        this.enableLogging = value;
    }

    public bool EnableCaching()
    {
      return this.enableCaching;
    }

    public void EnableCaching(bool value)
    {
        this.enableCaching = value;
    }

    public bool EnableValidation()
    {
      return this.enableValidation;
    }

    public void EnableValidation(bool value)
    {
        this.enableValidation = value;
    }

    public bool EnableTracing()
    {
      return this.enableTracing;
    }

    public void EnableTracing(bool value)
    {
        this.enableTracing = value;
    }

    private bool enableLogging;
    private bool enableCaching;
    private bool enableValidation;
    private bool enableTracing;
  }
}
