/*
 * Event data carrying one read-only flag, set at construction, that tells whether the unlock
 * follows an error.
 */
namespace Devart.Shell.Controls
{
	using System;

	public class UnlockEventArgs : EventArgs
	{
		private bool afterError;

		public UnlockEventArgs(bool afterError)
		{
			this.afterError = afterError;
		}

		public bool AfterError
		{
			get {return this.afterError;}
		}
	}
	
}
