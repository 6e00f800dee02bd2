using System.Diagnostics;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	// The "Shell" option group: the options every shell reads.
	public class ShellOptionGroup : SimpleOptionGroup
	{
		public ShellOptionGroup()
		{
			AddOption("VisualStyle", VisualStyle.Default);
			AddOption("ActiveShortcutScheme", string.Empty);
			AddOption("ShowEventTime", false);
			AddOption("UseEncodingFileDialog", false);
			AddOption("TraceLevel", TraceLevel.Off);
		}
	}
}
