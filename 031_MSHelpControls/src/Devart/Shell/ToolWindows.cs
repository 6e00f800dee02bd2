/*
 * Fixed GUIDs, one for each of the shell's tool windows, from the start page and output to the
 * help windows, parsed from their braced string form when the class is first used.
 */
using System;

namespace Devart.Shell
{
	internal static class ToolWindows
	{
		/// <summary>
		/// Guid.Parse accepts this braced form; a string it could not parse would throw during type
		/// initialization and make every field unavailable. Guid is a value type, so these static
		/// readonly fields cannot be changed after initialization.
		/// </summary>
		public static readonly Guid StartPage = Guid.Parse("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
		public static readonly Guid Output = Guid.Parse("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
		public static readonly Guid Outline = Guid.Parse("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");
		public static readonly Guid PropertyBrowser = Guid.Parse("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
		public static readonly Guid ErrorList = Guid.Parse("{D78612C7-9962-4B83-95D9-268046DAD23A}");
		public static readonly Guid FindReplace = Guid.Parse("{6B756468-B215-4468-8EEC-53A50F1E4FED}");
		public static readonly Guid FindResults = Guid.Parse("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
		public static readonly Guid HelpContents = Guid.Parse("{10F71095-FCE4-4D58-B81A-F6C1EF1BEA50}");
		public static readonly Guid HelpIndexResults = Guid.Parse("{9878DD7A-4FEB-419C-A84F-901953D153C4}");
		public static readonly Guid HelpIndex = Guid.Parse("{6C5DCEA8-6EC3-4E7D-8D9E-BFC4FFFB5F86}");
		public static readonly Guid HelpSearchResults = Guid.Parse("{092553EE-C82B-40AE-BA54-1C645C53733E}");
		public static readonly Guid HelpSearch = Guid.Parse("{39BD2169-0892-4682-8C4F-93B53906FB74}");
		public static readonly Guid DynamicHelp = Guid.Parse("{EDB2F463-F3FA-41F1-A9BF-0B58F27F61B8}");
	}
}
