/*
 * Ties two shared model services to the Entity Framework model. The query executor service creates
 * an executor for the current model, and the search service creates a search target provider over
 * that model, so both services work on whatever Model the base service holds.
 */
using Devart.Common;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Conversion;
using EntityDeveloper.Edm;
using EntityDeveloper.EntityFramework.Conversion;
using EntityDeveloper.EntityFramework.Query;
using EntityDeveloper.EntityFramework.Serialization;
using EntityDeveloper.Serialization;
using EntityDeveloper.Validation;
using EntityDeveloper.Validation.Groups;
using EntityDeveloper.Core.Modeling;
using EntityDeveloper.Common.Modeling.Services;
using EntityDeveloper.Core.Model;
using EntityDeveloper.NetShell;
using EntityDeveloper.EntityFramework.Model.Groups;

namespace EntityDeveloper.ModelServices
{
    internal class EntityQueryExecutorService : ModelQueryExecutorService
    {
        public override ModelQueryExecutor CreateExecutor()
        {
            return new EntityDeveloper.EntityFramework.EntityModelQueryExecutor(Model);
        }
    }

    internal class EntitySearchService : ModelService, ISearchService, IModelContainer
    {
        public SearchTargetProvider CreateSearchProvider()
        {
            return new EntitySearchTargetProvider(Model);
        }
    }
}
