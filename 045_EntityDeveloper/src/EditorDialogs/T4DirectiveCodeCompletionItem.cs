/*
 * Immutable pair of the snippet text offered by completion and a human-readable description.
 */
namespace EntityDeveloper.EditorDialogs
{
  public class T4DirectiveCodeCompletionItem
  {
    #region Fields

    private string text;
    private string description;

    #endregion

    #region Constructor

    public T4DirectiveCodeCompletionItem(string text, string description)
    {
      this.text = text;
      this.description = description;
    }

    #endregion

    #region Properties

    public string Text
    {
      get { return text; }
    }

    public string Description
    {
      get { return description; }
    }

    #endregion

    #region ToString

    /// <summary>
    /// Gives a readable form, e.g. "&lt;# : Start statement block" for the start statement item.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0} : {1}", Text, Description);
    }

    #endregion
  }
}
