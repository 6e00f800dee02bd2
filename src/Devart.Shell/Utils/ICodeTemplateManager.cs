namespace Devart.Shell
{
  // Service that makes code templates from template files.
  [System.Runtime.InteropServices.Guid("357F4BB1-FA4A-56CA-B143-CC4719A189FE")]
  public interface ICodeTemplateManager
  {
    // The template of this file, or null when the file is no template this manager knows.
    ICodeTemplate CreateTemplate(string fileName);
  }
}
