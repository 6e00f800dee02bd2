/*
 * Collects the string keys, GUIDs, names and numeric codes that the shell shares, as static
 * members of one internal class with no behaviour of its own.
 */
using System;

namespace Devart.Shell
{
    #region Constants
	internal static class VsPackageConstants {
		/// <summary>
		/// These keys are static readonly rather than const, so callers read them at run time
		/// instead of copying the literal into their own compiled code.
		/// </summary>
		internal static readonly String ServiceProviderKey = "ServiceProvider";

		internal static readonly String LastDebugDocumentMonikerKey = "LastDebugDocumentMoniker";

		internal static readonly String SelectedProjectItemsCountKey = "SelectedProjectItemsCount";

		internal const String NamePlaceholder = "<name>";

		/// <summary>
		/// Each Guid is parsed once, during static initialization of the class.
		/// </summary>
		internal static readonly Guid ShellGuid1 = new Guid("2A69E870-D835-4d97-9C0E-E45C0F09C863");

		internal static readonly Guid ShellGuid2 = new Guid("601E39AB-065B-4b6a-8F72-F268BE02BB2A");

		internal static readonly Guid ShellGuid3 = new Guid("C0414359-4197-4f96-B7A4-3BF14B733267");

		internal static readonly Guid ShellGuid4 = new Guid("4D5C3021-D45E-4b66-B754-F8BD71B2E1C6");

		internal static readonly Guid ShellGuid5 = new Guid("1D139553-F40E-4feb-B19D-74778CFCEEAD");

		internal static readonly Guid ShellGuid6 = new Guid("CB35EC5A-9FB2-4cb6-BB0B-A21451569A37");

		/// <summary>
		/// Guid parsing ignores case, so this lowercase string is read the same way as the
		/// uppercase ones around it.
		/// </summary>
		internal static readonly Guid ShellGuid7 = new Guid("f6819a78-a205-47b5-be1c-675b3c7f0b8e");

		internal static readonly Guid ShellGuid8 = new Guid("115C9714-2545-4144-9D1A-ED01FE7ECCB0");

		internal const String CoreEditorName = "VsCoreEditor";

		internal const String DocumentName = "VsDocument";

		/// <summary>
		/// 0x100 is 256.
		/// </summary>
		internal static readonly uint DefaultFlags = 0x100;

		internal const int ErrorCode4010 = -4010;

		internal const int ErrorCode4011 = -4011;

		internal const int ErrorCode4012 = -4012;

		internal const int ErrorCode4015 = -4015;

		/// <summary>
		/// This differs from DefaultFlags in both value and type, despite the similar name.
		/// </summary>
		internal const int DefaultFlag = 1;
	}
	#endregion
}
