/*
 * Emits Oracle-specific versions of the generated GetResult and GetSql functions in both C# and
 * VB.NET. Each override writes a fragment that opens a try block and sets
 * ColumnTypeCasingConventionCompatibility to true on the Oracle provider configuration singleton.
 * It then writes the base class output, and finally a fragment that resets the flag to false in a
 * finally block. The two fragments are unbalanced on their own, so every Before call must be
 * paired with its After call around the base output.
 */
using System.Text;
using System.Collections.Generic;
using System.CodeDom;
using EntityDeveloper.Core.CodeGeneration;

namespace EntityDeveloper.EntityFramework {
  class OracleEntityLinqQueryInvoker : EntityLinqQueryInvoker    {
    /// <summary>
    /// Passes every argument unchanged to EntityLinqQueryInvoker and adds no state of its own.
    /// </summary>
    public OracleEntityLinqQueryInvoker(string query, ModelExecutionBehaviour executionBehavior, 
      string contextNamespace, string contextClassName, string baseConstrictorParameter, EntityFrameworkVersion efVersion, List<string> ef6Providers)
      : base(query, executionBehavior, contextNamespace, contextClassName, baseConstrictorParameter, efVersion, ef6Providers){      
    }

    /// <summary>
    /// The order matters: the base function text must sit between the try opener and the finally
    /// closer, or the emitted code will not compile.
    /// </summary>
    protected override void WriteCsGetResultFunction(StringBuilder sb) {
      CsBeforeExecution(sb);
      base.WriteCsGetResultFunction(sb);
      CsAfterExecution(sb);
    }

    protected override void WriteCsGetSqlFunction(StringBuilder sb) {
      CsBeforeExecution(sb);
      base.WriteCsGetSqlFunction(sb);
      CsAfterExecution(sb);
    }

    protected override void WriteVbGetResultFunction(StringBuilder sb) {
      VbBeforeExecution(sb);
      base.WriteVbGetResultFunction(sb);
      VbAfterExecution(sb);
    }

    protected override void WriteVbGetSqlFunction(StringBuilder sb) {
      VbBeforeExecution(sb);
      base.WriteVbGetSqlFunction(sb);
      VbAfterExecution(sb);
    }

    /// <summary>
    /// Leaves the try block open; CsAfterExecution supplies the matching close.
    /// </summary>
    void CsBeforeExecution(StringBuilder sb) {
      sb.AppendLine(@"
         try {
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = true;");
    }

    /// <summary>
    /// The finally block restores false whether the wrapped generated code returns or throws.
    /// </summary>
    void CsAfterExecution(StringBuilder sb) {
      sb.AppendLine(@"
         }
         finally {
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = false;
         }");
    }

    /// <summary>
    /// VB form of the opener; VbAfterExecution supplies the matching Finally and End Try.
    /// </summary>
    void VbBeforeExecution(StringBuilder sb) {
      sb.AppendLine(@"
         Try
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = True");
    }

    void VbAfterExecution(StringBuilder sb) {
      sb.AppendLine(@"
         Finally
            Devart.Data.Oracle.Entity.Configuration.OracleEntityProviderConfig.Instance.CodeFirstOptions.ColumnTypeCasingConventionCompatibility = False
         End Try");
    }
  }
}
