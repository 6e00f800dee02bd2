/*
 * Provides a StreamWriter that counts the '\n' characters passing through its overridden write
 * methods, and a tracker that records closed ranges of long offsets for a stream. ByteRangeTracker
 * opens a pending ByteRange with BeginRange and moves it into its list with EndRange;
 * ContainsOffset then tests an offset against the completed ranges only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace EntityDeveloper.EntityFramework
{
	class ByteRangeTracker
	{
		Stream writeStream;
		List<ByteRange> sections; 
		ByteRange currentSection;
		ByteRange lastCompletedSection;

		public ByteRangeTracker(Stream stream)
		{
			this.writeStream = stream;
			this.sections = new List<ByteRange>();
		}

		/// <summary>
		/// Both bounds are inclusive, so a range from 10 to 20 contains 10 and 20; a pending range
		/// is not checked.
		/// </summary>
		public bool ContainsOffset(long line)
		{
			foreach (ByteRange section in sections)
			{
				if (section.GetStart() <= line && line <= section.GetEnd())
					return true;
			}

			return false;
		}		

		/// <summary>
		/// Calling this again before EndRange discards the pending range.
		/// </summary>
		public void BeginRange(long line)
		{
			currentSection = new ByteRange();
			currentSection.SetStart(line);
		}

		public void EndRange(long line)
		{
			// EndRange with no open range throws.
			if (currentSection == null)
				throw new InvalidOperationException();

			currentSection.SetEnd(line);
			sections.Add(currentSection);
			lastCompletedSection = currentSection;
			currentSection = null;
		}

		public Stream GetStream() { return writeStream; }
		public List<ByteRange> GetRanges() { return sections; }
		public ByteRange GetPendingRange() { return currentSection; }
		public ByteRange GetLastRange() { return lastCompletedSection; }
	}

	class LineCountingWriter : StreamWriter
	{
		long lines = 0;

		public LineCountingWriter(Stream stream) : this(stream, System.Text.Encoding.UTF8) { }

		public LineCountingWriter(Stream stream, Encoding encoding) : base(stream, encoding) { }

		public override void WriteLine()
		{
			lines++;
			base.WriteLine();
		}

		/// <summary>
		/// Only '\n' counts, so "\r\n" adds one and a lone '\r' adds none.
		/// </summary>
		public override void Write(char value)
		{
			if (value == '\n')
				lines++;
			base.Write(value);
		}

		public override void Write(char[] buffer, int index, int count)
		{
			// Counts only inside the index/count window: for "a\nb\n" with index 2 and count 2, it
			// adds 1.
			lines += buffer.Skip(index).Take(count).LongCount(v => v == '\n');
			base.Write(buffer, index, count);
		}

		public override void Write(string value)
		{
			lines += value.Count(v => v == '\n');
			base.Write(value);
		}

		public long GetNewlineCount() { return lines; }
	}

	class ByteRange
	{
		long sectionStart;
		long sectionEnd;

		public ByteRange()
		{
			// -1 marks a bound that has not been set.
			this.sectionStart = -1;
			this.sectionEnd = -1;
		}

		public long GetStart() { return sectionStart; }
		public void SetStart(long value) { sectionStart = value; }
		public long GetEnd() { return sectionEnd; }
		public void SetEnd(long value) { sectionEnd = value; }
	}
}
