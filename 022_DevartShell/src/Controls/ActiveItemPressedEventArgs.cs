/*
 * Event arguments that carry one read-only object, which the constructor sets once and OldValue
 * returns.
 */
using System;

namespace Devart.Shell.Controls
{
	public class ActiveItemPressedEventArgs : System.EventArgs
	{
		private object oldValue;
		
		public ActiveItemPressedEventArgs(object oldValue)
		{
			this.oldValue = oldValue;
		}

		public object OldValue
		{
			get { return this.oldValue; }
		}
	}
}
