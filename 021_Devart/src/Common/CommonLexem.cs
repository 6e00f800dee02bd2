/*
 * Declares integer codes for lexem kinds, plus two static character tables that every instance
 * shares.
 */
using System;
using System.Collections;

namespace Devart.Common
{
	internal partial class CommonLexem
	{
		/// <summary>
		/// The codes run consecutively from 10001 to 10009, so each one is distinct.
		/// </summary>
		public const int Query = 10001;
		public const int CDATA = 10002;
		public const int Comment = 10003;
		public const int PI = 10004;
		public const int DocType = 10005;
		public const int Node = 10006;
		public const int Attribute = 10007;
		public const int Value = 10008;
		public const int Operation = 10009;

		public CommonLexem()
		{
		}

		/// <summary>
		/// Static, so one table is shared across the whole process; it starts empty here.
		/// </summary>
		public static Hashtable SourceChars = new Hashtable();
		public static Hashtable TargetChars = new Hashtable();
	}
}
