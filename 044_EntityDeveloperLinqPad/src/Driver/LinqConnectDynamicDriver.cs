/*
 * Supplies the LINQPad driver's identity, connection description, referenced assemblies and
 * DataContext lifecycle hooks, plus the dialog that creates or edits a connection. The dialog
 * reads existing values from the connection info and, on OK, opens the chosen provider to learn
 * the database name and server type. It then writes back provider, connection string and option
 * flags, keeping each flag only if the server supports it, and stores the database-first settings
 * as DataContractSerializer XML. GetSchemaAndBuildAssembly later reads those same stored keys.
 */
using EntityDeveloper.LinqPad.Driver;
using EntityDeveloper.Linq;
using EntityDeveloper.Linq.Serialization;
using EntityDeveloper.TemplateEngine;
using EntityDeveloper.UpdatingServices;
using LINQPad.Extensibility.DataContext;
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;

namespace EntityDeveloper.LinqPad.Driver
{
	public partial class LinqConnectDynamicDriver : DynamicDataContextDriver
	{
		/// <summary>
		/// The resolver is subscribed in the constructor, so it is in place before any other member
		/// of this instance runs.
		/// </summary>
		public LinqConnectDynamicDriver()
		{
			AssemblyResolver.Subcribe();
		}

		public override string Name
		{
			get
			{
				return "Devart LinqConnect";
			}
		}

		public override string Author
		{
			get
			{
				return "Example Software";
			}
		}

		public override Version Version
		{
			get
			{
				// The reported version is the version of the referenced DataContext assembly.
				return typeof(Devart.Data.Linq.DataContext).Assembly.GetName().Version;
			}
		}

		public override string GetConnectionDescription(IConnectionInfo cxInfo)
		{
			// With Database "Northwind" and Server "SqlServer", this yields
			// "Northwind(SqlServer)"; Server holds the server type set by the dialog.
			return cxInfo.DatabaseInfo.Database + "(" + cxInfo.DatabaseInfo.Server + ")";
		}

		public override IEnumerable<string> GetAssembliesToAdd(IConnectionInfo cxInfo)
		{
			return DriverSetup.GetReferencedAssemblies(cxInfo);
		}

		public override void TearDownContext(IConnectionInfo cxInfo, object context, QueryExecutionManager executionManager, object[] constructorArguments)
		{
			// Contexts of any other type are left untouched.
			Devart.Data.Linq.DataContext dataContext = context as Devart.Data.Linq.DataContext;
			if (dataContext != null)
			{
				try
				{
					dataContext.Dispose();
				}
				catch
				{
				}
			}
		}

		public override void InitializeContext(IConnectionInfo cxInfo, object context, QueryExecutionManager executionManager)
		{
			Devart.Data.Linq.DataContext dataContext = context as Devart.Data.Linq.DataContext;
			// Sends the context's SQL log to LINQPad's SQL translation output.
			if (dataContext != null)
				dataContext.Log = executionManager.SqlTranslationWriter;
		}

		public override bool ShowConnectionDialog(IConnectionInfo cxInfo, bool isNewConnection)
		{
			try
			{
				DriverSetup.Initialize();
				ConnectionDialog dialog = new ConnectionDialog(new LinqConnectModelDescriptor());
				// A new connection starts with blank values and all flags off; an existing one
				// reloads what was stored.
				dialog.Vendor = (!isNewConnection ? cxInfo.DatabaseInfo.Provider : string.Empty);
				dialog.CustomCxString = (!isNewConnection ? cxInfo.DatabaseInfo.CustomCxString : string.Empty);
				dialog.IncludeAllSchemas = (!isNewConnection ? bool.Parse(DriverSetup.GetDriverDataValueOrDefault(cxInfo, "IncludeAllSchemas", "False")) : false);
				dialog.IncludeViews = (!isNewConnection ? bool.Parse(DriverSetup.GetDriverDataValueOrDefault(cxInfo, "IncludeViews", "False")) : false);
				dialog.IncludeRoutines = (!isNewConnection ? !cxInfo.DynamicSchemaOptions.ExcludeRoutines : false);
				if (isNewConnection)
					dialog.DatabaseFirstSettings = new DatabaseFirstSettings();
				else
				{
					string dbFirstSettings = DriverSetup.GetDriverDataValue(cxInfo, "DatabaseFirstSettings");
					if (!string.IsNullOrEmpty(dbFirstSettings))
					{
						using (var stream = new MemoryStream())
						{
							Byte[] info = new UTF8Encoding().GetBytes(dbFirstSettings);
							stream.Write(info, 0, info.Length);
							stream.Seek(0, SeekOrigin.Begin);
							var reader = new XmlTextReader(stream);
							reader.XmlResolver = null;
							DataContractSerializer ser = new DataContractSerializer(typeof(DatabaseFirstSettings));
							dialog.DatabaseFirstSettings = ((DatabaseFirstSettings)ser.ReadObject(reader));
							// Stored settings that lack any of the three rule collections are
							// replaced by fresh defaults.
							if (dialog.DatabaseFirstSettings.EntityRules == null || dialog.DatabaseFirstSettings.EntitySetRules == null || dialog.DatabaseFirstSettings.MemberRules == null)
								dialog.DatabaseFirstSettings = new DatabaseFirstSettings();
						}
					}
					else
						dialog.DatabaseFirstSettings = new DatabaseFirstSettings();
				}
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					Vendor vendor = ProvidersManager.GetVendor(dialog.Vendor, dialog.CustomCxString);
					string strDatabase = string.Empty;
					try
					{
						// The database name is first taken from the connection string without
						// connecting, and the connection is opened only if that gives nothing. Any
						// failure leaves the name possibly empty and DbVersion unchanged.
						if (vendor.Connection.State != ConnectionState.Open)
							strDatabase = vendor.GetConnectionStringDatabase();
						if (string.IsNullOrEmpty(strDatabase))
						{
							if (vendor.Connection.State != ConnectionState.Open)
								vendor.Open();
							strDatabase = vendor.GetCurrentDatabase();
						}
						cxInfo.DatabaseInfo.DbVersion = vendor.ServerVersion.ToString();
					}
					catch
					{
					}
					cxInfo.DatabaseInfo.Database = strDatabase;
					cxInfo.DatabaseInfo.Server = vendor.ServerInfo.ServerType.ToString();
					cxInfo.DatabaseInfo.Provider = dialog.Vendor;
					cxInfo.DatabaseInfo.CustomCxString = dialog.CustomCxString;
					// Routines are excluded when unchecked or when the server supports neither
					// procedures nor functions. The schema and view flags are saved as true only
					// when chosen and supported, and bool.ToString yields the "True"/"False" text
					// that bool.Parse reads back.
					cxInfo.DynamicSchemaOptions.ExcludeRoutines = !dialog.IncludeRoutines || (!vendor.ServerInfo.IsProceduresSupported && !vendor.ServerInfo.IsFunctionsSupported);
					DriverSetup.SetDriverDataValue(cxInfo, "IncludeAllSchemas", (dialog.IncludeAllSchemas && vendor.ServerInfo.IsSchemasSupported).ToString());
					DriverSetup.SetDriverDataValue(cxInfo, "IncludeViews", (dialog.IncludeViews && vendor.ServerInfo.IsViewsSupported).ToString());
					string strDbFirstSettings = string.Empty;
					using (var stream = new MemoryStream())
					{
						var writer = new XmlTextWriter(stream, Encoding.UTF8);
						DataContractSerializer ser = new DataContractSerializer(typeof(DatabaseFirstSettings));
						ser.WriteObject(writer, dialog.DatabaseFirstSettings);
						writer.Flush();
						// GetBuffer returns the whole internal buffer, which can be longer than
						// the data written, so only stream.Length bytes are copied before
						// decoding.
						byte[] buffer = new byte[stream.Length];
						Array.Copy(stream.GetBuffer(), buffer, stream.Length);
						strDbFirstSettings = Encoding.UTF8.GetString(buffer);
					}
					DriverSetup.SetDriverDataValue(cxInfo, "DatabaseFirstSettings", strDbFirstSettings);
					// True tells LINQPad to keep the edited connection; cancelling the dialog
					// falls through to false.
					return true;
				}
			}
			catch (FileNotFoundException)
			{
				throw new ApplicationException("Devart LinqConnect driver is not installed or is installed incorrectly.");
			}

			return false;
		}
	}
}
