/*
 * Holds five independent feature flags with no validation. The constructor sets Cached and Pooled
 * true and Enabled, Verbose and Logging false. Nothing links the flags, so Verbose can be on while
 * Logging is off.
 */
namespace Devart.Common.Entity
{
internal class FeatureOptions
{
  private bool enabled;
  private bool cached;
  private bool pooled;
  private bool logging;
  private bool verbose;

  public FeatureOptions()
  {
    this.Enabled = false;
    this.Cached = true;
    this.Pooled = true;
    this.Verbose = false;
    this.Logging = false;
  }

  public bool Enabled
  {
    get
    {
      return this.enabled;
    }
    set
    {
      this.enabled = value;
    }
  }

  public bool Cached
  {
    get
    {
      return this.cached;
    }
    set
    {
      this.cached = value;
    }
  }

  public bool Pooled
  {
    get
    {
      return this.pooled;
    }
    set
    {
      this.pooled = value;
    }
  }

  public bool Logging
  {
    get
    {
      return this.logging;
    }
    set
    {
      this.logging = value;
    }
  }

  public bool Verbose
  {
    get
    {
      return this.verbose;
    }
    set
    {
      this.verbose = value;
    }
  }
}
}
