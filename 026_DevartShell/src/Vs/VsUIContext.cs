/*
 * Backs a shell UI context with a Visual Studio command UI context. The constructor turns the GUID
 * into a cookie through the selection monitor, and activation, deactivation and the IsActive query
 * all use that cookie.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = System.IServiceProvider;

namespace Devart.Shell.Vs
{
	internal sealed class VsUIContext : UIContext
	{
		private IVsMonitorSelection monitorSelection = null;
		private uint contextCookie = 0;

		public VsUIContext(Guid id, string name, UIContextCollection collection, IVsServiceProvider serviceProvider)
			: base(collection, name, id)
		{
			monitorSelection = serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
			// For Guid.Empty no cookie is requested, so contextCookie stays 0 and later calls pass
			// 0.
			if (id != Guid.Empty)
				monitorSelection.GetCmdUIContextCookie(ref id, out contextCookie);
		}

		protected override void Activate()
		{
			monitorSelection.SetCmdUIContext(contextCookie, 1);
		}

		protected override void Deactivate()
		{
			monitorSelection.SetCmdUIContext(contextCookie, 0);
		}

		public override bool IsActive
		{
			get
			{
				int active;
				monitorSelection.IsCmdUIContextActive(contextCookie, out active);
				if (active == 0) return false;
				return true;
			}
		}

		internal uint Cookie { get => contextCookie; }
	}
}
