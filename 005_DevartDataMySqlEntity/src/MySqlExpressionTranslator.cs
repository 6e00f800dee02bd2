/*
 * Gives the shared expression translator its MySQL behaviour, changing only how names are
 * rendered: each one goes through MySqlNameHelper.QuoteName.
 */
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
    internal class MySqlExpressionTranslator : ExpressionTranslatorBase
    {
        internal MySqlExpressionTranslator(MySqlContext context)
            : base(context)
        {
        }

        protected override string Translate(string name)
        {
            return MySqlNameHelper.QuoteName(name);
        }
    }
}
