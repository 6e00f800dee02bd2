using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Devart.Common;
namespace Devart.Data.Salesforce
{
	/// <summary>
	/// Represents a set of methods for creating instances of the class implementing the factory pattern.
	/// </summary>
	public class SalesforceProviderFactory : DbProviderFactory, IServiceProvider
	{
		/// <summary>
		/// Specifies the <see cref="SalesforceProviderFactory"/> singleton on the System.Data.Common.SalesforceProviderFactory for use.
		/// </summary>
		public static SalesforceProviderFactory Instance = new SalesforceProviderFactory();
		/// <summary>
		/// Indicates whether the specified <see cref="SalesforceProviderFactory"/> implementation of the System.Data.Common.DbProviderFactory
		/// supports the System.Data.Common.DbDataSourceEnumerator class.
		/// </summary>
		public override bool CanCreateDataSourceEnumerator
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbConnection"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceConnection"/>.
		/// </returns>
		public override DbConnection CreateConnection()
		{
			// Startup initialization and license validation run before any connection exists, so
			// every connection created through the factory passes the license check.
			SalesforceStartup.Initialize();
			CRLicenseProvider.SingletonInstance.Validate(LicenseManager.CurrentContext, typeof(SalesforceConnection), true);
			return new SalesforceConnection();
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbCommand"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceCommand"/>.
		/// </returns>
		public override DbCommand CreateCommand()
		{
			return new SalesforceCommand();
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbConnectionStringBuilder"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceConnectionStringBuilder"/>.
		/// </returns>
		public override DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new SalesforceConnectionStringBuilder();
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbDataAdapter"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceDataAdapter"/>.
		/// </returns>
		public override System.Data.Common.DbDataAdapter CreateDataAdapter()
		{
			return new SalesforceDataAdapter();
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbCommandBuilder"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceCommandBuilder"/>.
		/// </returns>
		public override System.Data.Common.DbCommandBuilder CreateCommandBuilder()
		{
			return new SalesforceCommandBuilder();
		}
		/// <summary>
		/// Returns a new instance of the provider's class that implements the <see cref="DbParameter"/> class.
		/// </summary>
		/// <returns>
		/// A new instance of <see cref="SalesforceParameter"/>.
		/// </returns>
		public override DbParameter CreateParameter()
		{
			return new SalesforceParameter();
		}
		/// <summary>
		/// Cached across all callers; once set, every later request returns it regardless of the
		/// requested service type.
		/// </summary>
		static Object entityServiceInstance = null;
		object IServiceProvider.GetService(Type serviceType)
		{
			// The cache check is not locked, so concurrent first calls may each resolve the type,
			// and the last assignment wins.
			if (entityServiceInstance != null)
				return entityServiceInstance;
			// Runtime major version 4 or higher selects the EF4 entity assembly; earlier runtimes
			// get EF1.
			string providerVersion = System.Environment.Version.Major >= 4 ? "EF4" : "EF1";
			const string typeName = "SalesforceEntityProviderServices";
			string typeFullName = "Devart.Data.Salesforce.Entity." + typeName;
			string fullAssemblyName = "Devart.Data.Salesforce.Entity." + providerVersion + ", Version=5.1.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701";
			string fullTypeName = typeFullName + ", " + fullAssemblyName;
			// Passing false returns null instead of throwing, letting the explicit Assembly.Load
			// path below report a clearer failure.
			Type entityServiceType = Type.GetType(fullTypeName, false);
			if (entityServiceType == null)
			{
				Assembly entityProviderAssembly = Assembly.Load(fullAssemblyName);
				if (entityProviderAssembly == null)
					throw new InvalidOperationException(String.Format("{0} initialization failed: Could not load assembly '{1}'.", typeName, fullAssemblyName));
				
				entityServiceType = entityProviderAssembly.GetType(typeFullName);
				// Falls back to matching the simple type name in case the type lives in another
				// namespace inside that assembly.
				if (entityServiceType == null)
				{
					Type[] types = entityProviderAssembly.GetTypes();
					foreach (Type type in types)
						if (type.Name == typeName)
						{
							entityServiceType = type;
							break;
						}
					
					if (entityServiceType == null)
						throw new InvalidOperationException(String.Format("{0} initialization failed: Could not load type '{1}' from assembly '{2}'.", typeName, typeFullName, fullAssemblyName));
				}
			}
			
			// Prefers the public static Instance singleton; a parameterless constructor is used
			// only when that field holds null.
			System.Reflection.FieldInfo instanceField = entityServiceType.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
			if (instanceField == null)
				throw new InvalidOperationException(String.Format("{0} initialization failed: Could not load entity service instance.", typeName));
			
			entityServiceInstance = instanceField.GetValue(null);
			if (entityServiceInstance == null)
				entityServiceInstance = Activator.CreateInstance(entityServiceType);
			
			if (entityServiceInstance == null)
				throw new InvalidOperationException(String.Format("{0} initialization failed: Could not create an instance of entity service.", typeName));
			
			return entityServiceInstance;
		}
	}
}
