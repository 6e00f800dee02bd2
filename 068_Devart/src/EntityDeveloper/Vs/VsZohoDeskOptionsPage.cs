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
	/// The second argument matches the one on VsZohoBooksOptionsPage, while the Guid attribute
	/// differs and gives this class its own COM identity.
	/// </summary>
	[FormattingGroup("ZohoDeskOptions", "0A62FB8B-91A2-4e73-B80A-1C517EF24B90")]
	[Guid("3AF6E085-6D3D-424F-B96C-2EA6F5946C7A")]
	public class VsZohoDeskOptionsPage : VsDialogPageEx
	{
	}
}
