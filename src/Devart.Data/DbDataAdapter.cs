/*
 * Defines row-update delegate types and two abstract provider bases: a data adapter that passes
 * the base class's row-update hooks on to its own public events, and a command builder whose
 * generated parameter names and SQL placeholders share one provider-supplied prefix.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

    public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);
}

namespace Devart.Common
{
    // The base of the providers' data adapters.
    public abstract class DbDataAdapter : System.Data.Common.DbDataAdapter
    {
        protected DbDataAdapter()
        {
        }

        protected DbDataAdapter(DbCommand selectCommand)
        {
            // Storing the command in the inherited SelectCommand lets Fill run it without further
            // setup.
            SelectCommand = selectCommand;
        }

        public event RowUpdatingEventHandler RowUpdating;
        public event RowUpdatedEventHandler RowUpdated;

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            // Copying the event to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            RowUpdatingEventHandler handler = RowUpdating;
            if (handler != null)
                handler(this, value);
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RowUpdatedEventHandler handler = RowUpdated;
            if (handler != null)
                handler(this, value);
        }
    }

    // The base of the providers' command builders: parameters are named by the provider's prefix.
    public abstract class CommandBuilder : System.Data.Common.DbCommandBuilder
    {
        protected CommandBuilder()
        {
        }

        // The prefix the provider's SQL names parameters with.
        protected abstract string ParameterPrefix { get; }

        protected override string GetParameterName(int parameterOrdinal)
        {
            // With a prefix of "@" and ordinal 3 this yields "@p3", matching the placeholder below
            // so the SQL text and parameter names agree.
            return ParameterPrefix + "p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            // For example, "@" and "Id" give "@Id".
            return ParameterPrefix + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return ParameterPrefix + "p" + parameterOrdinal;
        }

        /// <summary>
        /// Left empty, so no provider-specific type information from the schema row is applied to
        /// generated parameters.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
        }
    }
}
