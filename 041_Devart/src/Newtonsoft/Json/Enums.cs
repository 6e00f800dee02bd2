/*
 * Declares small enums for parsing, writing, reading, encoding and option settings, plus a
 * collection interface reporting length, offset and whether it is full. MemberFlags, OptionFlags
 * and Features carry the Flags attribute. In MemberFlags and OptionFlags, the value 3 combines the
 * two single bits.
 */
using System;

namespace Newtonsoft.Json
{
	internal enum ParseMode : int
	{
		Default = 0,
		Strict = 1,
		Lenient = 2,
	}

	internal enum WriteScope : int
	{
		Root = 0,
		Object = 1,
		Array = 2,
		Property = 3,
		Constructor = 4,
		Closed = 5,
		Faulted = 6,
	}

	internal enum ReadPhase : int
	{
		Initial = 0,
		Complete = 1,
	}

	[Flags]
	internal enum MemberFlags : int
	{
		None = 0,
		Read = 1,
		Write = 2,
		/// <summary>
		/// ReadWrite equals Read | Write, so testing it with HasFlag(Read) or HasFlag(Write)
		/// returns true.
		/// </summary>
		ReadWrite = 3,
	}

	internal enum TokenKind : int
	{
		None = 0,
		Value = 1,
		Name = 2,
		Delimiter = 3,
	}

	internal enum Endianness : int
	{
		Big = 0,
		Little = 1,
	}

	internal enum CaseHandling : int
	{
		Preserve = 0,
		Upper = 1,
		Lower = 2,
	}

	[Flags]
	internal enum OptionFlags : int
	{
		None = 0,
		Ignore = 1,
		Include = 2,
		Both = 3,
	}

	internal enum Toggle : int
	{
		Off = 0,
		On = 1,
	}

	internal enum Priority : int
	{
		Low = 0,
		High = 1,
	}

	internal enum Alignment : int
	{
		Left = 0,
		Right = 1,
		Center = 2,
		Justify = 3,
	}

	internal enum Stage : int
	{
		Begin = 0,
		Read = 1,
		Parse = 2,
		Bind = 3,
		Emit = 4,
		Flush = 5,
		End = 6,
	}

	internal enum Direction : int
	{
		In = 0,
		Out = 1,
		InOut = 2,
	}

	internal enum TextEncoding : int
	{
		Utf8 = 0,
		Utf16 = 1,
		Ascii = 2,
	}

	internal enum Precision : int
	{
		Low = 0,
		Medium = 1,
		High = 2,
	}

	[Flags]
	internal enum Features : int
	{
		None = 0,
		Alpha = 1,
		Beta = 2,
		Gamma = 3,
		Delta = 4,
	}

	internal enum Visibility : int
	{
		Public = 0,
		Private = 1,
	}

	internal interface ICollectionInfo
	{
		bool IsFull();

		int Length
		{
			get;
		}

		int Offset
		{
			get;
		}
	}

	internal enum AccessMode : int
	{
		Read = 0,
		Write = 1,
		/// <summary>
		/// Not a Flags enum: ReadWrite is its own value 2, not Read | Write, so compare values for
		/// equality rather than testing bits.
		/// </summary>
		ReadWrite = 2,
	}

	internal enum Tier : int
	{
		First = 0,
		Second = 1,
		Third = 2,
	}

	internal enum Status : int
	{
		Pending = 0,
		Active = 1,
		Done = 2,
	}

	internal enum Choice : int
	{
		Yes = 0,
		No = 1,
	}
}
