/*
 * Declares an options page that adds nothing to VsDialogPageEx beyond its two identifying
 * attributes.
 */
namespace Devart.EntityDeveloper.Vs
{
	using System;
	using EntityDeveloper;
	using EntityDeveloper.Diagram;
	
	#region VsZohoBooksOptionsPage

	/// <summary>
	/// The second FormattingGroup GUID matches the Zoho Desk page; the Guid attribute differs.
	/// </summary>
	[System.Runtime.InteropServices.Guid("0F2C1C9F-2FCB-4E54-8F10-71954A05E3CC")]	
	[FormattingGroup("ZohoBooksOptions", "0A62FB8B-91A2-4e73-B80A-1C517EF24B90")]
	public class VsZohoBooksOptionsPage : VsDialogPageEx
	{
		public VsZohoBooksOptionsPage()
		{
		}
	}

	#endregion
}
