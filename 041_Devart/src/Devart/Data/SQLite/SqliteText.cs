/*
 * Holds SQLite text and blob values as in-memory streams that can be null, write themselves to XML
 * and compare. SqliteBlob keeps the bytes in a MemoryStream along with an isNull flag. Every
 * Stream member treats a null value or a missing buffer as empty. SqliteText builds on it and may
 * hold its value as a .NET string in textValue; GetBackingStream encodes that string into the
 * inherited buffer as UTF-8 or UTF-16 and clears textValue, after which GetBuffer decodes the
 * bytes back. Equality, hashing and ordering of text all go through the decoded string.
 */
using System;

#region Using directives

using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;
using Devart.Common;

#endregion

namespace Devart.Data.SQLite
{
    #region SqliteText

    internal class SqliteText : SqliteBlob, IComparable, IXmlSerializable
	{
    /// <summary>
    /// Picks UTF-16 (Encoding.Unicode) instead of UTF-8, both when the string is encoded into the
    /// buffer and when the buffer is decoded; changing it after encoding makes the existing bytes
    /// decode with the other encoding.
    /// </summary>
    internal bool useUnicode = false;

    public SqliteText() : base() 
    {
    
    }

    /// <summary>
    /// The implicit base() call creates an empty MemoryStream, which GetBackingStream later fills
    /// from textValue.
    /// </summary>
    public SqliteText(string s)
    {
        textValue = s;
    }

    public SqliteText(string s, bool utf16)
    {
        textValue = s;
        useUnicode = utf16;
    }

    internal SqliteText(int capacity) : base(capacity) 
    {
    }

    internal SqliteText(bool isNull) : base(isNull) 
    {
    }

    /// <summary>
    /// One shared null instance with no buffer, so its stream members act as empty and its
    /// GetBuffer returns an empty string.
    /// </summary>
    public static readonly SqliteText NullText = new SqliteText(true);

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetUnicode() {
      return useUnicode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetUnicode(bool utf16) {
      this.useUnicode = utf16;
    }

    /// <summary>
    /// While not null, this string is the current value and the buffer bytes are ignored; the
    /// string constructors set it and GetBackingStream clears it.
    /// </summary>
    internal string      textValue;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetBuffer() {
      if (textValue == null)
      {
        // A null value and a missing buffer both give "" rather than null, so Equals and
        // CompareValues always get a string to compare.
        if (base.isNull)
          return ("");

        if (base.buffer == null)
          return "";

        Encoding encoding;
        if(!useUnicode)
          encoding = Encoding.UTF8;
        else
          encoding = Encoding.Unicode;
        
        // Only the first Length bytes are decoded, because MemoryStream.GetBuffer can return an
        // array longer than the data; after encoding "abc" as UTF-8, Length is 3 even if the array
        // is larger.
        byte[] bytes = base.buffer.GetBuffer();
        return encoding.GetString(bytes, 0, (int)base.buffer.Length);
      }
      else
        return textValue;
			}

  	public override string ToString() {
      if (!this.IsNullValue())
			  return this.GetBuffer();
      else
        return "";
    }

    /// <summary>
    /// A null value equals only another null value. Non-null values compare by decoded string, so
    /// the same text held as a string in one object and as bytes in another counts as equal.
    /// Anything that is not a SqliteText falls back to reference equality.
    /// </summary>
    public override bool Equals(object obj) {
      if (!(obj is SqliteText))
        return base.Equals(obj);

      SqliteText bits = (SqliteText)obj;
      if (this.IsNullValue() || bits.IsNullValue())
      {
        if (this.IsNullValue() && bits.IsNullValue())
          return true;
        else
          return (false);
      }

      return this.GetBuffer() == bits.GetBuffer();
    }

    /// <summary>
    /// The hash is taken from the text, so texts that are equal by content hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      return this.IsNullValue() ? 0 : this.GetBuffer().GetHashCode();
    }

    XmlSchema IXmlSerializable.GetSchema() 
    {
      return (null);
    }

    void IXmlSerializable.ReadXml(XmlReader reader) 
    {
      // A nil element marks the value null and leaves the buffer untouched.
      if (SqliteHelper.ReadNilElement(reader))
      {
        isNull = true;
        return;
      }

      // The element text is stored as bytes in the encoding from XmlTextEncoding; the final true
      // makes the array publicly visible so GetBuffer can return it.
      byte[] bytes = XmlTextEncoding.GetEncoding().GetBytes(reader.ReadElementString());
      base.buffer = new MemoryStream(bytes, 0, bytes.Length, true, true);
      base.isNull = false;
    }


    void IXmlSerializable.WriteXml(XmlWriter writer) 
    {
      if (this.IsNullValue())
        SqliteHelper.WriteNilAttribute(writer);
      else
        writer.WriteString(this.GetBuffer());
    }

    /// <summary>
    /// Moves a pending string into the buffer once, so that later reads and writes work on bytes.
    /// </summary>
    protected internal override MemoryStream GetBackingStream() {
      if (textValue != null)
      {
				// convert string to memorystream
				string str = textValue;
				
        Encoding encoding;
        if(!useUnicode)
					encoding = Encoding.UTF8;
        else
					encoding = Encoding.Unicode;

        // The stream is first grown to the encoder's worst case so that GetBuffer returns an array
        // big enough to encode into, and then Length is cut to the bytes actually written; "abc"
        // in UTF-8 reserves (3+1)*3 = 12 bytes and keeps 3, and in UTF-16 it reserves 8 and keeps
        // 6.
        buffer.SetLength(encoding.GetMaxByteCount(str.Length));
        buffer.SetLength(encoding.GetBytes(str, 0, str.Length, buffer.GetBuffer(), 0));
        // Rewinds so that a caller reading the stream starts at the first encoded byte.
        buffer.Position = 0;
        // Clearing textValue makes the buffer the single source from now on, so a later call
        // returns the stream without encoding again.
        textValue = null;
      }
      return buffer;
    }

    /// <summary>
    /// A null value sorts before any non-null value and ties with another null; otherwise the
    /// decoded strings are compared with string.CompareTo, which is culture-sensitive.
    /// </summary>
    public int CompareValues(SqliteText obj1) {
      if(this.IsNullValue()) {
        if(!obj1.IsNullValue())
          return -1;
        else
          return 0;
      }

      
			// A null reference sorts below a non-null value.
			if (obj1 == null)
				return 1;

			return this.GetBuffer().CompareTo(obj1.GetBuffer());
    }  

    /// <summary>
    /// Accepts only SqliteText arguments; any other type raises ArgumentException naming both
    /// types.
    /// </summary>
    public int CompareTo(object obj) 
    {
      if (!(obj is SqliteText))
        throw new ArgumentException(string.Format("Expecting argument of type {0}, but received type {1}", 
                                                    typeof(SqliteText).ToString(), obj.GetType().ToString()));
      SqliteText lv = (SqliteText)obj;

      return this.CompareValues(lv);
    }

    }
    #endregion SqliteText

    #region SqliteBlob

    internal partial class SqliteBlob : Stream, IDisposable, ICloneable, System.Data.SqlTypes.INullable, IXmlSerializable
    {
      /// <summary>
      /// Holds the bytes, with Length marking the end of the data rather than the size of the array
      /// from GetBuffer; it stays null for values built with the isNull constructor or from null
      /// data.
      /// </summary>
      protected MemoryStream buffer;
      protected bool isNull;

    public SqliteBlob() {
      buffer = new MemoryStream();
    }

    /// <summary>
    /// Null data gives a null value with no buffer. Otherwise the bytes are copied and Position is
    /// left at the end, so Read returns 0 until Position or Seek moves it back.
    /// </summary>
    public SqliteBlob(byte[] data) {
			if (data == null) {
				isNull = true;
				return;
			}

      this.buffer = new MemoryStream(data.Length);
      buffer.Write(data, 0, data.Length);
    }

    /// <summary>
    /// SetLength makes Length equal to capacity with zero bytes, so a caller can fill the array
    /// from GetBuffer directly.
    /// </summary>
    internal SqliteBlob(int capacity) {
      buffer = new MemoryStream(capacity);
			buffer.SetLength(capacity);
    }

    internal SqliteBlob(bool isNull) {
			this.isNull = isNull;
		}

		public static readonly SqliteBlob NullBlob = new SqliteBlob(true);

    /// <summary>
    /// Close does nothing here, so disposing leaves the buffer readable.
    /// </summary>
    public void Dispose() {
      this.Close();
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Unlike GetBuffer, this returns an empty array instead of null for a null value; in both
    /// cases the array may be longer than Length.
    /// </summary>
    internal byte[] GetByteArray() {
      if (isNull || buffer == null)
        return (new byte[0]);

      return buffer.GetBuffer();
    }

    /// <summary>
    /// SqliteText overrides this to encode its pending string first, so callers that want the bytes
    /// of either kind of value go through this method.
    /// </summary>
    protected internal virtual MemoryStream GetBackingStream() {
      return buffer;
    }

    //Stream interface
    
    public override bool CanRead {
      get {
        return isNull == false && buffer != null ? buffer.CanRead : false;
      }
    }
    
    public override bool CanSeek {
      get {
        return isNull == false && buffer != null ? buffer.CanSeek : false;
      }
    }
    
    public override bool CanWrite {
      get {
        return isNull == false && buffer != null ? buffer.CanWrite : false;
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty() {
      // A null value or a missing buffer counts as empty.
      return (isNull == false && buffer != null ? buffer.Length == 0 : true);
    }

    bool System.Data.SqlTypes.INullable.IsNull {
      get {
        return isNull;
      }
    }

    public override long Length {
      get {
        return isNull == false && buffer != null ? buffer.Length : 0;
      }
    }

    public override long Position {
      get {
        return isNull == false && buffer != null ? buffer.Position : 0;
      }

      // Setting the position is ignored for a null value; otherwise it seeks from the beginning.
      set {
        if (isNull == false && buffer != null)
          buffer.Seek(value, SeekOrigin.Begin);
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetBuffer() {
      if (isNull || buffer == null)
        return null;
      else
        return (buffer.GetBuffer());
    }
    
    /// <summary>
    /// The clone has its own copy of the buffer, at the same position as the original.
    /// </summary>
    public object Clone() {
      // MemberwiseClone copies isNull and, for a SqliteText, textValue and useUnicode; only the
      // buffer is replaced.
      SqliteBlob clone = (SqliteBlob)MemberwiseClone();
      if (buffer != null) {
        clone.buffer = new MemoryStream();
        buffer.WriteTo(clone.buffer);
        clone.buffer.Position = buffer.Position;
      }
      return clone;
    }

    public override void Close() {
    }
    
    public override void Flush() {
      //nothing to do here
    }
    
    /// <summary>
    /// Read, Seek, SetLength and Write do nothing for a null value or a missing buffer, and return
    /// 0 where a result is expected.
    /// </summary>
    public override int Read(byte[] data, int offset, int size) {
      if (isNull || buffer == null)
        return 0;
      return buffer.Read(data, offset, size);
    }
    
    public override long Seek(long offset, SeekOrigin direction) {
      if (isNull || buffer == null)
        return 0;
      return buffer.Seek(offset, direction);
    }
    
    public override void SetLength(long length) {
      if (isNull || buffer == null)
        return;
      buffer.SetLength(length);
    }
    
    public override void Write(byte[] data, int offset, int length) {
      if (isNull || buffer == null)
        return;
      buffer.Write(data, offset, length);
    }
    
    public override string ToString() {
			if (isNull || buffer == null)
				return "";
			// The hex covers only the bytes up to Length.
			return "X'" + Utils.ByteArrayToHexString(buffer.ToArray()) + "'";
    }
    #region IXmlSerializable Members

    XmlSchema IXmlSerializable.GetSchema() 
    {
      return (null);
    }

    void IXmlSerializable.ReadXml(XmlReader reader) 
    {
      if (SqliteHelper.ReadNilElement(reader))
      {
        isNull = true;
        return;
      }
      
      string str = reader.ReadElementString();
      // An empty element leaves the value as it was; otherwise the Base64 text is decoded into a
      // publicly visible stream so that GetBuffer works.
      if (str.Length != 0)
      {
        byte[] data = Convert.FromBase64String(str);
        buffer = new MemoryStream(data, 0, data.Length, true, true);
        isNull = false;
      }
      
    }


    /// <summary>
    /// Only the first Length bytes are encoded, since GetBuffer may return a longer array.
    /// </summary>
    void IXmlSerializable.WriteXml(XmlWriter writer) 
    {
      if (this.IsNullValue())
        SqliteHelper.WriteNilAttribute(writer);
      else
        writer.WriteString(Convert.ToBase64String(this.GetBuffer(), 0, (int)this.Length));
    }

    #endregion

  }

    #endregion SqliteBlob
}
