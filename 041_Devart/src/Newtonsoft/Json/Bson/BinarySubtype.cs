/*
 * Subtype byte stored with BSON binary data; the Legacy and LegacyUuid codes are kept but marked
 * obsolete.
 */
using System;

namespace Newtonsoft.Json.Bson
{
	internal enum BinarySubtype : byte
	{
		Generic = 0,
		Function = 1,
		[Obsolete("This type has been deprecated in the BSON specification. Use Binary instead.")]
		Legacy = 2,
		[Obsolete("This type has been deprecated in the BSON specification. Use Uuid instead.")]
		LegacyUuid = 3,
		Md5 = 4,
		Custom = 5,
		Encrypted = 128,
	}
}
