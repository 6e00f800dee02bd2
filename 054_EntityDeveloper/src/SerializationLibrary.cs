
/*
 * Serialization library choices, displayed through SerializationLibraryTypeConverter; Description
 * attributes hold the display texts, which None lacks.
 */
namespace EntityDeveloper
{
	[System.ComponentModel.TypeConverter(typeof(SerializationLibraryTypeConverter))]
	public enum SerializationLibrary
	{
		/// <summary>
		/// Implicit values run from None = 0 to YamlDotNet = 4.
		/// </summary>
		None,
		[System.ComponentModel.Description("Data Contract")]
		DataContract,
		[System.ComponentModel.Description("JSON (Newtonsoft.Json)")]
		NewtonsoftJson,
		[System.ComponentModel.Description("JSON (System.Text.Json)")]
		SystemTextJson,
		[System.ComponentModel.Description("YamlDotNet")]
		YamlDotNet
	}
}
