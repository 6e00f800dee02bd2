using System;
using System.Drawing;

namespace Devart.Shell
{
	// Members of CommandBarBase that the popup bars override: bars made in their constructor have
	// their native item already, and only popup bars can be shown at a point.
	internal abstract partial class CommandBarBase
	{
		protected virtual void CreateNativeItem()
		{
		}

		public virtual void ShowPopup(Point position, ICommandTarget primaryCommandTarget)
		{
			throw new NotSupportedException(string.Format("Command bar '{0}' is not a popup bar.", name));
		}
	}
}
