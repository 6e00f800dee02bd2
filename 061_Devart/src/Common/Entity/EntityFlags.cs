/*
 * Mutable bag of per-entity switches plus an ExportFlags mask that HasOption tests; nothing here
 * enforces any relation between the switches.
 */
namespace Devart.Common.Entity
{
  internal class EntityFlags
  {
    private bool _isEnabled;
    private bool _isReadOnly;
    private bool _isCached;
    private bool _isHidden;
    private bool _isLocked;
    private bool? _nullableFlag;
    private ExportFlags _options;

    /// <summary>
    /// Every bool starts false and Options starts at ExportFlags.All, so HasOption is true for any
    /// flag until Options is narrowed; NullableFlag stays null, meaning unset.
    /// </summary>
    public EntityFlags()
    {
      IsEnabled = false;
      IsReadOnly = false;
      IsCached = false;
      IsLocked = false;
      Options = ExportFlags.All;
      IsHidden = false;
    }

    public bool IsEnabled
    {
      get { return _isEnabled; }
      set { _isEnabled = value; }
    }

    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set { _isReadOnly = value; }
    }

    public bool IsCached
    {
      get { return _isCached; }
      set { _isCached = value; }
    }

    public bool IsHidden
    {
      get { return _isHidden; }
      set { _isHidden = value; }
    }

    public bool IsLocked
    {
      get { return _isLocked; }
      set { _isLocked = value; }
    }

    public bool? NullableFlag {
      get { return _nullableFlag; }
      set { _nullableFlag = value; }
    }

    public ExportFlags Options
    {
      get { return _options; }
      set { _options = value; }
    }

    /// <summary>
    /// True only when every bit of option is set in Options. If option combines two flags and only
    /// one is set, the result is false; a zero option always yields true.
    /// </summary>
    public bool HasOption(ExportFlags option)
    {
      return (Options & option) == option;
    }
  }
}
