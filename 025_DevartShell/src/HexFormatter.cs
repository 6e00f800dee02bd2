/*
 * Turns a byte array into hex-dump text on a background thread and reports it through two events.
 * Each row holds an address, 16 bytes in hex split into two columns, and the same bytes as
 * characters; the width properties describe exactly this layout. Format stops any running worker
 * before starting a new one. The worker keeps checking the abort flag and whether it is still the
 * current thread, so a superseded run publishes nothing.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Devart.Shell
{
  internal sealed class HexFormatter: IDisposable
  {
    #region Data Fields
    private byte
      spacesAfterAddress = 2,
      spacesBetweenHexCols = 2,
      spacesBeforeText = 2,
      spacesBetweenBytes = 1,
      rowBytesCount = 16,
      columnBytesCount = 8,
      pageLinesCount = 100;

    private int addressWidth;
    private char substitutionChar = '.';
    private byte[] data;
    private string formattedText = String.Empty;
    private volatile Thread formatterThread;
    private bool formatDone;
    private bool formatAborted;

    private EventHandler pageFormatHandler;
    private EventHandler dataFormatHandler;
    #endregion
    #region Properties
    public byte SpacesAfterAddress
    {
      get { return spacesAfterAddress; }
    }

    public byte SpacesBetweenHexCols
    {
      get { return spacesBetweenHexCols; }
    }

    public byte SpacesBeforeText
    {
      get { return spacesBeforeText; }
    }

    public byte SpacesBetweenBytes
    {
      get { return spacesBetweenBytes; }
    }

    public byte RowBytesCount
    {
      get { return rowBytesCount; }
    }

    public byte ColumnBytesCount
    {
      get { return columnBytesCount; }
    }

    public int AddressWidth
    {
      get { return addressWidth; }
    }

    public byte ColumnsCount
    {
      get { return (byte)(RowBytesCount / ColumnBytesCount); }
    }

    /// <summary>
    /// Defaults: 16*2 + 2 + 1*7*2 + 2 = 50 characters, covering the byte cells, the extra column
    /// gap and the gap before the text.
    /// </summary>
    public byte HexPartWidth
    {
      get { return (byte)(RowBytesCount * 2 + SpacesBetweenHexCols + SpacesBetweenBytes * (ColumnBytesCount - 1) * ColumnsCount + SpacesBeforeText); }
    }

    public byte TxtPartWidth
    {
      // 16 characters plus the newline; RowWidth is then 2 + 2 + 50 + 18 = 72 for two-digit
      // addresses with a two-character newline.
      get { return (byte)(RowBytesCount + Environment.NewLine.Length); }
    }

    public byte RowWidth
    {
      get { return (byte)(addressWidth + spacesAfterAddress + HexPartWidth + TxtPartWidth); }
    }

    public string FormattedText
    {
      get { return formattedText; }
    }

    public bool FormatDone
    {
      get { return formatDone && !formatAborted; }
    }
    #endregion

    public HexFormatter()
    {
    }

    public void Dispose()
    {
      StopFormatting();
    }

    public void Format(byte[] data)
    {
      // Null or empty data completes at once with empty text, without a worker thread.
      StopFormatting();
      formatDone = false;
      formattedText = String.Empty;
      if (data == null || data.Length == 0)
      {
        formatDone = true;
        OnDataFormatted(EventArgs.Empty);
        return;
      }

      this.data = data;
      formatterThread = new Thread(new ThreadStart(Begin));
      formatterThread.Name = "HexFormatter";
      formatterThread.CurrentCulture = ServiceManager.CultureInfo;
      formatterThread.Start();
    }

    /// <summary>
    /// Sets the abort flag, then spins only while the worker's state is Running; any other state
    /// ends the wait.
    /// </summary>
    public void StopFormatting()
    {
      formatAborted = true;
      if (formatterThread != null)
        while (formatterThread.ThreadState == System.Threading.ThreadState.Running);
    
      formatterThread = null;
      formatAborted = false;
    }

    #region Events
    public event EventHandler PageFormatDone
    {
      add { pageFormatHandler += value; }
      remove { pageFormatHandler -= value; }
    }

    public event EventHandler DataFormatDone
    {
      add { dataFormatHandler += value; }
      remove { dataFormatHandler -= value; }
    }
    #endregion

    private void Begin()
    {
      try
      {
        byte[] data = this.data;
        int textLength = data.Length;
        addressWidth = GetAddressWidth(textLength);
        // e.g. 20 bytes with RowWidth 72: 72 * 2 = 144.
        int bufferSize = RowWidth * (int)Math.Ceiling((double)textLength / (double)RowBytesCount);

        // With address width 2 this yields "{0,-4:X2}", so address 0x10 prints as "10" padded to 4
        // characters; byte cells use "{0,-3:X2}", such as "0A ".
        string addressFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X{1}}}",
          addressWidth + spacesAfterAddress, addressWidth);
        string spacesFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
          spacesBetweenHexCols - spacesBetweenBytes);
        string txtSpacesFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
          spacesBeforeText - spacesBetweenBytes);
        string fieldFormatHex = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X2}}", spacesBetweenBytes + 2);

        StringBuilder formattedLine = new StringBuilder(bufferSize);
        StringBuilder hexLine = new StringBuilder(HexPartWidth);
        StringBuilder txtLine = new StringBuilder(TxtPartWidth);
        int i = -1, bytesCount = 0, lineCount = 0, columnCount = 0;

        while (++i < textLength && !formatAborted && formatterThread == Thread.CurrentThread)
        {
          hexLine.AppendFormat(fieldFormatHex, data[i]);
          char ch = Encoding.ASCII.GetChars(data, i, 1)[0];
          txtLine.Append(CheckSubstitution(ch));
          columnCount++;
          
          if (++bytesCount == rowBytesCount)
          {
            // i - 15 is the row's first byte when a row holds 16 bytes.
            formattedLine.AppendFormat(addressFormat, i - 15);
            hexLine.AppendFormat(txtSpacesFormat, "");
            formattedLine.Append(hexLine.ToString());
            hexLine.Remove(0, hexLine.Length);
            txtLine.Append(Environment.NewLine);
            formattedLine.Append(txtLine.ToString());
            txtLine.Remove(0, txtLine.Length);
            // lineCount is never reset, so the page event fires once, at the 100th row, with the
            // text built so far.
            if (++lineCount == pageLinesCount)
            {
              formattedText = formattedLine.ToString();
              OnPageFormatted(EventArgs.Empty);
            }
            bytesCount = 0;
            columnCount = 0;
          }
          else if (columnCount == columnBytesCount)
          {
            // The 8th byte gets the extra column gap; the 16th takes the row branch above instead.
            hexLine.AppendFormat(spacesFormat, "");
            columnCount = 0;
          }
        }
        if (formatAborted || formatterThread != Thread.CurrentThread)
        {
          // Only a run that is still current clears the text, so a newer run's output is left
          // alone.
          if (formatterThread == Thread.CurrentThread)
            formattedText = String.Empty;
          return;
        }
        // Short last row: its address is its first byte (20 bytes gives 20 - 4 = 16). Hex is
        // padded to the builder's capacity, created as HexPartWidth, so the text part lines up; no
        // newline follows.
        if (hexLine.Length > 0)
        {
          formattedLine.AppendFormat(addressFormat, textLength - txtLine.Length);
          string format = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
            hexLine.Capacity - hexLine.Length);
          hexLine.AppendFormat(format, "");
          formattedLine.Append(hexLine.ToString());
          hexLine.Remove(0, hexLine.Length);
          formattedLine.Append(txtLine.ToString());
          txtLine.Remove(0, txtLine.Length);
        }
        formatDone = true;
        formattedText = formattedLine.ToString();
        OnDataFormatted(EventArgs.Empty);
      }
      catch (System.OutOfMemoryException ex)
      {
        // OutOfMemoryException goes to the application's exception handler on the UI thread as a
        // message exception, which shows its message.
        MessageException error = new MessageException(ErrorsRes.OutOfMemoryMessage, ex);
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.BeginInvoke(new ThreadStart(delegate { ServiceManager.HandleException(this, error); }), null);
        else
          ServiceManager.HandleException(this, error);
      }
    }

    private void OnPageFormatted(EventArgs e)
    {
      if (!formatAborted && pageFormatHandler != null)
      {
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.Invoke(pageFormatHandler, new object[] { this, e });
        else
          pageFormatHandler(this, e);
      }
    }

    private void OnDataFormatted(EventArgs e)
    {
      if (!formatAborted && dataFormatHandler != null)
      {
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.Invoke(dataFormatHandler, new object[] { this, e });
        else
          dataFormatHandler(this, e);
      }
      // Cleared after the handlers, so FormatDone is true only while they run.
      formatDone = false;
    }

    private static byte GetAddressWidth(int length)
    {
      // Two hex digits up to 255 bytes, four up to 65535, otherwise eight.
      if (length <= Byte.MaxValue)
        return 2;

      if (length <= UInt16.MaxValue)
        return 4;

      return 8;
    }

    private char CheckSubstitution(char ch)
    {
      byte b = Encoding.ASCII.GetBytes(new char[1] { ch })[0];
      // Control codes below 32 become '.'; since ASCII encoding yields at most 127, codes 32 to
      // 127 pass unchanged.
      if (b < 32 || b > 127)
        return substitutionChar;
      return ch;
    }
  }
}
