/*
 * Base for provider option objects that adds no behaviour of its own. Each Object member is
 * overridden or hidden with `new` only to attach EditorBrowsable(Never). This keeps them out of
 * editor member lists, while calls still reach the Object implementations.
 */
using System;
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class DbEntityProviderConfig
  {
    protected DbEntityProviderConfig()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string ToString()
    {
      return base.ToString();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new Type GetType()
    {
      return base.GetType();
    }
  }
}
