using System;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// Maps shell command names to IDE command group GUIDs and IDs, so that the IDE routes its
	/// standard commands to the shell's handlers.
	/// </summary>
	internal sealed class VsCommandTable
	{
		/// <summary>
		/// Setup table of commands
		/// </summary>
		public static void InitializeTable()
		{
			// This cast throws unless the command service is the VS one.
			IVsCommandService commands = (IVsCommandService)ServiceManager.Commands;

			Guid guidVSStandardCommandSet97 = VSConstants.GUID_VSStandardCommandSet97;

			// Regular commands
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.NextDocument, "NextDocument", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.PrevDocument, "PrevDocument", "Standard");

			// Where a numeric ID is used, it is taken as it stands in the standard 97 command set.
			commands.AddCommand(guidVSStandardCommandSet97, 338, "Rename", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 221, "NewFile", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 222, "Open", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 223, "Close", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 217, "OpenProject", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.CloseSolution, "CloseProject", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SaveProjectItem, "Save", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 226, "SaveAs", "Standard");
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

			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Find, "Find", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Replace, "Replace", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, 277, "FindInFiles", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, 278, "ReplaceInFiles", "TextEditor");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Goto, "GotoLine", "TextEditor");

			commands.AddCommand(guidVSStandardCommandSet97, 236, "ShowErrorList", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 239, "ShowDocOutline", "Standard");
			commands.AddCommand(guidVSStandardCommandSet97, 599, "ShowObjectView", "Standard");
			// Unlike most entries, the category here is Project and not Standard.
			commands.AddCommand(guidVSStandardCommandSet97, 234, "ShowProjectManager", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Properties, "ShowProperties", "Standard");

			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.AddNewItem, "AddNewFile", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.AddExistingItem, "AddExFile", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, 245, "AddFolder", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, 413, "ProjectUnload", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, 412, "ProjectReload", "Project");
			commands.AddCommand(guidVSStandardCommandSet97, (int)VSConstants.VSStd97CmdID.SetStartupProject, "ProjectSetAsStartup", "Project");

			// User commands
			Guid guidVSStandardCommandSet2K = VSConstants.VSStd2K;
			// These IDs are in the VSStd2K group, not the 97 set, and their names must match those
			// added in VsStandardCommands.SetupUI.
			commands.AddCommand(guidVSStandardCommandSet2K, 1610, "CopyFullPath", "Standard");
			commands.AddCommand(guidVSStandardCommandSet2K, 1642, "OpenContaningFolder", "Standard");
		}
	}
}
