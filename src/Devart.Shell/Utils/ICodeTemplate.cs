namespace Devart.Shell
{
  // A code template (snippet) file offered as an item of the New Item dialog.
  public interface ICodeTemplate
  {
    string Title { get; }
    string Description { get; }
    // Reads the template file; headerOnly reads just the title and description.
    void Load(bool headerOnly);
  }
}
