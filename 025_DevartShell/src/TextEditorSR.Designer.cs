namespace Devart.Shell {
    /// <summary>
    ///   Represents a strongly typed resource.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class TextEditorSR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TextEditorSR() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Shell.TextEditorSR", typeof(TextEditorSR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

		internal static string AutoCompletionAction {
			get {
				return ResourceManager.GetString("AutoCompletionAction", resourceCulture);
			}
		}
        
        internal static string ChangeCaseAction {
            get {
                return ResourceManager.GetString("ChangeCaseAction", resourceCulture);
            }
        }
        
        internal static string CommentBlockAction {
            get {
                return ResourceManager.GetString("CommentBlockAction", resourceCulture);
            }
        }
        
        internal static string ContextTextEditor {
            get {
                return ResourceManager.GetString("ContextTextEditor", resourceCulture);
            }
        }
        
        internal static string DecreaseIndentAction {
            get {
                return ResourceManager.GetString("DecreaseIndentAction", resourceCulture);
            }
        }
        
        internal static string EditAdvancedBar_DisplayName {
            get {
                return ResourceManager.GetString("EditAdvancedBar_DisplayName", resourceCulture);
            }
        }
        
        internal static string EditBookmarksBar_DisplayName {
            get {
                return ResourceManager.GetString("EditBookmarksBar_DisplayName", resourceCulture);
            }
        }
        
        internal static string EditClearBookmarksCmdText {
            get {
                return ResourceManager.GetString("EditClearBookmarksCmdText", resourceCulture);
            }
        }
        
        internal static string EditClearBookmarksCmdToolTip {
            get {
                return ResourceManager.GetString("EditClearBookmarksCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditDecreaseIndentCmdText {
            get {
                return ResourceManager.GetString("EditDecreaseIndentCmdText", resourceCulture);
            }
        }
        
        internal static string EditDecreaseIndentCmdToolTip {
            get {
                return ResourceManager.GetString("EditDecreaseIndentCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditGotoCmdText {
            get {
                return ResourceManager.GetString("EditGotoCmdText", resourceCulture);
            }
        }
        
        internal static string EditGotoCmdTooltip {
            get {
                return ResourceManager.GetString("EditGotoCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditIncreaseIndentCmdText {
            get {
                return ResourceManager.GetString("EditIncreaseIndentCmdText", resourceCulture);
            }
        }
        
        internal static string EditIncreaseIndentCmdToolTip {
            get {
                return ResourceManager.GetString("EditIncreaseIndentCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditMakeLowerCmdText {
            get {
                return ResourceManager.GetString("EditMakeLowerCmdText", resourceCulture);
            }
        }
        
        internal static string EditMakeLowerCmdTooltip {
            get {
                return ResourceManager.GetString("EditMakeLowerCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditMakeUpperCmdText {
            get {
                return ResourceManager.GetString("EditMakeUpperCmdText", resourceCulture);
            }
        }
        
        internal static string EditMakeUpperCmdTooltip {
            get {
                return ResourceManager.GetString("EditMakeUpperCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditNextBookmarkCmdText {
            get {
                return ResourceManager.GetString("EditNextBookmarkCmdText", resourceCulture);
            }
        }
        
        internal static string EditNextBookmarkCmdToolTip {
            get {
                return ResourceManager.GetString("EditNextBookmarkCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditOutliningBar_DisplayName {
            get {
                return ResourceManager.GetString("EditOutliningBar_DisplayName", resourceCulture);
            }
        }
        
        internal static string EditPrevBookmarkCmdText {
            get {
                return ResourceManager.GetString("EditPrevBookmarkCmdText", resourceCulture);
            }
        }
        
        internal static string EditPrevBookmarkCmdToolTip {
            get {
                return ResourceManager.GetString("EditPrevBookmarkCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditStartOutliningCmdText {
            get {
                return ResourceManager.GetString("EditStartOutliningCmdText", resourceCulture);
            }
        }
        
        internal static string EditStartOutliningCmdTooltip {
            get {
                return ResourceManager.GetString("EditStartOutliningCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditStopOutliningCmdText {
            get {
                return ResourceManager.GetString("EditStopOutliningCmdText", resourceCulture);
            }
        }
        
        internal static string EditStopOutliningCmdTooltip {
            get {
                return ResourceManager.GetString("EditStopOutliningCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditToggleAllOutliningCmdText {
            get {
                return ResourceManager.GetString("EditToggleAllOutliningCmdText", resourceCulture);
            }
        }
        
        internal static string EditToggleAllOutliningCmdTooltip {
            get {
                return ResourceManager.GetString("EditToggleAllOutliningCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditToggleBookmarkCmdText {
            get {
                return ResourceManager.GetString("EditToggleBookmarkCmdText", resourceCulture);
            }
        }
        
        internal static string EditToggleBookmarkCmdToolTip {
            get {
                return ResourceManager.GetString("EditToggleBookmarkCmdToolTip", resourceCulture);
            }
        }
        
        internal static string EditToggleExpansionCmdText {
            get {
                return ResourceManager.GetString("EditToggleExpansionCmdText", resourceCulture);
            }
        }
        
        internal static string EditToggleExpansionCmdTooltip {
            get {
                return ResourceManager.GetString("EditToggleExpansionCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditViewSpacesCmdText {
            get {
                return ResourceManager.GetString("EditViewSpacesCmdText", resourceCulture);
            }
        }
        
        internal static string EditViewSpacesCmdTooltip {
            get {
                return ResourceManager.GetString("EditViewSpacesCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EditWordWrapCmdText {
            get {
                return ResourceManager.GetString("EditWordWrapCmdText", resourceCulture);
            }
        }
        
        internal static string EditWordWrapCmdTooltip {
            get {
                return ResourceManager.GetString("EditWordWrapCmdTooltip", resourceCulture);
            }
        }
        
        internal static string EnterValidTabSize {
            get {
                return ResourceManager.GetString("EnterValidTabSize", resourceCulture);
            }
        }

        internal static string GotoLineForm_EmptyTextWarning {
            get {
                return ResourceManager.GetString("GotoLineForm_EmptyTextWarning", resourceCulture);
            }
        }
        
        internal static string GotoLineForm_LineRangeCaptionFormat {
            get {
                return ResourceManager.GetString("GotoLineForm_LineRangeCaptionFormat", resourceCulture);
            }
        }
        
        internal static string IncreaseIndentAction {
            get {
                return ResourceManager.GetString("IncreaseIndentAction", resourceCulture);
            }
        }
        
        internal static string InsufficientMemory {
            get {
                return ResourceManager.GetString("InsufficientMemory", resourceCulture);
            }
        }
        
        internal static string OptionsForm_FontAndColors {
            get {
                return ResourceManager.GetString("OptionsForm_FontAndColors", resourceCulture);
            }
        }
        
        internal static string OptionsForm_Printing {
            get {
                return ResourceManager.GetString("OptionsForm_Printing", resourceCulture);
            }
        }
        
        internal static string OptionsForm_Tabs {
            get {
                return ResourceManager.GetString("OptionsForm_Tabs", resourceCulture);
            }
        }
        
        internal static string OptionsForm_TextEditor {
            get {
                return ResourceManager.GetString("OptionsForm_TextEditor", resourceCulture);
            }
        }
        
        internal static string ShowLineNumbersCmdText {
            get {
                return ResourceManager.GetString("ShowLineNumbersCmdText", resourceCulture);
            }
        }
        
        internal static string ShowLineNumbersCmdTooltip {
            get {
                return ResourceManager.GetString("ShowLineNumbersCmdTooltip", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_BraceMatching {
            get {
                return ResourceManager.GetString("TextEditorOption_BraceMatching", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Breakpoint {
            get {
                return ResourceManager.GetString("TextEditorOption_Breakpoint", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_BreakpointDisabled {
            get {
                return ResourceManager.GetString("TextEditorOption_BreakpointDisabled", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_BreakpointError {
            get {
                return ResourceManager.GetString("TextEditorOption_BreakpointError", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_BuiltinDataType {
            get {
                return ResourceManager.GetString("TextEditorOption_BuiltinDataType", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_BuiltinFunction {
            get {
                return ResourceManager.GetString("TextEditorOption_BuiltinFunction", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_CallReturn {
            get {
                return ResourceManager.GetString("TextEditorOption_CallReturn", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Comment {
            get {
                return ResourceManager.GetString("TextEditorOption_Comment", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_CurrentStatement {
            get {
                return ResourceManager.GetString("TextEditorOption_CurrentStatement", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Identifier {
            get {
                return ResourceManager.GetString("TextEditorOption_Identifier", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Keyword {
            get {
                return ResourceManager.GetString("TextEditorOption_Keyword", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Number {
            get {
                return ResourceManager.GetString("TextEditorOption_Number", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Operator {
            get {
                return ResourceManager.GetString("TextEditorOption_Operator", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_PlainText {
            get {
                return ResourceManager.GetString("TextEditorOption_PlainText", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_ProgramBlockLabel {
            get {
                return ResourceManager.GetString("TextEditorOption_ProgramBlockLabel", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Region {
            get {
                return ResourceManager.GetString("TextEditorOption_Region", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_SelectedLine {
            get {
                return ResourceManager.GetString("TextEditorOption_SelectedLine", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_SelectMarker {
            get {
                return ResourceManager.GetString("TextEditorOption_SelectMarker", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_String {
            get {
                return ResourceManager.GetString("TextEditorOption_String", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_Whitespace {
            get {
                return ResourceManager.GetString("TextEditorOption_Whitespace", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlComments {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlComments", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlIdents {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlIdents", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlNumbers {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlNumbers", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlReswords {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlReswords", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlSpecialReswords {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlSpecialReswords", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlStrings {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlStrings", resourceCulture);
            }
        }
        
        internal static string TextEditorOption_XmlTagnames {
            get {
                return ResourceManager.GetString("TextEditorOption_XmlTagnames", resourceCulture);
            }
        }
        
        internal static string UncommentBlockAction {
            get {
                return ResourceManager.GetString("UncommentBlockAction", resourceCulture);
            }
        }
        
        internal static string UndoActionBreak {
            get {
                return ResourceManager.GetString("UndoActionBreak", resourceCulture);
            }
        }
        
        internal static string UndoActionDelete {
            get {
                return ResourceManager.GetString("UndoActionDelete", resourceCulture);
            }
        }
        
        internal static string UndoActionDeleteBlock {
            get {
                return ResourceManager.GetString("UndoActionDeleteBlock", resourceCulture);
            }
        }
        
        internal static string UndoActionInsert {
            get {
                return ResourceManager.GetString("UndoActionInsert", resourceCulture);
            }
        }
        
        internal static string UndoActionInsertBlock {
            get {
                return ResourceManager.GetString("UndoActionInsertBlock", resourceCulture);
            }
        }
        
        internal static string UndoActionUnbreak {
            get {
                return ResourceManager.GetString("UndoActionUnbreak", resourceCulture);
            }
        }
        
        internal static string UserSettings_TextCaption {
            get {
                return ResourceManager.GetString("UserSettings_TextCaption", resourceCulture);
            }
        }
        
        internal static string UserSettings_TextDescription {
            get {
                return ResourceManager.GetString("UserSettings_TextDescription", resourceCulture);
            }
        }
        
        internal static string UserSettings_TextEditorCaption {
            get {
                return ResourceManager.GetString("UserSettings_TextEditorCaption", resourceCulture);
            }
        }
        
        internal static string UserSettings_TextEditorDescription {
            get {
                return ResourceManager.GetString("UserSettings_TextEditorDescription", resourceCulture);
            }
        }
    }
}
