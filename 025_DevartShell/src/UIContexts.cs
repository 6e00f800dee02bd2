/*
 * Names UI contexts: NoProject, ProjectExists and Debug each have both a GUID and a string name,
 * while Text has only a string, the same value as CommandBars.ToolbarText.
 */
using System;

namespace Devart.Shell
{
	internal static partial class UIContexts
	{
		public static readonly Guid NoProjectID = new Guid("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}");
		public static readonly Guid ProjectExistsID = new Guid("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}");
		public static readonly Guid DebugID = new Guid("{0C8DED90-C623-49FE-A90F-E68677F263AE}");
		public const string NoProject = "NoProject";
		public const string ProjectExists = "ProjectExists";
		public const string Text = "Text";
		public const string Debug = "Debug";
	}
}
