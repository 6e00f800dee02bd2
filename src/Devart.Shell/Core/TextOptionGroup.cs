using Devart.Shell.Utils;

namespace Devart.Shell
{
	// The "Text" option group: the text editor's printing options.
	public class TextOptionGroup : SimpleOptionGroup
	{
		public TextOptionGroup()
		{
			AddOption(Options.PrintTextHeader, true);
			AddOption(Options.PrintLineNumbers, false);
			AddOption(Options.PrintWhitespace, false);
		}
	}
}
