/*
 * Specializes the Entity Framework query invoker for the Oracle provider by wrapping the generated
 * result and SQL-retrieval bodies in try/finally blocks. Before the base writer emits the query,
 * the generated code sets ColumnTypeCasingConventionCompatibility to true on the provider's shared
 * config instance. The finally block sets it back to false, whether the query returns or throws.
 * The metadata and configuration hooks are inherited unchanged.
 */
using System.Text;
using System.Collections.Generic;

using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace EntityDeveloper.EntityFramework
{
    internal class OracleLinqQueryInvoker : EntityLinqQueryInvoker
    {
        public OracleLinqQueryInvoker(string query, ModelExecutionBehaviour executionBehavior, string contextNamespace, string contextClassName, string baseConstructorParameter, EntityFrameworkVersion efVersion, List<string> ef6Providers)
            : base(query, executionBehavior, contextNamespace, contextClassName, baseConstructorParameter, efVersion, ef6Providers)
        {
        }

        protected override void WriteCsGetResultFunction(StringBuilder sb)
        {
            // The On writer opens the try and the Off writer closes it, so they must always be
            // emitted as a pair around the base body. The base's return statement then sits inside
            // the try.
            WriteCsCasingCompatibilitySwitchOnBody(sb);
            base.WriteCsGetResultFunction(sb);
            WriteCsCasingCompatibilitySwitchOffBody(sb);
        }

        protected override void WriteCsGetSqlFunction(StringBuilder sb)
        {
            WriteCsCasingCompatibilitySwitchOnBody(sb);
            base.WriteCsGetSqlFunction(sb);
            WriteCsCasingCompatibilitySwitchOffBody(sb);
        }

        protected override void WriteVbGetResultFunction(StringBuilder sb)
        {
            WriteVbCasingCompatibilitySwitchOnBody(sb);
            base.WriteVbGetResultFunction(sb);
            WriteVbCasingCompatibilitySwitchOffBody(sb);
        }

        protected override void WriteVbGetSqlFunction(StringBuilder sb)
        {
            WriteVbCasingCompatibilitySwitchOnBody(sb);
            base.WriteVbGetSqlFunction(sb);
            WriteVbCasingCompatibilitySwitchOffBody(sb);
        }

        private void WriteCsCasingCompatibilitySwitchOnBody(StringBuilder sb)
        {
            // The flag lives on a singleton instance, so while it is set it affects every query in
            // the generated process.
            sb.AppendLine(@"
         try {
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = true;");
        }

        private void WriteCsCasingCompatibilitySwitchOffBody(StringBuilder sb)
        {
            sb.AppendLine(@"
         }
         finally {
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = false;
         }");
        }

        private void WriteVbCasingCompatibilitySwitchOnBody(StringBuilder sb)
        {
            sb.AppendLine(@"
         Try
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = True");
        }

        private void WriteVbCasingCompatibilitySwitchOffBody(StringBuilder sb)
        {
            sb.AppendLine(@"
         Finally
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = False
         End Try");
        }
    }
}
