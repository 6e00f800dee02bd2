/*
 * Non-generic list that also exposes an object owning it.
 */
using System.Collections.Generic;
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IOwnedList : System.Collections.IList
	{
		object Owner
		{
			get;
		}
	}
}
