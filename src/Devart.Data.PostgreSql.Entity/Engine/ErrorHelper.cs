// Own code: errors the provider layers raise.
using System;

namespace Devart.Common.Entity
{
    internal static class ErrorHelper
    {
        public static Exception UnexpectedExpressionKind(SqlExpressionKind kind)
        {
            return new InvalidOperationException(string.Format("Unexpected expression kind '{0}'.", kind));
        }
    }

    // The target table of a DML statement.
    internal class DmlTargetBinding : DmlBinding
    {
        public DmlTargetBinding(ExpressionBinding expression) : base(expression)
        {
        }
    }
}
