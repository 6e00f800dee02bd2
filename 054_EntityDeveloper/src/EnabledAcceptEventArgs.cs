/*
 * Event data holding one flag, set once in the constructor.
 */
using System;

namespace EntityDeveloper
{
	public class EnabledAcceptEventArgs : EventArgs
	{
		public EnabledAcceptEventArgs( bool enabled )
		{
			this.Enabled = enabled;
		}

		public bool Enabled { get; private set; }
	}
}
