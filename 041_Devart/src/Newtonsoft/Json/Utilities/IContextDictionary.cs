/*
 * Non-generic dictionary that also exposes an associated context object.
 */
using System.Collections.Generic;
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IContextDictionary : System.Collections.IDictionary
	{
		object Context
		{
			get;
		}
	}
}
