/*
 * Holds formatting choices for operator text: four public flags plus thirteen operator strings
 * exposed through internal getters. The operator strings have private setters and change only when
 * Spaced is assigned, which rewrites all of them at once to a padded or bare form. ApplyDefaults
 * and ClearFlags both go through SetFlags, switching all four flags on or off together. The
 * constructor calls ApplyDefaults, so a new instance starts spaced, quoted, parenthesized and
 * showing the schema.
 */
namespace Devart.Common.Entity
{
internal class SqlOperatorFormat
{
  private bool spaced;
  private bool showSchema;
  private bool quoted;
  private bool parenthesized;
  private string comma;
  private string equal;
  private string notEqual;
  private string greater;
  private string greaterOrEqual;
  private string less;
  private string lessOrEqual;
  private string plus;
  private string minus;
  private string multiply;
  private string divide;
  private string concatenate;
  private string assign;

  public SqlOperatorFormat()
  {
    // The operator strings are null until Spaced is first assigned, so this call is what fills
    // them; without it every operator getter would return null.
    this.ApplyDefaults();
  }

  public bool ShowSchema
  {
    get
    {
      return this.showSchema;
    }
    set
    {
      this.showSchema = value;
    }
  }

  public bool Spaced
  {
    get
    {
      return this.spaced;
    }
    set
    {
      this.spaced = value;
      // Example: true gives Equal " = " and Assign " := ", false gives "=" and ":="; Comma is the
      // exception, gaining only a trailing space.
      this.Comma = this.spaced ? ", " : ",";
      this.Equal = this.spaced ? " = " : "=";
      this.NotEqual = this.spaced ? " <> " : "<>";
      this.Greater = this.spaced ? " > " : ">";
      this.GreaterOrEqual = this.spaced ? " >= " : ">=";
      this.Less = this.spaced ? " < " : "<";
      this.LessOrEqual = this.spaced ? " <= " : "<=";
      this.Plus = this.spaced ? " + " : "+";
      this.Minus = this.spaced ? " - " : "-";
      this.Multiply = this.spaced ? " * " : "*";
      this.Divide = this.spaced ? " / " : "/";
      this.Concatenate = this.spaced ? " || " : "||";
      this.Assign = this.spaced ? " := " : ":=";
    }
  }

  public bool Quoted
  {
    get
    {
      return this.quoted;
    }
    set
    {
      this.quoted = value;
    }
  }

  public bool Parenthesized
  {
    get
    {
      return this.parenthesized;
    }
    set
    {
      this.parenthesized = value;
    }
  }

  /// <summary>
  /// True only when both ShowSchema and Quoted are set; it has no backing field, so it follows
  /// later changes to either flag.
  /// </summary>
  internal bool ShowsQuotedSchema
  {
    get
    {
      return this.ShowSchema && this.Quoted;
    }
  }

  /// <summary>
  /// Private setters leave the Spaced setter as the only writer, which keeps every operator string
  /// in the same spacing style.
  /// </summary>
  internal string Comma
  {
    get
    {
      return this.comma;
    }
    private set
    {
      this.comma = value;
    }
  }

  internal string Equal
  {
    get
    {
      return this.equal;
    }
    private set
    {
      this.equal = value;
    }
  }

  internal string NotEqual
  {
    get
    {
      return this.notEqual;
    }
    private set
    {
      this.notEqual = value;
    }
  }

  internal string Greater
  {
    get
    {
      return this.greater;
    }
    private set
    {
      this.greater = value;
    }
  }

  internal string GreaterOrEqual
  {
    get
    {
      return this.greaterOrEqual;
    }
    private set
    {
      this.greaterOrEqual = value;
    }
  }

  internal string Less
  {
    get
    {
      return this.less;
    }
    private set
    {
      this.less = value;
    }
  }

  internal string LessOrEqual
  {
    get
    {
      return this.lessOrEqual;
    }
    private set
    {
      this.lessOrEqual = value;
    }
  }

  internal string Plus
  {
    get
    {
      return this.plus;
    }
    private set
    {
      this.plus = value;
    }
  }

  internal string Minus
  {
    get
    {
      return this.minus;
    }
    private set
    {
      this.minus = value;
    }
  }

  internal string Multiply
  {
    get
    {
      return this.multiply;
    }
    private set
    {
      this.multiply = value;
    }
  }

  internal string Divide
  {
    get
    {
      return this.divide;
    }
    private set
    {
      this.divide = value;
    }
  }

  internal string Concatenate
  {
    get
    {
      return this.concatenate;
    }
    private set
    {
      this.concatenate = value;
    }
  }

  internal string Assign
  {
    get
    {
      return this.assign;
    }
    private set
    {
      this.assign = value;
    }
  }

  public void ApplyDefaults()
  {
    this.SetFlags(true);
  }

  public void ClearFlags()
  {
    this.SetFlags(false);
  }

  /// <summary>
  /// Because Spaced is assigned here, ClearFlags also switches every operator string to its
  /// unpadded form, not just the flags.
  /// </summary>
  private void SetFlags(bool value)
  {
    this.ShowSchema = value;
    this.Spaced = value;
    this.Quoted = value;
    this.Parenthesized = value;
  }
}
}
