/*
 * Gets and sets a mapping's primitive kind and integer database type code.
 */
namespace Devart.Common.Entity
{
  internal interface ITypeMapping
  {
    PrimitiveTypeKind GetTypeKind();
    void SetTypeKind(PrimitiveTypeKind value);
    int GetDatabaseType();
    void SetDatabaseType(int value);
  }
}
