using System.Diagnostics;

namespace Devart.Data.Salesforce
{
	/// <summary>
	/// Contains the meta-data expressing the set of valid values for a picklist column.
	/// </summary>
	public sealed class PicklistColumn
	{
		/// <summary>
		/// The fields are hidden from the debugger so that only the public properties show.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isMultiPicklist;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool acceptCustomValues;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PicklistEntry[] values;

		/// <summary>
		/// The developer name of the picklist column.
		/// </summary>
		public string Name
		{
			get { return name; }
			// The setters are internal, so callers outside this library see the picklist metadata
			// as read-only.
			internal set { name = value; }
		}

		/// <summary>
		/// Indicates whether a picklist is a multi-select picklist (true) or a single-select picklist (false).
		/// </summary>
		public bool IsMultiPicklist
		{
			get { return isMultiPicklist; }
			internal set { isMultiPicklist = value; }
		}

		/// <summary>
		/// Indicates whether a picklist allows custom values.
		/// </summary>
		public bool AcceptCustomValues
		{
			get { return acceptCustomValues; }
			internal set { acceptCustomValues = value; }
		}

		/// <summary>
		/// Array of set of picklist values.
		/// </summary>
		public PicklistEntry[] Values
		{
			get { return values; }
			// The array is handed out as is, with no copy, so changes to its items can be seen by
			// all readers.
			internal set { values = value; }
		}
	}
}
