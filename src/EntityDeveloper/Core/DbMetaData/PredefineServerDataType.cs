using System;
using System.Collections.Generic;

namespace EntityDeveloper
{
	/// <summary>
	/// A server type name with its synonyms and flags for the size parts it takes.
	/// </summary>
	public class PredefineServerDataType
	{
		public PredefineServerDataType(string name)
		{
			Name = name;
			Synonims = new List<string>();
		}

		public string Name { get; private set; }

		public List<string> Synonims { get; set; }

		public bool IsLengthSupport { get; set; }

		public bool IsPrecisionSupport { get; set; }

		public bool IsScaleSupport { get; set; }

		public bool IsFixedLength { get; set; }

		public bool IsLong { get; set; }

		public bool IsNational { get; set; }

		// True for the type's own name or one of its synonyms, case ignored.
		public bool CheckTypeName(string typeName)
		{
			// A null or empty name never matches.
			if (string.IsNullOrEmpty(typeName))
				return false;
			if (string.Equals(Name, typeName, StringComparison.OrdinalIgnoreCase))
				return true;
			// Synonims can be set to null, which leaves only Name to match.
			return Synonims != null && Synonims.Exists(s => string.Equals(s, typeName, StringComparison.OrdinalIgnoreCase));
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
