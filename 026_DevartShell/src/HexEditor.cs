/*
 * Shows a byte array as a read-only hex dump and keeps a byte-level caret that is mirrored in both
 * the hex columns and the text column. Setting Data resets the caret and hands the bytes to a
 * HexFormatter, which builds the dump on a worker thread. The formatter raises PageFormatDone
 * after its first page of rows and DataFormatDone at the end, and both handlers copy its
 * FormattedText into the editor. Caret moves go through GotoOffset, which turns a byte offset into
 * a character offset using the formatter's fixed row layout. Mouse clicks and page scrolling go
 * the other way, through GetCaretPosByCharOffset.
 */
using System;
using System.Windows.Forms;

namespace Devart.Shell
{
  internal sealed class HexEditor : Devart.Shell.Vs.VsCustomSyntaxEdit, IHexEditor
  {
    /// <summary>
    /// Caret state shared by the two position conversions: byte offset and digit flag on one side,
    /// row, columns and absolute character offsets on the other, plus which part of the row holds
    /// the caret.
    /// </summary>
    internal struct CaretPositionInfo
    {
      /// <summary>
      /// Baytes offset
      /// </summary>
      public int byteOffset;    
      /// <summary>
      /// Caret row
      /// </summary>
      public int row;          
      /// <summary>
      /// Absolute hex part column
      /// </summary>
      public int hexColumn;    
      /// <summary>
      /// Absolute text part column
      /// </summary>
      public int txtColumn;    
      /// <summary>
      /// Absolute symbol offset (column)
      /// </summary>
      public int symbHexOffset;
      /// <summary>
      /// Absolute symbol offset in txt part
      /// </summary>
      public int symbTxtOffset;
      /// <summary>
      /// Count of selected chars inn Selection
      /// </summary>
      public int selCount;
      /// <summary>
      /// True when the caret sits on the first of the byte's two hex digits, false on the second;
      /// GetCaretPosByByteOffset adds 1 to symbHexOffset when it is false.
      /// </summary>
      public bool firstTetrad;
      /// <summary>
      /// Caret is in hex part
      /// </summary>
      public bool inHex;

      /// <summary>
      /// Resets to byte 0, first hex digit, hex part; selCount 1 makes GotoOffset highlight exactly
      /// one character.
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
    /// Data decoded with Encoding.Default; empty when Data is not a byte array.
    /// </summary>
    private string originalText;
    /// <summary>
    /// The bytes exactly as last given to Data, returned unchanged by the getter; null when no byte
    /// array was given.
    /// </summary>
    private byte[] originalData;
    /// <summary>
    /// Set by PageUp and PageDown so that the next selection change, after the base editor has
    /// scrolled, snaps the caret back onto a byte.
    /// </summary>
    private bool pageChanged;
    private CaretPositionInfo caretPos;
    /// <summary>
    /// Length of the current data, 0 for null; GotoOffset rejects offsets outside
    /// 0..lastDataLength-1, so with no data every caret move is ignored.
    /// </summary>
    private int lastDataLength;

    /// <summary>
    /// A fixed-pitch font keeps the hex and text columns aligned, since all caret arithmetic counts
    /// characters per row.
    /// </summary>
    public HexEditor()
    {
      Devart.Shell.Utils.WinUtils.FixFPU();

      Font = new System.Drawing.Font("courier", 10f);
      BorderStyle = VelneNo.Common.EditBorderStyle.None;
      ReadOnly = true;
      hexFormatter.DataFormatDone += new EventHandler(DataFormatted);
      hexFormatter.PageFormatDone += new EventHandler(PageFormatted);
      base.TextChanged += new EventHandler(HexEditor_TextChanged);
    }

    public bool IsEmpty { get { return Lines.IsEmpty; } }
    /// <summary>
    /// Reading returns the caret's byte offset; writing moves the caret there, and values outside
    /// the data are ignored.
    /// </summary>
    public int Offset { get { return caretPos.byteOffset; } set { GotoOffset(value); } }
    public object Data 
    { 
      get 
      { 
        return originalData; 
      } 
      set 
      {
        // Anything other than a byte array, including null, counts as no data: empty text, length
        // 0, and Format(null), which completes at once and raises DataFormatDone with empty text.
        byte[] tmp = value as byte[];
        originalText = tmp == null ? string.Empty : System.Text.Encoding.Default.GetString(tmp);
        originalData = tmp;
        caretPos.Init();
        if (tmp != null)
          lastDataLength = tmp.Length;
        else
          lastDataLength = 0;
        // For non-empty data the dump is built on a background thread and reaches Text later
        // through PageFormatted and DataFormatted.
        hexFormatter.Format(tmp); 
      } 
    } 

    /// <summary>
    /// Raised from HexEditor_TextChanged each time the base control's text changes.
    /// </summary>
    public event EventHandler<TextChangedEventArgs> TextChanged;

    /// <summary>
    /// Only the Standard group is considered; Copy is enabled when something is selected, and every
    /// other standard command is hidden and reported Unhandled.
    /// </summary>
    public override CommandStatus UpdateCommand(ICommand command, object instance)
    {
      if (command.Group != "Standard")
        return CommandStatus.NotSupported;

      if (command.Name == "Copy")
        command.Enabled = !Selection.IsEmpty;
      else
      {
        command.Visible = false;
        return CommandStatus.Unhandled;
      }

      return CommandStatus.Supported;      
    }
    /// <summary>
    /// Copy acts on the current selection, which after caret moves is the single highlighted hex
    /// digit or text character.
    /// </summary>
    public override CommandStatus InvokeCommand(ICommand command, object instance)
    {
      if (command.Group != "Standard")
        return CommandStatus.NotSupported;

      if (command.Name == "Copy")
        Selection.Copy();
      else
        return CommandStatus.Unhandled;

      return CommandStatus.Supported;      
    }
    /// <summary>
    /// Removing freshly created delegates works because delegate removal matches by target and
    /// method; disposing the formatter stops it before the base control is disposed.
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
    /// Moves caret to the given character position
    /// </summary>
    /// <param name="position">Character offset</param>
    private void MoveToChar(int position)
    {
      Selection.Clear();
      Selection.SelectionStart = position;
      Selection.SelectionLength = 0;
    }
    /// <summary>
    /// Computes caret line, hex column, text column and offsets of symbol
    /// </summary>
    private void GetCaretPosByByteOffset()
    {
      byte rowWidth = hexFormatter.RowWidth;
      // Row and position in the row come from the byte offset: offset 20 with 16 bytes per row
      // gives row 1, position 4.
      caretPos.row = (int)Math.Floor(((double)caretPos.byteOffset) / hexFormatter.RowBytesCount);
      int posInRow = caretPos.byteOffset % hexFormatter.RowBytesCount;

      // Caclculating position of first col
      caretPos.hexColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress;
      // Each byte takes two hex digits plus its separator, and after every full group of
      // ColumnBytesCount bytes the wider group gap is added; with a 4-character address and 2
      // spaces after it, position 4 gives 6 + 4*3 = 18 and position 9 gives 6 + 9*3 + 1 = 34.
      for (byte i = 0; i < posInRow; )
      {
        caretPos.hexColumn += 2 + hexFormatter.SpacesBetweenBytes;
        if ((++i) % hexFormatter.ColumnBytesCount == 0)
          caretPos.hexColumn += (hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes);
      }

      // Skips the address and the whole hex part (50 characters with the default settings), then
      // one character per byte: position 4 gives 4 + 2 + 50 + 4 = 60.
      caretPos.txtColumn = hexFormatter.AddressWidth +  hexFormatter.SpacesAfterAddress + 
        hexFormatter.HexPartWidth + posInRow;

      // Calculating absolute symbol offsets for SelectionStart
      // '+1' is to add F symbol (for example: byte is 04, Selection.SelectionStart
      // is set to symbol '0'. To set to the symbol '4' 'symbHexOffset' must
      // be incremended
      caretPos.symbHexOffset = rowWidth * caretPos.row + caretPos.hexColumn + 
        (caretPos.firstTetrad ? 0 : 1);
      // Every row before the current one is a full row of RowWidth characters, so row * rowWidth
      // is where the current row starts.
      caretPos.symbTxtOffset = rowWidth * caretPos.row + caretPos.txtColumn; 
    }
    /// <summary>
    /// Computes byte offset and sets boolean flag which indicate wether caret is in hex or text part
    /// </summary>
    private void GetCaretPosByCharOffset()
    {
      byte rowWidth = hexFormatter.RowWidth;
      // Inverse of GetCaretPosByByteOffset: the selection start is split into row and position in
      // the row, and the region of the row decides how the byte is found.
      caretPos.row = (int)Math.Floor(((double)Selection.SelectionStart) / rowWidth);
      int posInRow = Selection.SelectionStart % rowWidth;
      
      // if first of address part
      if (posInRow < hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress)
      {  
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
        caretPos.inHex = true;
        caretPos.firstTetrad = true;
      }
      // if in hex part
      else if (posInRow < rowWidth - hexFormatter.TxtPartWidth)
      {
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;

        // first column position
        byte firstColPos = (byte)(hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress);
        byte curByteIndInGrp = 0;
        int j = - 1;
        // Walks the hex characters one at a time: j counts characters within the current
        // three-character byte cell, firstTetrad is true only on a cell's first character, and
        // after each full group its bytes are added to byteOffset and the extra gap is skipped.
        // With a 6-character address part, posInRow 10 is the second digit of byte 1, so
        // byteOffset is row start + 1 and firstTetrad is false.
        while(firstColPos <= posInRow)
        {
          if (++j == 2 + hexFormatter.SpacesBetweenBytes)
          {
            curByteIndInGrp++;
            j = 0;            
          }

          caretPos.firstTetrad = (j == 0);

          if (curByteIndInGrp == hexFormatter.ColumnBytesCount)
          {
            firstColPos += (byte)(hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes);
            caretPos.byteOffset += curByteIndInGrp;
            curByteIndInGrp = 0;
            j = -1;
          }
          else
            firstColPos++;                    
        }
        
        caretPos.byteOffset += curByteIndInGrp;
        caretPos.inHex = true;
      }
      // if txt part
      else
      {
        // The text part has one character per byte, so subtracting the width in front of it leaves
        // the byte index; posInRow 60 with a 6-character address part gives row start + 4.
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount + posInRow;
        caretPos.byteOffset -= hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress + 
          hexFormatter.HexPartWidth;
        caretPos.inHex = false;                
      }
    }
    /// <summary>
    /// Goto character with given offset
    /// </summary>
    /// <param name="offset">Byte offset</param>
    private void GotoOffset(int offset)
    {
      // Out-of-range offsets leave caret and selection unchanged, which also stops the arrow keys
      // at both ends of the data.
      if (offset < 0 || offset >= lastDataLength)
        return;

      caretPos.byteOffset = offset;
      GetCaretPosByByteOffset();
      // Focuses the editor, then replaces the selection with a selCount-character highlight on the
      // byte's hex digit or text character, as inHex says.
      Select();
      Selection.Clear();
      Selection.SelectionStart = caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset;
      Selection.SelectionLength = caretPos.selCount;
    }

    /// <summary>
    /// Handles navigation in byte terms and marks the key handled; PageUp, PageDown and all other
    /// keys go on to the base editor.
    /// </summary>
    private void editor_KeyDown(object sender, KeyEventArgs e)
    {
      e.Handled = true;
      switch (e.KeyData)
      {
      case Keys.Up:
        GotoOffset(caretPos.byteOffset - hexFormatter.RowBytesCount);
        break;
      case Keys.Down:
        GotoOffset(caretPos.byteOffset + hexFormatter.RowBytesCount);
        break;
      // In the hex part without Ctrl, Left moves by one hex digit: from the second digit it stays
      // on the byte, from the first it goes to the previous byte's second digit. With Ctrl, or in
      // the text part, it moves a whole byte onto the first digit.
      case Keys.Left:
        if (caretPos.inHex && !e.Control)
        {
          caretPos.firstTetrad = !caretPos.firstTetrad;          
          GotoOffset(caretPos.byteOffset - (caretPos.firstTetrad ? 0 : 1));
        }
        else
        {
          if (caretPos.inHex)
            caretPos.firstTetrad = true;
          GotoOffset(caretPos.byteOffset - 1);
        }
        break;
      case Keys.Right:
        // Mirror of Left: from the first digit it moves to the same byte's second digit, from the
        // second to the next byte's first digit.
        if (caretPos.inHex && !e.Control)
        {
          caretPos.firstTetrad = !caretPos.firstTetrad;
          GotoOffset(caretPos.byteOffset + (caretPos.firstTetrad == true ? 1 : 0));
        }
        else
        {
          if (caretPos.inHex)
            caretPos.firstTetrad = true;
          GotoOffset(caretPos.byteOffset + 1);
        }
        break;
      case Keys.Tab:
        // Switches between the hex and the text view of the same byte.
        caretPos.inHex = !caretPos.inHex;
        GotoOffset(caretPos.byteOffset);
        break;
      case Keys.Home:
        // Rounds down to the row's first byte, so offset 20 becomes 16.
        caretPos.byteOffset -= (caretPos.byteOffset % hexFormatter.RowBytesCount);
        GotoOffset(caretPos.byteOffset);
        break;
      case Keys.End:
        // Moves to the last byte of the current row (offset 20 becomes 31), or of the data on a
        // short last row.
        GotoOffset(Math.Min(caretPos.byteOffset + hexFormatter.RowBytesCount -
          caretPos.byteOffset % hexFormatter.RowBytesCount - 1, lastDataLength - 1));
        break;
      case Keys.PageUp:
      case Keys.PageDown:
        // Collapses the highlight to a plain caret and lets the base editor scroll the page.
        MoveToChar(caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset);
        pageChanged = true;
        e.Handled = false;
        break;
      default:
        e.Handled = false;
        break;
      }
    }
    private void HexEditor_SelectionChanged(object sender, EventArgs e)
    {
      // Maps the scrolled character position back to a byte while keeping the hex or text part the
      // caret was in. A caret at the very end of the text would map one past the last byte, which
      // GotoOffset rejects, so it is stepped back one character.
      if (pageChanged)
      {
        pageChanged = false;
        bool tmp = caretPos.inHex;
        int selStart = Selection.SelectionStart;
        if ((selStart == Text.Length) && (selStart > 0))
          Selection.SelectionStart--;
        GetCaretPosByCharOffset();
        caretPos.inHex = tmp;
        GotoOffset(caretPos.byteOffset);
      }
    }
    private void DataFormatted(object sender, EventArgs e)
    {
      // Text is replaced only for a finished run that was not aborted; the caret goes to byte 0
      // only when the editor already has focus.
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
    private void PageFormatted(object sender, EventArgs e)
    {
      // Shows the partial dump made after the first page of rows, so large data appears before
      // formatting ends; DataFormatted later replaces it with the full text.
      Text = hexFormatter.FormattedText;
    }

    /// <summary>
    /// Relays the base control's text change through this class's own TextChanged event, with fresh
    /// arguments.
    /// </summary>
    private void HexEditor_TextChanged(object sender, EventArgs args)
    {
      if (TextChanged != null)
        TextChanged(sender, new TextChangedEventArgs());
    }

    /// <summary>
    /// A click that leaves no selection snaps the caret to the byte under it and highlights that
    /// byte.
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
