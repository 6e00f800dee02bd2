/*
 * Holds fixed Guid ids for seven tool windows: start page, output, outline, property browser,
 * error list, find/replace and find results.
 */
using System;

namespace Devart.Shell
{
	/// <summary>
	/// Each field is static readonly, so its Guid is parsed once, on first use of the class; the
	/// braces in the strings are accepted by the Guid constructor.
	/// </summary>
	internal static class ToolWindows
	{
		// tool windows
		public static readonly Guid StartPage = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
		public static readonly Guid Output = new Guid("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
		public static readonly Guid Outline = new Guid("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");
		public static readonly Guid PropertyBrowser = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
		public static readonly Guid ErrorList = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");
		public static readonly Guid FindReplace = new Guid("{6B756468-B215-4468-8EEC-53A50F1E4FED}");
		public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
	}
}
