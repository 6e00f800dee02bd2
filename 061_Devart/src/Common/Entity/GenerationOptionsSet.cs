/*
 * Holds one naming switch, pluralization. The constructor turns it on, overriding the field
 * default of false.
 */
namespace Devart.Common.Entity
{
  internal class GenerationOptionsSet
  {
    public GenerationOptionsSet()
    {
      this.PluralizeNames(true);
    }

    public bool PluralizeNames()
    {
      return this.pluralizeNames;
    }

    public void PluralizeNames(bool value)
    {
        this.pluralizeNames = value;
    }

    private bool pluralizeNames;
  }
}
