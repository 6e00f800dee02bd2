using System.Globalization;
using Devart.Shell;

namespace EntityDeveloper
{
  // Turns the designer's help topics into shell help keywords (the topic number) and shows them.
  public static class HelpKeywordProvider
  {
    public static string GetFullKeyword(HelpKeywords keyword)
    {
      return ((int)keyword).ToString(CultureInfo.InvariantCulture);
    }

    public static void ShowHelpFromKeyword(HelpKeywords keyword)
    {
      ShowHelpFromKeyword(GetFullKeyword(keyword));
    }

    public static void ShowHelpFromKeyword(string keyword)
    {
      IHelpService help = ServiceManager.TryGetService<IHelpService>();
      if (help != null && !string.IsNullOrEmpty(keyword))
        help.ShowHelpFromKeyword(keyword);
    }
  }
}
