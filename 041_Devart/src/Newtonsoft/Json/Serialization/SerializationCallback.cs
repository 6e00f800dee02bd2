/*
 * Callbacks run against a target with a streaming context; one variant also receives an error
 * context.
 */
using System.Runtime.Serialization;
using System.Security;

namespace Newtonsoft.Json.Serialization
{
	internal delegate void SerializingCallback(object target, StreamingContext context, ErrorContext errorContext);

	internal delegate void StreamingCallback(object target, StreamingContext context);
}
