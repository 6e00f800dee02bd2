using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    public interface ISyntaxEditor
    {
        LanguageTypes LanguageType { get; set; }
        int SyntaxHighlightMaxSize { get; set; }
        int AdvancedTextEditorFeaturesMaxSize { get; set; }
        bool CanParse { get; }
        bool CanOutlining { get; }
        Control DragDropTarget { get; }
        Color SymbolsPrecisionTextColor { get; set; }
        Color SymbolsPrecisionBackgroundColor { get; set; }
        /// <summary>
        /// BeginUpdate and EndUpdate bracket a batch of changes, so call them in pairs.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
        void GotoDefinition();
        /// <summary>
        /// Check CanGotoDefinition before calling GotoDefinition.
        /// </summary>
        bool CanGotoDefinition();
    }
}
