using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;

namespace Devart.Common.Design
{
    // The project (of the IDE) a design-time service works for.
    public interface IIdeProject
    {
    }

    // A provider's design-time connection services: its names, its connections and builders (through its provider
    // factory unless the provider gives them), the connection string editor.
    public abstract class ConnectionHelperService
    {
        protected ConnectionHelperService(IServiceProvider serviceProvider, IIdeProject project)
        {
        }

        // A provider's helper names its provider by one of the two.
        public virtual string ProviderName
        {
            get { return ProviderAssemblyName; }
        }

        public virtual string ProviderAssemblyName
        {
            get { return ProviderName; }
        }

        public virtual Guid ProviderId
        {
            get { return DDEXProvider; }
        }

        // The provider's id in the IDE's data designer (DDEX), and whether it is offered there.
        public virtual Guid DDEXProvider
        {
            get { return Guid.Empty; }
        }

        public virtual bool DDEXProviderSupport
        {
            get { return false; }
        }

        public virtual bool IsDesignSupported
        {
            get { return true; }
        }

        public virtual DbConnection CreateConnection()
        {
            return DbProviderFactories.GetFactory(ProviderName).CreateConnection();
        }

        public virtual System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return DbProviderFactories.GetFactory(ProviderName).CreateConnectionStringBuilder();
        }

        public virtual ConnectionEditorForm CreateEditorForm(object connection)
        {
            return CreateConnectionEditorForm(connection);
        }

        public virtual ConnectionEditorForm CreateConnectionEditorForm(object designer)
        {
            return new ConnectionEditorForm(designer);
        }

        // The name a connection is shown by: its component name in the designer, else its data source.
        public virtual string GetConnectionName(DbConnection connection)
        {
            IComponent component = connection;
            return component.Site != null ? component.Site.Name : connection.DataSource;
        }

        // Adds the connections the IDE knows for this provider.
        public virtual void LoadConnections(ArrayList connections)
        {
            AddDbToolsConnections(connections);
        }

        // Adds the connections of the IDE's database tools.
        public virtual void AddDbToolsConnections(ArrayList values)
        {
        }

        // The connection string as it may be stored (without secrets the provider strips).
        public virtual string NormalizeConnectionString(string baseConnectionString)
        {
            return GetUserConnectionString(baseConnectionString);
        }

        public virtual string GetUserConnectionString(string connectionString)
        {
            return connectionString;
        }
    }
}
