/*
 * Models one table column as a constant expression owned by a table entry, with primary-key,
 * identity, computed and default-value settings, and sends visitors to their constant-expression
 * overload.
 */
namespace Devart.Common.Entity
{
  internal class ColumnEntry : ConstantExpression
  {
    private bool isPrimaryKey;
    private bool isIdentity;
    private bool isComputed;
    private string defaultValue;

    public ColumnEntry(string name, TableEntry instance)
      : base(name, (TreeExpression) instance)
    {
    }

    public bool IsPrimaryKey
    {
      get
      {
        return this.isPrimaryKey;
      }
      set
      {
        this.isPrimaryKey = value;
      }
    }

    public bool IsIdentity
    {
      get
      {
        return this.isIdentity;
      }
      set
      {
        this.isIdentity = value;
      }
    }

    public bool IsComputed
    {
      get
      {
        return this.isComputed;
      }
      set
      {
        this.isComputed = value;
      }
    }

    public string DefaultValue
    {
      get
      {
        return this.defaultValue;
      }
      set
      {
        this.defaultValue = value;
      }
    }

    /// <summary>
    /// True when the column's value comes from an identity or computed definition; for example,
    /// IsIdentity false and IsComputed true gives true.
    /// </summary>
    public bool IsExpression
    {
      get
      {
        return this.IsIdentity || this.IsComputed;
      }
    }

    /// <summary>
    /// Casts the base instance back to TableEntry, which is the type the constructor passes to the
    /// base.
    /// </summary>
    public TableEntry Instance
    {
      get
      {
        return (TableEntry) (object) base.Instance;
      }
    }

    /// <summary>
    /// The cast picks the ConstantExpression overload, so visitors handle columns the same way as
    /// other constants.
    /// </summary>
    public override void Accept(IEntityVisitor visitor)
    {
      visitor.Visit((ConstantExpression) this);
    }

    public override TResultType Accept<TResultType>(IResultVisitor<TResultType> visitor)
    {
      return visitor.Visit((ConstantExpression) this);
    }
  }
}
