/*
 * Extends the managed package framework's Source and CompletionSet for a language service that
 * keeps its own parser state on the editor buffer. TextSource fetches that ISource and a colorizer
 * lexer from the buffer's user data when it is built. It gives each lexer a StringList over the
 * buffer and clears the dirty flag after each parse. It also mirrors IsDirty writes into the
 * ISource. Its other work covers three jobs: merging outlining regions with the editor's
 * hidden-text session under a time budget, toggling "-- " line comments inside one undoable
 * action, and forcing a parse before a method tip. CustomCompletionSet hands the editor the
 * language service's image list.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using System.Collections;
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using Devart.Shell.LanguageService;
using Microsoft.VisualStudio.Package;

namespace Devart.Shell.Vs
{    
	using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
	public class CmdID
	{
		public const int SyncDocOutline = 384;
		public const int InsertSnippet = 386;
		public const int SurroundWithSnippet = 387;
		public const int IDM_POPUP = 0x0001; // Popup menu identifier.
	}

	/// <summary>
	/// This class stores all GUIDs used by the Mpf part of this project.
	/// </summary>
	class GuidList
	{
		// Context menu ID
		public static readonly Guid TextEditorPopup = new Guid("84F96DFF-6A15-4a59-89E5-4C5A184479FE");
	};

	/// <summary>
	/// Two plain flags that start false.
	/// </summary>
	public class EditorLangPreferences
	{
		public EditorLangPreferences() 
		{			
		}
		
		public bool ProcessRegions;
		public bool ShowNavigationBar;
	}

    /// <summary>
    /// Holds the text buffer for a language service.
    /// </summary>
    public partial class TextSource : Microsoft.VisualStudio.Package.Source
    {        
        /// <summary>
        /// Null when the buffer carries no user data under Constants.GuidSource. Every use below
        /// checks for that.
        /// </summary>
        private Devart.Shell.LanguageService.ISource source;

        /// <summary>
        /// Constructor is overridden to accept a custom text lines and a custom colorizer objects
        /// </summary>
        public TextSource(BaseLanguageService service, IVsTextLines textLines, Microsoft.VisualStudio.Package.Colorizer colorizer) : base(service, textLines, colorizer)
        { 
            // This cast is a direct cast, so user data of another type throws
            // InvalidCastException. The colorizer lookup below uses "as" instead.
            source = (Devart.Shell.LanguageService.ISource)VsHelper.GetUserData(textLines, Constants.GuidSource);
            if (source != null)
            {
                ICodeLexer lexer = source.Lexer;
                if (lexer != null)
                    lexer.Strings = new StringList(textLines);

                // The colorizer lexer is a separate object stored under its own key. It gets its
                // own StringList over the same buffer, and only when an ISource was found.
                lexer = VsHelper.GetUserData(textLines, Constants.GuidColorizer) as ICodeLexer;
                if (lexer != null)
                    lexer.Strings = new StringList(textLines);

                // After each parse the handler clears the inherited dirty flag.
                source.Parsed += new EventHandler(source_Parsed);
            }
        }

        /// <summary>
        /// Assigns base.IsDirty directly, which skips the override below, so the ISource's own
        /// dirty flag is not reset by a parse.
        /// </summary>
        private void source_Parsed(object sender, EventArgs e)
        {
            if (IsDirty)
                base.IsDirty = false;
        }

        /// <summary>
        /// Writes go to the ISource first, then to the base class. Reads use the inherited getter.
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
        /// Overridden in order to integrate the VS editors region processing support
        /// </summary>
        public override void ProcessHiddenRegions(ArrayList allRegions)
        {
            if (!OutliningEnabled)
                return;

            // oldregions is the caller's list, not a copy, so the RemoveAt calls below shrink
            // allRegions itself. The forward-only walk below can match only if its entries are
            // ordered by start line.
            ArrayList oldregions = allRegions;

            IVsHiddenTextSession hiddenSession = GetHiddenTextSession();
            IVsEnumHiddenRegions enumeratedRegions;
            TextSpan[] enumerationSpanDoc = new TextSpan[1];
            enumerationSpanDoc[0] = GetDocumentSpan(); 
            IntPtr regionCookie = new IntPtr(25);
            // Enumerates the hidden regions the editor already has over the whole document span.
            hiddenSession.EnumHiddenRegions(0, regionCookie,
                enumerationSpanDoc, out enumeratedRegions);
            uint pceltFetched;
            IVsHiddenRegion[] hiddenRegions = new IVsHiddenRegion[1];
            int idenCount = 0;
            int mismatchCount = 0;
            int hiddenRegionCount = 0;
            int oldregionsIndex = 0;
            ArrayList sortedHiddenRegions = new ArrayList();
            ArrayList sortedHiddenSpans = new ArrayList();

            while (enumeratedRegions.Next(1, hiddenRegions, out pceltFetched) == VSConstants.S_OK && pceltFetched == 1)
            {
                // Reuses the one-element span array as the out buffer for each region's span.
                hiddenRegions[0].GetSpan(enumerationSpanDoc);
                TextSpan newSpan = enumerationSpanDoc[0];
                int index = sortedHiddenSpans.Count - 1;
                while (index >= 0)
                {
                    TextSpan ts = (TextSpan)sortedHiddenSpans[index];
                    if (TextSpanHelper.StartsAfterStartOf(newSpan, ts))
                    {
                        break;
                    }
                    index--;
                }
                sortedHiddenSpans.Insert(index + 1, newSpan);
                sortedHiddenRegions.Insert(index + 1, hiddenRegions[0]);
            }

            NewHiddenRegion curRegion = (oldregionsIndex < oldregions.Count) ? ((NewHiddenRegion)oldregions[oldregionsIndex]) : new NewHiddenRegion();
            // Merges the two sorted lists. Each existing region either matches the next requested
            // region exactly and is kept, or is invalidated. Matched requests are removed, so
            // afterwards oldregions holds only spans the editor lacks.
            for (int hiddenIndex = 0, sortedRegionsNum = sortedHiddenRegions.Count; hiddenIndex < sortedRegionsNum; ++hiddenIndex)
            {
                IVsHiddenRegion hiddenRegion = (IVsHiddenRegion)sortedHiddenRegions[hiddenIndex];
                TextSpan hiddenSpan = (TextSpan)sortedHiddenSpans[hiddenIndex];      
         
                // Skips requested regions that start on earlier lines than the current existing
                // region. If the list runs out, a fresh region stands in as the current one.
                while (curRegion.tsHiddenText.iStartLine < hiddenSpan.iStartLine)
                {
                    oldregionsIndex++;
                    if (oldregionsIndex < oldregions.Count)
                    {
                        curRegion = (NewHiddenRegion)oldregions[oldregionsIndex];
                    }
                    else
                    {
                        curRegion = new NewHiddenRegion();
                        break;
                    }
                }
                
                // An identical span keeps the existing region, so its collapsed state is
                // untouched. Removing the request leaves oldregionsIndex pointing at the next
                // entry.
                if (TextSpanHelper.IsSameSpan(curRegion.tsHiddenText, hiddenSpan))
                {
                    idenCount++;
                    oldregions.RemoveAt(oldregionsIndex);
                    curRegion = (oldregionsIndex < oldregions.Count) ? ((NewHiddenRegion)oldregions[oldregionsIndex]) : new NewHiddenRegion();
                }
                else
                {
                    mismatchCount++;
                    // Any existing region without an identical request is dropped, and the drop
                    // cannot be undone.
                    hiddenRegion.Invalidate((uint)CHANGE_HIDDEN_REGION_FLAGS.chrNonUndoable);
                }
            }

            uint startTime = (uint)Environment.TickCount;
            if (oldregions.Count > 0)
            {
                int originalNumRegions = oldregions.Count;
                uint maxTime = ((uint)LanguageService.Preferences.MaxRegionTime);
                int NEW_REGION_BLOCK_SIZE = 1000;
                NewHiddenRegion[] newRegions = new NewHiddenRegion[NEW_REGION_BLOCK_SIZE];
                uint elapsed = (uint)Environment.TickCount;
                // The outer loop continues while the absolute difference between TickCount
                // readings stays within Preferences.MaxRegionTime. Example: start 1000, now 1250,
                // limit 200 gives 250, so adding stops. Each pass sends up to 1000 regions in a
                // single call.
                for (int j = 0; j < originalNumRegions && ((elapsed > startTime) ? (elapsed - startTime) : (startTime - elapsed)) <= maxTime; elapsed = (uint)Environment.TickCount)
                {
                    int count = 0;
                    for (; j < originalNumRegions && count < NEW_REGION_BLOCK_SIZE; ++j, ++count)
                    {
                        curRegion = (NewHiddenRegion)oldregions[j];
                        // Filling stops at the first region whose span is not valid in this
                        // buffer. Only the count gathered so far is sent.
                        if (!TextSpanHelper.ValidSpan(this, curRegion.tsHiddenText))
                        {
                            break;
                        }
                        newRegions[count] = curRegion;
                        hiddenRegionCount++;
                    }                    

                    // A failed add ends the whole loop, and any regions not yet sent are left out.
                    int hr = hiddenSession.AddHiddenRegions((uint)CHANGE_HIDDEN_REGION_FLAGS.chrNonUndoable, count, newRegions, null);
                    if (hr != VSConstants.S_OK)
                    {
                        break;
                    }
                }
            }

            // Releases the COM enumerator obtained above.
            ComUtils.ReleaseObject(enumeratedRegions);
        }

        /// <summary>
        /// DoCommentLineOperation uses only LineStart. The block delimiters are used only by
        /// callers that read this format.
        /// </summary>
        public override CommentInfo GetCommentFormat()
        {
            return new CommentInfo()
            {
                UseLineComments = true,
                LineStart = "-- ",                                
                BlockStart = "/*",
                BlockEnd = "*/"            
            };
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
        /// All line edits run inside one CompoundAction, so they undo as one step. The action is
        /// closed only if some line changed. It is aborted when nothing changed or on an exception,
        /// which is then rethrown. The returned span always starts at column 0.
        /// </summary>
        public TextSpan DoCommentSpanOperation(TextSpan span, bool uncomment)
        {
            string actionText = uncomment ? "UncommentSelection" : "CommentSelection";
            CompoundAction ca = new CompoundAction(this, actionText);
            try
            {
                int countModifiedLines = 0;
                // If we end on column zero, do not comment the last line, cause user is not aware of it.
                span.iStartIndex = 0;
                for (int line = span.iStartLine; line <= span.iEndLine; ++line)
                {
                    if (line == span.iEndLine)
                    {
                        if (span.iStartLine == span.iEndLine || span.iEndIndex != 0)
                            span.iEndIndex = -1;
                        else
                            continue;
                    }
                    if (DoCommentLineOperation(line, uncomment))
                        ++countModifiedLines;
                    // Only the last line can carry the -1 marker. The length is read after that
                    // line is edited, so the returned span ends at the edited line's new end.
                    if (span.iEndIndex < 0)
                        this.GetTextLines().GetLengthOfLine(line, out span.iEndIndex);
                }
                if (countModifiedLines > 0)
                    ca.Close();
                else
                    ca.Abort();
            }
            catch (Exception)
            {
                ca.Abort();
                throw;
            }
            return span;
        }

        /// <summary>
        /// Modify one line of text.
        /// </summary>
        /// <param name="line">0-based line number</param>
        /// <param name="uncomment">true to uncomment; false to comment.</param>
        public bool DoCommentLineOperation(int line, bool uncomment)
        {
            // A line with no non-whitespace character is left alone and returns false, so it does
            // not count as modified.
            int firstchar = this.ScanToNonWhitespaceChar(line);
            if (firstchar < 0)
                return false;

            int length;
            string linetext;
            var tl = GetTextLines();
            tl.GetLengthOfLine(line, out length);
            tl.GetLineText(line, 0, line, length, out linetext);
            
            var fmt = this.GetCommentFormat();
            string comment = fmt.LineStart;

            int comlen = comment.Length;
            if (uncomment)
            {
                // The marker must sit exactly at the first non-whitespace character. Example: "
                // -- x" has firstchar 3 and comlen 3, and becomes "   x".
                if (linetext.Length - firstchar < comlen || linetext.Substring(firstchar, comlen) != comment)
                    return false;
                linetext = linetext.Remove(firstchar, comlen);
            }
            else
            {
                // The marker goes at column 0, before any indentation. "  x" becomes "--   x", and
                // uncommenting that line finds the marker at column 0 and restores "  x".
                linetext = comment + linetext;
            }
            
            TextSpan[] arrChanges = new TextSpan[1];
            // The new text replaces the whole old line from column 0 to its old length. The BSTR
            // is freed in finally even when ReplaceLines throws.
            IntPtr ptr = Marshal.StringToBSTR(linetext);
            try
            {
                tl.ReplaceLines(line, 0, line, length, ptr, linetext.Length, arrChanges);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeBSTR(ptr);
                    ptr = IntPtr.Zero;
                }
            }
            return true;
        }

        public override Microsoft.VisualStudio.Package.CompletionSet CreateCompletionSet()
        {
            // Swaps in CustomCompletionSet so completion images come from the language service.
            return new CustomCompletionSet(this.LanguageService.GetImageList(), this);
        }

        public override void MethodTip(IVsTextView textView, int line, int index, TokenInfo info)
        {
            // When no method tip is showing, the buffer's ISource is parsed first, so the base
            // call runs after a fresh parse.
            if (!MethodData.IsDisplayed)
            {
                IVsTextLines buffer;
                textView.GetBuffer(out buffer);
                if (buffer != null)
                {
                    Devart.Shell.LanguageService.ISource src = VsHelper.GetUserData(buffer, Constants.GuidSource) as Devart.Shell.LanguageService.ISource;
                    if (src != null)
                        src.Parse();
                }
            }
            base.MethodTip(textView, line, index, info);
        }
    }

    /// <summary>
    /// Modified to support images from LanguageService
    /// </summary>
    public class CustomCompletionSet : CompletionSet
    {
        /// <summary>
        /// Taken from the source in the constructor and used on every GetImageList call.
        /// </summary>
        private Microsoft.VisualStudio.Package.LanguageService langService = null;

        public CustomCompletionSet(ImageList images, Source src) : base(images, src) 
        {
            langService = src.LanguageService;
        }

        /// <summary>
        /// Returns the Win32 handle of the language service's image list. The base implementation
        /// is used only when that list is null.
        /// </summary>
        public override int GetImageList(out IntPtr phImages)
        {
            ImageList list = langService.GetImageList();
            if (list != null)
            {
                phImages = list.Handle;
                return VSConstants.S_OK;
            }
            else
                return base.GetImageList(out phImages);
        }        

        /// <summary>
        /// Dispose only calls Close and does not call base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            this.Close();
        }
    }
}
