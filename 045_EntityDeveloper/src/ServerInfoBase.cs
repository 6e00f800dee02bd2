/*
 * Holds per-server behavior that subclasses tailor: version string parsing, data type lookups,
 * identifier quoting and unquoting, case folding, and splitting dotted names into parts.
 * Subclasses supply the name, the enum value, data types, supported versions, quote characters,
 * keywords and case rules, and the shared methods combine them. For example, NeedQuote consults
 * IsQuoted, Keywords, CaseSensitive and OriginalCase, and NameToDb applies the same case rule.
 * Data type and version lists are built once, on first access, and cached in fields. A static
 * lookup maps each ServerType value to the singleton instance of its subclass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Common;

namespace EntityDeveloper
{
	public abstract class ServerInfoBase
	{
		/// <summary>
		/// Null until SupportedVersions first calls GetSupportedVersions, then reused.
		/// </summary>
		protected List<string> supportedVersions;
		/// <summary>
		/// Null until ServerDataTypes first calls GetServerDataTypes; every type-name lookup below
		/// goes through that cached list.
		/// </summary>
		protected List<PredefineServerDataType> serverDataTypes;

		public abstract string Name { get; }

		public abstract ServerType ServerType { get; }

		protected abstract List<PredefineServerDataType> GetServerDataTypes();

		/// <summary>
		/// Tries GetNetShellServerOptions, which returns null unless overridden, then
		/// CreateServerOptions, which throws NotSupportedException unless overridden, so a subclass
		/// must override one of the three.
		/// </summary>
		public virtual ServerOptions GetServerOptions() { return GetNetShellServerOptions() ?? CreateServerOptions(); }
		public virtual ServerOptions GetNetShellServerOptions() { return null; }
		public virtual ServerOptions CreateServerOptions() { throw new NotSupportedException(); }

		public abstract IBaseDataTypeGenerator CreateDataTypeGenerator(Version version);

		internal abstract UpdatingServices.Database.ActionTextProvider CreateActionTextProvider(Version serverVersion);
		internal abstract UpdatingServices.Database.ActionOptimizer CreateActionOptimizer(Version serverVersion);
		internal abstract UpdatingServices.Database.SqlRules CreateSqlRules(Version serverVersion);

		protected abstract List<string> GetSupportedVersions();

		/// <summary>
		/// Returns the singleton for each listed ServerType; any other value throws an
		/// ArgumentException with no message.
		/// </summary>
		public static ServerInfoBase GetServerInfo(ServerType serverType)
		{
			switch (serverType)
			{
				case ServerType.Oracle:
					return OracleServerInfo.Instance;
				case ServerType.PostgreSQL:
					return PgSqlServerInfo.Instance;
				case ServerType.MySQL:
					return MySqlServerInfo.Instance;
				case ServerType.SQLite:
					return SQLiteServerInfo.Instance;
				case ServerType.SQLServer:
					return SqlServerInfo.Instance;
				case ServerType.SQLServerCE:
					return SqlCeServerInfo.Instance;
				case ServerType.Firebird:
					return FirebirdServerInfo.Instance;
				case ServerType.DB2:
					return DB2ServerInfo.Instance;
				case ServerType.Salesforce:
					return SalesforceServerInfo.Instance;
				case ServerType.Zoho:
					return ZohoServerInfo.Instance;
				case ServerType.Sugar:
					return SugarServerInfo.Instance;
				case ServerType.Dynamics:
					return DynamicsServerInfo.Instance;
				case ServerType.MailChimp:
					return MailChimpServerInfo.Instance;
				case ServerType.Magento:
					return MagentoServerInfo.Instance;
				case ServerType.ExactTarget:
					return ExactTargetServerInfo.Instance;
				case ServerType.FreshBooks:
					return FreshBooksServerInfo.Instance;
				case ServerType.QuickBooks:
					return QuickBooksServerInfo.Instance;
				case ServerType.Bigcommerce:
					return BigcommerceServerInfo.Instance;
				default:
					throw new ArgumentException();
			}
		}

		public List<string> SupportedVersions
		{
			get
			{
				if (this.supportedVersions == null)
				{
					this.supportedVersions = GetSupportedVersions();
				}
				// ToList builds a new list on each call, so a caller that changes the result
				// leaves the cached list untouched.
				return this.supportedVersions.AsReadOnly().ToList();
			}
		}

		public virtual Version GetVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
				return new Version("0.0.0.0");

			string[] parts = version.Split('.');
			if (parts.Length > 4)
			{
				return new Version(parts[0] + "." + parts[1] + "." + parts[2] + "." + parts[3]);
			}
			return new Version(version);
		}

		public virtual string GetSupportedVersionName(Version version)
		{
			if (version.Major == 0)
				return string.Empty;
			else
				return string.Format("{0}.{1}", version.Major, version.Minor);
		}

		public virtual string NormalizeServerVersion(string version)
		{
			Match m = Regex.Match(version, @"(?<version>(\d+)(\.\d+){0,3})(\.\d+)*(\W|$)");
			return m.Groups["version"].Value;
		}

		public virtual bool GetIsFixedLength(string serverType)
		{
			// This and the next three lookups use the first data type whose CheckTypeName accepts
			// the name; an unknown name gives false, or null for the type name.
			PredefineServerDataType dataType = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(serverType));
			if (dataType == null)
				return false;
			return dataType.IsFixedLength;
		}

		public virtual bool GetIsLong(string serverType)
		{
			PredefineServerDataType dataType = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(serverType));
			if (dataType == null)
				return false;
			return dataType.IsLong;
		}

		public virtual bool GetIsNational(string serverType)
		{
			PredefineServerDataType dataType = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(serverType));
			if (dataType == null)
				return false;
			return dataType.IsNational;
		}

		public string GetUltimateTypeName(string serverType)
		{
			PredefineServerDataType dataType = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(serverType));
			if (dataType == null)
				return null;
			// Returns the matched entry's own Name, so different spellings accepted by one entry
			// map to a single name.
			return dataType.Name;
		}

		public virtual bool GetIsUnsigned(string serverType, Type clrType)
		{
			return false;
		}

		public virtual bool GetIsNeverUpdateCheck(string serverType)
		{
			return false;
		}

		public virtual bool CheckPredefinedServerType(string serverType)
		{
			if (ServerDataTypes.Any(t => t.CheckTypeName(serverType)))
				return true;
			return false;
		}

		/// <summary>
		/// True for identical strings or when both names resolve to the same data type entry; two
		/// different unknown names give false.
		/// </summary>
		public bool IsEqualsServerType(string type1, string type2)
		{
			if (string.Equals(type1, type2, StringComparison.InvariantCulture))
				return true;
			PredefineServerDataType dataType1 = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(type1));
			PredefineServerDataType dataType2 = ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(type2));
			if (dataType1 != null && dataType2 != null && dataType1 == dataType2)
				return true;
			return false;
		}

		/// <summary>
		/// Unlike SupportedVersions, this returns the cached list itself, so changes made by a
		/// caller persist for every later lookup.
		/// </summary>
		public List<PredefineServerDataType> ServerDataTypes
		{
			get
			{
				if (this.serverDataTypes == null)
				{
					this.serverDataTypes = GetServerDataTypes();
				}
				return this.serverDataTypes;
			}
		}

		public virtual string RootObjectName
		{
			get { return "object"; }
		}

		public virtual bool IsSchemasSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates whether CrossSchema relation constraints (ForeignKey) are supported.
		/// </summary>
		public virtual bool IsCrossSchemaRelationsSupported
		{
			get { return false; }
		}

		public virtual bool IsViewsSupported
		{
			get { return true; }
		}

		public virtual bool IsCommentSupported
		{
			get { return true; }
		}

		public virtual bool IsFunctionsSupported
		{
			get { return false; }
		}

		public virtual bool IsProceduresSupported
		{
			get { return false; }
		}

		public virtual bool IsPackagesSupported
		{
			get { return false; }
		}

		public virtual ProviderOriginalCase OriginalCase
		{
			get { return ProviderOriginalCase.None; }
		}

		/// <summary>
		/// Parameters get a ':' prefix and a ", " separator: for "f" with a and b, a scalar
		/// function gives "select f(:a, :b) as return_value", and a table-valued or pipelined one
		/// gives "select * from f(:a, :b)". An empty list gives "f()".
		/// </summary>
		public virtual string FormatProcedureCallSQL(string procedureName, List<string> parameters, FunctionType functionType)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("select ");
			if (functionType == FunctionType.TableValuedFunction || functionType == FunctionType.PipelinedFunction)
				builder.Append("* from ");

			builder.Append(procedureName);
			builder.Append("(");
			for (int i = 0; i < parameters.Count; i++)
			{
				builder.Append(":");
				builder.Append(parameters[i]);
				if (i != parameters.Count - 1)
					builder.Append(", ");
			}
			builder.Append(")");
			if (functionType == FunctionType.ScalarValuedFunction)
				builder.Append(" as return_value");
			return builder.ToString();
		}

		public virtual bool CaseSensitive
		{
			get { return true; }
		}

		public virtual string QuoteIfNeed(string name)
		{
			if (NeedQuote(name))
				return Quote(name);
			return name;
		}

		/// <summary>
		/// The functionName flag is ignored here; only overrides can use it.
		/// </summary>
		public virtual string QuoteIfNeed(string name, bool functionName)
		{
			return QuoteIfNeed(name);
		}

		public virtual bool NeedQuote(string name)
		{
			return NeedQuote(name, false);
		}

		/// <summary>
		/// Null, empty or already quoted names need no quotes. Surrounding whitespace, a reserved
		/// word, a case that the server would fold differently, a first character that is not a
		/// letter, or a later character other than a letter, digit, '_' or '$' all make it true.
		/// onlyLatinLatter narrows "letter" to A to Z and a to z.
		/// </summary>
		protected bool NeedQuote(string name, bool onlyLatinLatter)
		{
			if (string.IsNullOrEmpty(name))
				return false;

			if (IsQuoted(name))
				return false;

			char ch = '\0';
			string s = name.Trim();
			// Trim changing the length means the name had leading or trailing whitespace, which
			// only quoting keeps.
			if (s.Length != name.Length)
				return true;

			// Check for reserved keyword
			if (Keywords[s.ToUpper(CultureInfo.InvariantCulture)] != null)
				return true;

			// With OriginalCase Upper, "Orders" folds to "ORDERS", which differs, so it is quoted
			// to keep its mixed case; with None, no folding is checked.
			if (CaseSensitive)
			{
				string correct = s;
				if (OriginalCase == ProviderOriginalCase.Lower)
					correct = s.ToLower();
				else if (OriginalCase == ProviderOriginalCase.Upper)
					correct = s.ToUpper();
				if (correct != s)
					return true;
			}

			int length = s.Length;
			if (length > 0)
			{
				bool isDigit = true;
				for (int i = 0; i < length; i++)
				{
					ch = s[i];
					if (isDigit && !char.IsDigit(ch))
						isDigit = false;
					// Identifier contains not characters and numbers
					// First symbol must be character
					if ((onlyLatinLatter) ? !IsBasicLetter(ch) : !char.IsLetter(ch))
					{
						// For example "1a" and "_id" fail on their first character and "a-b" fails
						// on '-', while "a_1" and "a$b" pass.
						if (i == 0 || ((!char.IsDigit(ch) && ch != '_' && ch != '$')))
							return true;
					}
				}
				if (isDigit)
					// Identifier conatins digits only
					return true;
			}
			return false;
		}

		private static bool IsBasicLetter(char c)
		{
			// Only the 52 ASCII letters count; accented and other Unicode letters do not.
			return (((c >= 'a') && (c <= 'z')) || ((c >= 'A') && (c <= 'Z')));
		}

		/// <summary>
		/// Unlike QuoteIfNeed, this quotes every name that is not already quoted, keywords or not.
		/// </summary>
		public virtual string QuoteIdentifier(string name)
		{
			if (IsQuoted(name))
				return name;
			return Quote(name);
		}

		/// <summary>
		/// When both quotes are the same string, embedded quotes are doubled, so with the default
		/// double quote a"b becomes "a""b".
		/// </summary>
		public virtual string Quote(string name)
		{
			if (StartQuote == EndQuote)
				name = name.Replace(StartQuote, StartQuote + StartQuote);
			return StartQuote + name + EndQuote;
		}

		/// <summary>
		/// Splits on every dot and quotes each part that is not already quoted, so dbo.Orders
		/// becomes "dbo"."Orders"; a name that is quoted as a whole is returned unchanged.
		/// </summary>
		public virtual string QuoteCompoundIdentifier(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (IsQuoted(name))
				return name;

			string[] parts = name.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!IsQuoted(parts[i]))
					parts[i] = Quote(parts[i]);
			}
			return string.Join(".", parts);
		}

		/// <summary>
		/// A name counts as quoted when it has at least two characters and starts with StartQuote
		/// and ends with EndQuote, or when it is wrapped in backticks; a lone quote character does
		/// not count.
		/// </summary>
		public virtual bool IsQuoted(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			if (name.Length >= 2 &&
				name.StartsWith(StartQuote, StringComparison.Ordinal) &&
				name.EndsWith(EndQuote, StringComparison.Ordinal))
				return true;

			return IsUniversalQuoted(name);
		}

		/// <summary>
		/// Backtick wrapping is accepted for every server, whatever its own quote characters are.
		/// </summary>
		public static bool IsUniversalQuoted(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return name.Length >= 2 &&
				name.StartsWith("`", StringComparison.Ordinal) &&
				name.EndsWith("`", StringComparison.Ordinal);
		}

		/// <summary>
		/// Doubles embedded backticks so that UnQuoteName can restore them, so a`b becomes `a``b`.
		/// </summary>
		public static string UniversalQuote(string name)
		{
			name = name.Replace("`", "``");
			return "`" + name + "`";
		}

		public virtual string QuoteNameWithOwner(string owner, string objectName)
		{
			// A null or empty owner gives only the object name, with no leading dot.
			if (owner != null && owner != "")
				return QuoteIfNeed(owner) + "." + QuoteIfNeed(objectName);
			return QuoteIfNeed(objectName);
		}

		/// <summary>
		/// Backtick wrapping is checked before the server's own quotes; with double quotes, "a""b"
		/// becomes a"b, and an unquoted name comes back unchanged.
		/// </summary>
		public string UnQuoteName(string name)
		{
			if (String.IsNullOrEmpty(name))
				return name;

			if (IsUniversalQuoted(name))
			{
				name = name.Substring(1, name.Length - 2);
				name = name.Replace("``", "`");
				return name;
			}

			if (IsQuoted(name))
			{
				name = name.Substring(StartQuote.Length, name.Length - StartQuote.Length - EndQuote.Length);
				if (StartQuote == EndQuote)
					name = name.Replace(StartQuote + StartQuote, StartQuote);
				return name;
			}
			return name;
		}

		/// <summary>
		/// Quoted names are only unquoted, which keeps their case; unquoted names are folded by
		/// OriginalCase, so with Upper, orders becomes ORDERS, matching the rule NeedQuote applies.
		/// </summary>
		public string NameToDb(string name)
		{
			if (name == null)
				return null;

			if (IsQuoted(name))
				return UnQuoteName(name);

			switch (OriginalCase)
			{
				case ProviderOriginalCase.Lower:
					return name.ToLower();
				case ProviderOriginalCase.Upper:
					return name.ToUpper();
				default:
					return name;
			}
		}

		public virtual string StartQuote
		{
			get { return "\""; }
		}

		public virtual string EndQuote
		{
			get { return "\""; }
		}

		public virtual Hashtable Keywords
		{
			get { return SqlLexem.keywords; }
		}

		public void ParseTableName(string name, out string schema, out string dbObject)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentException("name");

			// Both outputs start empty, so a one-part name leaves the schema as an empty string.
			schema = dbObject = String.Empty;

			List<string> parts = new List<string>();
			GetCompoundIdentifierParts(name, parts);

			if (parts.Count == 1)
				dbObject = parts[0];
			else if (parts.Count == 2)
			{
				schema = parts[0];
				dbObject = parts[1];
			}
			else
				throw new ArgumentException(String.Format("Invalid compound identifier value '{0}'.", name), "name");
		}

		/// <summary>
		/// Three parts need package support; two parts give a package when packages are supported
		/// and preserveSchemaName is false, and a schema otherwise, so "pkg.run" gives package pkg
		/// on such a server; four or more parts throw.
		/// </summary>
		public virtual void ParseProcedureName(string name, bool preserveSchemaName, out string schema, out string package, out string procedureName)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("name");

			List<string> parts = new List<string>();
			GetCompoundIdentifierParts(name, parts);

			schema = package = procedureName = String.Empty;
			if (parts.Count == 3)
			{
				if (!IsPackagesSupported)
					throw new ArgumentException(String.Format("Invalid compound identifier value '{0}'.", name), "name");

				schema = parts[0];
				package = parts[1];
				procedureName = parts[2];
			}
			else if (parts.Count == 2)
			{
				if (IsPackagesSupported && !preserveSchemaName)
					package = parts[0];
				else
					schema = parts[0];
				procedureName = parts[1];
			}
			else if (parts.Count == 1)
			{
				procedureName = parts[0];
			}
			else
				throw new ArgumentException(String.Format("Invalid compound identifier value '{0}'.", name), "name");
		}
		public virtual string NativeProcedureName(string name)
		{
			return name;
		}

		/// <summary>
		/// Appends unquoted parts to the caller's list without clearing it. A name with no dot is
		/// added whole after UnQuoteName; otherwise a lexer set up with this server's case and
		/// quote settings must return tokens that alternate between a name and ".".
		/// </summary>
		public void GetCompoundIdentifierParts(string name, IList parts)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			if (!name.Contains(".")) // optimization
			{
				parts.Add(UnQuoteName(name));
				return;
			}

			LexerBehavior behavior = LexerBehavior.IdentDoubleQuote;
			if (CaseSensitive)
			{
				if (OriginalCase == ProviderOriginalCase.Lower)
					behavior |= LexerBehavior.LoweredIdent;
				else if (OriginalCase == ProviderOriginalCase.Upper)
					behavior |= LexerBehavior.UpperedIdent;
			}
			Lexer lexer = new Lexer(name, behavior);
			if (StartQuote == EndQuote)
				lexer.IdentQuote = StartQuote;
			else
			{
				lexer.IdentQuoteBegin = StartQuote;
				lexer.IdentQuoteEnd = EndQuote;
			}

			bool nameExpected = true;
			while (lexer.GetNextToken().Type != TokenType.End)
			{
				if (nameExpected)
				{
					parts.Add(lexer.Current.ToString());
					nameExpected = false;
				}
				else
				{
					if (lexer.Current.ToString() != ".")
						throw new ArgumentException("Invalid compound identifier value.", "name");
					nameExpected = true;
				}
			}
			// A name that ends in a dot, or that produces no tokens, leaves a name expected and
			// throws.
			if (nameExpected)
				throw new ArgumentException("Invalid compound identifier value.", "name");
		}

		/// <summary>
		/// Moves pos past the run of digits that starts there and returns its value: for "10.2"
		/// with pos 0 it returns 10 and leaves pos at 2; with no digit at pos it returns 0 and
		/// leaves pos unchanged.
		/// </summary>
		protected int TryParseInt(string s, ref int pos)
		{
			int startPos = pos;
			int length = s.Length;
			while (pos < length && char.IsDigit(s[pos]))
				pos++;
			if (pos == startPos)
				return 0;

			return ParseIntWith0(s.Substring(startPos, pos - startPos));
		}

		/// <summary>
		/// Strips leading zeros, so "007" gives 7 and "000" gives 0; a run of digits too large for
		/// an int makes int.Parse throw an OverflowException.
		/// </summary>
		protected int ParseIntWith0(string s)
		{
			int pos = 0;
			while (pos < s.Length && s[pos] == '0')
				pos++;
			if (pos > 0)
				s = s.Substring(pos);
			if (s == "" || s == "0")
				return 0;
			return int.Parse(s);
		}

		/// <summary>
		/// Using Name here makes lists and debug views show the server's display name.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}
	}
}
