using System;
using System.Data;

namespace Devart.Data.Linq.Engine
{
  // A server data type as the provider knows it: its CLR counterpart, facets and how it is written in SQL.
  // The plain form stands for a CLR type the server has no own type for.
  public class ProviderType
  {
    private readonly Type runtimeType;

    protected ProviderType()
    {
    }

    public ProviderType(Type type)
    {
      runtimeType = type;
    }

    public virtual Type GetClosestRuntimeType() { return runtimeType; }
    public Type ClrType { get { return GetClosestRuntimeType(); } }
    // A CLR type the server has no type for (the plain form).
    public virtual bool IsRuntimeOnlyType { get { return !(this is DbProviderType); } }
    public virtual bool IsSameTypeFamily(ProviderType type) { return type != null && type.GetClosestRuntimeType() == GetClosestRuntimeType(); }
    public virtual string ToQueryString() { return ToQueryString(false); }
    public virtual string ToQueryString(bool suppressSize) { return runtimeType == null ? string.Empty : runtimeType.Name; }
    public virtual bool CanSuppressSizeForConversionToString { get { return false; } }
    public virtual bool HasPrecisionAndScale { get { return false; } }
    public virtual bool IsGroupable { get { return true; } }
    public virtual bool IsOrderable { get { return true; } }
    public virtual bool IsLongType { get { return false; } }
    public virtual DbType DbType { get { return DbType.Object; } }
    public virtual bool Nullable { get { return runtimeType == null || !runtimeType.IsValueType || System.Nullable.GetUnderlyingType(runtimeType) != null; } }
    public virtual int Size { get { return 0; } }
    public virtual int Precision { get { return 0; } }
    public virtual int Scale { get { return 0; } }

    // Sets the parameter's DbType and, for parameters that return a value, its size.
    public virtual void ApplyToParameter(IDbDataParameter param)
    {
      param.DbType = DbType;
      if (param.Direction != ParameterDirection.Input)
        param.Size = Size;
    }
  }

  // A provider type named by the server's type name.
  public abstract class DbProviderType : ProviderType
  {
    private readonly string typeName;

    protected DbProviderType(string typeName)
    {
      this.typeName = typeName;
    }

    public string TypeName
    {
      get { return typeName; }
    }

    public override bool Equals(object obj)
    {
      DbProviderType other = obj as DbProviderType;
      return other != null && other.GetType() == GetType() && string.Equals(other.typeName, typeName, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
      return typeName == null ? 0 : typeName.ToUpperInvariant().GetHashCode();
    }
  }
}
