#if !PocketPC && !WinCE
using System;
using Devart.Data.Linq.Engine;
using System.Data.Common;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using Devart.Data.Linq.Monitoring;
using Devart.Data.Utils;
using System.Data;
using System.Data.SqlClient;
using Devart.Data.SqlServer.Linq.Engine;
using System.ComponentModel;

namespace Devart.Data.SqlServer.Linq.Provider
{
    /// <summary>
    /// The SqlDataProvider class is used to work with SqlServer databases.
    /// </summary>
    [LicenseProviderAttribute(typeof(Devart.Common.CRLicenseProvider))]
    public class SqlDataProvider : DataProvider
	{
		private SqlDataSourceInfo _dataSourceInfo;
		DataSourceInfo.TypeSystemProvider _typeProvider;
        private const byte MAX_DB_PRECISION_PARAM = 38;

        private bool? _marsUsed = null;

		static SqlDataProvider()
		{
			object validator = SqlLinkLicenseValidator.SingletoneInstance;
		}
		
		/// <summary>
		/// Creates and initializes an instance of the DataProvider class.
		/// </summary>
        public SqlDataProvider()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                LicenseManager.IsValid(typeof(SqlDataProvider));
            }
        }

        /// <summary>
        /// Inisializes this instance of the DataProvider class.
        /// </summary>
        /// <param name="connection">A connection for this instance of the DataProvider class.</param>
        protected sealed override void Initialize(object connection)
		{
			base.Initialize(connection);

            License license = Devart.Common.CRLicenseProvider.SingletonInstance.GetLicense(LicenseManager.CurrentContext, typeof(SqlDataProvider), this, false);
            if (license == null)
                throw new System.Exception(string.Format(Devart.Common.ResourceEncryptor.Decrypt(new byte[] {  
                    236, 234, 44, 83, 224, 143, 74, 233, 194, 156, 230, 139, 26, 193, 161, 119, 0, 184, 241, 45, 195, 128, 98,
                    19, 94, 4, 253, 121, 37, 224, 78, 162, 80, 30, 133, 72, 136, 96, 118, 250, 216, 106, 33, 86, 98, 6, 157, 
                    224, 249, 58, 105, 186, 23, 113, 239, 79, 55, 192, 88, 62, 205, 182, 28, 190, 36, 80, 50, 160, 23, 180, 
                    206, 19, 149, 20, 168, 154, 26, 101, 45, 134, 134, 54, 87, 162, 243, 92, 124, 247, 88, 132, 45, 33, 188, 
                    32, 225, 67, 131, 165, 60, 202, 0, 9, 182, 248, 41, 190, 129, 225, 217, 246, 244, 90, 82, 89, 194, 240, 
                    197, 245, 108, 219}), "Devart"));
            Devart.Common.CRLicense crLicense = license as Devart.Common.CRLicense;
			if (crLicense != null && crLicense.ErrorMessage != null)
				throw new Exception(crLicense.ErrorMessage);

			if (ProviderName == "System.Data.SqlClient")
			{
				DbConnection cn = (DbConnection)this.connection;
				bool openedCn = false, isClosed = cn.State == ConnectionState.Closed;
				if (isClosed)
				{
					try	{ cn.Open(); }
					catch {
						SqlConnection errorneousConnection = cn as SqlConnection;
						if (errorneousConnection != null)	SqlConnection.ClearPool(errorneousConnection);
						cn = null;
					}
				}

				if (cn == null)
				{
					SqlConnectionStringBuilder nodb = new SqlConnectionStringBuilder(this.connection.ConnectionString);
					nodb.InitialCatalog = "";
					cn = new SqlConnection(); 
					try	{ cn.ConnectionString = nodb.ToString(); cn.Open(); openedCn = true; }
					catch { cn.Dispose(); cn = null; }
				}
				if (cn != null)
				{
                
					try
					{
						string version = cn.ServerVersion;
						Version ver = new Version(version);
						_dataSourceInfo.IsSqlServer2008cOrHigher = ver.Major >= 10;
					}
					finally
					{
						if (isClosed) cn.Close();
						if (openedCn) cn.Dispose();
					}
				}
			}
		}

        /// <summary>
        /// Creates a connection with default type of connection.
        /// </summary>
        /// <returns>A connection with default type of connection.</returns>
        protected override IDbConnection CreateConnection()
        {
            IDbConnection connection = base.CreateConnection();
            if (connection != null)
                return connection;
            return new SqlConnection();
        }

        /// <summary>
        /// Returns whether Multiple Active Result Sets is used into user's connection string or not.
        /// </summary>
        protected override bool MarsUsed
        {
			get
			{
				if (!_marsUsed.HasValue)
				{
					SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(connection.ConnectionString);
					_marsUsed = sb.MultipleActiveResultSets;
				}
				return _marsUsed.Value;
			}
        }

        /// <summary>
        /// Creates an DbCommand.
        /// </summary>
        /// <param name="commandText">Text of the command.</param>
        /// <param name="connection">Connection for the current DbCommand.</param>
        /// <param name="forBatch">Indicates whether mode is batch or not.</param>
        /// <returns>DbCommand.</returns>
        protected override IDbCommand CreateCommand(string commandText, IDbConnection connection, bool forBatch)
        {
            SqlCommand command = (SqlCommand) base.CreateCommand(commandText, connection, forBatch);
            if (command == null)
                command = new SqlCommand(commandText, (SqlConnection)connection);
            command.Transaction = (SqlTransaction)Transaction;
            command.CommandTimeout = ((IProvider)this).CommandTimeout;
            return command;
        }

        /// <summary>
        /// Specifies whether command's execution time can be restricted or not.
        /// </summary>
        protected override bool CommandTimeoutSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Gets provider type for parameter.
        /// </summary>
        /// <param name="parameter">Parameter object.</param>
        /// <returns>Provider type for current parameter.</returns>
		protected override object GetProviderDbType(DbParameter parameter)
		{
			return ((SqlParameter)parameter).SqlDbType.ToString();
		}

        /// <summary>
        /// Specifies parameter names for current procedure.
        /// </summary>
        /// <param name="mappedName">The name of the procedure.</param>
        /// <param name="paramNames">The collection of parameter names.</param>
        protected internal override void GetProcParameters(string mappedName, out DbParameterCollection paramNames)
        {
            base.GetProcParameters(mappedName, out paramNames);
            
            SqlConnection connection = (SqlConnection)conManager.UseConnection(this);
            try 
            {
                SqlCommand command = connection.CreateCommand();
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = mappedName;
				SqlCommandBuilder.DeriveParameters(command);
				paramNames = command.Parameters;
            }
            finally 
            {
                conManager.ReleaseConnection(this);
            }
        }

        /// <summary>
        /// Fills parameter with passed values.
        /// </summary>
        /// <param name="parameter">Parameter that should be filled.</param>
        /// <param name="name">Name for the DbParameter.</param>
        /// <param name="direction">One of the ParameterDirection values.</param>
        /// <param name="providerType">Provider type for parameter.</param>
        /// <param name="clrType">CLR type of the column.</param>
        /// <param name="parameterValue">Value of the DbParameter.</param>
        protected internal override void ApplyParameter(DbParameter parameter, string name, ParameterDirection direction, ProviderType providerType, Type clrType, object parameterValue)
		{
            if (direction == ParameterDirection.ReturnValue)
                direction = ParameterDirection.Output;

            if (parameterValue == null)
                parameterValue = DBNull.Value;
            else
			{
				Binary binary = parameterValue as Binary;
				if (binary != null)
					parameterValue = binary.ToArray();
				else if (((SqlProviderType)providerType).SqlDbType == SqlDbType.BigInt && parameterValue.GetType() == typeof(TimeSpan))
					parameterValue = ((TimeSpan)parameterValue).Ticks;
			}

            parameter.ParameterName = name;
            parameter.Direction = direction;

            ((SqlParameter)parameter).SqlDbType = ((SqlProviderType)providerType).SqlDbType;
            parameter.Value = parameterValue;

			if (direction == ParameterDirection.Output || direction == ParameterDirection.InputOutput)
			{
			    int size = 0;
				switch (((SqlParameter)parameter).SqlDbType)
				{
					case SqlDbType.VarChar:
						if (((SqlProviderType)providerType).Size == int.MaxValue) 					
							size = int.MaxValue;
						else 
							size = ((SqlProviderType)providerType).Size;
						break;
					case SqlDbType.NVarChar:
						if (((SqlProviderType)providerType).Size == int.MaxValue) 					
							size = int.MaxValue;
						else 
							size = ((SqlProviderType)providerType).Size;
						break;
					case SqlDbType.Char:
						size = ((SqlProviderType)providerType).Size;
						break;
					case SqlDbType.NChar:
						size = ((SqlProviderType)providerType).Size;
						break;

					case SqlDbType.BigInt:
					case SqlDbType.Decimal:
					case SqlDbType.Float:
					case SqlDbType.Int:
					case SqlDbType.Money:
					case SqlDbType.Real:
					case SqlDbType.SmallInt:
					case SqlDbType.SmallMoney:
					case SqlDbType.TinyInt:
					case SqlDbType.Variant:
                        ((SqlParameter)parameter).Precision = checkPrecisionParam((byte)providerType.Precision);
                        ((SqlParameter)parameter).Scale = checkPrecisionParam((byte)providerType.Scale);
						break;
				}
				((SqlParameter)parameter).Size = size;
			}
		}

        private byte checkPrecisionParam(byte precision)
        {
            if (precision < 0)
                return 0;
            else if (precision > MAX_DB_PRECISION_PARAM)
                return MAX_DB_PRECISION_PARAM;
            else
                return precision;
        }

        /// <summary>
        /// Checks whether database exists or not.
        /// </summary>
        /// <returns><lang cref="true"/> if database exists; otherwise <lang cref="false"/>.</returns>
        protected override bool DatabaseExists()
		{
			string dbName = DetectDatabaseName();

            LinqMonitor emptyMonitor = null;
            if (LinqMonitor.SingletonInstance == null)
            {
                LinqMonitor result = new LinqMonitor();
                result.UseApp = false;
                result.IsActive = true;
                emptyMonitor = result;
            }
            LinqMonitor.SingletonInstance.TraceEvent += new MonitorEventHandler(SingletonInstanceTraceEvent);
            SqlConnection cn;
            try
            {
                try
                {
			        cn = (SqlConnection)ConnectionManager.UseConnection(this);
                }
                catch(LinqCommandExecutionException lcee)
                {
                    SqlException sqlEx = lcee.InnerException as SqlException;
                    if (sqlEx != null && sqlEx.Number == 4060)
                        return false;
                    throw;
                }
            }
            finally
            {
                LinqMonitor.SingletonInstance.TraceEvent -= new MonitorEventHandler(SingletonInstanceTraceEvent);
                if (emptyMonitor != null)
                    emptyMonitor.IsActive = false;
            }
            try
            {
				if (dbName != cn.Database)
				{
					try
					{
						string currentDb = cn.Database;
						cn.ChangeDatabase(dbName);
						cn.ChangeDatabase(currentDb);
					}
					catch (Exception)
					{
						return false;
					}
				}
            }
            finally
            {
			    ConnectionManager.ReleaseConnection(this);
            }

			return true;
		}

        private void SingletonInstanceTraceEvent(object sender, MonitorEventArgs e)
        {
            if (e.EventType == MonitorEventType.OpenConnection)
            {
                SqlConnection sqlCon = sender as SqlConnection;
                if (sqlCon != null)
                    SqlConnection.ClearPool(sqlCon);
            }
        }

		internal override void CreateSchema(bool ignoreErrors)
		{
			using (IDbConnection conn = ConnectionManager.CreateNewConnection())
			{
				string dbName = DetectDatabaseName();
				SqlConnectionStringBuilder noDb = new SqlConnectionStringBuilder(conn.ConnectionString);
				noDb.InitialCatalog = "";
				conn.ConnectionString = noDb.ToString();
				conn.Open();
				using (DataProvider.CommandExecuter execute = new DataProvider.CommandExecuter(ConnectionManager, conn, this))
				{
					execute.IgnoreErrors = ignoreErrors;
					execute.Execute(string.Format("IF DB_ID('{0}') IS NULL \n   CREATE DATABASE {0}", SqlUtils.Quote(dbName)));
				}
				conn.Close();
			}
		}

		protected override bool DeleteDatabase(bool ignoreErrors, bool deleteSchema)
		{
			string dbName = DetectDatabaseName();
			
			if (deleteSchema && !string.IsNullOrEmpty(dbName))
			{
				SqlConnection connection = (SqlConnection) ConnectionManager.CreateNewConnection();
				SqlConnectionStringBuilder noDb = new SqlConnectionStringBuilder(connection.ConnectionString);
				noDb.InitialCatalog = "";
				connection.ConnectionString = noDb.ToString();

				connection.Open();
                try
                {
                    using (DataProvider.CommandExecuter execute = new DataProvider.CommandExecuter(ConnectionManager, connection, this))
                    {
                        SqlConnection.ClearPool((SqlConnection)this.Connection);
                        execute.IgnoreErrors = ignoreErrors;
                        execute.Execute(string.Format("DROP DATABASE {0}", SqlUtils.Quote(dbName)));
                    }
                    return true;
                }
                catch (Exception exc)
                {
                    if (!ignoreErrors)
                    {
						LinqCommandExecutionException.CanThrowLinqCommandExecutionException("Error on executing DbCommand.", exc);
						throw;
                    }
                }
				finally
                {
                    connection.Close();
                }
                return false;
			}

			return base.DeleteDatabase(ignoreErrors, deleteSchema);
		}

        /// <summary>
        /// Returns a provider name.
        /// </summary>
        protected internal override string ProviderName
        {
            get { return "System.Data.SqlClient"; }
        }

        private DbTransaction Transaction
        {
            get
            {
                if (conManager == null)
                    return null;
                return conManager.Transaction;
            }
        }

        /// <summary>
        /// Returns a DataSourceInfo instance with information about current data source. 
        /// </summary>
        internal override DataSourceInfo DataSourceInfo
		{
			get
			{
				if (_dataSourceInfo == null)
					_dataSourceInfo = new SqlDataSourceInfo();
				return _dataSourceInfo;
			}
		}

		internal override DataSourceInfo.TypeSystemProvider TypeProvider
		{
			get
			{
				if (_typeProvider == null)
					_typeProvider = new SqlDataSourceInfo.SqlTypeSystemProvider((SqlDataSourceInfo)this.DataSourceInfo);
				return _typeProvider;
			}
		}
        protected  override IProviderNamingUtils CreateNamingUtils()
        {
            return new SqlNamingUtils();
        }
        protected override IBaseDataTypeGenerator CreateDataTypeGenerator()
        {
            return new SqlServerDataTypeGenerator();
        }
        #region internal for Engine
  
        internal override SqlBuilder CreateSqlBuilder()
        {
            return new SqlSqlBuilder();
        }
        internal override IMaterializerHelper CreateMaterializerHelper()
        {
            return SqlMaterializerHelper.Instance;
        }

		internal override SqlSchemaBuilder CreateSchemaBuilder()
		{
			return new SqlServerSchemaBuilder(SqlFactory);
		}

        internal override SqlFormatter CreateSqlFormatter()
        {
            return new SqlSqlFormater(DataSourceInfo);
        }

        internal override DbMethodCallConverter CreateMethodCallConverter(SqlFactory sql)
        {
            bool? isSql2008Plus = null;
            SqlConnection sqlConnection = connection as SqlConnection;
            if (sqlConnection != null && sqlConnection.State == ConnectionState.Open)
                isSql2008Plus = !SqlUtils.IsLongServerVersion(sqlConnection.ServerVersion);
            return new SqlMethodCallConverter(sql, DataSourceInfo, _typeProvider, isSql2008Plus);
        }

		internal override ISubmitCommandBuilder CreateSubmitCommandBuilderInternal(IKeyGeneratorManager keyGeneratorManager)
		{
			return new SqlSubmitCommandBuilder(this, DataSourceInfo, keyGeneratorManager);
		}
		#endregion
	}
}
#endif
