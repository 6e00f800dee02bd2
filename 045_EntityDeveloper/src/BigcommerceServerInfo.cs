/*
 * Describes cloud data sources to the designer. The abstract base gives fixed answers shared by
 * every such source: no long, fixed-length or national types, a fixed list of type names, no
 * schemas, views, functions or procedures, double-quoted identifiers and case-insensitive names.
 * The Bigcommerce subclass adds only its name, server type and option group, and is reached
 * through one shared instance. Requests for action optimizers, action text or SQL rules throw
 * NotSupportedException, so callers must not ask for them for these servers.
 */
using System;
using System.Collections.Generic;

using Devart.Shell;

using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper {
	public abstract class CloudServerInfo : ServerInfoBase
	{
		#region methods

		#region GetIsLong method

		public override bool GetIsLong(string serverDataType)
		{
			return false;
		}

		#endregion		

		#region GetIsFixedLength method

		public override bool GetIsFixedLength(string serverType)
		{
			return false;
		}

		#endregion

		#region GetIsNational method

		public override bool GetIsNational(string serverType)
		{
			return false;
		}

		#endregion

		#region GetServerDataTypes method

		/// <summary>
		/// Only STRING and BINARY accept a length, and only DECIMAL accepts precision and scale.
		/// The other types take no size facets. A new list is built on each call, so a caller that
		/// edits it does not affect later calls.
		/// </summary>
		protected override List<PredefineServerDataType> GetServerDataTypes()
		{
			return new List<PredefineServerDataType>() {
				new PredefineServerDataType("STRING") { IsLengthSupport = true },
				new PredefineServerDataType("BINARY") { IsLengthSupport = true },
				new PredefineServerDataType("BOOLEAN"),
				new PredefineServerDataType("BYTE"),
				new PredefineServerDataType("SBYTE"),
				new PredefineServerDataType("SHORT"),
				new PredefineServerDataType("INT"),
				new PredefineServerDataType("LONG"),
				new PredefineServerDataType("USHORT"),
				new PredefineServerDataType("UINT"),
				new PredefineServerDataType("ULONG"),
				new PredefineServerDataType("SINGLE"),
				new PredefineServerDataType("DOUBLE"),
				new PredefineServerDataType("CURRENCY"),
				new PredefineServerDataType("DECIMAL") { IsPrecisionSupport = true, IsScaleSupport = true },
				new PredefineServerDataType("GUID"),
				new PredefineServerDataType("TIME"),
				new PredefineServerDataType("DATE"),
				new PredefineServerDataType("DATETIME"),
				new PredefineServerDataType("DATETIME2"),
				new PredefineServerDataType("DATETIMEOFFSET")
			};
		}

		#endregion
		#region CreateDataTypeGenerator method

		/// <summary>
		/// The version is passed unchanged to the cloud generator, which handles all data type
		/// generation for these servers.
		/// </summary>
		public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
		{
			return new CloudDataTypeGenerator(version);
		}

		#endregion

		#region CreateActionOptimizer method

		/// <summary>
		/// Throws for any version, null included. CreateActionTextProvider and CreateSqlRules below
		/// behave the same way.
		/// </summary>
		internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region CreateActionTextProvider method

		internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region CreateSqlRules method

		internal override SqlRules CreateSqlRules(Version serverVersion)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region GetSupportedVersions method

		/// <summary>
		/// No version strings are offered for these servers, so the returned list is always empty.
		/// </summary>
		protected override List<string> GetSupportedVersions()
		{
			return new List<string>();
		}

		#endregion
		#endregion
		#region properties
		#region RootObjectName property		
		public override string RootObjectName
		{
			get { return "database"; }
		}

		#endregion

		#region IsSchemasSupported property		
		public override bool IsSchemasSupported
		{
			get { return false; }
		}
		#endregion

		#region IsViewsSupported property		
		public override bool IsViewsSupported
		{
			get { return false; }
		}
		#endregion

		#region IsFunctionsSupported property		
		public override bool IsFunctionsSupported
		{
			get { return false; }
		}
		#endregion

		#region IsProceduresSupported property		
		public override bool IsProceduresSupported
		{
			get { return false; }
		}
		#endregion

		#region StartQuote property		
		/// <summary>
		/// Start and end quotes are the same double quote, so an identifier is written as "name".
		/// </summary>
		public override string StartQuote
		{
			get { return "\""; }
		}
		#endregion

		#region EndQuote property		
		public override string EndQuote
		{
			get { return "\""; }
		}
		#endregion

		#region CaseSensitive property		
		public override bool CaseSensitive
		{
			get { return false; }
		}
		#endregion

		#region Keywords property		
		/// <summary>
		/// Shares the keyword table held by SQLiteLexem instead of keeping a list of its own.
		/// </summary>
		public override System.Collections.Hashtable Keywords
		{
			get { return SQLiteLexem.keywords; }
		}
		#endregion
		#endregion

	}

	public class BigcommerceServerInfo : CloudServerInfo {
		#region Instance field
		/// <summary>
		/// Created once, when the type is first initialized, and shared by all code that uses
		/// Instance.
		/// </summary>
		public readonly static BigcommerceServerInfo Instance = new BigcommerceServerInfo();
		#endregion

		#region Name property
		public override string Name {
			get { return "Bigcommerce"; }
		}
		#endregion

		#region ServerType property
		public override ServerType ServerType {
			get { return ServerType.Bigcommerce; }
		}
		#endregion

		#region GetServerOptions method
		public override ServerOptions GetServerOptions() {
			// Looks up the "BigcommerceOptions" value in the "ServersOptions" group and casts it.
			// A stored value of another type makes the cast throw.
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("BigcommerceOptions");
		}
		#endregion
	}
}
