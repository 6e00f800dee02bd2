/*
 * Pairs a PrimitiveTypeKind with an integer database-specific type code.
 */
namespace Devart.Common.Entity
{
	internal interface IPrimitiveTypeUsage
	{
        PrimitiveTypeKind PrimitiveTypeKind { get; set; }
        int DatabaseSpecificType { get; set; }
	}
}
