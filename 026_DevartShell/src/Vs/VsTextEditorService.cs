/*
 * Creates a VS core editor pane for the default and both VS editor types, and hands every other
 * type to the base service.
 */
using Devart.Shell.Vs;

namespace Devart.Shell.Vs
{
	internal sealed class VsTextEditorService : TextEditorService
	{
		public override object CreateEditor(TextEditorType editorType)
		{
			if ((editorType == TextEditorType.DefaultEditor) || (editorType == TextEditorType.VS) || (editorType == TextEditorType.VSStandalone))
				return new VsCoreEditorPane(editorType);
			return base.CreateEditor(editorType);
		}
	}
}
