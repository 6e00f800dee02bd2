/*
 * Stores five independent boolean switches. Each is read by a parameterless overload and written
 * by a one-argument overload of the same name. Nothing checks or links the values, so any
 * combination can be set.
 */
namespace Devart.Common.Entity
{
  internal class CodeGenerationOptions
  {
    /// <summary>
    /// Defaults are navigation and comments on, and keys, views and schema off. Each default goes
    /// through its setter, so changing a value here changes the starting state of every new
    /// instance.
    /// </summary>
    public CodeGenerationOptions()
    {
      this.GenerateKeys(false);
      this.GenerateNavigation(true);
      this.GenerateComments(true);
      this.GenerateViews(false);
      this.GenerateSchema(false);
    }

    public bool GenerateKeys()
    {
      return this.generateKeys;
    }

    public void GenerateKeys(bool value)
    {
        this.generateKeys = value;
    }

    public bool GenerateNavigation()
    {
      return this.generateNavigation;
    }

    public void GenerateNavigation(bool value)
    {
        this.generateNavigation = value;
    }

    public bool GenerateComments()
    {
      return this.generateComments;
    }

    public void GenerateComments(bool value)
    {
        this.generateComments = value;
    }

    public bool GenerateSchema()
    {
      return this.generateSchema;
    }

    public void GenerateSchema(bool value)
    {
        this.generateSchema = value;
    }

    public bool GenerateViews()
    {
      return this.generateViews;
    }

    public void GenerateViews(bool value)
    {
        this.generateViews = value;
    }

    private bool generateKeys;
    private bool generateNavigation;
    private bool generateComments;
    private bool generateSchema;
    private bool generateViews;
  }
}
