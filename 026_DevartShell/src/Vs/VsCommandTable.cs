/*
 * Binds Visual Studio's built-in command identifiers to the shell's own command names and groups,
 * so that a command the IDE raises under a standard GUID and numeric id can be found by name in
 * the shell's command service. The one static method fetches the command service once. It then
 * registers each pair from the 97 standard set, followed by two pairs from the 2K set.
 */
using System;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// Holds no state; only the static table setup below is used.
	/// </summary>
	internal sealed class VsCommandTable
	{
		/// <summary>
		/// Setup table of commands
		/// </summary>
		public static void InitializeTable()
		{
			// The cast requires the command service to be the VS-specific implementation; any
			// other implementation makes the cast throw InvalidCastException before a single
			// command is added.
			IVsCommandService commands = (IVsCommandService)ServiceManager.Commands;

			// Each entry passes the GUID, the enum value cast to int, a shell command name and a
			// group. Handlers are registered by that name and group, so changing a string here
			// detaches them while the VS id stays the same.
			Guid guidVSStandardCommandSet97 = VSConstants.GUID_VSStandardCommandSet97;

			// Regular commands
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.NextDocument, "NextDocument", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.PrevDocument, "PrevDocument", "Standard");

			// Several shell names differ from the VS identifiers: EditLabel is registered as
			// "Rename", CloseSolution as "CloseProject" and SaveSolution as "SaveAll", so callers
			// must use the shell name given here.
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.EditLabel, "Rename", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.FileNew, "NewFile", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.FileOpen, "Open", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.FileClose, "Close", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.OpenProject, "OpenProject", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.CloseSolution, "CloseProject", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SaveProjectItem, "Save", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SaveProjectItemAs, "SaveAs", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SaveSolution, "SaveAll", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Print, "Print", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Exit, "Exit", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Cut, "Cut", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Copy, "Copy", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Paste, "Paste", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Delete, "Delete", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Undo, "Undo", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Redo, "Redo", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SelectAll, "SelectAll", "Standard");

			// Search and navigation commands go to the "TextEditor" group instead of "Standard".
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Find, "Find", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Replace, "Replace", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.FindInFiles, "FindInFiles", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.ReplaceInFiles, "ReplaceInFiles", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Goto, "GotoLine", "TextEditor");

			// Tool window commands are mapped to "Show..." names; of these, ProjectExplorer alone
			// goes to the "Project" group.
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.TaskListWindow, "ShowErrorList", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.DocOutlineWindow, "ShowDocOutline", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.ClassView, "ShowObjectView", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.ProjectExplorer, "ShowProjectManager", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Properties, "ShowProperties", "Standard");

			// Project item and project state commands all go to the "Project" group.
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.AddNewItem, "AddNewFile", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.AddExistingItem, "AddExFile", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.NewFolder, "AddFolder", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.UnloadProject, "ProjectUnload", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.ReloadProject, "ProjectReload", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SetStartupProject, "ProjectSetAsStartup", "Project");

			// User commands
			Guid guidVSStandardCommandSet2K = VSConstants.VSStd2K;
			// These two names, including the spelling "OpenContaningFolder", must match the names
			// VsStandardCommands uses in group "Standard" when it adds their UI entries and
			// handlers; a mismatch leaves the VS id unbound to those handlers.
			commands.AddCommand(guidVSStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.CopyFullPathName, "CopyFullPath", "Standard");
			commands.AddCommand(guidVSStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.BrowseToFileInExplorer, "OpenContaningFolder", "Standard");
		}
	}
}
