/*
 * Adapts an IVsTextLines buffer to the editor's IStringList and ITextExport interfaces by reading
 * from the buffer on every access. Count asks the buffer for its line count, the indexer fetches
 * one line using that line's length, and Text copies the whole stream through unmanaged memory.
 * Nothing is cached, so each read reflects the buffer's current contents. Dispose and the
 * finalizer only drop the buffer reference and release nothing on the COM side.
 */
using System;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{
  /// <summary>
  /// Represents a list of strings.
  /// </summary>
  public class StringList : IStringList, ITextExport, IDisposable
  {
    /// <summary>
    /// The wrapped buffer, set by the constructor and cleared by Dispose. Count and the indexer
    /// need it to be non-null. Text returns an empty string when it is null, because the as-cast
    /// then yields null.
    /// </summary>
    private IVsTextLines textLines = null;

    /// <summary>
    /// Initializes a new instance of the StringList class with the specifies IVsTextLines.
    /// </summary>
    /// <param name="textLines">The IVsTextLines instance.</param>
    public StringList(IVsTextLines textLines)
    {
      this.textLines = textLines;
    }

    /// <summary>
    /// Finalizes the class instance.
    /// </summary>
    ~StringList()
    {
      // Dispose only clears the managed reference, so finalization releases no COM object and
      // frees no memory.
      Dispose();
    }

    #region IStringList Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return null;
    }

    IEnumerator<string> IEnumerable<string>.GetEnumerator()
    {
      return null;
    }

    public int Count
    {
      get
      {
        int count = 0;
        // The count is read from the buffer on each call, so inserted or deleted lines show up on
        // the next read.
        int hr = textLines.GetLineCount(out count);
        return count;
      }
    }

    public bool IsSynchronized
    {
      get { return true; }
    }

    public object SyncRoot
    {
      get { return null; }
    }

    public void CopyTo(string[] s, int index)
    { }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool Remove(string item)
    {
      return false;
    }

    public bool Contains(string s)
    {
      return false;
    }

    public void Clear()
    { }

    public void Add(string item)
    { }

    public void RemoveAt(int index)
    { }

    public void Insert(int index, string s)
    { }

    public int IndexOf(string s)
    {
      return -1;
    }

    public string this[int index]
    {
      get
      {
        int hr;

        int lineLen = 0;
        string s = string.Empty;
        // The line length from the buffer excludes the line break, so reading from column 0 to
        // lineLen returns the text without its terminator. For example, "abc" followed by CRLF
        // gives lineLen 3 and the result "abc". If the length query fails, the result is an empty
        // string.
        hr = textLines.GetLengthOfLine(index, out lineLen);
        if (hr == VSConstants.S_OK)
          hr = textLines.GetLineText(index, 0, index, lineLen, out s);
        return s;
      }
      set { }
    }

    public IList<int> DifferentLineBreaks
    {
      get { return null; }
    }

    public string Text
    {
      get
      {
        string s = string.Empty;
        // Whole-text reads go through the stream view of the same buffer. A buffer without
        // IVsTextStream yields an empty string.
        IVsTextStream textStream = textLines as IVsTextStream;
        if (textStream != null)
        {
          int hr, cChars;
          hr = textStream.GetSize(out cChars);
          if (hr == VSConstants.S_OK)
          {
            // Two bytes are allocated per UTF-16 character, plus one character of slack. For
            // example, 10 characters take (10 + 1) * 2 = 22 bytes. PtrToStringUni is given the
            // exact count, so the slack slot is never read.
            IntPtr pBuffer = Marshal.AllocHGlobal((cChars + 1) * 2); // one character for terminating \0
            try
            {
              if (pBuffer != IntPtr.Zero)
              {
                hr = textStream.GetStream(0, cChars, pBuffer);
                if (hr == VSConstants.S_OK)
                  s = Marshal.PtrToStringUni(pBuffer, cChars);
              }
            }
            finally
            {
              // The block is freed whether GetStream succeeds, fails or throws, so every call
              // returns its unmanaged memory.
              Marshal.FreeHGlobal(pBuffer);
            }
          }
        }
        return s;
      }
      set { }
    }

    public string LineTerminator
    {
      // CRLF is reported regardless of the buffer's actual line breaks, and assignments to this
      // property are ignored.
      get { return "\r\n"; }
      set { }
    }

    public int GetLineLength(int line)
    {
      throw new NotImplementedException();
    }

    public bool IsEmpty
    {
      get { throw new NotImplementedException(); }
    }

    public int CalculateAbsoluteOffset(System.Drawing.Point position)
    {
      throw new NotImplementedException();
    }

    public bool LoadFile(string fileName)
    {
      return false;
    }

    public bool LoadFile(string fileName, System.Text.Encoding encoding)
    {
      return false;
    }

    public bool LoadStream(System.IO.TextReader reader)
    {
      return false;
    }

    public bool LoadStream(System.IO.Stream stream)
    {
      return false;
    }

    public bool LoadStream(System.IO.Stream stream, System.Text.Encoding encoding)
    {
      return false;
    }

    public bool SaveFile(string fileName)
    {
      return false;
    }

    public bool SaveFile(string fileName, System.Text.Encoding encoding)
    {
      return false;
    }

    public bool SaveStream(System.IO.TextWriter writer)
    {
      return false;
    }

    public bool SaveStream(System.IO.Stream stream)
    {
      return false;
    }

    public bool SaveStream(System.IO.Stream stream, System.Text.Encoding encoding)
    {
      return false;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Clearing the reference is the only work done here, so calling Dispose more than once,
      // directly or from the finalizer, has no further effect.
      textLines = null;
    }

    #endregion

    #region ITextExport Members

    public bool SaveFile(string fileName, IStringExport exporter)
    {
      return false;
    }

    public bool SaveFile(string fileName, IStringExport exporter, System.Text.Encoding encoding)
    {
      return false;
    }

    public bool SaveStream(System.IO.Stream stream, IStringExport exporter)
    {
      return false;
    }

    public bool SaveStream(System.IO.Stream stream, IStringExport exporter, System.Text.Encoding encoding)
    {
      return false;
    }

    public bool SaveStream(System.IO.TextWriter writer, IStringExport exporter)
    {
      return false;
    }

    #endregion
  }
}
