// Own code: the two members of 060's SqlTreeVisitor no part holds: its scope InputScope (the inputs registered by alias, kept
// by 061's AliasRegistry) and TranslateBinary, the translation of a binary expression (as 061's VisitBinary does).
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;

namespace Devart.Data.Expressions
{
  internal static partial class SqlCommandTranslator
  {
    private sealed partial class SqlTreeVisitor
    {
      private sealed class InputScope
      {
        private readonly AliasRegistry registry = new AliasRegistry ();

        internal void Register (SqlInput input)
        {
          this.registry.Register (input);
        }

        internal void Register (string alias, SqlInput input)
        {
          this.registry.Register (alias, input);
        }

        internal void Unregister (SqlInput input)
        {
          this.registry.Unregister (input);
        }

        internal SqlInput Find (string alias)
        {
          return this.registry.Find (alias);
        }
      }

      // A DateTime parameter compared with a DateTime property takes the property's type (its store type decides
      // how the value is sent); casts around the parameter are looked through.
      private SqlExpression TranslateBinary (DbExpression left, DbExpression right, DbExpressionKind kind)
      {
        SqlBinary sqlBinary = new SqlBinary ();
        sqlBinary.Operation = SqlTreeVisitor.GetBinaryOperation (kind);
        sqlBinary.Left = left.Accept<SqlExpression> (this);
        sqlBinary.Right = right.Accept<SqlExpression> (this);
        DbParameterReferenceExpression parameter = null;
        DbPropertyExpression property = null;
        if (right.ExpressionKind == DbExpressionKind.Property)
        {
          parameter = SqlTreeVisitor.GetParameterReference (left);
          property = (DbPropertyExpression) right;
        }
        else if (left.ExpressionKind == DbExpressionKind.Property)
        {
          parameter = SqlTreeVisitor.GetParameterReference (right);
          property = (DbPropertyExpression) left;
        }
        if (parameter != null && property.Property != null && property.Property.TypeUsage != null)
        {
          PrimitiveType parameterType = parameter.ResultType.EdmType as PrimitiveType;
          PrimitiveType propertyType = property.Property.TypeUsage.EdmType as PrimitiveType;
          if (parameterType != null && parameterType.PrimitiveTypeKind == PrimitiveTypeKind.DateTime &&
              propertyType != null && propertyType.PrimitiveTypeKind == PrimitiveTypeKind.DateTime)
            this.parameterTypes[parameter.ParameterName] = property.Property.TypeUsage;
        }
        return sqlBinary;
      }
    }
  }
}
