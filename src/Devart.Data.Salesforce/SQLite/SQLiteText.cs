// Own code: the date-time value of the internal SQLite classes (stored as text), written from its callers in
// SqliteTypeConverter and CalendarFunctions; its formats (bjc) are SqliteValueFormatter.DateTimeFormats.
using System;
using System.Globalization;

namespace Devart.Data.SQLite
{
	internal sealed class SQLiteText : System.Data.SqlTypes.INullable
	{
		internal static readonly string[] DateTimeFormats = SqliteValueFormatter.DateTimeFormats;

		// The typed null.
		internal static readonly SQLiteText Null = new SQLiteText();

		private readonly DateTime value;
		private readonly bool isNull;

		private SQLiteText()
		{
			isNull = true;
		}

		public SQLiteText(DateTime value)
		{
			this.value = value;
		}

		public bool IsNull { get { return isNull; } }

		// Parses SQLite date-time text in any of the formats, or ticks.
		internal static SQLiteText Parse(string text)
		{
			DateTime result;
			if (DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
				return new SQLiteText(result);
			long ticks;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
				return new SQLiteText(new DateTime(ticks));
			return new SQLiteText(DateTime.Parse(text, CultureInfo.InvariantCulture));
		}

		// The date and time.
		internal DateTime GetDateTime()
		{
			return value;
		}

		// The time of day.
		internal TimeSpan GetTimeOfDay()
		{
			return value.TimeOfDay;
		}

		// Whether the milliseconds need three digits (NeedsThreeMillisecondDigits), or one digit is enough
		// (NeedsOneMillisecondDigit); else two are written.
		internal bool NeedsThreeMillisecondDigits()
		{
			return value.Millisecond % 10 != 0;
		}

		internal bool NeedsOneMillisecondDigit()
		{
			return value.Millisecond % 100 == 0;
		}

		internal string Format(string format)
		{
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return isNull ? string.Empty : Format(DateTimeFormats[0]);
		}
	}

	internal sealed partial class NativeDatabase : SqliteValueFormatter
	{
		public override bool IsUtf16 { get { return utf16; } }

		public override DateTimeFormatMode StorageFormat { get { return dateTimeFormat; } }
	}
}
