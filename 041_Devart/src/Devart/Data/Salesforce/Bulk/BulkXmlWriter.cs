/*
 * Writes rows as an XML sObjects document in UTF-8 to an output stream tied to an HTTP request,
 * and counts the bytes written. The constructor wraps the stream in a counting wrapper and writes
 * the XML declaration and opening sObjects element at once. Each WriteValues call then appends one
 * sObject element for a row, and Complete writes the closing tag and closes the stream.
 * WriteValues calls must come before Complete, because Complete closes the writer.
 */
using System;
using System.IO;

namespace Devart.Data.Salesforce.Bulk
{
    internal sealed class BulkXmlWriter
    {
        /// <summary>
        /// Pass-through stream that adds the count from every Write call to a running total, so the
        /// total covers the header and every row as they reach the wrapped stream.
        /// </summary>
        private sealed class CountingStream : Stream
        {
            private Stream stream;
            private int length;

            internal CountingStream(Stream s)
            {
                stream = s;
            }

            protected override void Dispose(bool disposing)
            {
                if(disposing)
                    stream.Dispose();
                base.Dispose(disposing);
            }

            public override void Close()
            {
                stream.Close();
                base.Close();
            }

            internal int GetBytesWritten()
            {
                return length;
            }
            public override bool CanRead
            {
                get { return stream.CanRead; }
            }
            public override bool CanSeek
            {
                get { return stream.CanSeek; }
            }
            public override bool CanWrite
            {
                get { return stream.CanWrite; }
            }
            public override void Flush()
            {
                stream.Flush();
            }
            public override long Length
            {
                get { return stream.Length; }
            }
            public override long Position
            {
                get { return stream.Position; }
                set { stream.Position = value; }
            }
            public override int Read(byte[] buffer, int offset, int count)
            {
                return stream.Read(buffer, offset, count);
            }
            public override long Seek(long offset, SeekOrigin origin)
            {
                return stream.Seek(offset, origin);
            }
            public override void SetLength(long value)
            {
                stream.SetLength(value);
            }
            public override void Write(byte[] buffer, int offset, int count)
            {
                length += count;
                stream.Write(buffer, offset, count);
            }
        }

        private bool closed;
        private StreamWriter writer;
        private CountingStream countStream;
        private System.Net.HttpWebRequest request;
        private string objectName;
        private BulkColumn[] fields;
        /// <summary>
        /// When true, DateTime values are written as given; when false, they are converted to UTC
        /// first.
        /// </summary>
        private bool clientSideTimeConvertion;

        internal BulkXmlWriter(System.Net.HttpWebRequest request, Stream outStream, string objectName, BulkColumn[] fields, bool clientSideTimeConvertion)
        {
            if(request == null)
                throw new ArgumentNullException("request");
            if(outStream == null)
                throw new ArgumentNullException("outStream");
            if(string.IsNullOrEmpty(objectName))
                throw new ArgumentNullException("objectName");
            this.fields = fields;
            this.request = request;
            this.objectName = objectName;
            this.clientSideTimeConvertion = clientSideTimeConvertion;
            this.countStream = new CountingStream(outStream);
            this.writer = new StreamWriter(this.countStream, System.Text.Encoding.UTF8);
            // AutoFlush pushes each write straight through to the counting stream, so
            // GetBytesWritten reflects all text written so far rather than leaving some in the
            // writer's buffer.
            this.writer.AutoFlush = true;
            this.WriteHeader();
        }

        internal System.Net.HttpWebRequest GetRequest()
        {
            return this.request;
        }
        internal int GetBytesWritten()
        {
            return this.countStream.GetBytesWritten();
        }
        /// <summary>
        /// A second call returns at the closed flag without writing another closing tag. Closing
        /// the writer also closes the counting stream and the stream it wraps.
        /// </summary>
        internal void Complete()
        {
            if(this.closed)
                return;
            this.writer.Write("</sObjects>");
            this.writer.Close();
            this.closed = true;
        }
        /// <summary>
        /// Writes one row, matching values to fields by position. Unset values are skipped, and a
        /// row with no set value writes nothing. For example, with fields Name and Amount and only
        /// Name set to A, the sObject holds just a Name element with A. Fields must be non-null and
        /// the same length as values.
        /// </summary>
        internal void WriteValues(BulkValue[] values)
        {
            if(values == null)
                throw new ArgumentNullException("values");
            if(values.Length != this.fields.Length)
                throw new ArgumentException("Value count must be equal to field count.");
            bool textWritten = false;
            for(int i = 0; i < values.Length; i++)
            {
                BulkValue v = values[i];
                if(!v.IsSet)
                    continue;
                // The opening tag waits for the first set value, so a row with no set value leaves
                // no element.
                if(!textWritten)
                {
                    textWritten = true;
                    this.writer.WriteLine("<sObject>");
                }
                object val = v.Value;
                BulkColumn f = this.fields[i];
                // Null and DBNull both become an xsi:nil element. For reference columns the nil
                // goes on the referenced column inside a nested sObject, with a type element added
                // when the column is matched by external id.
                if(val == null || System.DBNull.Value == val)
                {
                    if(f.IsReference)
                        if(f.IsExternalId)
                            this.writer.WriteLine(string.Format("<{0}><sObject><type>{1}</type><{2} xsi:nil=\"true\" /></sObject></{0}>", f.Name, f.ReferencedTable, f.ReferencedColumn));
                        else
                            this.writer.WriteLine(string.Format("<{0}><sObject><{1} xsi:nil=\"true\" /></sObject></{0}>", f.Name, f.ReferencedColumn));
                    else
                        this.writer.WriteLine(string.Format("<{0} xsi:nil=\"true\" />", f.Name));
                    continue;
                }
                string s = null;
                switch(f.DataType)
                {
                    case SalesforceType.Binary:
                        s = System.Convert.ToBase64String((byte[]) val);
                        break;
                    // String and the default case pass through SecurityElement.Escape, which
                    // replaces less-than, greater-than, ampersand, quote and apostrophe with
                    // entities so the text can sit inside an element.
                    case SalesforceType.String:
                        s = System.Security.SecurityElement.Escape(val.ToString());
                        break;
                    case SalesforceType.Boolean:
                        s = System.Convert.ToBoolean(val).ToString();
                        break;
                    case SalesforceType.Byte:
                        s = System.Convert.ToByte(val).ToString();
                        break;
                    case SalesforceType.Int:
                        s = System.Convert.ToInt32(val).ToString();
                        break;
                    case SalesforceType.Double:
                        s = SchemaHelper.SerializeDouble(System.Convert.ToDouble(val));
                        break;
                    case SalesforceType.Date:
                        s = SchemaHelper.SerializeDate(System.Convert.ToDateTime(val));
                        break;
                    case SalesforceType.DateTime:
                        DateTime dt = System.Convert.ToDateTime(val);
                        // The format always appends a literal Z. On a machine at UTC+2, a local
                        // 10:00:00 becomes 08:00:00Z when clientSideTimeConvertion is false, and
                        // stays 10:00:00Z when it is true.
                        if(!clientSideTimeConvertion)
                            dt = dt.ToUniversalTime();
                        s = dt.ToString("yyyy-MM-ddTHH:mm:ssZ");
                        break;
                    case SalesforceType.Time:
                        DateTime dt2;
                        // A TimeSpan is added to the minimum DateTime, so only its time of day is
                        // kept: 1:30:00 gives 01:30:00, and 25:00:00 rolls into the next day and
                        // gives 01:00:00. A DateTimeOffset is taken as its UTC time.
                        if(val is TimeSpan)
                            dt2 = default(DateTime) + (TimeSpan) val;
                        else if(val is DateTimeOffset)
                            dt2 = ((DateTimeOffset) val).UtcDateTime;
                        else
                            dt2 = System.Convert.ToDateTime(val);
                        s = dt2.ToString("HH:mm:ss");
                        break;
                    default:
                        s = System.Security.SecurityElement.Escape(val.ToString());
                        break;
                }

                // Reference columns nest the value in an sObject under the column name, in an
                // element named after the referenced column. A type element holding the referenced
                // table is added when the column is matched by external id.
                if(f.IsReference)
                    if(f.IsExternalId)
                        this.writer.WriteLine(string.Format("<{0}><sObject><type>{1}</type><{2}>{3}</{2}></sObject></{0}>", f.Name, f.ReferencedTable, f.ReferencedColumn, s));
                    else
                        this.writer.WriteLine(string.Format("<{0}><sObject><{1}>{2}</{1}></sObject></{0}>", f.Name, f.ReferencedColumn, s));
                else
                    this.writer.WriteLine(string.Format("<{0}>{1}</{0}>", f.Name, s));
            }
            if(textWritten)
                this.writer.WriteLine("</sObject>");
        }
        /// <summary>
        /// Declares the default sObjects namespace and binds the xsi prefix to the XML Schema
        /// instance namespace, which the xsi:nil attributes in WriteValues rely on.
        /// </summary>
        private void WriteHeader()
        {
            this.writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                "<sObjects xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
        }
    }
}
