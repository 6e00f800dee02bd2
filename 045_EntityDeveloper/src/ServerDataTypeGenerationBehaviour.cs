using System;

namespace EntityDeveloper
{
	/// <summary>
	/// Bit flags, so they can be combined; for example GenerateDimensions | IncludeDefault is 0x05.
	/// </summary>
	[Flags]
	public enum ServerDataTypeGenerationBehaviour
	{
		None = 0x00,
		GenerateDimensions = 0x01,
		GenerateDetails = 0x02,
		IncludeDefault = 0x04,
		OverrideLength = 0x08,
		OverridePrecision = 0x10,
		SkipZeroLength = 0x20,
		ConvertMaxLengthPropertyType = 0x40,
		// The EntityDAC plug-in's spellings: a type with its default size; identity needs no own rule here.
		GenerateDefaultSize = GenerateDimensions,
		IdentityIsTable = None,
		// What the LINQ plug-ins ask for a model-first column and for a procedure parameter.
		ForModelFirst = GenerateDimensions | GenerateDetails,
		ForProcedureParameter = GenerateDimensions,
		// Spellings the NHibernate plug-in uses for a new column's full type name.
		CreateNew = GenerateDimensions,
		CheckSequenceNotExist = GenerateDimensions,
	}
}
