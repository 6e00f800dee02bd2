/*
 * Gets and sets one value on a target object passed in each call.
 */
namespace Newtonsoft.Json.Serialization
{
	internal interface IValueAccessor
	{
		void Set(object target, object value);

		object Get(object target);
	}
}
