/*
 * Creates a VsCoreEditorPane for the Code, Regular and ReadOnly editor types and passes every
 * other type to the base TextEditorService's CreateEditor.
 */
namespace Devart.Shell.Vs
{
	#region Using directives


	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.TextManager.Interop;
	using Microsoft.VisualStudio.OLE.Interop;

	#endregion Using directives

	internal sealed class VsTextEditorService : TextEditorService
	{
		public override object CreateEditor(TextEditorType editorType)
		{
			if (editorType == TextEditorType.Code || editorType == TextEditorType.Regular || editorType == TextEditorType.ReadOnly)
			{
				return new VsCoreEditorPane(editorType);
			}
			return base.CreateEditor(editorType);
		}
	}
}
