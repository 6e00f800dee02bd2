/*
 * Identifies a model object either by a live target held through a weak reference or, when there
 * is no target, by a stored path and type name. While the target is alive, Path (from the
 * subclass's ExtractTargetPath) and TypeName are computed from it and cannot be assigned. Equality
 * and hashing depend on the target and throw when it is absent.
 */
using System;
using System.Xml.Serialization;

namespace Devart.ObjectModel
{
  public abstract class Oid
  {
    private string path;
    private string typeName;
    private WeakReference targetRef;

    protected abstract string ExtractTargetPath();

    public Oid()
    { 
    }

    public Oid(object target) : 
      this()
    {
      Target = target;
    }

    #region Class Properties

    public string Path
    {
      get
      {
        if (Target != null)
          return ExtractTargetPath();

        return path;
      }
      set
      {
        if (Target != null)
          throw new InvalidOperationException("Can't assign Path with non empty OID target");

        path = value;
      }
    }

    public string TypeName
    {
      get
      {
        if (Target != null)
          return Target.GetType().ToString();
        return typeName;
      }
      set
      {
        if (Target != null)
          throw new InvalidOperationException("Can't assign TypeName with non empty OID target");
        typeName = value;
      }
    }

    [XmlIgnore]
    public Type Type
    {
      get
      {
        if (Target != null)
          return Target.GetType();
        return null;
      }
    }

    [XmlIgnore]
    public object Target
    {
      get
      {
        if (targetRef == null)
          return null;
        return targetRef.Target;
      }
      // Setting a different target discards the stored path and type name, so if that target is
      // later collected, both read as null until assigned again.
      set
      {
        if (value != Target)
        {
          if (value == null)
            targetRef = null;
          else
            targetRef = new WeakReference(value);
          path = null;
          typeName = null;
        }
      }
    }

    /// <summary>
    /// Drops the target without restoring or clearing the stored path and type name.
    /// </summary>
    public void ResetTarget()
    {
      targetRef = null;
    }

    #endregion

    public override bool Equals(object obj)
    {
      // Comparison is by reference between the two targets; an Oid of another kind or null gives
      // false.
      if (Target == null)
        throw new NotSupportedException("Equals unsupported with empty OID target");

      Oid oid = obj as Oid;
      if (oid == null)
        return false;
      return oid.Target == Target;
    }

    public override int GetHashCode()
    {
      if (Target == null)
        throw new NotSupportedException("HashCode unsupported with empty OID target");

      return Target.GetHashCode();
    }
  }
}
