using System;
using System.ComponentModel;
using System.Resources;

namespace Devart.Shell
{	
	#region Per-Package String Constants
	
	#region Debugger
	
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class DebuggerSR {
        
		private static global::System.Resources.ResourceManager resourceMan;
        
		private static global::System.Globalization.CultureInfo resourceCulture;
        
		internal DebuggerSR() {}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Shell.DebuggerSR", typeof(DebuggerSR).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
        
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
        
		internal static string AddWatchCmdText {
			get {
				return ResourceManager.GetString("AddWatchCmdText", resourceCulture);
			}
		}
        
		internal static string AddWatchCmdToolTip {
			get {
				return ResourceManager.GetString("AddWatchCmdToolTip", resourceCulture);
			}
		}
        
		internal static string BreakpointsCaption {
			get {
				return ResourceManager.GetString("BreakpointsCaption", resourceCulture);
			}
		}
        
		internal static string CallStackCaption {
			get {
				return ResourceManager.GetString("CallStackCaption", resourceCulture);
			}
		}
        
		internal static string DebugBreakCmdText {
			get {
				return ResourceManager.GetString("DebugBreakCmdText", resourceCulture);
			}
		}
        
		internal static string DebugBreakCmdToolTip {
			get {
				return ResourceManager.GetString("DebugBreakCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugBreakpointsCmdText {
			get {
				return ResourceManager.GetString("DebugBreakpointsCmdText", resourceCulture);
			}
		}
        
		internal static string DebugBreakpointsCmdToolTip {
			get {
				return ResourceManager.GetString("DebugBreakpointsCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugCallStackCmdText {
			get {
				return ResourceManager.GetString("DebugCallStackCmdText", resourceCulture);
			}
		}
        
		internal static string DebugCallStackCmdToolTip {
			get {
				return ResourceManager.GetString("DebugCallStackCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugContinueCmdText {
			get {
				return ResourceManager.GetString("DebugContinueCmdText", resourceCulture);
			}
		}
        
		internal static string DebugContinueCmdToolTip {
			get {
				return ResourceManager.GetString("DebugContinueCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugDeleteBreakpointsCmdText {
			get {
				return ResourceManager.GetString("DebugDeleteBreakpointsCmdText", resourceCulture);
			}
		}
        
		internal static string DebugDeleteBreakpointsCmdTooltip {
			get {
				return ResourceManager.GetString("DebugDeleteBreakpointsCmdTooltip", resourceCulture);
			}
		}
        
		internal static string DebugEvaluateError {
			get {
				return ResourceManager.GetString("DebugEvaluateError", resourceCulture);
			}
		}
        
		internal static string DebugFinishedOutput {
			get {
				return ResourceManager.GetString("DebugFinishedOutput", resourceCulture);
			}
		}
        
		internal static string DebuggingGeneralOptions_gbEditDebugText {
			get {
				return ResourceManager.GetString("DebuggingGeneralOptions_gbEditDebugText", resourceCulture);
			}
		}
        
		internal static string DebuggingGeneralOptions_label6Text {
			get {
				return ResourceManager.GetString("DebuggingGeneralOptions_label6Text", resourceCulture);
			}
		}
        
		internal static string DebuggingGeneralOptions_rbAllwaysRestartText {
			get {
				return ResourceManager.GetString("DebuggingGeneralOptions_rbAllwaysRestartText", resourceCulture);
			}
		}
        
		internal static string DebuggingGeneralOptions_rbAlwaysContinueText {
			get {
				return ResourceManager.GetString("DebuggingGeneralOptions_rbAlwaysContinueText", resourceCulture);
			}
		}
        
		internal static string DebuggingGeneralOptions_rbWarnChangesText {
			get {
				return ResourceManager.GetString("DebuggingGeneralOptions_rbWarnChangesText", resourceCulture);
			}
		}
        
		internal static string DebugRestartCmdText {
			get {
				return ResourceManager.GetString("DebugRestartCmdText", resourceCulture);
			}
		}
        
		internal static string DebugRestartCmdToolTip {
			get {
				return ResourceManager.GetString("DebugRestartCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugRunCmdText {
			get {
				return ResourceManager.GetString("DebugRunCmdText", resourceCulture);
			}
		}
        
		internal static string DebugRunCmdToolTip {
			get {
				return ResourceManager.GetString("DebugRunCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugStartedOutput {
			get {
				return ResourceManager.GetString("DebugStartedOutput", resourceCulture);
			}
		}
        
		internal static string DebugStepIntoCmdText {
			get {
				return ResourceManager.GetString("DebugStepIntoCmdText", resourceCulture);
			}
		}
        
		internal static string DebugStepIntoCmdToolTip {
			get {
				return ResourceManager.GetString("DebugStepIntoCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugStepOutCmdText {
			get {
				return ResourceManager.GetString("DebugStepOutCmdText", resourceCulture);
			}
		}
        
		internal static string DebugStepOutCmdToolTip {
			get {
				return ResourceManager.GetString("DebugStepOutCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugStepOverCmdText {
			get {
				return ResourceManager.GetString("DebugStepOverCmdText", resourceCulture);
			}
		}
        
		internal static string DebugStepOverCmdToolTip {
			get {
				return ResourceManager.GetString("DebugStepOverCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugStopCmdText {
			get {
				return ResourceManager.GetString("DebugStopCmdText", resourceCulture);
			}
		}
        
		internal static string DebugStopCmdToolTip {
			get {
				return ResourceManager.GetString("DebugStopCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugToggleBreakpointCmdText {
			get {
				return ResourceManager.GetString("DebugToggleBreakpointCmdText", resourceCulture);
			}
		}
        
		internal static string DebugToggleBreakpointCmdToolTip {
			get {
				return ResourceManager.GetString("DebugToggleBreakpointCmdToolTip", resourceCulture);
			}
		}
        
		internal static string DebugWatchesCmdText {
			get {
				return ResourceManager.GetString("DebugWatchesCmdText", resourceCulture);
			}
		}
        
		internal static string DebugWatchesCmdToolTip {
			get {
				return ResourceManager.GetString("DebugWatchesCmdToolTip", resourceCulture);
			}
		}
        
		internal static string InsertBreakpointCmdText {
			get {
				return ResourceManager.GetString("InsertBreakpointCmdText", resourceCulture);
			}
		}
        
		internal static string InsertBreakpointCmdToolTip {
			get {
				return ResourceManager.GetString("InsertBreakpointCmdToolTip", resourceCulture);
			}
		}
        
		internal static string MenuDebug {
			get {
				return ResourceManager.GetString("MenuDebug", resourceCulture);
			}
		}
        
		internal static string MenuDebugWindows {
			get {
				return ResourceManager.GetString("MenuDebugWindows", resourceCulture);
			}
		}
        
		internal static string NoSourceCode {
			get {
				return ResourceManager.GetString("NoSourceCode", resourceCulture);
			}
		}

		internal static string OutputControlPaneDebug {
			get {
				return ResourceManager.GetString("OutputControlPaneDebug", resourceCulture);
			}
		}
         
		internal static string RunToCursorCmdText {
			get {
				return ResourceManager.GetString("RunToCursorCmdText", resourceCulture);
			}
		}
        
		internal static string RunToCursorCmdToolTip {
			get {
				return ResourceManager.GetString("RunToCursorCmdToolTip", resourceCulture);
			}
		}
        
		internal static string TerminateDebug {
			get {
				return ResourceManager.GetString("TerminateDebug", resourceCulture);
			}
		}
        
		internal static string TerminateDebugForSave {
			get {
				return ResourceManager.GetString("TerminateDebugForSave", resourceCulture);
			}
		}
        
		internal static string ToolbarDebug {
			get {
				return ResourceManager.GetString("ToolbarDebug", resourceCulture);
			}
		}
        
		internal static string UserSettings_DebuggerCaption {
			get {
				return ResourceManager.GetString("UserSettings_DebuggerCaption", resourceCulture);
			}
		}
        
		internal static string UserSettings_DebuggerDescription {
			get {
				return ResourceManager.GetString("UserSettings_DebuggerDescription", resourceCulture);
			}
		}
        
		internal static string WatchesCaption {
			get {
				return ResourceManager.GetString("WatchesCaption", resourceCulture);
			}
		}
	}
	#endregion

	#region Debugger UI
	
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class DebuggerRes {		
        
		private static global::System.Resources.ResourceManager resourceMan;
        
		private static global::System.Globalization.CultureInfo resourceCulture;
        
		internal DebuggerRes() {}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Shell.DebuggerRes", typeof(DebuggerRes).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
        
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
        
		internal static string CodeChangesForm_btCancel_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_btCancel_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_btContinue_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_btContinue_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_btHelp_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_btHelp_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_btRestart_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_btRestart_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_cbAlwaysContinue_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_cbAlwaysContinue_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_cbAlwaysRestart_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_cbAlwaysRestart_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_lbInfo_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_lbInfo_Text", resourceCulture);
			}
		}
        
		internal static string CodeChangesForm_this_Text {
			get {
				return ResourceManager.GetString("CodeChangesForm_this_Text", resourceCulture);
			}
		}
	}
	#endregion

	#region MPF

	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class MpfSR {        
		private static global::System.Resources.ResourceManager resourceMan;        
		private static global::System.Globalization.CultureInfo resourceCulture;        
		internal MpfSR() {}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Shell.MpfSR", typeof(MpfSR).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
        
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
        
		internal static string BraceMatchStatus {
			get {
				return ResourceManager.GetString("BraceMatchStatus", resourceCulture);
			}
		}
        
		internal static string BufferChanged {
			get {
				return ResourceManager.GetString("BufferChanged", resourceCulture);
			}
		}
        
		internal static string ComboMembersTip {
			get {
				return ResourceManager.GetString("ComboMembersTip", resourceCulture);
			}
		}
        
		internal static string ComboTypesTip {
			get {
				return ResourceManager.GetString("ComboTypesTip", resourceCulture);
			}
		}
        
		internal static string CommentSelection {
			get {
				return ResourceManager.GetString("CommentSelection", resourceCulture);
			}
		}
        
		internal static string EditIntersects {
			get {
				return ResourceManager.GetString("EditIntersects", resourceCulture);
			}
		}
        
		internal static string FormatSpan {
			get {
				return ResourceManager.GetString("FormatSpan", resourceCulture);
			}
		}
        
		internal static string MaxErrorsReached {
			get {
				return ResourceManager.GetString("MaxErrorsReached", resourceCulture);
			}
		}
        
		internal static string NoExpansionSession {
			get {
				return ResourceManager.GetString("NoExpansionSession", resourceCulture);
			}
		}
        
		internal static string TemplateNotPrepared {
			get {
				return ResourceManager.GetString("TemplateNotPrepared", resourceCulture);
			}
		}
        
		internal static string Truncated {
			get {
				return ResourceManager.GetString("Truncated", resourceCulture);
			}
		}
        
		internal static string UncommentSelection {
			get {
				return ResourceManager.GetString("UncommentSelection", resourceCulture);
			}
		}
        
		internal static string UnknownBuffer {
			get {
				return ResourceManager.GetString("UnknownBuffer", resourceCulture);
			}
		}
        
		internal static string UnrecognizedFilterFormat {
			get {
				return ResourceManager.GetString("UnrecognizedFilterFormat", resourceCulture);
			}
		}
        
		internal static string UnsupportedFormat {
			get {
				return ResourceManager.GetString("UnsupportedFormat", resourceCulture);
			}
		}
	}
	#endregion
	
	#endregion
}
