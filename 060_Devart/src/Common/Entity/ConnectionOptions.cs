/*
 * Holds five connection settings as plain get/set properties with no validation. The constructor
 * assigns through the setters, so a new instance has Timeout 30, Persistent true, and Strict,
 * Trace and Batched false.
 */
namespace Devart.Common.Entity
{
  internal class ConnectionOptions
  {
    private bool strict;
    private int timeout;
    private bool trace;
    private bool batched;
    private bool persistent;

    public ConnectionOptions()
    {
      this.Strict = false;
      this.Timeout = 30;
      this.Trace = false;
      this.Batched = false;
      this.Persistent = true;
    }

    public bool Strict
    {
      get
      {
        return this.strict;
      }
      set
      {
        this.strict = value;
      }
    }

    /// <summary>
    /// Any integer is stored unchanged, including zero or negative values.
    /// </summary>
    public int Timeout
    {
      get
      {
        return this.timeout;
      }
      set
      {
        this.timeout = value;
      }
    }

    public bool Trace
    {
      get
      {
        return this.trace;
      }
      set
      {
        this.trace = value;
      }
    }

    public bool Batched
    {
      get
      {
        return this.batched;
      }
      set
      {
        this.batched = value;
      }
    }

    public bool Persistent
    {
      get
      {
        return this.persistent;
      }
      set
      {
        this.persistent = value;
      }
    }
  }
}
