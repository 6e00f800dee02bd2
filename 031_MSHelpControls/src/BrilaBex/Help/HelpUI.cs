/*
 * Registers the help commands with the shell's command service and then places them as buttons on
 * a toolbar and a menu. All commands are added by name first, so each bar control below refers to
 * a name that is already registered.
 */
using Devart.Shell;
using Devart.Shell.Utils;

namespace BrilaBex.Help
{
	internal sealed class HelpUI
	{
		internal static void SetupUI()
		{
			// The five window commands use CommandBehaviour.Always, while the previous-topic,
			// next-topic and sync-contents commands use DynamicHelp.
			ICommandService commands = ServiceManager.Commands;
			ICommandBarService commandBars = ServiceManager.CommandBars;
			#region Commands
			//	Help
			commands.AddCommand("ShowContents",
				"Help", "Help", HelpSR.ShowContentsCmdText, HelpSR.ShowContentsCmdToolTip,
				500, CommandBehaviour.Always);
			commands.AddCommand("ShowIndex",
				"Help", "Help", HelpSR.ShowIndexCmdText, HelpSR.ShowIndexCmdToolTip,
				501, CommandBehaviour.Always);
			commands.AddCommand("ShowSearch",
				"Help", "Help", HelpSR.ShowSearchCmdText, HelpSR.ShowSearchCmdToolTip,
				502, CommandBehaviour.Always);
			// ShowIndexResults gets 504 and ShowSearchResults gets 503, the reverse of the order
			// in which they are added; the numbers are passed through exactly as written.
			commands.AddCommand("ShowIndexResults",
				"Help", "Help", HelpSR.ShowIndexResultsCmdText, HelpSR.ShowIndexResultsCmdToolTip,
				504, CommandBehaviour.Always);
			commands.AddCommand("ShowSearchResults",
				"Help", "Help", HelpSR.ShowSearchResultsCmdText, HelpSR.ShowSearchResultsCmdToolTip,
				503, CommandBehaviour.Always);
			commands.AddCommand("PrevTopic",
				"Help", "Help", HelpSR.PrevTopicCmdText, HelpSR.PrevTopicCmdToolTip,
				613, CommandBehaviour.DynamicHelp);
			commands.AddCommand("NextTopic",
				"Help", "Help", HelpSR.NextTopicCmdText, HelpSR.NextTopicCmdToolTip,
				614, CommandBehaviour.DynamicHelp);
			commands.AddCommand("SyncContents",
				"Help", "Help", HelpSR.SyncContentsCmdText, HelpSR.SyncContentsCmdToolTip,
				612, CommandBehaviour.DynamicHelp);
			#endregion
			#region Toolbar buttons
			// Only the three navigation commands go on the Web bar, with values 3010, 3020 and
			// 3030 in the order SyncContents, PrevTopic, NextTopic.
			commandBars.AddBarControl(CommandBarControlType.Button, "SyncContents", "Help", "Web", 3010, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "PrevTopic", "Help", "Web", 3020, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "NextTopic", "Help", "Web", 3030, null);
			#endregion
			#region Menu items
			// All eight commands go on the CRHelpMenu bar, with values in three bands: 510 to 530
			// for the main help windows, 1010 and 1020 for the result windows, and 1510 to 1530
			// for topic navigation.
			commandBars.AddBarControl(CommandBarControlType.Button, "ShowContents", "Help", "CRHelpMenu", 510, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "ShowIndex", "Help", "CRHelpMenu", 520, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "ShowSearch", "Help", "CRHelpMenu", 530, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "ShowIndexResults", "Help", "CRHelpMenu", 1010, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "ShowSearchResults", "Help", "CRHelpMenu", 1020, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "PrevTopic", "Help", "CRHelpMenu", 1510, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "NextTopic", "Help", "CRHelpMenu", 1520, null);
			commandBars.AddBarControl(CommandBarControlType.Button, "SyncContents", "Help", "CRHelpMenu", 1530, null);
			#endregion
		}
	}
}
