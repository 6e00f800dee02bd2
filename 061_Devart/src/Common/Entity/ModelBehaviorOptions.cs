/*
 * Holds two model switches, metadata inclusion and foreign-key use, as getter and setter overload
 * pairs.
 */
namespace Devart.Common.Entity
{
  internal class ModelBehaviorOptions
  {
    /// <summary>
    /// Both switches start true, overriding the field default of false, so a new instance has
    /// metadata and foreign keys enabled.
    /// </summary>
    public ModelBehaviorOptions()
    {
      this.IncludeMetadata(true);
      this.UseForeignKeys(true);
    }

    public bool IncludeMetadata()
    {
      return this.includeMetadata;
    }

    public void IncludeMetadata(bool value)
    {
        this.includeMetadata = value;
    }

    public bool UseForeignKeys()
    {
      return this.useForeignKeys;
    }

    public void UseForeignKeys(bool value)
    {
        this.useForeignKeys = value;
    }

    private bool includeMetadata;
    private bool useForeignKeys;
  }
}
