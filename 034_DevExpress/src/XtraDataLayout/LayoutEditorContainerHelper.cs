/*
 * An editor container helper that overrides the validating-editor and invalid-value-exception
 * hooks with empty bodies. Neither hook raises anything or calls the base version.
 */
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraDataLayout {
	internal class LayoutEditorContainerHelper : DevExpress.XtraEditors.Container.EditorContainerHelper {
		public LayoutEditorContainerHelper(EditorContainer owner) : base(owner) {
		}
		protected override void RaiseValidatingEditor(BaseContainerValidateEditorEventArgs va) {
		}
		protected override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e) {
		}
	}
}
