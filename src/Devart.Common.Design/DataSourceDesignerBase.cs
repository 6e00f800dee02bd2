using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The designer of a provider's SQL data source (a web SqlDataSource): Configure opens the provider's adapter editor
    // on the data source's connection string and commands and writes the edited ones back.
    public abstract class DataSourceDesignerBase : DataSourceDesigner
    {
        internal abstract DbCommand CreateCommand();

        internal abstract DbConnection CreateConnection();

        internal abstract Devart.Common.DbDataAdapter CreateDataAdapter();

        internal abstract CommandEditorForm CreateCommandEditorForm();

        internal abstract DbParameter CreateParameter();

        internal abstract DataAdapterEditorForm CreateDataSourceEditorForm(IContainer dataSource, string dataSourceName);

        public abstract ConnectionHelperService ConnectionHelperService { get; }

        // Fills a stored procedure's parameters through the static DeriveParameters of the provider's command builder.
        protected virtual void DeriveParameters(string providerName, DbCommand command)
        {
            DbCommandBuilder builder = DbProviderFactories.GetFactory(providerName).CreateCommandBuilder();
            MethodInfo derive = builder.GetType().GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static, null, new Type[] { command.GetType() }, null);
            if (derive == null)
                throw new NotSupportedException("The provider " + providerName + " does not derive parameters.");
            derive.Invoke(null, new object[] { command });
        }

        public override bool CanConfigure
        {
            get { return true; }
        }

        public override void Configure()
        {
            SqlDataSource source = (SqlDataSource)Component;
            DbConnection connection = CreateConnection();
            connection.ConnectionString = source.ConnectionString;
            Devart.Common.DbDataAdapter adapter = CreateDataAdapter();
            adapter.SelectCommand = ToCommand(source.SelectCommand, source.SelectCommandType, source.SelectParameters, connection);
            adapter.InsertCommand = ToCommand(source.InsertCommand, source.InsertCommandType, source.InsertParameters, connection);
            adapter.UpdateCommand = ToCommand(source.UpdateCommand, source.UpdateCommandType, source.UpdateParameters, connection);
            adapter.DeleteCommand = ToCommand(source.DeleteCommand, source.DeleteCommandType, source.DeleteParameters, connection);

            using (DataAdapterEditorForm form = CreateDataSourceEditorForm(Component.Site.Container, Component.Site.Name))
            {
                form.Edit(adapter, Component.Site.Container, Component.Site);
                if (DesignDialogs.Show(Component.Site, form) != DialogResult.OK)
                    return;
                form.ApplyTo(adapter, CreateCommand);
            }

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(source);
            properties["ProviderName"].SetValue(source, ConnectionHelperService.ProviderName);
            properties["ConnectionString"].SetValue(source, adapter.SelectCommand.Connection.ConnectionString);
            FromCommand(adapter.SelectCommand, source, properties, "Select", source.SelectParameters);
            FromCommand(adapter.InsertCommand, source, properties, "Insert", source.InsertParameters);
            FromCommand(adapter.UpdateCommand, source, properties, "Update", source.UpdateParameters);
            FromCommand(adapter.DeleteCommand, source, properties, "Delete", source.DeleteParameters);
            OnDataSourceChanged(EventArgs.Empty);
        }

        private DbCommand ToCommand(string text, SqlDataSourceCommandType type, ParameterCollection parameters, DbConnection connection)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            DbCommand command = CreateCommand();
            command.Connection = connection;
            command.CommandText = text;
            command.CommandType = type == SqlDataSourceCommandType.StoredProcedure ? CommandType.StoredProcedure : CommandType.Text;
            foreach (Parameter parameter in parameters)
            {
                DbParameter copy = CreateParameter();
                copy.ParameterName = parameter.Name;
                copy.Direction = parameter.Direction;
                if (parameter.DbType != DbType.Object)
                    copy.DbType = parameter.DbType;
                command.Parameters.Add(copy);
            }
            if (command.CommandType == CommandType.StoredProcedure && command.Parameters.Count == 0)
                DeriveParameters(ConnectionHelperService.ProviderName, command);
            return command;
        }

        private static void FromCommand(IDbCommand command, SqlDataSource source, PropertyDescriptorCollection properties, string kind, ParameterCollection parameters)
        {
            properties[kind + "Command"].SetValue(source, command == null ? "" : command.CommandText);
            properties[kind + "CommandType"].SetValue(source, command != null && command.CommandType == CommandType.StoredProcedure
                ? SqlDataSourceCommandType.StoredProcedure : SqlDataSourceCommandType.Text);
            parameters.Clear();
            if (command != null)
                foreach (IDataParameter parameter in command.Parameters)
                {
                    Parameter copy = new Parameter(parameter.ParameterName.TrimStart(':', '@', '?'), parameter.DbType);
                    copy.Direction = parameter.Direction;
                    parameters.Add(copy);
                }
        }
    }
}
