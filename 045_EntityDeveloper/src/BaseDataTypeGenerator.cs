/*
 * Builds the SQL type text for columns and procedure parameters, and strips such text back to a
 * bare type name. ServerDataTypeInfo carries one column's or parameter's type facets.
 * BaseDataTypeGenerator has two output paths. GetServerDataTypeDefinition starts from a server
 * type name that is already known and appends dimensions. GetServerTypeName starts from a CLR type
 * name, which the subclass's AddMainDefinition maps to a server type. Both paths then append
 * nullability, identity and default text through AddDetails, and subclasses override the coercion,
 * quoting and parsing hooks.
 */
using System;

using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;

namespace EntityDeveloper
{
	public partial struct ServerDataTypeInfo
	{
		private string _name;
		private int _maxLength;
		private bool _isFixedLength;
		private int _precision;
		private int _scale;
		private bool _isNullable;
		private bool _isIdentity;
		private string _defaultValue;
		private bool _isUnsigned;
		private bool _isCaseSensitive;
		private bool _isAutoincrementable;
		private bool _isUnicode;

		public ServerDataTypeInfo(DbColumn column)
		{
			// Assigning a zeroed instance sets every field to its default first, so the struct is
			// fully assigned before the fields are copied.
			this = new ServerDataTypeInfo();

			this._name = column.ServerDataType;
			this._maxLength = column.MaxLength;
			this._isFixedLength = column.IsFixedLength;
			this._precision = column.Precision;
			this._scale = column.Scale;
			this._isNullable = column.Nullable;
			this._isIdentity = column.IsIdentity;
			this._defaultValue = column.DefaultValue;
			this._isUnsigned = column.IsUnsigned;
			this._isCaseSensitive = column.IsCaseSensitive;
			// True only for a column that is both an identity and a primary key; an identity
			// column outside the key keeps IsIdentity but gets false here.
			this._isAutoincrementable = column.IsIdentity && column.IsPrimaryKey;
			this._isUnicode = column.Unicode;
		}

		public ServerDataTypeInfo(int length, int precision, int scale)
		{
			// Only length, precision and scale are set; the name and default stay null and every
			// flag stays false.
			this = new ServerDataTypeInfo();

			this._maxLength = length;
			this._precision = precision;
			this._scale = scale;
			// A zero scale is stored as int.MinValue, so Scale never reports 0 for a parameter
			// built here.
			if (this._scale == 0)
				this._scale = int.MinValue;
		}

		#region Public Properties

		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		public int MaxLength
		{
			get { return this._maxLength; }
			set { this._maxLength = value; }
		}

		public bool IsFixedLength
		{
			get { return this._isFixedLength; }
			set { this._isFixedLength = value; }
		}

		public int Precision
		{
			get { return this._precision; }
			set { this._precision = value; }
		}

		public int Scale
		{
			get { return this._scale; }
			set { this._scale = value; }
		}

		public bool IsNullable
		{
			get { return this._isNullable; }
			set { this._isNullable = value; }
		}

		public bool IsIdentity
		{
			get { return this._isIdentity; }
			set { this._isIdentity = value; }
		}

		public string DefaultValue
		{
			get { return this._defaultValue; }
			set { this._defaultValue = value; }
		}

		public bool IsUnsigned
		{
			get { return this._isUnsigned; }
			set { this._isUnsigned = value; }
		}

		public bool IsCaseSensitive
		{
			get { return this._isCaseSensitive; }
			set { this._isCaseSensitive = value; }
		}

		public bool IsAutoincrementable
		{
			get { return this._isAutoincrementable; }
			set { this._isAutoincrementable = value; }
		}

		public bool IsUnicode
		{
			get { return this._isUnicode; }
			set { this._isUnicode = value; }
		}

		#endregion
	}

	public abstract class BaseDataTypeGenerator : IBaseDataTypeGenerator
	{
		#region Constants

		/// <summary>
		/// The detail texts start with a space so they can follow the type text directly;
		/// SyntaxFormatDefaultText is a String.Format pattern that takes the default value.
		/// </summary>
		protected const string SyntaxFormatCommaText = ",";
		protected const string SyntaxFormatLeftBracketText = "(";
		protected const string SyntaxFormatRightBracketText = ")";
		protected const string SyntaxFormatMaxValueText = "MAX";
		protected const string SyntaxFormatNullText = " NULL";
		protected const string SyntaxFormatNotNullText = " NOT NULL";
		protected const string SyntaxFormatDefaultText = " DEFAULT {0}";
		protected const string SyntaxFormatUnsignedText = " UNSIGNED";

		#endregion

		#region Fields

		/// <summary>
		/// AddDetails appends this after a space for identity columns, and ParseServerDataType
		/// removes it again.
		/// </summary>
		private string identityKeyword;
		private Version serverVersion;
		#endregion

		#region Constructors and destructors

		/// <summary>
		/// GetServerTypeName calls this with a new builder; it writes the server type for a CLR
		/// type name and, if isIncludeDimensions is set, that type's dimensions.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected abstract void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, StringBuilder sb);

		[Obfuscation(ApplyToMembers = false)]
		protected abstract void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, StringBuilder commonTypeNameBuilder);

		public BaseDataTypeGenerator(Version serverVersion)
			: this(serverVersion, "AUTO_INCREMENT")
		{
			if (serverVersion == null)
				throw new ArgumentNullException("serverVersion");
		}

		public BaseDataTypeGenerator(Version serverVersion, string identityKeyword)
		{
			if (serverVersion == null)
				throw new ArgumentNullException("serverVersion");

			if (identityKeyword == null)
				throw new ArgumentNullException("serverVersion");

			this.serverVersion = serverVersion;
			this.identityKeyword = identityKeyword;
		}

		#endregion

		#region Protected properties

		[Obfuscation]
		protected Version ServerVersion
		{
			get
			{
				return serverVersion;
			}
		}

		protected string IdentityKeyword
		{
			get
			{
				return this.identityKeyword;
			}
		}

		#endregion

		#region IBaseDataTypeGenerator members

		public virtual bool NonPrimaryColumnCanBeIdentity
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When true, AddDetails writes an explicit NULL for nullable columns; otherwise nullable
		/// columns get no nullability text.
		/// </summary>
		public virtual bool NeedExplicitNULLInColumnDefenition
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The coerced name is upper-cased into the builder and given dimensions from the column's
		/// own length, precision and scale. Details follow only when details is true. A default is
		/// added only when isIncludeDefault is also true, after NormalizeDefaultValue coerces it
		/// and quotes it where the type needs that.
		/// </summary>
		public string GetServerDataTypeDefinition(DbColumn column, bool details, bool isIncludeDefault)
		{
			ServerDataTypeInfo typeInfo = new ServerDataTypeInfo(column);
			string normalDataTypeName = this.CoerceServerDataType(typeInfo, column.ServerDataType);

			StringBuilder sb = new StringBuilder(normalDataTypeName.ToUpperInvariant());

			// The name is passed as coerced, not upper-cased; the overrides upper-case it
			// themselves before matching.
			this.AddDimensions(normalDataTypeName, column.MaxLength, column.Precision, column.Scale, column.IsLong, sb);

			if (details)
			{
				string columDefaultValue = null;
				if (isIncludeDefault)
					columDefaultValue = NormalizeDefaultValue(column.DataType, column.DefaultValue);

				AddDetails(normalDataTypeName, column.Nullable, column.IsIdentity, columDefaultValue, column.IsUnsigned, column.Unicode, sb);
			}

			return sb.ToString();
		}

		public string GetServerDataTypeDefinition(DbProcedureParameter parameter)
		{
			ServerDataTypeInfo typeInfo = new ServerDataTypeInfo(parameter.Length, parameter.Precision, parameter.Scale);
			string normalDataTypeName = this.CoerceServerDataType(typeInfo, parameter.ServerDataType);

			StringBuilder sb = new StringBuilder(normalDataTypeName.ToUpperInvariant());

			// AddDimensions gets the raw parameter.Scale, so the int.MinValue substitution affects
			// only what CoerceServerDataType sees.
			this.AddDimensions(normalDataTypeName, parameter.Length, parameter.Precision, parameter.Scale, false, sb);

			return sb.ToString();
		}

		public string GetServerTypeName(string dataTypeName, ServerDataTypeInfo typeInfo, ServerDataTypeGenerationBehaviour behaviour)
		{
			StringBuilder sb = new StringBuilder();

			// Each option is its own bit; IncludeDefault does nothing unless GenerateDetails is
			// also set.
			bool isIncludeDimensions = (behaviour & ServerDataTypeGenerationBehaviour.GenerateDimensions) == ServerDataTypeGenerationBehaviour.GenerateDimensions;
			bool isIncludeDetails = (behaviour & ServerDataTypeGenerationBehaviour.GenerateDetails) == ServerDataTypeGenerationBehaviour.GenerateDetails;
			bool isIncludeDefault = (behaviour & ServerDataTypeGenerationBehaviour.IncludeDefault) == ServerDataTypeGenerationBehaviour.IncludeDefault;


			AddMainDefinition(dataTypeName, typeInfo, isIncludeDimensions, sb);

			if (isIncludeDetails)
			{
				string columDefaultValue = null;
				if (isIncludeDefault)
				{
					// This path skips CoerceDefaultValue and decides quoting from the CLR type
					// name string rather than from a Type.
					columDefaultValue = typeInfo.DefaultValue;
					if (!string.IsNullOrEmpty(columDefaultValue) && IsNeedQuoteDefaultValueByName(dataTypeName))
					{
						columDefaultValue = QuoteDefaultValue(columDefaultValue);
					}

				}
				AddDetails(dataTypeName, typeInfo.IsNullable, typeInfo.IsIdentity, columDefaultValue, typeInfo.IsUnsigned, typeInfo.IsUnicode, sb);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Null or empty input is returned as is. Otherwise the subclass coercion runs and its
		/// result is quoted if the type needs it. In the base class an Int32 default of 5 stays 5,
		/// while a Guid default of abc becomes 'abc'.
		/// </summary>
		internal string NormalizeDefaultValue(Type dataType, string defaultValue)
		{
			if (!string.IsNullOrEmpty(defaultValue))
			{
				defaultValue = CoerceDefaultValue(dataType, defaultValue);
				if (IsNeedQuoteDefaultValue(dataType, defaultValue))
					defaultValue = QuoteDefaultValue(defaultValue);
			}

			return defaultValue;
		}

		public string GetNormalizedServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			return this.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale);
		}

		#endregion

		#region Protected methods

		[Obfuscation(ApplyToMembers = false)]
		protected virtual string CoerceServerDataType(ServerDataTypeInfo dataTypeInfo, string serverDataType)
		{
			return serverDataType;
		}

		[Obfuscation(ApplyToMembers = false)]
		public virtual string CoerceDefaultValue(Type dataType, string defaultValue)
		{
			return defaultValue;
		}

		public virtual bool IsUnsignedServerDataType(string fullServerDataType)
		{
			return false;
		}

		/// <summary>
		/// Appends UNSIGNED, then NOT NULL or an explicit NULL, then the identity keyword if
		/// CanAutoIncrement accepts the type, then DEFAULT. Example: unsigned, not nullable,
		/// identity, default 0 and the keyword AUTO_INCREMENT give " UNSIGNED NOT NULL
		/// AUTO_INCREMENT DEFAULT 0".
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected virtual void AddDetails(string serverDataType, bool isNullable, bool isIdentity, string defalutValue, bool isUnsigned, bool isUnicode, StringBuilder commonTypeNameBuilder)
		{

			if (isUnsigned)
			{
				commonTypeNameBuilder.Append(SyntaxFormatUnsignedText);
			}

			if (!isNullable)
			{
				commonTypeNameBuilder.Append(SyntaxFormatNotNullText);
			}
			else if (this.NeedExplicitNULLInColumnDefenition)
			{
				commonTypeNameBuilder.Append(SyntaxFormatNullText);
			}

			if (isIdentity && this.CanAutoIncrement(serverDataType))
			{
				commonTypeNameBuilder.Append(" ").Append(identityKeyword);
			}

			if (!string.IsNullOrEmpty(defalutValue))
			{
				commonTypeNameBuilder.Append(String.Format(SyntaxFormatDefaultText, defalutValue));
			}
		}

		[Obfuscation(ApplyToMembers = false)]
		protected virtual bool CanAutoIncrement(string serverDataType)
		{
			return true;
		}

		/// <summary>
		/// Works from a CLR full type name: numeric, Boolean and String names are written bare, and
		/// any other name, such as System.DateTime, is quoted.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		static bool IsNeedQuoteDefaultValueByName(string clrDataTypeName)
		{
			switch (clrDataTypeName)
			{
				case "System.Boolean":
				case "System.Byte":
				case "System.Decimal":
				case "System.Double":
				case "System.SByte":
				case "System.Int16":
				case "System.UInt16":
				case "System.Int32":
				case "System.UInt32":
				case "System.Int64":
				case "System.UInt64":
				case "System.Single":
				case "System.String":
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// A literal NULL in exact case is never quoted. Numeric, Boolean and String types stay
		/// bare, and any other type code, such as DateTime or Object, is quoted. A null type gives
		/// TypeCode.Empty and is therefore quoted.
		/// </summary>
		[Obfuscation]
		protected virtual bool IsNeedQuoteDefaultValue(Type type, string defaultValue)
		{
			if (string.Equals(defaultValue, "NULL"))
				return false;

			TypeCode typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
				case TypeCode.Boolean:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.String:
					return false;
				default:
					return true;
			}
		}
		/// <summary>
		/// Removes one pair of surrounding single quotes, escapes the rest and quotes it again.
		/// Example: 'it''s' loses its outer quotes to become it''s, MakeSafeValue keeps it''s, and
		/// the result is 'it''s'; the bare input it's gives the same result.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected virtual string QuoteDefaultValue(string value)
		{
			Match m = Regex.Match(value, @"^'(?<val>.*)'$");
			string result = value;
			if (m.Success)
			{
				result = m.Groups["val"].Value;
			}

			result = MakeSafeValue(result);

			return "'" + result + "'";
		}
		/// <summary>
		/// Collapses doubled quotes before doubling every quote, so text that is already escaped is
		/// not escaped twice: a''b becomes a'b and then a''b again.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected virtual string MakeSafeValue(string value)
		{
			string result = Regex.Replace(value, "''", "'");
			result = Regex.Replace(result, "'", "''");

			return result;
		}

		[Obfuscation(ApplyToMembers = false)]
		protected void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, StringBuilder commonTypeNameBuilder)
		{
			this.AddDimensions(validServerDataTypeName, maxLength, precision, scale, false, commonTypeNameBuilder);
		}

		/// <summary>
		/// Removes the first case-insensitive match of each keyword. NOT NULL must be removed
		/// before NULL, or removing " NULL" first would leave " NOT" behind. Example: "int unsigned
		/// not null auto_increment" becomes "int". Brackets and the ref arguments are left for
		/// overrides to handle.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected virtual string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			serverDataType = this.RemoveStringIgnoreCase(serverDataType, SyntaxFormatUnsignedText);

			serverDataType = this.RemoveStringIgnoreCase(serverDataType, SyntaxFormatNotNullText);
			serverDataType = this.RemoveStringIgnoreCase(serverDataType, SyntaxFormatNullText);

			serverDataType = this.RemoveStringIgnoreCase(serverDataType, " " + identityKeyword);
			return serverDataType;
		}

		/// <summary>
		/// Only the first ordinal, case-insensitive match is removed; text with no match comes back
		/// unchanged.
		/// </summary>
		protected string RemoveStringIgnoreCase(string destStr, string removeString)
		{
			int ind = destStr.IndexOf(removeString, StringComparison.OrdinalIgnoreCase);
			if (ind >= 0)
				destStr = destStr.Remove(ind, removeString.Length);
			return destStr;
		}
		#endregion
	}
}
