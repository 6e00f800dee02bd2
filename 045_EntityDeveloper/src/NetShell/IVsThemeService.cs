/*
 * Lets the tool ask its host shell to show a context menu at a screen point and to supply theme
 * colors. GetSnapshot returns a set of read-only colors for tree views and tool windows, and
 * ThemeChanged is raised when the theme changes.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EntityDeveloper.NetShell
{
	[Guid("6EB55211-D94D-4160-BED0-441B8A2CA1B4")]
	public interface IVsThemeService
	{
		/// <summary>
		/// Screen coordinates are 16-bit, so each must fit in -32768 to 32767.
		/// </summary>
		void ShowContextMenu(ContextMenuKind kind, short screenX, short screenY);

		#region Theme properties

		event EventHandler ThemeChanged;

		bool UseThemedColors {get;}

		IVsThemeSnapshot GetSnapshot ();

		#endregion Theme properties
	}

	public interface IVsThemeSnapshot
	{
		bool NoBorders { get; }

		Color TreeViewBgColor { get; }
		Color TreeViewForeColor { get; }

		Color TreeViewSelectedItemActiveBgColor { get; }
		Color TreeViewSelectedItemActiveForeColor { get; }

		Color TreeViewSelectedItemInactiveBgColor { get; }
		Color TreeViewSelectedItemInactiveForeColor { get; }

		Color ToolWindowBackgroundColor { get; }
		Color ToolWindowForeColor { get; }
	}
}
