/*
 * Shows a byte array as read-only hex-dump text, in which each row has an address, a hex part and
 * a text part, and tracks the caret as a byte offset rather than a character position. Setting
 * Data decodes the bytes into originalText, resets the caret and hands the bytes to HexFormatter,
 * whose done events put the formatted text into the control. Key, mouse and selection handlers
 * convert a character position to a byte with GetCaretPosByCharOffset, and convert back with
 * GetCaretPosByByteOffset and GotoOffset. Find searches the decoded text and, when the query
 * parses as hex, the raw bytes as well; PerformSearch merges the two result streams and
 * SetSelection paints line-style markers over both parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Devart.Shell;
using VelneNo.Editor;
using System.Windows.Forms;
using Devart.Shell.Utils;
using VelneNo.Common;
using System.Drawing;
using System.Xml;
using System.Collections;

namespace Devart.Shell
{
    /// <summary>
    /// Acts as its own search target and command target; of the Standard commands it handles only
    /// Copy.
    /// </summary>
    internal sealed class HexEditor : CustomSyntaxEdit, IHexEditor, ITextSearchProvider, ISearchable, ITargetSelection, ICommandTarget
    {
        /// <summary>
        /// Describes the caret both as a byte offset and as its place in the formatted text.
        /// symbHexOffset and symbTxtOffset are character offsets into Text for the hex part and the
        /// text part. firstTetrad tells whether the caret is on the first (high) hex digit of the
        /// byte, and inHex tells which part holds the caret.
        /// </summary>
        internal struct CaretPositionInfo
        {
            public int byteOffset;
            public int row;
            public int hexColumn;
            public int txtColumn;
            public int symbHexOffset;
            public int symbTxtOffset;
            public int selCount;
            public bool firstTetrad;
            public bool inHex;

            /// <summary>
            /// Puts the caret on byte 0, first hex digit, in the hex part. GotoOffset will then
            /// select one character.
            /// </summary>
            public void Init()
            {
                byteOffset = 0;
                row = 0;
                hexColumn = 0;
                txtColumn = 0;
                symbHexOffset = 0;
                symbTxtOffset = 0;
                selCount = 1;
                firstTetrad = true;
                inHex = true;
            }
        }

        private HexFormatter hexFormatter = new HexFormatter();
        /// <summary>
        /// Decoded copy of the data, searched by the text searcher and used to clamp search starts.
        /// </summary>
        private string originalText;
        private byte[] originalData = null;
        /// <summary>
        /// Set by PageUp and PageDown so that the next SelectionChanged snaps the scrolled caret
        /// back onto a byte.
        /// </summary>
        private bool pageChanged;
        private CaretPositionInfo caretPos = new CaretPositionInfo();
        /// <summary>
        /// Upper bound for GotoOffset; offsets at or beyond it are ignored.
        /// </summary>
        private int lastDataLength = 0;

        /*=================  SEARCH FIELDS =================*/
        private int occurrences;
        /// <summary>
        /// True while FindNext moves the selection, so HexEditor_SelectionChanged does not reset
        /// the search start in the middle of a search.
        /// </summary>
        private bool inMarkProcess;
        private FindReplaceUtils textSearcher;
        private BinarySearcher binarySearcher;
        private TextSearchOptions searchOptions;
        /*=================  SEARCH FIELDS =================*/


        public HexEditor()
            : base()
        {
            // Problems may occur as there are floating point operations inside VelneNo
            WinUtils.FixFPU();
            // A fixed-pitch font keeps the hex columns and text columns of the dump lined up.
            Font = new System.Drawing.Font("courier", 10);
            BorderStyle = VelneNo.Common.EditBorderStyle.NotSet;
            // Bytes are only viewed; caret movement is done by editor_KeyDown and GotoOffset.
            ReadOnly = true;
            Selection.Options &= ~SelectionOptions.HideNativeCaret;
            Selection.AllowedSelectionMode = VelneNo.Editor.AllowedSelectionMode.Stream;
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(HexEditor_MouseUp);
            KeyDown += new KeyEventHandler(editor_KeyDown);
            SelectionChanged += new EventHandler(HexEditor_SelectionChanged);
            VisibleChanged += new EventHandler(HexEditor_VisibleChanged);
            PopupMenu = ServiceManager.CommandBars["PopupPlainTextEditor"];
            hexFormatter.DataFormatDone += new EventHandler(DataFormatted);
            hexFormatter.PageFormatDone += new EventHandler(PageFormatted);

            // Hooked on base because this class declares its own TextChanged event of another
            // type, which hides the base event.
            base.TextChanged += new EventHandler(HexEditor_TextChanged);
        }

        public bool IsEmpty
        {
            get { return Lines.IsEmpty; }
        }

        public int Offset
        {
            get { return caretPos.byteOffset; }
            set { GotoOffset(value);  }
        }

        /// <summary>
        /// Any value that is not a byte[] is treated as no data, which gives empty text and a
        /// length of 0.
        /// </summary>
        public object Data
        {
            get { return originalData; }
            set
            {
                byte[] data = value as byte[];
                // FindNext uses text-search offsets as byte offsets, so the two agree when the
                // default encoding decodes one char per byte.
                originalText = data == null ? string.Empty : Encoding.Default.GetString(data);
                originalData = data;
                caretPos.Init();

                if (data != null)
                    lastDataLength = data.Length;
                else
                    lastDataLength = 0;

                // Text is filled in later by DataFormatted when the formatter raises
                // DataFormatDone.
                hexFormatter.Format(data);
            }
        }

        /// <summary>
        /// Raised from HexEditor_TextChanged whenever the base text changes.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        // IToolWindow-like interface implementing.
        #region IToolWindow-like implementing 
        public string ShortcutContext
        {
            get { return string.Empty; }
        }


        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke,
            CommandHandler update)
        {
            // no impl needed
        }

        /// <summary>
        /// Commands outside the Standard group are Ignored. Copy is enabled only while something is
        /// selected, and every other Standard command is hidden and reported NotImplemented.
        /// </summary>
        public CommandStatus UpdateCommand(ICommand command, object instance)
        {
            if (command.Group != "Standard")
                return CommandStatus.Ignored;

            if (command.Name == "Copy")
                command.Enabled = !Selection.IsEmpty;
            else
            {
                command.Visible = false;
                return CommandStatus.NotImplemented;
            }

            return CommandStatus.Handled;
        }

        public CommandStatus InvokeCommand(ICommand command, object instance)
        {
            if (command.Group != "Standard")
                return CommandStatus.Ignored;

            if (command.Name == "Copy")
            {
                Selection.Copy();
            }
            else
                return CommandStatus.NotImplemented;

            return CommandStatus.Handled;
        }
        #endregion IToolWindow-like implementing


        #region ICommandTarget Members

        public TextSearchOptions Options
        {
            get
            {
                return searchOptions;
            }
            set
            {
                searchOptions = value;
            }
        }

        /// <summary>
        /// FindAll is advertised, but the override below returns false without searching.
        /// </summary>
        public override FindReplaceOperations SupportedOperations
        {
            get { return FindReplaceOperations.Find | FindReplaceOperations.FindAll; }
        }

        public override string DocumentMoniker
        {
            get { return null; }
        }

        public override string DocumentView
        {
            get { return null; }
        }

        public override Guid EditorFactoryId
        {
            get { return Guid.Empty; }
        }

        public override ITargetSelection TargetSelection
        {
            get { return this; }
        }

        public override void Release()
        {
        }

        public override bool FindAll(string text, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
        {
            return false;
        }

        /// <summary>
        /// Starts a new search from the caret's current byte. The query is always searched as
        /// literal text in originalText. Unless the Xml option is set, it is also parsed as hex
        /// and, if that succeeds, searched in the raw bytes; for example "4A6F" looks for the bytes
        /// 0x4A 0x6F as well as for the text "4A6F".
        /// </summary>
        public override bool Find(string what, TextSearchOptions options, Regex expression)
        {
            binarySearcher = null;
            occurrences = 0;
            searchOptions = options;
            byte[] pattern;

            if ((options & TextSearchOptions.Xml) == 0)
            {
                pattern = GetBinaryData(what);
                if (pattern != null)
                    binarySearcher = new BinarySearcher(originalData, pattern, options);
            }

            textSearcher = new FindReplaceUtils(what, originalText, options, expression);
            // Turns the current character selection into a byte offset so the search starts where
            // the user left the caret.
            GetCaretPosByCharOffset();
            ResetSearch(caretPos.byteOffset);
            return FindNext();
        }

        /// <summary>
        /// Takes the next merged hit, turns its byte range into hex-part points and selects it. A
        /// zero-length hit is widened to one byte so that something is highlighted. When nothing is
        /// found, the searcher reports finished (or not found if this round had no hits), and the
        /// start is reset so the next call begins again from the original start.
        /// </summary>
        public override bool FindNext()
        {
            // The finally block clears this flag even if searching or selecting throws.
            inMarkProcess = true;

            try
            {
                // Removes the previous hit's markers before new ones are painted.
                ClearSelectionStyles();
                ITextAddress result = PerformSearch();

                if (result != null)
                {            
                    caretPos.byteOffset = result.StartOffset;
                    GetCaretPosByByteOffset();
                    Point first = new Point(caretPos.hexColumn, caretPos.row);
                    if (result.StartOffset == result.EndOffset)
                        result.EndOffset++;
                    caretPos.byteOffset = result.EndOffset;
					GetCaretPosByByteOffset();
                    // The end point is one column before the hex digits of the byte at EndOffset.
                    Point second = new Point(caretPos.hexColumn - 1, caretPos.row);
                    result.TextSpan = new TextSpan(first, second);
                    SetSelection(result);
                    occurrences++;
                    return true;
                }
                textSearcher.ProcessResult(occurrences > 0 ? SearchStatus.SearchFinished : SearchStatus.NotFound);
                ResetSearch(textSearcher.StartOffset);
                return false;
            }
            finally
            {
                inMarkProcess = false;
            }
        }

        public override int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious)
        {
            return 0;
        }

        public override bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
        {
            return false;
        }

        public override int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options,
            Regex expression, IList<ISearchResult> results)
        {
            return 0;
        }

        #endregion ICommandTarget Members

        /// <summary>
        /// Clears the hit count, so PerformSearch restarts both searchers. Starts past the end are
        /// clamped to the last index; for example, a start of 12 on a 10-char text becomes 9. The
        /// binary start is clamped only when data exists.
        /// </summary>
        private void ResetSearch(int startOffset)
        {
            occurrences = 0;
            textSearcher.StartOffset = (startOffset >= originalText.Length) ? (originalText.Length - 1) : startOffset;
            if (binarySearcher != null)
                binarySearcher.StartPosition = (originalData != null && startOffset >= originalData.Length)
                    ? (originalData.Length - 1) : startOffset;
        }

        /// <summary>
        /// Each searcher keeps its last result in SearchResult, and GetFirst is the call used here
        /// to step a searcher. On the first call of a round both searchers are stepped and the
        /// nearer hit wins. Later calls step only the searcher whose result was just returned,
        /// because it lies first in the search direction or because the other searcher has
        /// BoundPassed set, and then merge again. When only one searcher has a result, that
        /// searcher is stepped and its result is returned directly.
        /// </summary>
        private ITextAddress PerformSearch()
        {
            ITextAddress textResult, byteResult;
            ITextAddress correctResult = null;

            textResult = textSearcher.SearchResult;
            byteResult = binarySearcher == null ? null : binarySearcher.SearchResult;

            if (occurrences == 0)
            {
                textResult = textSearcher.GetFirst();
                byteResult = binarySearcher == null ? null : binarySearcher.GetFirst();
                correctResult = GetCorrectResult();
            }
            else
            {
                if (byteResult == null)
                {
                    correctResult = textSearcher.GetFirst();
                }
                else if (textResult == null && byteResult != null)
                {
                    correctResult = binarySearcher.GetFirst();
                }
                else if (textResult != null && byteResult != null)
                {
                    if (textSearcher.BoundPassed && !binarySearcher.BoundPassed)
                    {
                        binarySearcher.GetFirst();
                    }
                    else if (binarySearcher.BoundPassed && !textSearcher.BoundPassed)
                    {
                        textSearcher.GetFirst();
                    }
                    else if (((searchOptions & TextSearchOptions.Backwards) == 0 &&
                            byteResult.StartOffset < textResult.StartOffset) ||
                        ((searchOptions & TextSearchOptions.Backwards) != 0 &&
                            byteResult.StartOffset > textResult.StartOffset))
                    {
                        binarySearcher.GetFirst();
                    }
                    else
                    {
                        textSearcher.GetFirst();
                    }
                    correctResult = GetCorrectResult();
                }
            }
            return correctResult;
        }
        
        /// <summary>
        /// Picks between the text hit and the byte hit. A missing hit loses, and a searcher with
        /// BoundPassed set loses to one without it. Otherwise, searching forward returns the
        /// smaller start and searching backward the larger; ties go to the text hit. For example,
        /// going forward with a text hit at 40 and a byte hit at 12, the byte hit is returned.
        /// </summary>
        private ITextAddress GetCorrectResult()
        {
            ITextAddress textResult = textSearcher.SearchResult;
            ITextAddress byteResult = binarySearcher == null ? null : binarySearcher.SearchResult;

            if (textResult == null)
                return byteResult;
            if (byteResult == null)
                return textResult;

            if (textSearcher.BoundPassed && !binarySearcher.BoundPassed)
                return byteResult;
            if (binarySearcher.BoundPassed && !textSearcher.BoundPassed)
                return textResult;

            if ((searchOptions & TextSearchOptions.Backwards) == 0)
            {
                if (Math.Min(textResult.StartOffset, byteResult.StartOffset) != textResult.StartOffset)
                    return byteResult;
                return textResult;
            }
            else
            {
                if (Math.Max(textResult.StartOffset, byteResult.StartOffset) != textResult.StartOffset)
                    return byteResult;
                return textResult;
            }
        }

        /// <summary>
        /// Walks backwards so that removing styles does not shift the entries still to be visited.
        /// </summary>
        private void ClearSelectionStyles()
        {
            if (Source.LineStyles == null)
                return;         
            
            for (int i = Source.LineStyles.Count - 1; i >= 0; i--)
            {
                ILineStyle lineStyle = Source.LineStyles[i];
                Source.LineStyles.RemoveLineStyle(lineStyle.Line);  
            }
        }

        /// <summary>
        /// Highlights one hit in both parts. A hit on one row gets one hex marker and one text
        /// marker. A hit spanning several rows gets a pair of markers for each row: the first row
        /// runs from the start byte to the row's last byte, middle rows are covered whole, and the
        /// last row runs from the row's first byte to EndOffset.
        /// </summary>
        private void SetSelection(ITextAddress fullAddress)
        {
            Rectangle selSpan = fullAddress.TextSpan.ToRect();
            // Moves the caret to the hit's first hex column.
            Position = selSpan.Location;

            if (selSpan.Height == 0) // single row
            {           
                AddMarker(selSpan, TextMarkerType.HexSelected);
                caretPos.byteOffset = fullAddress.StartOffset;
                GetCaretPosByByteOffset();
                Point startTxtPoint = new Point(caretPos.txtColumn, caretPos.row);
                caretPos.byteOffset = fullAddress.EndOffset;
                GetCaretPosByByteOffset();
                Point endTxtPoint = new Point(caretPos.txtColumn, caretPos.row);
                AddMarker(new Rectangle(startTxtPoint, new Size(endTxtPoint.X - startTxtPoint.X, endTxtPoint.Y - startTxtPoint.Y)),
                    TextMarkerType.TxtSelected);
            }
            else // multiple rows
            {
                Point selStartHex;
                Point selStartTxt;
                Size selSizeHex;
                Size selSizeTxt;

                int startIndent;
                for (int i = 0; i <= selSpan.Height; i++)
                {
                    if (i == 0)
                    {
                        caretPos.byteOffset = fullAddress.StartOffset;
                        GetCaretPosByByteOffset();
                        selStartTxt = new Point(caretPos.txtColumn, selSpan.Y);

                        // Points at the row's last byte; for example, with 16 bytes per row and
                        // StartOffset 37, the indent is 6 and the target is byte 47.
                        startIndent = fullAddress.StartOffset % hexFormatter.RowBytesCount + 1;
                        caretPos.byteOffset = fullAddress.StartOffset + (hexFormatter.RowBytesCount - startIndent);
                        GetCaretPosByByteOffset();
                        selStartHex = new Point(selSpan.X, selSpan.Y);

                        // The +2 covers both hex digits of the row's last byte, and the +1
                        // includes its text character.
                        selSizeHex = new Size(caretPos.hexColumn - selStartHex.X + 2, 0);
                        selSizeTxt = new Size(caretPos.txtColumn - selStartTxt.X + 1, 0);    
                    }
                    else if (i == selSpan.Height)
                    {
                        // First byte of the last row; for example, EndOffset 70 with 16 bytes per
                        // row gives 64.
                        startIndent = fullAddress.EndOffset % hexFormatter.RowBytesCount;
                        caretPos.byteOffset = fullAddress.EndOffset - startIndent;
                        GetCaretPosByByteOffset();
                        selStartHex = new Point(caretPos.hexColumn, selSpan.Y + i);
                        selStartTxt = new Point(caretPos.txtColumn, selSpan.Y + i);
                        // The hex marker on the last row ends at the end point set up by FindNext.
                        selSizeHex = new Size(selSpan.Right - caretPos.hexColumn, 0);
                        caretPos.byteOffset = fullAddress.EndOffset;
                        GetCaretPosByByteOffset();
                        selSizeTxt = new Size(caretPos.txtColumn - selStartTxt.X, 0);
                    }
                    else
                    {
                        // Only the columns of this position are used, and they are the same for
                        // every row; the row comes from selSpan.Y + i.
                        int startByteOfTheRow = (selSpan.Location.Y + i + 1) * hexFormatter.RowBytesCount;
                        caretPos.byteOffset = startByteOfTheRow;
                        GetCaretPosByByteOffset();
                        selStartHex = new Point(caretPos.hexColumn, selSpan.Y + i);
                        selStartTxt = new Point(caretPos.txtColumn, selSpan.Y + i);
                        caretPos.byteOffset = startByteOfTheRow + hexFormatter.RowBytesCount - 1;
                        GetCaretPosByByteOffset();
                        selSizeHex = new Size(caretPos.hexColumn - selStartHex.X + 2, 0);
                        selSizeTxt = new Size(caretPos.txtColumn - selStartTxt.X, 0);
                    }
                    AddMarker(new Rectangle(selStartHex, selSizeHex), TextMarkerType.HexSelected);
                    AddMarker(new Rectangle(selStartTxt, selSizeTxt), TextMarkerType.TxtSelected);
                }
            }
        }


        /// <summary>
        /// Finds the line style registered under the marker type's name and applies it to the range
        /// from the rectangle's corner to its right and bottom edges. Markers built here have
        /// height 0, so each stays on one row.
        /// </summary>
        private void AddMarker(Rectangle span, TextMarkerType markerType)
        {
            int markerId = LineStyles.IndexOfName(markerType.ToString());
            VelneNo.Common.Range span1 = new VelneNo.Common.Range(span.Location, new Point(span.Right, span.Bottom));
            Source.LineStyles.SetLineStyle(span1, 1, markerId);
        }

        /// <summary>
        /// Reads the input as pairs of hex digits. An odd length or any pair that does not parse
        /// returns null, which turns the binary search off; for example, "0aFF" gives 0x0A 0xFF,
        /// while "0aF" and "zz" give null.
        /// </summary>
        private static byte[] GetBinaryData(string input)
        {
            if (input.Length % 2 != 0)
                return null;

            byte[] data = new byte[input.Length / 2];

            try
            {
                for (int i = 0; i < data.Length; i++)
                    data[i] = byte.Parse(input.Substring(i * 2, 2),
                        System.Globalization.NumberStyles.AllowHexSpecifier,
                        System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                data = null;
            }
            catch (ArgumentException)
            {
                data = null;
            }
            return data;
        }
        
        #region ITargetSelection Members

        /// <summary>
        /// Always reports an empty selection to the search framework, whatever the editor shows.
        /// </summary>
        bool ITargetSelection.IsEmpty
        {
            get { return true; }
        }

        /// <summary>
        /// Holds a single subscriber: add replaces it, and remove clears it whatever delegate is
        /// passed in.
        /// </summary>
        private EventHandler externalSelectionHandler;
        public override event EventHandler TargetSelectionChanged
        {
            add
            {
                externalSelectionHandler = value;
            }
            remove
            {
                externalSelectionHandler = null;
            }
        }
        #endregion

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal by
        /// target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                hexFormatter.DataFormatDone -= new EventHandler(DataFormatted);
                hexFormatter.PageFormatDone -= new EventHandler(PageFormatted);
                hexFormatter.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Collapses the selection to a character position, with no length.
        /// </summary>
        private void MoveToChar(int position)
        {
            Selection.Clear();
            Selection.SelectionStart = position;
            Selection.SelectionLength = 0;
        }

        /// <summary>
        /// Fills in the row, the hex and text columns, and the character offsets for
        /// caretPos.byteOffset. The hex column adds 2 digits plus the byte gap for each earlier
        /// byte in the row, and an extra gap after each full column group. For example, with
        /// AddressWidth 8, SpacesAfterAddress 2, SpacesBetweenBytes 1, ColumnBytesCount 8,
        /// SpacesBetweenHexCols 2 and 16 bytes per row, byte 19 is row 1, index 3, so the hex
        /// column is 10 + 3*3 = 19, while index 9 gives 10 + 9*3 + 1 = 38.
        /// </summary>
        private void GetCaretPosByByteOffset()
        {
            byte textRowWidth = hexFormatter.RowWidth;
            caretPos.row = (int)Math.Floor((double)caretPos.byteOffset / hexFormatter.RowBytesCount);
            int byteOffset = caretPos.byteOffset % hexFormatter.RowBytesCount;
            caretPos.hexColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress;
            byte i = 0;
            while (i < byteOffset)
            {
                caretPos.hexColumn += 2 + hexFormatter.SpacesBetweenBytes;
                if ((++i % hexFormatter.ColumnBytesCount) == 0)
                    caretPos.hexColumn += hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes;
            }
            caretPos.txtColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress
                + hexFormatter.HexPartWidth + byteOffset;
            // The character offset moves one further when the caret is on the second hex digit.
            caretPos.symbHexOffset = textRowWidth * caretPos.row
                + caretPos.hexColumn + (caretPos.firstTetrad ? 0 : 1);
            caretPos.symbTxtOffset = textRowWidth * caretPos.row + caretPos.txtColumn;
        }

        /// <summary>
        /// Does the inverse of GetCaretPosByByteOffset for the current SelectionStart. A column in
        /// the address area maps to the row's first byte. A column in the hex area is walked digit
        /// by digit to find the byte and the digit. A column in the text area maps to the byte
        /// directly by subtracting the widths of the address and hex parts.
        /// </summary>
        private void GetCaretPosByCharOffset()
        {
            byte textRowWidth = hexFormatter.RowWidth;
            caretPos.row = (int)Math.Floor((double)Selection.SelectionStart / textRowWidth);
            int columnPosition = Selection.SelectionStart % textRowWidth;
            if (columnPosition < hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress)
            {
                caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
                caretPos.inHex = true;
                caretPos.firstTetrad = true;
                return;
            }
            // Anything left of the text part counts as the hex part, including the spaces between
            // bytes and column groups.
            if (columnPosition < textRowWidth - hexFormatter.TxtPartWidth)
            {
                caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
                byte pos = (byte)(hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress);
                byte colCount = 0;
                int xtetrad = -1;
                // Using the example widths, column 14 walks to byte 1 with firstTetrad false,
                // which is its second digit. A space between bytes maps to the second digit of the
                // byte before it.
                while (pos <= columnPosition)
                {
                    if (++xtetrad == 2 + hexFormatter.SpacesBetweenBytes)
                    {
                        colCount++;
                        xtetrad = 0;
                    }
                    caretPos.firstTetrad = (xtetrad == 0);
                    // After a full column group, the extra group gap is skipped and the group's
                    // bytes are added to byteOffset before the counters restart.
                    if (colCount == hexFormatter.ColumnBytesCount)
                    {
                        pos += (byte)(hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes);
                        caretPos.byteOffset += colCount;
                        colCount = 0;
                        xtetrad = -1;
                    }
                    else
                        pos++;
                }
                caretPos.byteOffset += colCount;
                caretPos.inHex = true;
                return;
            }
            // Text part: with the example widths and a hex part HexPartWidth wide, column 10 +
            // HexPartWidth + 5 is byte 5 of the row.
            caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount + columnPosition;
            caretPos.byteOffset -= (hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress + hexFormatter.HexPartWidth);
            caretPos.inHex = false;
        }

        /// <summary>
        /// Offsets outside the data are ignored, which keeps arrow keys from moving past either
        /// end. Select gives the control focus; the selection then covers caretPos.selCount
        /// characters at the hex digit or text character for the byte.
        /// </summary>
        private void GotoOffset(int offset)
        {
            if (offset < 0 || offset >= lastDataLength)
                return;
            caretPos.byteOffset = offset;
            GetCaretPosByByteOffset();
            Select();
            Selection.Clear();
            Selection.SelectionStart = caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset;
            Selection.SelectionLength = caretPos.selCount;
        }


        private void editor_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys not listed below set Handled back to false, so the base editor still processes
            // them.
            e.Handled = true;
            switch (e.KeyData)
            {
                case Keys.Up:
                    GotoOffset(caretPos.byteOffset - hexFormatter.RowBytesCount);
                    break;
                case Keys.Down:
                    GotoOffset(caretPos.byteOffset + hexFormatter.RowBytesCount);
                    break;
                case Keys.Left:
                    // In the hex part the caret steps one digit at a time: Left from a first digit
                    // goes to the second digit of the previous byte, and Left from a second digit
                    // goes to the first digit of the same byte.
                    if (caretPos.inHex && !e.Control)
                    {
                        caretPos.firstTetrad = !caretPos.firstTetrad;
                        GotoOffset(caretPos.byteOffset - (caretPos.firstTetrad ? 0 : 1));
                    }
                    else
                    {
                        if (caretPos.inHex) caretPos.firstTetrad = true;
                        GotoOffset(caretPos.byteOffset - 1);
                    }
                    break;
                // Right from a first digit goes to the second digit of the same byte, and Right
                // from a second digit goes to the first digit of the next byte.
                case Keys.Right:
                    if (caretPos.inHex && !e.Control)
                    {
                        caretPos.firstTetrad = !caretPos.firstTetrad;
                        GotoOffset(caretPos.byteOffset + (caretPos.firstTetrad ? 1 : 0));
                    }
                    else
                    {
                        if (caretPos.inHex) caretPos.firstTetrad = true;
                        GotoOffset(caretPos.byteOffset + 1);
                    }
                    break;
                case Keys.Tab:
                    // Switches between the hex and text parts while staying on the same byte.
                    caretPos.inHex = !caretPos.inHex;
                    GotoOffset(caretPos.byteOffset);
                    break;
                case Keys.Home:
                    caretPos.byteOffset -= caretPos.byteOffset % hexFormatter.RowBytesCount;
                    GotoOffset(caretPos.byteOffset);
                    break;
                case Keys.End:
                    // Moves to the row's last byte; on a short last row, to the last byte of the data.
                    GotoOffset(Math.Min(caretPos.byteOffset + hexFormatter.RowBytesCount - 1 - caretPos.byteOffset % hexFormatter.RowBytesCount, lastDataLength - 1));
                    break;
                // The caret is placed on its character and the base editor scrolls the page;
                // HexEditor_SelectionChanged then snaps the result onto a byte.
                case Keys.PageUp:
                case Keys.PageDown:
                    MoveToChar(caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset);
                    pageChanged = true;
                    e.Handled = false;
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }


        /// <summary>
        /// After a page scroll, a caret at the very end of the text is pulled back one character,
        /// mapped to a byte and snapped to it, keeping the part it was in before. Outside a search,
        /// any selection move makes the next FindNext start from the new byte.
        /// </summary>
        private void HexEditor_SelectionChanged(object sender, EventArgs e)
        {
            if (pageChanged)
            {
                pageChanged = false;
                bool isHex = caretPos.inHex;
                int pos = Selection.SelectionStart;
                if (pos == Text.Length && pos > 0)
                    Selection.SelectionStart = pos - 1;
                GetCaretPosByCharOffset();
                // GetCaretPosByCharOffset sets inHex from the column, so the part saved earlier is
                // restored here.
                caretPos.inHex = isHex;
                GotoOffset(caretPos.byteOffset);
            }

            if (!inMarkProcess && textSearcher != null)
            {
                GetCaretPosByCharOffset();
                ResetSearch(caretPos.byteOffset);
            }

            ClearSelectionStyles();
        }


        /// <summary>
        /// Tells the external selection subscriber, with null arguments, and stops formatting while
        /// the editor is hidden.
        /// </summary>
        private void HexEditor_VisibleChanged(object sender, EventArgs e)
        {
            if (externalSelectionHandler != null)
                externalSelectionHandler(null, null);
            
            if (!Visible)
                hexFormatter.StopFormatting();
        }

        /// <summary>
        /// Fills the text only once the formatter reports that formatting is done. If the editor
        /// has focus, the caret is put on byte 0 and focus is restored.
        /// </summary>
        private void DataFormatted(object sender, EventArgs e)
        {
            if (hexFormatter.FormatDone)
            {
                Text = hexFormatter.FormattedText;
                if (Focused)
                {
                    GotoOffset(0);
                    Focus();
                }
            }
        }

        /// <summary>
        /// Puts the formatter's current FormattedText into the control each time a page is
        /// reported.
        /// </summary>
        private void PageFormatted(object sender, EventArgs e)
        {
            Text = hexFormatter.FormattedText;
        }

        /// <summary>
        /// Re-raises the base text change through this class's own TextChanged event with fresh
        /// arguments.
        /// </summary>
        private void HexEditor_TextChanged(object sender, EventArgs args)
        {
            if (TextChanged != null)
                TextChanged(sender, new TextChangedEventArgs());
        }

        /// <summary>
        /// A click without a drag snaps the caret onto the byte under it; a dragged selection is
        /// left as it is.
        /// </summary>
        private void HexEditor_MouseUp(object sender, MouseEventArgs e)
        {
            if (Selection.IsEmpty)
            {
                GetCaretPosByCharOffset();
                GotoOffset(caretPos.byteOffset);
            }
        }
    }
}
