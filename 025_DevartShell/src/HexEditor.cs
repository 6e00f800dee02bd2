/*
 * Shows a byte array as a read-only hex dump and keeps a byte-level caret in step with the
 * underlying editor's character selection. Setting Data hands the bytes to a HexFormatter. The
 * formatter formats them off the UI thread, and its events put the resulting text into the editor.
 * Keys, clicks and paging all update the shared caretPos: GetCaretPosByByteOffset maps a byte to
 * character positions, GetCaretPosByCharOffset maps a character back to a byte, and GotoOffset
 * selects the character under the caret. Both mappings rely on the formatter's width properties
 * matching the text it produced.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.CodeDom.Compiler;
using Microsoft.VisualStudio;

using Devart.Shell.Vs;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  internal sealed class HexEditor : VsCustomSyntaxEdit, IHexEditor
  {
    /// <summary>
    /// Caret state shared by the key, mouse and selection handlers; row and the column fields count
    /// characters within one formatted row, while the symb offsets are absolute positions in the
    /// editor text.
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
      /// <summary>
      /// firstTetrad picks the high (true) or low hex digit of the byte; inHex picks the hex part
      /// or the text part of the row.
      /// </summary>
      public bool firstTetrad;
      public bool inHex;

      public void Init()
      {
        this.byteOffset = 0;
        this.row = 0;
        this.hexColumn = 0;
        this.txtColumn = 0;
        this.symbHexOffset = 0;
        this.symbTxtOffset = 0;
        this.selCount = 1;
        this.firstTetrad = true;
        this.inHex = true;
      }

    }

    #region Data Fields
    private HexFormatter hexFormatter = new HexFormatter();
    private byte[] originalData;
    private string originalText;
    private bool pageChanged;
    private CaretPositionInfo caretPos;
    private int lastDataLength;
    #endregion

    #region Constructor
    public
      HexEditor()
    {
      WinUtils.FixFPU();
      Font = new Font("courier", 10f);
      BorderStyle = VelneNo.Common.EditBorderStyle.None;
      ReadOnly = true;
      hexFormatter.DataFormatDone += new EventHandler(DataFormatted);
      hexFormatter.PageFormatDone += new EventHandler(PageFormatted);
      KeyDown += new KeyEventHandler(editor_KeyDown);
      MouseUp += new MouseEventHandler(HexEditor_MouseUp);
      SelectionChanged += new EventHandler(HexEditor_SelectionChanged);

      // The base event is subscribed explicitly because this class declares its own TextChanged
      // that hides it; the handler re-raises it as the new event.
      base.TextChanged += new EventHandler(HexEditor_TextChanged);
    }
    #endregion

    #region Properties
    public bool IsEmpty
    {
      get { return Lines.IsEmpty; }
    }

    /// <summary>
    /// Writes go through GotoOffset, so an offset outside 0..lastDataLength-1 is ignored.
    /// </summary>
    public int Offset
    {
      get { return caretPos.byteOffset; }
      set { GotoOffset(value); }
    }

    public object Data
    {
      get { return originalData; }
      set
      {
        byte[] array = value as byte[];
        this.originalText = (array == null) ? String.Empty : Encoding.Default.GetString(array);
        this.originalData = array;
        caretPos.Init();
        if (array != null)
          lastDataLength = array.Length;
        else lastDataLength = 0;
        // Formatting is asynchronous; the editor text changes later, in DataFormatted or
        // PageFormatted.
        hexFormatter.Format(array);
      }
    }
    #endregion

    public override CommandStatus UpdateCommand(ICommand command, object instance)
    {
      // Only the Standard group is handled: Copy is enabled while something is selected, and every
      // other Standard command is hidden.
      if (command.Group != "Standard")
        return CommandStatus.Unsupported;

      if (command.Name == "Copy")
      {
        command.Enabled = !Selection.IsEmpty;
        return CommandStatus.Supported;
      }

      command.Visible = false;
      return CommandStatus.Updated;
    }

    public override CommandStatus InvokeCommand(ICommand command, object instance)
    {
      if (command.Group != "Standard")
        return CommandStatus.Unsupported;

      if (command.Name == "Copy")
      {
        Selection.Copy();
        return CommandStatus.Supported;
      }

      return CommandStatus.Updated;
    }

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

    private void MoveToChar(int position)
    {
      Selection.Clear();
      Selection.SelectionStart = position;
      Selection.SelectionLength = 0;
    }

    /// <summary>
    /// Example with data up to 255 bytes (address width 2, row width 72 with a two-character
    /// newline): byte 10 is row 0, offset 10. The hex column starts at 4, and each byte adds 3. The
    /// gap after the 8th byte adds 1, giving 35. The text column is 4 + 50 + 10 = 64. The low digit
    /// adds 1 to the hex offset.
    /// </summary>
    private void GetCaretPosByByteOffset()
    {
      byte rowWidth = (byte)hexFormatter.RowWidth;

      caretPos.row = (int)Math.Floor((double)caretPos.byteOffset / (double)hexFormatter.RowBytesCount);

      int lineOffset = caretPos.byteOffset % hexFormatter.RowBytesCount;

      caretPos.hexColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress;
      byte r = 0;
      while (r < lineOffset)
      {
        caretPos.hexColumn += 2 + hexFormatter.SpacesBetweenBytes;
        if (++r % hexFormatter.ColumnBytesCount == 0)
          caretPos.hexColumn += hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes;
      }
      caretPos.txtColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress + hexFormatter.HexPartWidth + lineOffset;

      caretPos.symbHexOffset = rowWidth * caretPos.row + caretPos.hexColumn + (caretPos.firstTetrad ? 0 : 1);
      caretPos.symbTxtOffset = rowWidth * caretPos.row + caretPos.txtColumn;
    }

    /// <summary>
    /// Inverse of GetCaretPosByByteOffset, from Selection.SelectionStart. The address area maps to
    /// the row's first byte, the hex area is walked character by character, and the text area is
    /// found by subtraction. Example: character 35 of row 0 lies in the hex area (4 &lt;= 35 &lt;
    /// 54). The walk counts 8 bytes up to column 28, skips the gap, then 2 more bytes, giving byte
    /// 10 on the high digit. Character 64 gives 64 - 54 = 10 in the text area.
    /// </summary>
    private void GetCaretPosByCharOffset()
    {
      byte rowWidth = (byte)hexFormatter.RowWidth;
      caretPos.row = (int)Math.Floor((double)Selection.SelectionStart / (double)rowWidth);
      int absCol = Selection.SelectionStart % rowWidth;

      if (absCol < hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress)
      {
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
        caretPos.inHex = true;
        caretPos.firstTetrad = true;
      }
      else if (absCol < rowWidth - hexFormatter.TxtPartWidth)
      {
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
        byte rCol = (byte)(hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress);
        byte col = 0;
        int i = -1;

        // i counts characters inside a 3-character byte cell; each wrap advances col, and
        // firstTetrad is true only on a cell's first character. A finished column adds its bytes
        // to byteOffset and jumps rCol over the extra gap.
        while (rCol <= absCol)
        {
          if (++i == 2 + hexFormatter.SpacesBetweenBytes)
          {
            col++;
            i = 0;
          }
          caretPos.firstTetrad = (i == 0);
          if (col == hexFormatter.ColumnBytesCount)
          {
            rCol += (byte)(hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes);
            caretPos.byteOffset += col;
            col = 0;
            i = -1;
            continue;
          }
          rCol++;
        }
        caretPos.byteOffset += col;
        caretPos.inHex = true;
      }
      else
      {
        caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount +
          absCol;
        caretPos.byteOffset -= hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress + hexFormatter.HexPartWidth;
        caretPos.inHex = false;
      }
    }

    /// <summary>
    /// Out-of-range offsets return without moving; otherwise the positions are recomputed, the
    /// control is activated, and selCount characters are selected in the current part.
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
          {
            // Without Ctrl in the hex part, Left steps one digit: from the high digit to the low
            // digit of the previous byte, or from the low digit to the high digit of the same
            // byte. Otherwise it moves a whole byte.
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
          }

        case Keys.Right:
          {
            if (caretPos.inHex && !e.Control)
            {
              caretPos.firstTetrad = !caretPos.firstTetrad;
              GotoOffset(caretPos.byteOffset + (caretPos.firstTetrad ? 1 : 0));
            }
            else
            {
              if (caretPos.inHex)
                caretPos.firstTetrad = true;
              GotoOffset(caretPos.byteOffset + 1);
            }
            break;
          }
        case Keys.Tab:
          caretPos.inHex = !caretPos.inHex;
          GotoOffset(caretPos.byteOffset);
          break;

        case Keys.Home:
          caretPos.byteOffset -= caretPos.byteOffset % hexFormatter.RowBytesCount;
          GotoOffset(caretPos.byteOffset);
          break;

        case Keys.End:
          // Last byte of the row, capped at the data end: with 25 bytes and the caret at 20, 20 +
          // (16 - 4 - 1) = 31 is cut to 24.
          GotoOffset(Math.Min(caretPos.byteOffset + (hexFormatter.RowBytesCount - caretPos.byteOffset % hexFormatter.RowBytesCount - 1), lastDataLength - 1));
          break;

        case Keys.PageDown:
        case Keys.PageUp:
          // The base editor pages from this bare caret; pageChanged makes
          // HexEditor_SelectionChanged map the new character position back to a byte.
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
      if (pageChanged)
      {
        pageChanged = false;
        bool inHex = caretPos.inHex;
        int selection = Selection.SelectionStart;
        if (selection == Text.Length && selection > 0)
          Selection.SelectionStart--;
        GetCaretPosByCharOffset();
        // GetCaretPosByCharOffset sets inHex from the column, so the part used before paging is
        // restored.
        caretPos.inHex = inHex;
        GotoOffset(caretPos.byteOffset);
      }
    }

    /// <summary>
    /// FormatDone is true during this callback because OnDataFormatted clears the flag only after
    /// its handlers return. For empty data, GotoOffset(0) is ignored.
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

    private void PageFormatted(object sender, EventArgs e)
    {
      Text = hexFormatter.FormattedText;
    }

    private void HexEditor_TextChanged(object sender, EventArgs args)
    {
      if (TextChanged != null)
      {
        TextChanged(sender, new TextChangedEventArgs());
      }
    }

    /// <summary>
    /// A plain click snaps the caret to the byte under the clicked character; positions past the
    /// data, such as a short last row's padding, are ignored by GotoOffset.
    /// </summary>
    private void HexEditor_MouseUp(object sender, MouseEventArgs e)
    {
      if (Selection.IsEmpty)
      {
        GetCaretPosByCharOffset();
        GotoOffset(caretPos.byteOffset);
      }
    }

    public event EventHandler<TextChangedEventArgs> TextChanged;

  }
}
