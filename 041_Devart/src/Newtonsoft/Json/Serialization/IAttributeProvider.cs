/*
 * Returns attributes, either all of them or filtered by type, optionally including inherited ones.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Serialization
{
	internal interface IAttributeProvider
	{
		IList<Attribute> GetAttributes(bool inherit);

		IList<Attribute> GetAttributes(Type attributeType, bool inherit);
	}
}
