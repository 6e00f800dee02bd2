using System.Diagnostics;

namespace Devart.Data.Salesforce
{
	/// <summary>
	/// Contains the meta-data expressing the set of valid values for a picklist column.
	/// </summary>
	public sealed class PicklistEntry
	{
		/// <summary>
		/// The fields are hidden from the debugger so that only the public properties show.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string label;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string value;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool active;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool defaultValue;

		/// <summary>
		/// A single line (up to 40 characters) containing text that should be displayed in the picklist.
		/// </summary>
		public string Label
		{
			get { return label; }
			// The setters are internal, so callers outside this library cannot change an entry.
			internal set { label = value; }
		}

		/// <summary>
		/// A single line (up to 40 characters) that contains the API value associated with the picklist entry.
		/// </summary>
		public string Value
		{
			get { return value; }
			internal set { this.value = value; }
		}

		/// <summary>
		/// Indicates whether a value is active (true) or inactive (false).
		/// </summary>
		public bool Active
		{
			get { return active; }
			internal set { active = value; }
		}

		/// <summary>
		/// Indicates whether a value is the default value (true) or not the default value (false) for a picklist.
		/// </summary>
		public bool DefaultValue
		{
			get { return defaultValue; }
			internal set { defaultValue = value; }
		}
	}
}
