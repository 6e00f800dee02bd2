/*
 * Error provider for preview data documents, adding no behavior beyond the generic base.
 */
using EntityDeveloper.ErrorListTools;

namespace EntityDeveloper.NetShell {

	internal class PreviewDataDocumentErrorProvider : ErrorProviderBase<PreviewDataDocument> {
		public PreviewDataDocumentErrorProvider(PreviewDataDocument document)
			: base(document) {
		}
	}
}
