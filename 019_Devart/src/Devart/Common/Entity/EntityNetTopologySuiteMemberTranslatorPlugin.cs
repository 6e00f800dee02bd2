/*
 * Supplies EF Core's member translation step with a fixed list that holds exactly one translator,
 * built once from the injected SQL expression factory.
 */
namespace Devart.Common.Entity
{
    using Microsoft.EntityFrameworkCore.Query;
    using System.Collections.Generic;

    public class EntityNetTopologySuiteMemberTranslatorPlugin : IMemberTranslatorPlugin
    {
        private readonly IEnumerable<IMemberTranslator> translators;
        public EntityNetTopologySuiteMemberTranslatorPlugin(ISqlExpressionFactory sqlExpressionFactory)
        {
            // The array is created here and never replaced, so every read of Translators returns
            // this same one-element sequence.
            translators = new IMemberTranslator[]
            {
                new NetTopologyMemberTranslator(sqlExpressionFactory)
            };
        }

        public IEnumerable<IMemberTranslator> Translators => translators;
    }
}
