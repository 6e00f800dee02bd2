/*
 * Wraps one shell text line marker and acts as its client, receiving its callbacks and keeping a
 * valid flag that drops to false once the marker is deleted or invalidated. Marker types are
 * turned into shell marker IDs by a fixed mapping plus custom IDs from IVsTextMarkerService, and
 * those IDs are cached in a static array. Each wrapper belongs to a VsTextMarkerCollection, which
 * it leaves on Delete and notifies about changes. Span, type, tooltip and priority go to the
 * underlying marker only while the wrapper is valid.
 */
using System;
using Microsoft.VisualStudio.TextManager.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// A problem with markers is that we are clients of the markers and we receive events
	/// as such, but we are also in charge of the creation and destruction of the 
	/// markers. This makes for a bit of clutter because clients can destroy markers and we
	/// need to set our interface to 'invalid' when that happens.
	/// </summary>
	public class VsTextMarker : ITextMarker, IVsTextMarkerClient
	{
		/// <summary>
		/// Filled once on first use by RetrieveMarkersIDs: seven fixed IDs followed by any custom
		/// IDs from the marker service.
		/// </summary>
		private static int[] markersIDs;

		private bool valid = false;
		private string toolTipText = string.Empty;

		private IVsTextLineMarker marker = null;
		private TextMarkerType markerType = TextMarkerType.tmError;
		private VsTextMarkerCollection owner = null;

		public VsTextMarker(VsTextMarkerCollection owner)
		{
			this.owner = owner;
		}

		internal static void RetrieveMarkersIDs()
		{
			IVsTextMarkerService svc = ServiceManager.GetService<IVsTextMarkerService>();
			int[] customIDs = svc.GetCustomMarkersIDs();
			int markersTotalCount = 7;
			int length = markersTotalCount;
			if (customIDs != null)
				length += customIDs.Length;
			markersIDs = new int[length];
			markersIDs[0] = 0;
			markersIDs[1] = 4;
			markersIDs[2] = 6;
			markersIDs[3] = 9;
			markersIDs[4] = 7;
			markersIDs[5] = 33;
			markersIDs[6] = 34;
			if (customIDs != null)
				customIDs.CopyTo(markersIDs, markersTotalCount);
		}

		internal static void Initialize(IVsTextLines textLines) {
			if (textLines == null)
				throw new ArgumentNullException("textLines");
			if (markersIDs == null)
				RetrieveMarkersIDs();
			IVsTextLineMarker[] temp = new IVsTextLineMarker[1];
			// Create a marker of each type. This ensures they all have the right Priority.
			for (int i = 0; i < markersIDs.Length; i++) {
				int result = textLines.CreateLineMarker(markersIDs[i], 0,0,0,1, null, temp);
				if (result >= 0)
					((IDisposable)temp[0]).Dispose();
			}
		}

		/// <summary>
		/// tmWarning and tmCodeSense share the same ID. Unknown types are asked of the marker
		/// service, and a missing service or a negative answer falls back to 0, the tmError ID.
		/// </summary>
		public static int ConvertMarkerType(TextMarkerType type)
		{
			switch (type) {
				case TextMarkerType.tmWarning:
					return 4;
				case TextMarkerType.tmCodeSense:
					return 4;
				case TextMarkerType.tmBookmark:
					return 6;
				case TextMarkerType.tmHiddenText:
					return 9;
				case TextMarkerType.tmError:
					return 0;
				case TextMarkerType.tmBreakpoint:
					return 33;
				case TextMarkerType.tmCurrentInstruction:
					return 34;
				default:
					int markersIndex = -1;
					IVsTextMarkerService svc = ServiceManager.GetService<IVsTextMarkerService>();
					if (svc != null)
						markersIndex = svc.ConvertMarkerTypeToID(type);
					if (markersIndex < 0)
						return 0;
					return markersIndex;
			}
		}

		public IVsTextLineMarker Marker
		{
			get { return marker;}
			// Delete clears owner, so the owner is saved and restored to keep the wrapper in its
			// collection when the marker is swapped.
			set {
				if (marker != value) {
					VsTextMarkerCollection currentOwner = owner;
					Delete();
					owner = currentOwner;
					marker = value;
					if (marker != null) {
						valid = true;
						UpdateMarker();
					}
				}
			}
		}

		/// <summary>
		/// Bit 0x10 of the visual style is set when there is a tooltip and cleared when it is null
		/// or empty; uint.MaxValue - 0x10 is a mask of every other bit.
		/// </summary>
		private void UpdateMarker()
		{
			if (marker == null)
				return;
			int retVal;
			uint markerFlags;
			retVal = marker.GetVisualStyle(out markerFlags);
			if ((ToolTip == null) || (ToolTip == string.Empty))
				markerFlags &= (uint.MaxValue - 0x00000010);
			else
				markerFlags |= 0x00000010;
			retVal = marker.SetVisualStyle(markerFlags);
		}

		public bool IsValid
		{
			get { return valid;}
			set {
				if (valid != value) {
					valid = value;
				}
			}
		}

		public TextMarkerType MarkerType
		{
			get { return markerType;}
			set {
				markerType = value;
				if (IsValid) {
					int retval = marker.SetType(ConvertMarkerType(markerType));
					// Hidden text replaces the whole visual style with MV_COLOR_ALWAYS.
					if (markerType == TextMarkerType.tmHiddenText)
						marker.SetVisualStyle((uint)MARKERVISUAL.MV_COLOR_ALWAYS);
				}
			}
		}

		/// <summary>
		/// Returns 0 when the wrapper is not valid.
		/// </summary>
		public int Priority
		{
			get {
				int prio = 0;
				if (IsValid) {
					int retVal = marker.GetPriorityIndex(out prio);
				}
				return prio;
			}
		}

		public TextSpan TextSpan
		{
			get {
				if (IsValid) {
					Microsoft.VisualStudio.TextManager.Interop.TextSpan[] tspan = new Microsoft.VisualStudio.TextManager.Interop.TextSpan[1];
					int retVal = marker.GetCurrentSpan(tspan);
					return new TextSpan(tspan[0].iStartIndex, tspan[0].iStartLine, tspan[0].iEndIndex-tspan[0].iStartIndex, tspan[0].iEndLine-tspan[0].iStartLine);
				}
				return new TextSpan(-1,-1,0,0);
			}
			set {
				if (IsValid) {
					// A span with Left and Right both 0 is marked as a multi-line span before it
					// is applied.
					if ((value.Left == 0) && (value.Right == 0))
						marker.SetBehavior((uint)MARKERBEHAVIORFLAGS.MB_MULTILINESPAN);
					marker.ResetSpan(value.Top, value.Left, value.Bottom, value.Right);
				}
			}
		}

		public string ToolTip
		{
			get { return toolTipText;}
			set {
				toolTipText = value;
				UpdateMarker();
			}
		}

		/// <summary>
		/// Does nothing unless the wrapper is valid, so repeated calls and calls after invalidation
		/// are harmless.
		/// </summary>
		public void Delete()
		{
			if (IsValid) {
				valid = false;
				marker.UnadviseClient();
				marker.Invalidate();
				marker = null;
				owner.Remove(this);
				owner = null;
			}
		}

		public int ExecMarkerCommand(IVsTextMarker pMarker, int iItem)
		{
			return unchecked((int)0x80040104);
		}

		public int GetMarkerCommandInfo(IVsTextMarker pMarker, int iItem, string[] pbstrText, System.UInt32[] pcmdf)
		{
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// Supplies the tooltip text when the shell asks the client for tip text.
		/// </summary>
		public int GetTipText(IVsTextMarker pMarker, string[] pbstrText)
		{
			pbstrText[0] = ToolTip;
			return VSConstants.S_OK;
		}

		public void MarkerInvalidated()
		{
			Delete();
		}

		/// <summary>
		/// Forwards marker changes to the owning collection, which raises TextMarkerChanged.
		/// </summary>
		public int OnAfterMarkerChange(IVsTextMarker pMarker)
		{
			owner.OnTextMarkerChanged(this);
			return VSConstants.S_OK;
		}

		public void OnAfterSpanReload()
		{
		}

		public void OnBeforeBufferClose()
		{
		}

		public void OnBufferSave(string pszFileName)
		{
		}
		
	}
}
