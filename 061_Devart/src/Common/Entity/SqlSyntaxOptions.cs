/*
 * Controls how SQL text is formatted, using four boolean switches and thirteen operator and
 * separator strings derived from one of them. Callers read the strings through internal getters.
 * Only UseSpacedOperators writes the strings, so toggling spacing is the one path that rebuilds
 * them all. EnableAll and DisableAll set every switch together through SetAll, and the constructor
 * begins with everything enabled.
 */
namespace Devart.Common.Entity
{
  internal class SqlSyntaxOptions
  {
    /// <summary>
    /// Calling EnableAll here is what first fills the operator strings. Without this call they
    /// would stay null until UseSpacedOperators ran.
    /// </summary>
    public SqlSyntaxOptions()
    {
      this.EnableAll();
    }

    public bool UseQualifiedNames()
    {
      return this.useQualifiedNames;
    }

    public void UseQualifiedNames(bool value)
    {
        this.useQualifiedNames = value;
    }

    public bool UseSpacedOperators()
    {
      return this.useSpacedOperators;
    }

    /// <summary>
    /// Stores the flag and then rebuilds every operator string so they always agree with it. For
    /// example, true gives " = " and " &lt;&gt; ", while false gives "=" and "&lt;&gt;". Setting
    /// the same value again rewrites identical strings.
    /// </summary>
    public void UseSpacedOperators(bool value)
    {
      this.useSpacedOperators = value;
      // The comma gets only a trailing space, so a list reads "a, b". The operators below are
      // padded on both sides.
      this.CommaSeparator(this.useSpacedOperators ? ", " : ",");
      this.EqualsOperator(this.useSpacedOperators ? " = " : "=");
      this.NotEqualsOperator(this.useSpacedOperators ? " <> " : "<>");
      this.GreaterThanOperator(this.useSpacedOperators ? " > " : ">");
      this.GreaterThanOrEqualOperator(this.useSpacedOperators ? " >= " : ">=");
      this.LessThanOperator(this.useSpacedOperators ? " < " : "<");
      this.LessThanOrEqualOperator(this.useSpacedOperators ? " <= " : "<=");
      this.AddOperator(this.useSpacedOperators ? " + " : "+");
      this.SubtractOperator(this.useSpacedOperators ? " - " : "-");
      this.MultiplyOperator(this.useSpacedOperators ? " * " : "*");
      this.DivideOperator(this.useSpacedOperators ? " / " : "/");
      this.ConcatOperator(this.useSpacedOperators ? " || " : "||");
      this.AssignOperator(this.useSpacedOperators ? " := " : ":=");
    }

    public bool UseAliases()
    {
      return this.useAliases;
    }

    public void UseAliases(bool value)
    {
        this.useAliases = value;
    }

    public bool UseBracketQuotes()
    {
      return this.useBracketQuotes;
    }

    public void UseBracketQuotes(bool value)
    {
        this.useBracketQuotes = value;
    }

    /// <summary>
    /// True only when both qualified names and aliases are on. Spacing and bracket quotes play no
    /// part in the result.
    /// </summary>
    internal bool IsFullyQualified()
    {
      return this.UseQualifiedNames() && this.UseAliases();
    }

    internal string CommaSeparator()
    {
      return this.commaSeparator;
    }

    /// <summary>
    /// Private setters such as this one are reached only from UseSpacedOperators, which keeps the
    /// strings from drifting away from the spacing flag.
    /// </summary>
    private void CommaSeparator(string value)
    {
        this.commaSeparator = value;
    }

    internal string EqualsOperator()
    {
      return this.equalsOperator;
    }

    private void EqualsOperator(string value)
    {
        this.equalsOperator = value;
    }

    internal string NotEqualsOperator()
    {
      return this.notEqualsOperator;
    }

    private void NotEqualsOperator(string value)
    {
        this.notEqualsOperator = value;
    }

    internal string GreaterThanOperator()
    {
      return this.greaterThanOperator;
    }

    private void GreaterThanOperator(string value)
    {
        this.greaterThanOperator = value;
    }

    internal string GreaterThanOrEqualOperator()
    {
      return this.greaterThanOrEqualOperator;
    }

    private void GreaterThanOrEqualOperator(string value)
    {
        this.greaterThanOrEqualOperator = value;
    }

    internal string LessThanOperator()
    {
      return this.lessThanOperator;
    }

    private void LessThanOperator(string value)
    {
        this.lessThanOperator = value;
    }

    internal string LessThanOrEqualOperator()
    {
      return this.lessThanOrEqualOperator;
    }

    private void LessThanOrEqualOperator(string value)
    {
        this.lessThanOrEqualOperator = value;
    }

    internal string AddOperator()
    {
      return this.addOperator;
    }

    private void AddOperator(string value)
    {
        this.addOperator = value;
    }

    internal string SubtractOperator()
    {
      return this.subtractOperator;
    }

    private void SubtractOperator(string value)
    {
        this.subtractOperator = value;
    }

    internal string MultiplyOperator()
    {
      return this.multiplyOperator;
    }

    private void MultiplyOperator(string value)
    {
        this.multiplyOperator = value;
    }

    internal string DivideOperator()
    {
      return this.divideOperator;
    }

    private void DivideOperator(string value)
    {
        this.divideOperator = value;
    }

    internal string ConcatOperator()
    {
      return this.concatOperator;
    }

    private void ConcatOperator(string value)
    {
        this.concatOperator = value;
    }

    internal string AssignOperator()
    {
      return this.assignOperator;
    }

    private void AssignOperator(string value)
    {
        this.assignOperator = value;
    }

    public void EnableAll()
    {
      this.SetAll(true);
    }

    public void DisableAll()
    {
      this.SetAll(false);
    }

    /// <summary>
    /// The parameter drives all four switches, not only spacing. SetAll(false) turns off qualified
    /// names, aliases and bracket quotes, and it also removes the padding from every operator.
    /// UseSpacedOperators is called second, so the derived strings are rebuilt during this pass.
    /// </summary>
    private void SetAll(bool addSpace)
    {
      this.UseQualifiedNames(addSpace);
      this.UseSpacedOperators(addSpace);
      this.UseAliases(addSpace);
      this.UseBracketQuotes(addSpace);
    }


    /// <summary>
    /// Written only by UseSpacedOperators, which updates the derived strings below in the same
    /// call.
    /// </summary>
    private bool useSpacedOperators;

    private bool useQualifiedNames;

    private bool useAliases;

    private bool useBracketQuotes;

    /// <summary>
    /// These strings are derived values that start as null. The constructor's EnableAll call fills
    /// them, and each later spacing change replaces all of them together.
    /// </summary>
    private string commaSeparator;

    private string equalsOperator;

    private string notEqualsOperator;

    private string greaterThanOperator;

    private string greaterThanOrEqualOperator;

    private string lessThanOperator;

    private string lessThanOrEqualOperator;

    private string addOperator;

    private string subtractOperator;

    private string multiplyOperator;

    private string divideOperator;

    private string concatOperator;

    private string assignOperator;
  }
}
