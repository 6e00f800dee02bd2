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

        public virtual string ProviderName
        {
            get { return ProviderAssemblyName; }
        }

        public abstract string ProviderAssemblyName { get; }

        public virtual Guid ProviderId
        {
            get { return Guid.Empty; }
        }

        public virtual bool IsDesignSupported
        {
            get { return true; }
        }

        public virtual DbConnection CreateConnection()
        {
            return DbProviderFactories.GetFactory(ProviderName).CreateConnection();
        }

        public virtual Devart.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return (Devart.Common.DbConnectionStringBuilder)DbProviderFactories.GetFactory(ProviderName).CreateConnectionStringBuilder();
        }

        public virtual ConnectionEditorForm CreateEditorForm(object connection)
        {
            return new ConnectionEditorForm(connection);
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
        }

        // The connection string as it may be stored (without secrets the provider strips).
        public virtual string NormalizeConnectionString(string baseConnectionString)
        {
            return baseConnectionString;
        }
    }
}
