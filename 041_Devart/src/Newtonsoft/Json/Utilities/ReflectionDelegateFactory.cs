/*
 * Delegates for parameterless creation and for calling a target with an argument array.
 */
using System.Reflection.Emit;

namespace Newtonsoft.Json.Utilities
{
	internal delegate T Creator<T>();

	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
