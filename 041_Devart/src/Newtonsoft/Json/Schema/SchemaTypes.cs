/*
 * Validation mode, a validation callback, and a Flags set of JSON types where All (127) combines
 * all seven bits.
 */
using System;

namespace Newtonsoft.Json.Schema
{
	internal enum ValidationMode : int
	{
		None = 0,
		Lax = 1,
		Strict = 2,
	}

	internal delegate void ValidationCallback(object sender, ValidationEventArgs e);

	[Flags]
	internal enum SchemaTypes : int
	{
		None = 0,
		String = 1,
		Integer = 2,
		Number = 4,
		Boolean = 8,
		Null = 16,
		Array = 32,
		Object = 64,
		All = 127,
	}
}
