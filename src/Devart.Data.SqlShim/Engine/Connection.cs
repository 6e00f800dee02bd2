// Own code: the provider side of a cloud connection (connection options parsed from the connection string, the
// provider singleton, the REST connection with its retry rule and its metadata), written from the callers.
using System;
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using Devart.Common;
using Devart.Data.Expressions;

namespace Devart.Data
{
	internal class DbConnectionOptions
	{
	}

	internal sealed class SessionOptions
	{
	}

	// The parsed connection string of a provider connection: keywords map their spellings to one canonical key.
	internal abstract class ProviderConnection : DbConnectionOptions, ICloneable
	{
		private readonly Hashtable values;
		private readonly string connectionString;

		protected ProviderConnection(string connectionString, Hashtable keywords)
		{
			this.connectionString = connectionString ?? "";
			values = Utils.CreateHashtable(true);
			System.Data.Common.DbConnectionStringBuilder parser = new System.Data.Common.DbConnectionStringBuilder();
			parser.ConnectionString = this.connectionString;
			foreach (string key in parser.Keys)
			{
				object canonical = keywords[key];
				if (canonical == null)
					throw new ArgumentException(string.Format("Keyword not supported: '{0}'.", key));
				values[canonical] = parser[key];
			}
		}

		protected ProviderConnection(ProviderConnection source)
		{
			connectionString = source.connectionString;
			values = (Hashtable)source.values.Clone();
		}

		public abstract object Clone();

		// The keywords every cloud connection takes.
		internal static void AddCommonKeywords(Hashtable keywords)
		{
			keywords.Add("proxy host", "proxy host");
			keywords.Add("proxyhost", "proxy host");
			keywords.Add("proxy port", "proxy port");
			keywords.Add("proxyport", "proxy port");
			keywords.Add("proxy user", "proxy user");
			keywords.Add("proxyuser", "proxy user");
			keywords.Add("proxy password", "proxy password");
			keywords.Add("proxypassword", "proxy password");
			keywords.Add("connection timeout", "connection timeout");
			keywords.Add("connect timeout", "connection timeout");
			keywords.Add("password", "password");
			keywords.Add("persist security info", "persist security info");
		}

		protected string ConvertValueToString(string key, string defaultValue)
		{
			object value = values[key];
			return value == null ? defaultValue : value.ToString();
		}

		protected bool ConvertValueToBoolean(string key, bool defaultValue)
		{
			object value = values[key];
			return value == null ? defaultValue : Utils.ObjectToBoolean(value);
		}

		protected int ConvertValueToInt32(string key, int defaultValue)
		{
			object value = values[key];
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		// The proxy the REST requests go through (none when no proxy host is given).
		internal IWebProxy GetProxy()
		{
			string host = ConvertValueToString("proxy host", "");
			if (host == "")
				return null;
			WebProxy proxy = new WebProxy(host, ConvertValueToInt32("proxy port", 3128));
			string user = ConvertValueToString("proxy user", "");
			if (user != "")
				proxy.Credentials = new NetworkCredential(user, ConvertValueToString("proxy password", ""));
			return proxy;
		}

		// Whether the connection string holds no password.
		internal bool HasNoPassword()
		{
			return values["password"] == null;
		}

		// The connection string without the given keys.
		internal string GetConnectionStringWithout(params string[] keys)
		{
			System.Data.Common.DbConnectionStringBuilder parser = new System.Data.Common.DbConnectionStringBuilder();
			foreach (DictionaryEntry e in values)
				if (!keys.Any(key => string.Equals((string)e.Key, key, StringComparison.OrdinalIgnoreCase)))
					parser[(string)e.Key] = e.Value;
			return parser.ConnectionString;
		}

		internal bool HasSameProxy(object obj)
		{
			ProviderConnection other = obj as ProviderConnection;
			return other != null && other.GetType() == GetType() && ConvertValueToString("proxy host", "") == other.ConvertValueToString("proxy host", "");
		}

		internal int GetProxyHashCode()
		{
			return ConvertValueToString("proxy host", "").GetHashCode();
		}

		public virtual string ToMaskedString(bool hidePassword)
		{
			return ToString();
		}

		public override string ToString()
		{
			return connectionString;
		}
	}

	// The services a provider's REST connection offers its schema (the connection itself).
	internal interface IQuickBooksMetadata
	{
	}

	internal interface IRestExecutor
	{
		SchemaProvider Schema { get; }
	}

	internal abstract class Provider
	{
		public abstract DbProviderFactory GetProviderFactory();
		internal abstract DbMonitor GetMonitor();
		protected abstract DbConnectionOptions CreateConnectionOptions(string connectionString, DbConnectionOptions options);
		internal abstract IQuickBooksMetadata CreateSchemaProvider(ProviderConnection connection);
		protected abstract string GetProviderName();

		internal DbConnectionOptions CreateConnectionOptions(string connectionString)
		{
			return CreateConnectionOptions(connectionString, null);
		}
	}

	internal abstract class DataProviderBase : Provider
	{
	}

	// A provider's REST connection: opening and closing, the metadata of its tables, the executor of each SQL
	// statement, and the retry of a failed request.
	internal abstract class ConnectionBase : IRestExecutor, IDisposable
	{
		private const int MaxRetryCount = 3;
		private readonly ProviderConnection settings;
		private readonly string name;
		private SchemaProvider schema;
		private bool open;

		protected ConnectionBase(ProviderConnection settings, string name)
		{
			this.settings = settings;
			this.name = name;
		}

		internal ProviderConnection Settings { get { return settings; } }

		public SchemaProvider Schema
		{
			get
			{
				if (schema == null)
					schema = CreateSession(new SessionOptions());
				return schema;
			}
		}

		public SchemaProvider GetMetadata()
		{
			return Schema;
		}

		internal void Open()
		{
			try
			{
				OnOpen();
			}
			catch (Exception ex)
			{
				if (ex is DbException)
					throw;
				throw TranslateException(ex);
			}
			open = true;
		}

		internal void Close()
		{
			if (!open)
				return;
			open = false;
			OnClose();
		}

		public void Dispose()
		{
			Close();
		}

		protected abstract void OnOpen();
		protected abstract void OnClose();
		protected abstract SchemaProvider CreateSession(SessionOptions options);
		protected abstract int GetConnectionHash(ProviderConnection connection);
		protected abstract DbException TranslateException(Exception exception);

		protected virtual bool IsRetryable(Exception exception)
		{
			return false;
		}

		protected virtual bool ShouldRetry(Exception exception)
		{
			return IsTimeout(exception);
		}

		// The base rule: only a request that timed out is sent again.
		internal bool IsTimeout(Exception exception)
		{
			WebException web = exception.InnerException as WebException ?? exception as WebException;
			return web != null && web.Status == WebExceptionStatus.Timeout;
		}

		public abstract QueryCommand CreateSqlCommand(SqlExpression node, bool flag = false);

		internal QueryCommand CreateUnsupportedCommand(SqlExpression node, bool flag)
		{
			throw new NotSupportedException(string.Format("The '{0}' statement is not supported.", node.Type));
		}

		// Runs one request, sending it again while the provider's rule says so; a failure that stays comes back as
		// the provider's exception.
		internal T ExecuteWithRetry<T>(Func<T> request)
		{
			int attempt = 0;
			while (true)
			{
				try
				{
					return request();
				}
				catch (Exception ex)
				{
					if (ex is DbException)
						throw;
					if (++attempt < MaxRetryCount && (IsRetryable(ex) || ShouldRetry(ex)))
						continue;
					throw TranslateException(ex);
				}
			}
		}
	}
}
