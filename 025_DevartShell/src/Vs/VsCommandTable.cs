/*
 * Fills the Visual Studio command service with a fixed table: each AddCommand call ties a
 * command-set GUID and a numeric command ID to a shell command name and a category such as
 * Standard, Debugger, TextEditor or Project. Most IDs come from the standard 97 set, given either
 * as VSStd97CmdID values cast to int or as plain integers. Only CopyFullPath and
 * OpenContaningFolder use the VSStd2K set. These two names match the commands that
 * VsStandardCommands.SetupUI defines under the Standard category.
 */
namespace Devart.Shell.Vs
{
	#region Using directives

	using System;

	using Microsoft.VisualStudio;

	#endregion Using directives

	/// <summary>This class contains constants to organize commands for Visual Studio services.</summary>
	internal sealed class VsCommandTable
	{
		public static void InitializeTable()
		{
			// This is an explicit cast, so if the command service is not an IVsCommandService it
			// throws InvalidCastException before any entry is added.
			IVsCommandService cs = (IVsCommandService)ServiceManager.Commands;

			// Standard
			Guid vs97 = VSConstants.GUID_VSStandardCommandSet97;
			// An ID identifies a command only together with its set GUID, so the same number can
			// name different commands in vs97 and vsStd.
			Guid vsStd = VSConstants.VSStd2K;

			cs.AddCommand(vs97, 628, "NextDocument", "Standard");
			cs.AddCommand(vs97, 629, "PrevDocument", "Standard");

			// Debugger
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Start, "Run", "Debugger");
			cs.AddCommand(vs97, 179, "Stop", "Debugger");
			cs.AddCommand(vs97, 180, "Break", "Debugger");
			cs.AddCommand(vs97, 248, "StepInto", "Debugger");
			cs.AddCommand(vs97, 249, "StepOver", "Debugger");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.StepOut, "StepOut", "Debugger");
			cs.AddCommand(vs97, 243, "ShowCallStack", "Debugger");
			cs.AddCommand(vs97, 241, "ShowWatches", "Debugger");
			cs.AddCommand(vs97, 257, "ShowBreakpoints", "Debugger");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Restart, "Restart", "Debugger");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.RunToCursor, "RunToCursor", "Debugger");
			cs.AddCommand(vs97, 375, "InsertBreakpoint", "Debugger");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.AddWatch, "AddWatch", "Debugger");

			// Standard
			cs.AddCommand(vs97, 338, "Rename", "Standard");

			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.NewFile, "NewFile", "Standard");
			cs.AddCommand(vs97, 222, "Open", "Standard");
			cs.AddCommand(vs97, 223, "Close", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.OpenProject, "OpenProject", "Standard");
			// The shell names need not match the enum member names: here CloseProject maps to
			// CloseSolution, Save to SaveProjectItem and SaveAll to SaveSolution.
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.CloseSolution, "CloseProject", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.SaveProjectItem, "Save", "Standard");
			cs.AddCommand(vs97, 226, "SaveAs", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.SaveSolution, "SaveAll", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Print, "Print", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Exit, "Exit", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Cut, "Cut", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Copy, "Copy", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Paste, "Paste", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Delete, "Delete", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Undo, "Undo", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Redo, "Redo", "Standard");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.SelectAll, "SelectAll", "Standard");

			// The search and go-to-line commands are filed under the TextEditor category instead
			// of Standard.
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Find, "Find", "TextEditor");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.Replace, "Replace", "TextEditor");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.FindInFiles, "FindInFiles", "TextEditor");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.ReplaceInFiles, "ReplaceInFiles", "TextEditor");
			cs.AddCommand(vs97, 231, "GotoLine", "TextEditor");

			cs.AddCommand(vs97, 236, "ShowErrorList", "Standard");
			cs.AddCommand(vs97, 239, "ShowDocOutline", "Standard");
			cs.AddCommand(vs97, 599, "ShowObjectView", "Standard");

			cs.AddCommand(vs97, 234, "ShowProjectManager", "Project");
			cs.AddCommand(vs97, 28, "ShowProperties", "Standard");
			
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.AddNewItem, "AddNewFile", "Project");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.AddExistingItem, "AddExFile", "Project");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.NewFolder, "AddFolder", "Project");
			cs.AddCommand(vs97, 413, "ProjectUnload", "Project");
			cs.AddCommand(vs97, 412, "ProjectReload", "Project");
			cs.AddCommand(vs97, (int)VSConstants.VSStd97CmdID.SetStartupProject, "ProjectSetAsStartup", "Project");
			
			// These names, including the spelling OpenContaningFolder, are the same strings
			// VsStandardCommands uses when it defines these commands and registers their handlers,
			// so keep both places identical.
			cs.AddCommand(vsStd, 1610, "CopyFullPath", "Standard");
			cs.AddCommand(vsStd, 1642, "OpenContaningFolder", "Standard");
		}
	}
}
