using System;
using System.Data.Common;
using Devart.Common;
using Devart.Data;
namespace Devart.Data.SQLite
{
	/// <summary>
	/// Carries the SQLiteException for an error event; the constructor stores it as given and does
	/// not reject null.
	/// </summary>
	internal sealed class SQLiteErrorEventArgs : EventArgs
	{
		private SQLiteException exception;

		internal SQLiteErrorEventArgs(SQLiteException exception)
		{
			this.exception = exception;
		}

		public SQLiteException Payload
		{
			get
			{
				return this.exception;
			}
		}
	}
}
