/*
 * Error provider for query documents, relying entirely on the generic base behavior.
 */
using EntityDeveloper.ErrorListTools;

namespace EntityDeveloper.NetShell {

	internal class QueryDocumentErrorProvider : ErrorProviderBase<QueryDocument> {
		public QueryDocumentErrorProvider(QueryDocument document)
			: base(document) {
		}
	}
}
