/*
 * Reads, sets, formats and converts member values on a target object passed to each call.
 */
using System.Reflection.Emit;

namespace Newtonsoft.Json.Serialization
{
	internal interface IPropertyBag
	{
		object GetMember(object target, string name);

		string Format(object target, object value);

		bool TryConvert(object target, object value);

		void SetMember(object target, string name, object value);
	}
}
