/*
 * Declares an options page shaped like the Zoho Books page, differing only in its attribute
 * values.
 */
namespace Devart.EntityDeveloper.Vs
{
	using System;
	using EntityDeveloper;
	using EntityDeveloper.Diagram;

	#region VsZohoDeskOptionsPage

	/// <summary>
	/// The FormattingGroup GUID is shared with the Zoho Books page, under a different group name.
	/// </summary>
	[System.Runtime.InteropServices.Guid("3AF6E085-6D3D-424F-B96C-2EA6F5946C7A")]	
	[FormattingGroup("ZohoDeskOptions", "0A62FB8B-91A2-4e73-B80A-1C517EF24B90")]
	public class VsZohoDeskOptionsPage : VsDialogPageEx
	{
		public VsZohoDeskOptionsPage()
		{
		}
	}

	#endregion
}
