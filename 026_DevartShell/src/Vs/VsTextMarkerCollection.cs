/*
 * Keeps an editor's text markers grouped by line. Each list element is a group of markers whose
 * span starts on the same line, and groups stay ordered by that line, so BinarySearch with
 * CollectionItemsComparer finds a line's group. Add creates the shell marker over a span clamped
 * to the buffer, configures the wrapper and then files it. Add and Remove raise events, and
 * wrappers report their own changes through OnTextMarkerChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.VisualStudio.TextManager.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Devart.Shell.Vs
{
	public class VsTextMarkerCollection : CollectionBase, ITextMarkerCollection
	{
		public VsTextMarkerCollection(VsCoreEditorPane editor)
		{
			this.editor = editor;
			searchComparer = new CollectionItemsComparer();
		}

		public VsCoreEditorPane Editor {
			get { return editor;}
		}

		/// <summary>
		/// Indexes groups by position in the list, not by line number.
		/// </summary>
		public IList<ITextMarker> this[int index] {
			get { return this.List[index] as IList<ITextMarker>; }
		}

		public ITextMarker Add(TextMarkerType markerType, TextSpan textSpan)
		{
			VsTextMarker marker = new VsTextMarker(this);
			IVsTextLineMarker[] ret = new IVsTextLineMarker[1];
			IVsTextLines textLines = this.editor.DocData as IVsTextLines;

			int totalLinesCount = 0;
			textLines.GetLineCount(out totalLinesCount);
			// A span reaching past the buffer is cut to the last line. For example, with 10 lines
			// a Bottom of 12 becomes 9, and if Top was 11 the height turns negative and null is
			// returned.
			if (textSpan.Bottom >= totalLinesCount)
			{
				textSpan.Bottom = totalLinesCount - 1;

				if (textSpan.Size.Height < 0)
					return null; // span above is totally beyond text limits
			}		

			int lineLen = 0;
			textLines.GetLengthOfLine(textSpan.Bottom, out lineLen);

			if (textSpan.Right > lineLen)
				textSpan.Right = lineLen;

			int result = textLines.CreateLineMarker(
				VsTextMarker.ConvertMarkerType(markerType),
				textSpan.Start.Y, textSpan.Start.X,
				textSpan.Bottom, textSpan.Right,
				marker, ret);
			// If the shell marker cannot be created, the wrapper is still returned but is not
			// stored.
			if ((result == VSConstants.S_OK) && (ret[0] != null)) {
				marker.Marker = ret[0];
				marker.MarkerType = markerType;
				marker.TextSpan = textSpan;
				this.Add(marker);
			}
			return marker;
		}
	
		public new void Add(object value)
		{
			VsTextMarker marker = (VsTextMarker)value;
			OnBeforeTextMarkerAdded(marker);
			InternalAddMarker(marker, marker.TextSpan.Top);
			OnTextMarkerAdded(marker);
		}

		/// <summary>
		/// A marker already marked invalid is ignored. It is marked invalid before removal so a
		/// repeated call does nothing.
		/// </summary>
		public new void Remove(object obj)
		{
			VsTextMarker marker = (VsTextMarker)obj;

			if (!marker.IsValid)
				return ;
			marker.IsValid = false;

			InternalDeleteMarker(marker);
			OnTextMarkerRemoved(marker);
		}

		public void Dispose()
		{
			this.editor = null;
		}

		/// <summary>
		/// Returns the group of markers starting on the given line, or null when there is none.
		/// </summary>
		public IList<ITextMarker> GetMarkers(int line)
		{
			int pos = this.InnerList.BinarySearch(line, this.searchComparer);
			return (pos >= 0) ? this[pos] : null;
		}

		private void InternalAddMarker(VsTextMarker textMarker, int line)
		{
			int pos = this.InnerList.BinarySearch(line, this.searchComparer);
			if (pos >= 0) {
				(this.List[pos] as IList<ITextMarker>).Add(textMarker);
			} else if (pos < 0) {
				pos = pos * -1 - 1;
				IList<ITextMarker> newList = new List<ITextMarker>();
				newList.Add(textMarker);
				if (pos >= this.List.Count)
					this.List.Add(newList);
				else
					this.List.Insert(pos, newList);
			}
		}

		private void InternalDeleteMarker(VsTextMarker textMarker)
		{
			int pos = this.InnerList.BinarySearch(textMarker.TextSpan.Top, this.searchComparer);
			if (pos >= 0) {
				IList<ITextMarker> textMarkerList = this.List[pos] as List<ITextMarker>;
				int markerPos = textMarkerList.IndexOf(textMarker);
				if (markerPos >= 0)
					textMarkerList.RemoveAt(markerPos);

				// Empty groups are removed because the comparer ranks an empty group below every
				// line, which would break the ordering the search relies on.
				if (textMarkerList.Count == 0) {
					this.List.RemoveAt(pos);
				}

			}
		}

		private void OnBeforeTextMarkerAdded(VsTextMarker marker)
		{
			if (TextMarkerAdding!=null)
				TextMarkerAdding(this, new TextMarkerEventArgs(marker));
		}

		private void OnTextMarkerAdded(VsTextMarker marker)
		{
			if (TextMarkerAdded!=null)
				TextMarkerAdded(this, new TextMarkerEventArgs(marker));
		}

		private void OnTextMarkerRemoved(VsTextMarker marker)
		{
			if (TextMarkerDeleted!=null)
				TextMarkerDeleted(this, new TextMarkerEventArgs(marker));
		}

		internal void OnTextMarkerChanged(VsTextMarker marker)
		{
			if (TextMarkerChanged != null)
				TextMarkerChanged(this, new TextMarkerEventArgs(marker));
		}
		
		public event EventHandler<TextMarkerEventArgs> TextMarkerAdding;
		public event EventHandler<TextMarkerEventArgs> TextMarkerAdded;
		public event EventHandler<TextMarkerEventArgs> TextMarkerChanged;
		public event EventHandler<TextMarkerEventArgs> TextMarkerDeleted;

		private CollectionItemsComparer searchComparer;
		private VsCoreEditorPane editor;

	    private class CollectionItemsComparer : IComparer
		{
			/// <summary>
			/// x is a group from the list and y the line being searched for; the sign of the first
			/// marker's Top minus that line gives the ordering.
			/// </summary>
			public int Compare(object x, object y)
			{
				IList list = (IList)x;
				if (list.Count == 0)
					return -1;
				VsTextMarker textMarker = (VsTextMarker)list[0];
				int top = (int)y;
				return textMarker.TextSpan.Top - top;
			}
		}
	}
}
