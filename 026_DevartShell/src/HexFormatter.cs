using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Threading;

namespace Devart.Shell
{

  /// <summary>
  /// Formats a byte array into hex-dump text on a background thread. It raises PageFormatDone once
  /// the first page is ready and DataFormatDone when all rows are done. Each row has an address,
  /// the hex part and the text part, ending in a newline.
  /// </summary>
  internal sealed class HexFormatter : IDisposable
  {
    //
    // Settings
    //  
    private byte spacesAfterAddress = 2;     // after row address
    /// <summary>
    /// With the defaults a row's hex part is 16 cells of 3 chars (48), plus 1 extra after the 8th
    /// byte and 1 before the text, which is 50 chars, equal to HexPartWidth.
    /// </summary>
    private byte spacesBetweenHexCols = 2;    // between hex groups in one row
    private byte spacesBeforeText = 2;         // before txt part
    private byte spacesBetweenBytes = 1;       // before each byte if it is not first byte in group
    private byte rowBytesCount = 16;          // bytes in one row
    private byte columnBytesCount = 8;        // bytes in one hex group
    /// <summary>
    /// The first page is published only once, when this many rows are done, so large data shows up
    /// before formatting ends.
    /// </summary>
    private byte pageLinesCount = 100;        // lines in the first output page to display

    //   
    // Private fields  
    //  
    private int addressWidth;
    private string formattedText = string.Empty;
    private char substitutionChar = '.';
    private byte[] data;
    private Thread formatterThread;
    private bool formatDone;
    private bool formatAborted;

    private EventHandler pageFormatHandler;
    private EventHandler dataFormatHandler;

    /// <summary>
    /// Gets number of spaces between address and hex part of each row
    /// </summary>
    public byte SpacesAfterAddress { get { return spacesAfterAddress; } }
    /// <summary>
    /// Gets number of spaces between every two hex columns
    /// </summary>
    public byte SpacesBetweenHexCols { get { return spacesBetweenHexCols; } }
    /// <summary>
    /// Gets number of spaces before text part of each row
    /// </summary>
    public byte SpacesBeforeText { get { return spacesBeforeText; } }
    /// <summary>
    /// Gets number of spaces between each byte before last 
    /// </summary>
    public byte SpacesBetweenBytes { get { return spacesBetweenBytes; } }
    /// <summary>
    /// Gets number of bytes in one row
    /// </summary>
    public byte RowBytesCount { get { return rowBytesCount; } }
    /// <summary>
    /// Gets column bytes count per row
    /// </summary>
    public byte ColumnBytesCount { get { return columnBytesCount; } }
    /// <summary>
    /// Gets address part width
    /// </summary>
    public int AddressWidth { get { return addressWidth; } }

    /*======= COMPUTABLE PROPERTIES ========*/
    /// <summary>
    /// Gets number of hex columns in full row
    /// </summary>
    public byte ColumnsCount { get { return (byte)(RowBytesCount / ColumnBytesCount); } }
    /// <summary>
    /// Gets character count in hex part, equal CharCount(HexPart + SpacesBeforeText)
    /// </summary>
    public byte HexPartWidth
    {
      get
      {
        // With the defaults this is 16*2 + 2 + 1*7*2 + 2 = 50. It must match what Begin emits, or
        // the caret maths in HexEditor lands on the wrong column.
        return (byte)(RowBytesCount * 2 + SpacesBetweenHexCols + SpacesBetweenBytes *
          (ColumnBytesCount - 1) * ColumnsCount + SpacesBeforeText);
      }
    }
    /// <summary>
    /// Gets character count in text part
    /// </summary>
    public byte TxtPartWidth { get { return (byte)(RowBytesCount + Environment.NewLine.Length); } }
    /// <summary>
    /// Gets full row width
    /// </summary>
    public byte RowWidth { get { return (byte)(addressWidth + spacesAfterAddress + HexPartWidth + TxtPartWidth); } }

    /// <summary>
    /// Gets formatted text
    /// </summary>
    public string FormattedText { get { return formattedText; } }
    /// <summary>
    /// Gets true if format routine is done
    /// </summary>
    public bool FormatDone { get { return formatDone && !formatAborted; } }

    /// <summary>
    /// Default constructor
    /// </summary>
    public HexFormatter(){}

    /// <summary>
    /// Implements the IDisposable interface
    /// </summary>
    public void Dispose()  { StopFormatting(); }

    /// <summary>
    /// Starts format routine
    /// </summary>
    /// <param name="data">Data array to format in hex-mode output</param>
    public void Format(byte[] data)
    {
      // Stops any earlier run first, so only one thread writes formattedText and data at a time.
      StopFormatting();
      formatDone = false;
      formattedText = string.Empty;

      // Null or empty data completes at once on the caller's thread, without starting a thread.
      if (data == null || data.Length == 0)
      {
        formatDone = true;
        OnDataFormatted(EventArgs.Empty);
        return;
      }

      this.data = data;
      // The thread's culture is set to the service culture so any culture-aware formatting on it
      // matches the caller.
      formatterThread = new Thread(new ThreadStart(Begin));
      formatterThread.Name = "HexFormatter";
      formatterThread.CurrentCulture = ServiceManager.CultureInfo;
      formatterThread.Start();
    }

    /// <summary>
    /// Aborts format routine
    /// </summary>
    public void StopFormatting()
    {
      // Makes the running loop in Begin exit; the wait below then spins until the thread is no
      // longer Running.
      formatAborted = true;
      if (formatterThread != null)
      {
        while (formatterThread.ThreadState == ThreadState.Running) ;
      }
      formatterThread = null;
      // Cleared after the wait so the next Format run is not treated as aborted.
      formatAborted = false;
    }
    /// <summary>
    /// Event raises when output page is completed
    /// </summary>
    public event EventHandler PageFormatDone
    {
      add { pageFormatHandler += value; }
      remove { pageFormatHandler -= value; }
    }
    /// <summary>
    /// Event raises when all data is formatted
    /// </summary>
    public event EventHandler DataFormatDone
    {
      add { dataFormatHandler += value; }
      remove { dataFormatHandler -= value; }
    }

    //
    // Methods
    //

    /// <summary>
    /// Thread procedure
    /// </summary>
    private void Begin()
    {
      // Runs on the formatter thread. It builds each row into hexText and txtText, then appends
      // both to outputText.
      StringBuilder txtText = null;
      StringBuilder hexText = null;
      StringBuilder outputText = null;
      byte[] data = this.data;

      try {
        int dataLength = data.Length;
        addressWidth = GetAddressWidth(dataLength);
        // Sizes the builder up front. For example, 300 bytes gives an address width of 4 and a row
        // width of 74, so 19 rows * 74 = 1406 chars.
        int outputLength = RowWidth * (int)Math.Ceiling(((double)dataLength) / RowBytesCount);

        // Format strings to make toString functions quickly
        string addressFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X{1}}}", addressWidth + spacesAfterAddress, addressWidth);
        // Width is SpacesBetweenHexCols - SpacesBetweenBytes because each byte cell already
        // carries SpacesBetweenBytes trailing spaces.
        string betweenColsTermFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}", spacesBetweenHexCols - spacesBetweenBytes);
        string beforeTxtTermFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}", spacesBeforeText - spacesBetweenBytes);
        // Each byte becomes 2 hex digits, left-aligned and padded to 3 chars with the defaults.
        string byteFormat = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X2}}", spacesBetweenBytes + 2);

        // Create builders
        outputText = new StringBuilder(outputLength);
        hexText = new StringBuilder(HexPartWidth);
        txtText = new StringBuilder(TxtPartWidth);

        int k = -1;
        byte rowCounter = 0, colCounter = 0; 
        int pageRowCounter = 0;

        while (++k < dataLength && !formatAborted && formatterThread == Thread.CurrentThread)
        {
          // Format hex byte
          hexText.AppendFormat(byteFormat, data[k]);
          // Put character replacement into text part
          char charByte = Encoding.ASCII.GetChars(data, k, 1)[0];
          txtText.Append(CheckSubstitution(charByte));
          

          colCounter++;
          if (++rowCounter == rowBytesCount)
          {
            // k - 15 is the first byte of this row only while rowBytesCount is 16.
            outputText.AppendFormat(addressFormat, k - 15);
            hexText.AppendFormat(beforeTxtTermFormat, "");

            outputText.Append(hexText.ToString());
            hexText.Remove(0, hexText.Length);

            txtText.Append(Environment.NewLine);
            outputText.Append(txtText.ToString());
            txtText.Remove(0, txtText.Length);

            // Fires only on the row that reaches pageLinesCount. Later rows appear only through
            // DataFormatDone.
            if (++pageRowCounter == pageLinesCount)
            {
              formattedText = outputText.ToString();
              OnPageFormatted(EventArgs.Empty);
            }

            // Reset counters
            rowCounter = 0;
            colCounter = 0;
          }
          else if (colCounter == columnBytesCount)
          {
            hexText.AppendFormat(betweenColsTermFormat, "");
            colCounter = 0;
          }
        }

        if (formatAborted)
        {
          formattedText = string.Empty;
          return;
        }
        if (formatterThread != Thread.CurrentThread)
          return;

        // A partial last row remains. txtText then holds one char per byte in that row, so
        // dataLength - txtText.Length is that row's first offset.
        if (hexText.Length > 0 /* means dataLength % rowBytesCount != 0 */)
        {
          outputText.AppendFormat(addressFormat, dataLength - txtText.Length);
          // Pads the hex part out to the builder's capacity, which was set to HexPartWidth, so the
          // text part lines up with the full rows above.
          String schStr = String.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}", hexText.Capacity - hexText.Length);
          hexText.AppendFormat(schStr, "");
          outputText.Append(hexText.ToString());
          hexText.Remove(0, hexText.Length);
          outputText.Append(txtText.ToString());
          txtText.Remove(0, txtText.Length);

        }

        formatDone = true;
        formattedText = outputText.ToString();
        OnDataFormatted(EventArgs.Empty);
      } catch (OutOfMemoryException ex) {
        // Out-of-memory while building a large dump is handed to the exception handler on the UI
        // thread as a message exception with a user-facing text.
        MessageException error = new MessageException(ErrorsRes.OutOfMemoryMessage, ex);
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.BeginInvoke(new ThreadStart(delegate { ServiceManager.HandleException(this, error); }), null);
        else
          ServiceManager.HandleException(this, error);
      }
    }
    /// <summary>
    /// Raises the PageFormatDone event
    /// </summary>
    private void OnPageFormatted(EventArgs e)
    {
      if (formatAborted)
        return;
      if (pageFormatHandler != null)
      {
        // Handlers run through SyncInvoke when called off its thread, so subscribers can touch UI
        // controls.
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.Invoke(pageFormatHandler, new object[] { this, e });
        else
          pageFormatHandler(this, e);
      }
    }
    /// <summary>
    /// Raises the DataFormatDone event
    /// </summary>
    private void OnDataFormatted(EventArgs e)
    {
      if (!formatAborted && dataFormatHandler != null)
      {
        if (ServiceManager.SyncInvoke.InvokeRequired)
          ServiceManager.SyncInvoke.Invoke(dataFormatHandler, new object[] { this, e });
        else
          dataFormatHandler(this, e);
      }
      // formatDone is reset after the handlers run, so FormatDone reads true only while
      // DataFormatDone is being handled.
      formatDone = false;
    }
    /// <summary>
    /// Gets minimal width of address part
    /// </summary>
    private static byte GetAddressWidth(int length)
    {
      // For example, 300 bytes gives 4 hex digits and 70000 bytes gives 8.
      if (length <= 0xFF) 
        return 0x2; // 2 hex symbols
      else if (length <= 0xFFFF)
        return 0x4; // 4 hex symbols
      else 
        return 0x8; // 8 hex symbols
    }
    /// <summary>
    /// Returns the given character, or substitution character is given ASCII character is non-printable
    /// </summary>
    /// <param name="ch">Character to check</param>
    private char CheckSubstitution(char ch)
    {
      byte charToByte = Encoding.ASCII.GetBytes(new char[]{ch})[0];
      // Codes 32 to 127 are kept. Control chars become substitutionChar.
      return charToByte < (byte)32 || charToByte > (byte)127 ? substitutionChar : ch;
    }
  }
}
