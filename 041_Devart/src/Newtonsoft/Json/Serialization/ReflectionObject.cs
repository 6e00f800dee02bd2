/*
 * Delegate types for building objects from argument arrays, setting named members, and enumerating
 * key-value entries of a source.
 */
using System.Collections.Generic;
using System.Collections;

namespace Newtonsoft.Json.Serialization
{
	internal delegate object ObjectConstructor<T>(params object[] args);

	internal delegate void MemberSetter(object target, string name, object value);

	internal delegate System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>> EntryEnumerator(object source);
}
