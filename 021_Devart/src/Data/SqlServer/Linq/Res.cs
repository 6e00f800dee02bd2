/*
 * Declares named string constants that add to the members inherited from Devart.Data.Linq.Res, so
 * code in this namespace can refer to each identifier through a checked field instead of a
 * repeated literal. The class holds no state and has no methods: every member is an internal const
 * string. Each value is therefore fixed at compile time and copied into every place that uses it.
 * Most values repeat their field name exactly, but a few differ in letter case or spelling. In
 * those cases only the value, never the field name, reaches the code that reads the constant.
 */
using System.Security;
using System.Resources;
using Microsoft.Win32;
using Devart.Data.Linq;
using System.Security.Permissions;
using System.Linq.Expressions;
using System.Reflection.Emit;

namespace Devart.Data.SqlServer.Linq
{
  /// <summary>
  /// Deriving from the shared Res lets one name in this namespace reach both the inherited members
  /// and the constants below. A constant here with the same name as an inherited member would hide
  /// that member for code in this namespace.
  /// </summary>
  internal class Res : Devart.Data.Linq.Res
  {
    /// <summary>
    /// Renaming a field only affects source that names it. Editing a value changes the string every
    /// caller receives, and callers see the change only after they are recompiled, because const
    /// values are copied into them.
    /// </summary>
    internal const string InvalidConnectMode = "InvalidConnectMode";
    internal const string CanNotFoundSqlHome = "CanNotFoundSqlHome";
    /// <summary>
    /// Numbered names like this one keep their digits in the value but use an upper-case prefix, so
    /// the value is not the field name verbatim.
    /// </summary>
    internal const string Ora12545 = "ORA12545";
    internal const string Ora12541 = "ORA12541";
    internal const string NetNetworkError = "NETNetworkError";
    internal const string NetUnknownError = "NETUnknownError";
    internal const string NetInvalidSid = "NETInvalidSID";
    internal const string NetInternalError = "NETInternalError";
    internal const string NetUnsupportedDataType = "NetUnsupportedDataType";
    internal const string UnsupportedDataType = "UnsupportedDataType";
    internal const string Ora24338 = "ORA24338";
    internal const string BufferOffsetNotNegative = "BufferOffsetNotNegative";
    internal const string FieldOffsetNotNegative = "FieldOffsetNotNegative";
    internal const string LengthNotNegative = "LengthNotNegative";
    /// <summary>
    /// The value writes NULL and BFILE in capitals while the field name does not. Search for the
    /// value, not the name, when tracing where this string appears.
    /// </summary>
    internal const string CanNotCopyToNullBfile = "CanNotCopyToNULLBFILE";
    internal const string CanNotOpenNullLob = "CanNotOpenNULLLOB";
    internal const string CanNotModifyNullBfile = "CanNotModifyNULLBFILE";
    internal const string CanNotReadClosedBfile = "CanNotReadClosedBFILE";
    internal const string NeedOci9Interface = "NeedOCI9Interface";
    internal const string ItersGreater1 = "ItersGreater1";
    internal const string ItersLess65535 = "ItersLess65535";
    internal const string ValueCannotBeNull = "ValueCannotBeNull";
    internal const string YouMustSetupNamePasswordServer = "YouMustSetupNamePasswordServer";
    internal const string CanNotGetPointerFromNull = "CanNotGetPointerFromNULL";
    internal const string YouCallMethodWhenOciLoaded = "YouCallMethodWhenOCILoaded";
    internal const string CanNotLoadOciFromHome = "CanNotLoadOciFromHome";
    internal const string CanNotLoadSqlClient = "CanNotLoadSqlClient";
    internal const string OciInvalidHandle = "OciInvalidHandle";
    internal const string OciNoData = "OciNoData";
    internal const string OciNotInitialized = "OciNotInitialized";
    internal const string CanNotFindTnsnames = "CanNotFindTnsnames";
    internal const string CanNotObtainSqlClientFromRegistry = "CanNotObtainSqlClientFromRegistry";
    /// <summary>
    /// These numbered constants follow the same pattern as the earlier ones: an upper-case prefix
    /// in the value and mixed case in the field name.
    /// </summary>
    internal const string Ora01867 = "ORA01867";
    internal const string Ora01873 = "ORA01873";
    internal const string Ora01843 = "ORA01843";
    internal const string Ora01850 = "ORA01850";
    internal const string Ora01851 = "ORA01851";
    internal const string Ora01852 = "ORA01852";
    internal const string Ora01870 = "ORA01870";
    internal const string DataTypeDoesNotSupportedBySqlLoader = "DataTypeDoesNotSupportedBySqlLoader";
    internal const string CanNotConvertValueToColumnDataType = "CanNotConvertValueToColumnDataType";
    internal const string ColumnWithIndexDoesNotExist = "ColumnWithIndexDoesNotExist";
    internal const string ColumnWithNameDoesNotExist = "ColumnWithNameDoesNotExist";
    /// <summary>
    /// The value starts with a lower-case letter, unlike most values here, so any case-sensitive
    /// comparison sees loaderErr exactly as written.
    /// </summary>
    internal const string LoaderErr = "loaderErr";
    internal const string CallOpenFirst = "CallOpenFirst";
    internal const string TableNamePropertyNotInited = "TableNamePropertyNotInited";
    internal const string InvalidDataTypeForSqlLob = "InvalidDataTypeForSqlLob";
    internal const string CanNotAppendToNullSqlLob = "CanNotAppendToNULLSqlLob";
    internal const string CanNotCopyToNullLob = "CanNotCopyToNULLLOB";
    internal const string CanNotEraseFromNullLob = "CanNotEraseFromNULLLOB";
    internal const string InvalidSeekOriginValue = "InvalidSeekOriginValue";
    internal const string CanNotSeekBeyondLobLength = "CanNotSeekBeyondLOBLength";
    internal const string CanNotChangeNullLobLength = "CanNotChangeNULLLOBLength";
    internal const string CanNotWriteToBfile = "CanNotWriteToBFILE";
    /// <summary>
    /// The value's spelling differs from the field name, so searching source for the name's wording
    /// will not find this string.
    /// </summary>
    internal const string BufferOffsetCanNotBeGreaterBufferLength = "BufferOffCcanNotBeGreaterBufferLength";
    internal const string CanNotChangeBfileLength = "CanNotChangeBFILELength";
    internal const string CanNotWriteToNullLob = "CanNotWriteToNULLLOB";
    internal const string CountCanNotBeNegative = "CountCanNotBeNegative";
    internal const string ValueLengthMustBe22 = "ValueLengthMustBe22";
    internal const string ValueWasLargeOrSmallForInt32 = "ValueWasLargeOrSmallForInt32";
    internal const string ValueWasLargeOrSmallForInt64 = "ValueWasLargeOrSmallForInt64";
    internal const string TypeNameNotDef = "TypeNameNotDef";
    internal const string CanNotConvert = "CanNotConvert";
    /// <summary>
    /// As above, the value and the field name are spelled differently, and only the value reaches
    /// the reader of the constant.
    /// </summary>
    internal const string PackageNameNotInit = "PackgeNameNotInit";
    internal const string ParameterValueTypeNotArray = "ParameterValueTypeNotArray";
    internal const string ParameterValueIsNull = "ParameterValueIsNull";
    internal const string ArrayLengthCanNotBeLess0 = "ArrayLengthCanNotBeLess0";
    internal const string ObjectTypeNameMustBeSpecified = "ObjectTypeNameMustBeSpecified";
    internal const string ArgumentItersMustBeEqualToArrayLength = "ArgumentItersMustBeEqualToArrayLength";
    internal const string InvalidDestinationType = "InvalidDestinationType";
    internal const string WrongTypeArgument = "WrongTypeArgument";
    internal const string PassedArgumentNotValidSecurityElement = "PassedArgumentNotValidSecurityElement";
    internal const string InvalidSecurityXmlVersion = "InvalidSecurityXMLVersion";
    internal const string ObjectDoesNotExist = "ObjectDoesNotExist";
    internal const string Ora03134 = "ORA03134";
    internal const string CannotReceiveRecordType = "CannotReceiveRecordType";
    /// <summary>
    /// Year through Nanosecond form one group, with one constant for each date and time part,
    /// ordered from largest unit to smallest.
    /// </summary>
    internal const string YearIsOutOfRange = "YearIsOutOfRange";
    internal const string MonthIsOutOfRange = "MonthIsOutOfRange";
    internal const string DayIsOutOfRange = "DayIsOutOfRange";
    internal const string HourIsOutOfRange = "HourIsOutOfRange";
    internal const string MinuteIsOutOfRange = "MinuteIsOutOfRange";
    internal const string SecondIsOutOfRange = "SecondIsOutOfRange";
    internal const string NanosecondIsOutOfRange = "NanosecondIsOutOfRange";
    internal const string TransactionIsolationLevelNotSupported = "TransactionIsolationLevelNotSupported";
    /// <summary>
    /// This value and the next are spelled differently from their field names. Callers receive
    /// these exact strings, not the names.
    /// </summary>
    internal const string ArrayTypeCodeNotSupported = "ArrayTypeCodeNotSuppotred";
    internal const string ValueTypeNotSupported = "ValueTypeNotSuppotred";
    internal const string Ora24344 = "ORA24344";
    internal const string OraArrayNotSupportAttributes = "OraArrayNotSupportAttributes";
    internal const string OraArrayNotSupportInsert = "OraArrayNotSupportInsert";
    internal const string WrongParameterSize = "WrongParameterSize";
    internal const string VarNameNotDef = "VarNameNotDef";
    /// <summary>
    /// New constants can go anywhere in the class, since const fields with literal values do not
    /// depend on declaration order.
    /// </summary>
    internal const string InternalSqlClientError = "InternalSqlClientError";
  }
}
