/*
 * Adapts the managed package framework's Source to the shell's own parsed source, and supplies a
 * completion set that uses the language service's image list. TextSource finds an ISource and a
 * colorizer lexer stored as user data on the text buffer, points both lexers at the buffer's
 * lines, and keeps the source's dirty flag in step with the editor's. It also merges outlining
 * regions into the hidden-text session under a time budget. It comments or uncomments lines with a
 * "-- " prefix inside one undo unit. EditorLangPreferences is a plain pair of flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.OLE.Interop;
using Devart.Shell.LanguageService;
using Devart.Shell.Controls;
using Devart.Shell.XtraEditors;

namespace Devart.Shell.Vs
{
	public class EditorLangPreferences
	{
		public bool ProcessRegions;
		public bool ShowNavigationBar;
	}

	public class TextSource : Source
	{
		public TextSource(BaseLanguageService service, IVsTextLines textLines, Colorizer colorizer)
			: base(service, textLines, colorizer)
		{
			// Both lookups read user data attached to the buffer under fixed GUIDs; if no ISource
			// is found, the lexers are left unchanged and no Parsed handler is attached.
			source = VsHelper.GetUserData(textLines, Constants.GuidSource) as ISource;
			if (source != null)
			{
				ICodeLexer lexer = source.Lexer;
				if (lexer != null)
				{
					lexer.Strings = new StringList(textLines);
				}
				lexer = VsHelper.GetUserData(textLines, Constants.GuidColorizer) as ICodeLexer;
				if (lexer != null)
				{
					lexer.Strings = new StringList(textLines);
				}

				source.Parsed += new EventHandler(source_Parsed);
			}
		}

		private ISource source = null;

		/// <summary>
		/// Writing base.IsDirty bypasses the override below, so a finished parse clears only the
		/// editor's flag and leaves the source's own flag alone.
		/// </summary>
		private void source_Parsed(object sender, EventArgs e)
		{
			if (IsDirty)
				base.IsDirty = false;
		}

		/// <summary>
		/// Every assignment through this property reaches both the ISource, when present, and the
		/// base Source.
		/// </summary>
		public override bool IsDirty
		{
			set
			{
				if (source != null)
					source.IsDirty = value;
				base.IsDirty = value;
			}
		}

		/// <summary>
		/// Reconciles the regions already in the hidden-text session with the freshly computed
		/// list. Matches are kept and removed from allRegions, unmatched existing regions are
		/// invalidated, and whatever is left in allRegions is added.
		/// </summary>
		public override void ProcessHiddenRegions(ArrayList allRegions)
		{
			if (!OutliningEnabled)
				return;
			IVsHiddenTextSession hiddenTextSession = GetHiddenTextSession();
			IVsEnumHiddenRegions ppenum;
			TextSpan[] ptsSearch = new TextSpan[1];
			ptsSearch[0] = GetDocumentSpan();
			hiddenTextSession.EnumHiddenRegions(0x000, 25, ptsSearch, out ppenum);
			uint fetched;
			IVsHiddenRegion[] reg = new IVsHiddenRegion[1];
			int index = 0;
			ArrayList existingRegions = new ArrayList();
			ArrayList existingSpans = new ArrayList();
			while ((ppenum.Next(1, reg, out fetched) == 0) && (fetched == 1))
			{
				reg[0].GetSpan(ptsSearch);
				TextSpan ts = ptsSearch[0];
				int position = existingSpans.Count - 1;
				while (position >= 0)
				{
					TextSpan span = (TextSpan)existingSpans[position];
					if (TextSpanHelper.StartsAfterStartOf(ts, span))
						break;
					position--;
				}
				existingSpans.Insert(position + 1, ts);
				existingRegions.Insert(position + 1, reg[0]);
			}
			NewHiddenRegion region = (index >= allRegions.Count) ? new NewHiddenRegion() : (NewHiddenRegion)allRegions[index];
			int existingCount = existingRegions.Count;
			// Walks existing and new regions together, which relies on allRegions being ordered by
			// start line. Once allRegions runs out, a default-constructed region is used; its
			// empty span matches no ordinary existing span, so the remaining existing regions are
			// invalidated.
			for (int i = 0; i < existingCount; i++)
			{
				IVsHiddenRegion existingRegion = (IVsHiddenRegion)existingRegions[i];
				TextSpan existingSpan = (TextSpan)existingSpans[i];
				while (region.tsHiddenText.iStartLine < existingSpan.iStartLine)
				{
					index++;
					if (index >= allRegions.Count)
					{
						region = new NewHiddenRegion();
						break;
					}
					region = (NewHiddenRegion)allRegions[index];
				}
				// An identical span is already shown, so the new entry is dropped rather than
				// added twice.
				if (TextSpanHelper.IsSameSpan(region.tsHiddenText, existingSpan))
				{
					allRegions.RemoveAt(index);
					region = (index >= allRegions.Count) ? new NewHiddenRegion() : (NewHiddenRegion)allRegions[index];
				}
				else
				{
					existingRegion.Invalidate(1);
				}
			}
			uint startTime = (uint)Environment.TickCount;
			if (allRegions.Count > 0)
			{
				int count = allRegions.Count;
				uint maxRegionTime = (uint)this.LanguageService.Preferences.MaxRegionTime;
				int batchSize = 1000;
				NewHiddenRegion[] batch = new NewHiddenRegion[batchSize];
				uint now = (uint)Environment.TickCount;
				int next = 0;
				// Elapsed time is the absolute difference of the two tick counts in milliseconds.
				// Adding stops once it exceeds the language service's MaxRegionTime, leaving any
				// remaining regions unadded.
				while ((next < count) && ((now > startTime) ? (now - startTime) : (startTime - now)) <= maxRegionTime)
				{
					int added = 0;
					// Fills up to 1000 regions per call; a span that is not valid in this buffer
					// ends the batch early.
					while ((next < count) && (added < batchSize))
					{
						region = (NewHiddenRegion)allRegions[next];
						if (!TextSpanHelper.ValidSpan(this, region.tsHiddenText))
						{
							break;
						}
						batch[added] = region;
						next++;
						added++;
					}
					// A failing add ends the whole loop.
					if (hiddenTextSession.AddHiddenRegions(1, added, batch, null) != VSConstants.S_OK)
					{
						break;
					}
					now = (uint)Environment.TickCount;
				}
			}
			// The enumerator COM object is released once the merge finishes.
			ComUtils.ReleaseObject(ppenum);
		}

		/// <summary>
		/// Line comments use "-- " with a trailing space; DoCommentLineOperation matches this exact
		/// string.
		/// </summary>
		public override CommentInfo GetCommentFormat()
		{
			return new CommentInfo() { UseLineComments = true, LineStart = "-- ", BlockStart = "/*", BlockEnd = "*/" };
		}

		public override TextSpan CommentSpan(TextSpan span)
		{
			return DoCommentSpanOperation(span, false);
		}

		public override TextSpan UncommentSpan(TextSpan span)
		{
			return DoCommentSpanOperation(span, true);
		}

		/// <summary>
		/// Worker method for commenting/uncommenting given span.
		/// </summary>
		/// <param name="span">The span to comment/uncomment</param>
		/// <param name="uncomment">true if the operation is uncommenting</param>
		public TextSpan DoCommentSpanOperation(TextSpan span, bool uncomment)
		{
			string actionName = uncomment ? "UncommentSelection" : "CommentSelection";

			// All line edits are grouped in one compound action. It is closed as a single undo
			// step only if some line changed, and aborted when none did or when an exception
			// escapes.
			CompoundAction ca = new CompoundAction(this, actionName);

			try
			{
				int linesCommented = 0;
				span.iStartIndex = 0;
				for (int line = span.iStartLine; line <= span.iEndLine; ++line)
				{
					if (line == span.iEndLine)
					{
						if (span.iStartLine != span.iEndLine &&	// Are on different lines then...
							span.iEndIndex == 0)				// and no chars on last line, so we're done.
						{
							continue;
						}
						else
						{
							span.iEndIndex = -1;		// Reset to last char on last line.
						}
					}

					if (DoCommentLineOperation(line, uncomment))
					{
						// Only a line with text got commented/uncommented.
						linesCommented++;
					}

					// In general, reset to end of each successive line;
					// Note, including last line here.
					if (span.iEndIndex < 0)
					{
						GetTextLines().GetLengthOfLine(line, out span.iEndIndex);
					}
				}

				if (linesCommented != 0)
				{
					ca.Close();
				}
				else
				{
					ca.Abort();
				}
			}
			catch
			{
				ca.Abort();
				throw;
			}
			return span;
		}

		/// <summary>
		/// Default implementation of line commenting/uncommenting.
		/// </summary>
		/// <param name="line">The 0 relative line number.</param>
		/// <param name="uncomment">true if commented else false</param>
		/// <returns>true if the specified line was commented/uncommented; false if this function elected to do nothing for that line.</returns>
		public bool DoCommentLineOperation(int line, bool uncomment)
		{
			// Lines that are empty or only whitespace are left as they are and do not count as
			// changed.
			int firstNonWS = ScanToNonWhitespaceChar(line);
			if (firstNonWS < 0)
				return false;
			int lineLen;
			GetTextLines().GetLengthOfLine(line, out lineLen);
			string buf;
			GetTextLines().GetLineText(line, 0, line, lineLen, out buf);

			IVsTextLines pBuffer = GetTextLines();

			string lineStart = GetCommentFormat().LineStart;
			int lineStartLen = lineStart.Length;
			// Uncommenting needs the exact prefix at the first non-blank character and removes it
			// there, so "  -- x" becomes "  x". Commenting puts the prefix at column 0, so "  x"
			// becomes "--   x".
			if (uncomment == true)
			{
				// at least have to fit comment + something
				if (buf.Length - firstNonWS < lineStartLen ||
					 buf.Substring(firstNonWS, lineStartLen) != lineStart)
					return false;
				buf = buf.Remove(firstNonWS, lineStartLen);
			}
			else
			{
				buf = lineStart + buf;
			}
			TextSpan[] pCommentSpan = new TextSpan[1];
			// The whole line is replaced through a BSTR, which is freed in finally even if
			// ReplaceLines throws.
			IntPtr bstr = Marshal.StringToBSTR(buf);
			try
			{
				pBuffer.ReplaceLines(line, 0, line, lineLen, bstr, buf.Length, pCommentSpan);
			}
			finally
			{
				if (bstr != IntPtr.Zero)
				{
					Marshal.FreeBSTR(bstr);
					bstr = IntPtr.Zero;
				}
			}
			return true;
		}

		public override CompletionSet CreateCompletionSet()
		{
			return new CustomCompletionSet(LanguageService.GetImageList(), this);
		}

		/// <summary>
		/// When no method tip is showing yet, the buffer's ISource is parsed first, so the base
		/// class builds the tip from a fresh parse.
		/// </summary>
		public override void MethodTip(IVsTextView textView, int line, int index, TokenInfo info)
		{
			if (!MethodData.IsDisplayed)
			{
				IVsTextLines buffer;
				textView.GetBuffer(out buffer);
				if (buffer != null)
				{
					ISource _source = VsHelper.GetUserData(buffer, Constants.GuidSource) as ISource;
					if (_source != null)
					{
						_source.Parse();
					}
				}
			}
			base.MethodTip(textView, line, index, info);
		}
	}

	public class CustomCompletionSet : CompletionSet
	{
		private Microsoft.VisualStudio.Package.LanguageService langService;

		public CustomCompletionSet(System.Windows.Forms.ImageList images, Source src)
			: base(images, src)
		{
			langService = src.LanguageService;
		}

		/// <summary>
		/// Prefers the language service's current image list handle and returns 0 for success; only
		/// when it has none does the base image list answer.
		/// </summary>
		public override int GetImageList(out IntPtr phImages)
		{
			System.Windows.Forms.ImageList imageList = langService.GetImageList();
			if (imageList != null)
			{
				phImages = imageList.Handle;
				return 0;
			}
			return base.GetImageList(out phImages);
		}

		/// <summary>
		/// Dispose only closes the completion set.
		/// </summary>
		public override void Dispose()
		{
			Close();
		}
	}
}
