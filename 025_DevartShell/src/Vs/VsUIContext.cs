namespace Devart.Shell.Vs
{
	#region Using directives

	using System;

	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;

	#endregion Using directives

	/// <summary>
	/// Maps a shell UI context onto a VS command UI context cookie, which is used to toggle and
	/// query its state.
	/// </summary>
	internal sealed class VsUIContext : UIContext
	{
		private IVsMonitorSelection monitorSelection;
		private uint contextCookie;

		/// <summary>
		/// Initializes a new instance of the VsUIContext class.
		/// </summary>
		/// <param name="id">COM Interface identifier</param> 
		/// <param name="name">Human-readable UIContext name</param>
		/// <param name="collection">UIContextCollection to which new UIContext should belong</param>
		/// <param name="serviceProvider">The service provider used to obtain the selection monitor</param>
		public VsUIContext(Guid id, string name, UIContextCollection collection, IVsServiceProvider serviceProvider)
			: base(collection, name, id)
		{
			// The as-cast gives null if the service is absent, and the next call would then throw.
			monitorSelection = serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
			// For an empty id no cookie is requested, and the cookie stays 0.
			if (id != Guid.Empty)
			{
				monitorSelection.GetCmdUIContextCookie(ref id, out contextCookie);
			}
		}

		/// <summary>
		/// Set the UIContext as active.
		/// </summary>
		protected override void Activate()
		{
			monitorSelection.SetCmdUIContext(contextCookie, 1);
		}

		/// <summary>
		/// Set the UIContext as non active.
		/// </summary>
		protected override void Deactivate()
		{
			monitorSelection.SetCmdUIContext(contextCookie, 0);
		}

		/// <summary>
		/// Get value indicating active state of associated control
		/// </summary>
		public override bool IsActive
		{
			get
			{
				int pfActive;
				monitorSelection.IsCmdUIContextActive(contextCookie, out pfActive);
				// Any nonzero value is treated as active.
				if (pfActive == 0)
					return false;
				return true;
			}
		}

		internal uint Cookie
		{
			get { return contextCookie; }
		}
	}
}
