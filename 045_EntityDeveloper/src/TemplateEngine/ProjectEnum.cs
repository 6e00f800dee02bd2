using System.ComponentModel;

namespace EntityDeveloper.TemplateEngine
{
	/// <summary>
	/// Represent the behaviour of generated file when generated file with same name is exists already and the option Do not overwrite file is not set.
	/// </summary>
	public enum OverwriteMode
	{
		None,
		Overwrite,
		Merge,
	}

	/// <summary>
	/// The member names match the project's copy-to-output settings.
	/// </summary>
	public enum CopyToOutputDirectory
	{
		DoNotCopy,
		CopyAlways,
		CopyIfNewer,
	}

	/// <summary>
	/// Provides options about client-side data validation.
	/// </summary>
	[TypeConverter(typeof(CustomMemberNameEnumConverter<ValidationFramework>))]
	public enum ValidationFramework
	{
		/// <summary>
		/// The values that follow are implicit (1, 2, 3), so do not reorder them.
		/// </summary>
		None = 0,

		[Description("Enterprise Library")]
		EnterpriseLibrary,

		[Description("NHibernate Validator")]
		NHibernateValidator,

		[Description("Data Annotations")]
		DataAnnotations,
	}
}
