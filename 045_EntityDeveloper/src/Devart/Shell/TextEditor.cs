/*
 * Gathers string keys for text editor settings, spread over static classes for option groups,
 * option names, shortcut contexts and UI contexts. All are const, so every caller compiles the
 * literal value into its own code. Changing a value changes the key that callers use, while
 * renaming a constant leaves the key as it is. Most classes here are partial, so other files can
 * add keys to them.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Devart.Shell.Utils;

namespace Devart.Shell
{
	static partial class OptionGroups
	{
		public const string Text = "Text";
	}

	static partial class Options
	{
		public const string ShowLineNumbers = "ShowLineNumbers";
		public const string ShowWhiteSpaces = "ShowWhiteSpaces";
		public const string WordWrap = "WordWrap";
		public const string ShowIndicatorMargin = "ShowIndicatorMargin";
		public const string ShowVScroll = "ShowVScroll";
		public const string ShowHScroll = "ShowHScroll";
		public const string AllowNavigationBar = "AllowNavigationBar";
		public const string ShowNavigationBar = "ShowNavigationBar";
		public const string HideNavigationBarIfEmpty = "HideNavigationBarIfEmpty";
		public const string IndentStyle = "IndentStyle";
		public const string IndentSize = "IndentSize";
		public const string TabSize = "TabSize";
		public const string VirtualWhitespace = "VirtualWhitespace";
		public const string KeepTabs = "KeepTabs";
		/// <summary>
		/// The constant's name and its value differ; lookups use the string FontColorsOptions.
		/// </summary>
		public const string TextElements = "FontColorsOptions";
		public const string BracketMatching = "BracketMatching";
		public const string AutoListMembers = "AutoListMembers";
		public const string ShowAfterFirstCharTyped = "ShowAfterFirstCharTyped";
		public const string ShowParameterInfo = "ShowParameterInfo";
		public const string ShowQuickInfo = "ShowQuickInfo";
		public const string BreakAfterCommit = "BreakAfterCommit";
		public const string CommittedBySpace = "CommittedBySpace";
		public const string PrintTextHeader = "PrintTextHeader";
		/// <summary>
		/// The value's casing differs from the constant's name, and the string is what callers
		/// receive.
		/// </summary>
		public const string PrintLineNumbers = "PrintLinenumbers";
		public const string PrintWhitespace = "PrintWhitespace";
	}

	static partial class ShortcutContexts
	{
		public const string TextEditor = "TextEditor";
	}

	/// <summary>
	/// Unlike the other classes, UIContexts is not partial, so this is its whole content.
	/// </summary>
	static class UIContexts
	{
		public const string Text = "Text";
	}
}
