/*
 * Opens data preview documents, reusing any open document whose moniker matches instead of
 * creating a second one. An entity name gets the moniker suffix " (Entity)" and a schema-qualified
 * database object gets " (Data)", so the two kinds never share a moniker. New documents are
 * initialized with their model before a window is created for them.
 */
using Devart.Shell;
using EntityDeveloper.Dialogs;
using EntityDeveloper.ModelServices;
using System.Data.Common;

namespace EntityDeveloper.NetShell {
	internal class PreviewDataDocumentFactory : IPreviewDocumentFactoryService {
		private PreviewDataDocumentFactory() {
		}

		public PreviewDataDocument CreateDocument(string objectName, ModelQueryExecutor executor) {
			string moniker = GetClassMoniker(objectName);
			PreviewDataDocument res = GetExistingDocument(moniker);
			if (res != null) {
				res.Window.Activate();
				return res;
			}
			res = new PreviewDataDocument(moniker, moniker, executor);
			((IModelContainer)res).Initialize(executor.Model);
			DocumentUtils.CreateDocumentWindow(res);
			return res;
		}

		public PreviewDataDocument CreateDocument(string schema, string name, DbDataAdapter dataAdapter, ContextModel contextModel) {
			// For example, schema "dbo" and name "Orders" give the title "dbo.Orders" and the
			// moniker "dbo.Orders (Data)". The title drops the suffix, unlike entity documents,
			// where the moniker is used as the title too.
			string fullName = schema + '.' + name;
			string moniker = GetDatabaseObjectMoniker(fullName);
			PreviewDataDocument res = GetExistingDocument(moniker);
			if (res != null) {
				res.Window.Activate();
				return res;
			}
			res = new PreviewDataDocument(fullName, moniker, dataAdapter);
			((IModelContainer)res).Initialize(contextModel);
			DocumentUtils.CreateDocumentWindow(res);
			return res;
		}

		private static string GetClassMoniker(string name) {
			return name + " (Entity)";
		}

		private static string GetDatabaseObjectMoniker(string name) {
			return name + " (Data)";
		}

		/// <summary>
		/// Linear scan of all open documents; returns the first preview document whose moniker
		/// matches exactly, or null.
		/// </summary>
		private static PreviewDataDocument GetExistingDocument(string objectName) {
			PreviewDataDocument res = null;
			foreach (IDocument idoc in ServiceManager.Documents) {
				PreviewDataDocument doc = idoc as PreviewDataDocument;
				if (doc != null && doc.Moniker == objectName) {
					res = doc;
					break;
				}
			}
			return res;
		}

		void IPreviewDocumentFactoryService.CreateDocument(string objectName, ModelQueryExecutor executor) {
			this.CreateDocument(objectName, executor);
		}

		void IPreviewDocumentFactoryService.CreateDocument(string schema, string name, DbDataAdapter dataAdapter, ContextModel contextModel) {
			this.CreateDocument(schema, name, dataAdapter, contextModel);
		}

		public static readonly PreviewDataDocumentFactory Instance = new PreviewDataDocumentFactory();
	}
}
