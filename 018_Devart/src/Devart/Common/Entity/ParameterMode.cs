/*
 * A routine parameter's direction: in, out, both, or return value.
 */
namespace Devart.Common.Entity
{
	internal enum ParameterMode
	{
		In,
		Out,
		InOut,
		ReturnValue
	}
}
