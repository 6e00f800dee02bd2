/*
 * Defines an options page with no members of its own, so all its behavior comes from
 * VsDialogPageEx and only its attributes set it apart.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Common;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;

namespace Devart.EntityDeveloper.Vs
{
	/// <summary>
	/// The second argument matches the one on VsZohoDeskOptionsPage, and the Guid attribute gives
	/// this class a fixed COM identity.
	/// </summary>
	[FormattingGroup("ZohoBooksOptions", "0A62FB8B-91A2-4e73-B80A-1C517EF24B90")]
	[Guid("0F2C1C9F-2FCB-4E54-8F10-71954A05E3CC")]
	public class VsZohoBooksOptionsPage : VsDialogPageEx
	{
	}
}
