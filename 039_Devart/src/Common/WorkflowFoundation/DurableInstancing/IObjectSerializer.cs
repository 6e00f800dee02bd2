/*
 * Converts single values and XName-keyed property dictionaries to bytes and back; serializing
 * yields an ArraySegment rather than a whole array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
	public interface IObjectSerializer
	{
		Dictionary<XName, object> DeserializePropertyBag(byte[] bytes);
		object DeserializeValue(byte[] bytes);
		ArraySegment<byte> SerializePropertyBag(Dictionary<XName, object> value);
		ArraySegment<byte> SerializeValue(object value);
	}
}
