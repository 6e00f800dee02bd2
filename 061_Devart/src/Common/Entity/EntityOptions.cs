/*
 * Holds entity naming and foreign-key settings as getter and setter overload pairs. The setters
 * store values exactly as given, so MaxNameLength accepts any int, including zero or negative
 * numbers. Nothing ties UseSingularNames to UsePluralNames.
 */
namespace Devart.Common.Entity
{
  internal class EntityOptions
  {
    /// <summary>
    /// Defaults are a name length limit of 30 and foreign keys included, with table, singular and
    /// plural naming all off.
    /// </summary>
    public EntityOptions()
    {
      this.UseTableNames(false);
      this.MaxNameLength(30);
      this.UseSingularNames(false);
      this.UsePluralNames(false);
      this.IncludeForeignKeys(true);
    }

    public bool UseTableNames()
    {
      return this.useTableNames;
    }

    public void UseTableNames(bool value)
    {
        this.useTableNames = value;
    }

    public int MaxNameLength()
    {
      return this.maxNameLength;
    }

    public void MaxNameLength(int value)
    {
        this.maxNameLength = value;
    }

    public bool UseSingularNames()
    {
      return this.useSingularNames;
    }

    public void UseSingularNames(bool value)
    {
        this.useSingularNames = value;
    }

    public bool UsePluralNames()
    {
      return this.usePluralNames;
    }

    public void UsePluralNames(bool value)
    {
        this.usePluralNames = value;
    }

    public bool IncludeForeignKeys()
    {
      return this.includeForeignKeys;
    }

    public void IncludeForeignKeys(bool value)
    {
        this.includeForeignKeys = value;
    }

    private bool useTableNames;
    private int maxNameLength;
    private bool useSingularNames;
    private bool usePluralNames;
    private bool includeForeignKeys;
  }
}
