/*
 * Token sequence indexable by key, plus a ParseMode enum distinct from the one in Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
	internal interface IJEnumerable<T> : IEnumerable<T> where T : JToken
	{
		IJEnumerable<JToken> this[object key]
		{
			get;
		}
	}

	internal enum ParseMode : int
	{
		Object = 0,
		Array = 1,
		Property = 2,
		Value = 3,
	}
}
