/*
 * Holds the constants that the rest of the application reads for model and settings file
 * extensions, open and save dialog filter strings, help locations, template category and template
 * display names, ORM display names, and the entity limit with its two messages. There is no
 * behaviour or mutable state. All values are compile-time constants except the two limit messages,
 * which are built once when the type is first initialized. Several template names repeat the same
 * text across ORMs, so a template name is only unique when paired with its ORM.
 */
namespace EntityDeveloper
{
	using System;

	internal static class EntityDeveloperConstants
	{
		/// <summary>
		/// EntityDeveloper executable file name.
		/// </summary>
		public const string EntityDeveloperFileName = "EntityDeveloper.exe";
		/// <summary>
		/// Every extension constant starts with a dot, so it can be compared directly with the
		/// value returned by Path.GetExtension, which also includes the dot.
		/// </summary>
		public const string ModelSettingsExtension = ".edps";
		public const string DiagramSettingFileExtension = ".view";
		public const string TemplateFileExtension = ".tmpl";
		public const string QueryFileExtension = ".eqry";
		public const string LinqModelExtension = ".lqml";
		public const string MicrosoftLinqModelExtension = ".dbml";
		/// <summary>
		/// Filter strings use the "label|pattern" pair form of the .NET FileDialog.Filter property.
		/// Several filters can be joined with another "|" to offer more than one model type in one
		/// dialog.
		/// </summary>
		public const string LinqModelFileFilter = "LINQ to SQL (*.lqml)|*.lqml";
		public const string MicrosoftLinqModelFileFilter = "Microsoft LINQ to SQL (*.dbml)|*.dbml";
		public const string EntityModelExtension = ".edml";
		public const string MicrosoftEntityModelExtension = ".edmx";
		/// <summary>
		/// This is a build action name, not a file extension. It is kept apart from the extension
		/// and filter pairs around it.
		/// </summary>
		public const string EntityBuildActionName = "DevartEntityDeploy";
		public const string EntityModelFileFilter = "Devart Entity Framework (*.edml)|*.edml";
		public const string MicrosoftEntityModelFileFilter = "Microsoft Entity Framework (*.edmx)|*.edmx";
		public const string HibernateModelExtension = ".hbml";
		public const string HibernateModelFileFilter = "Devart NHibernate (*.hbml)|*.hbml";
		public const string TelerikRLinqModelExtension = ".rlinq";
		public const string TelerikRLinqModelFileFilter = "Telerik Data Access (*.rlinq)|*.rlinq";
		/// <summary>
		/// This filter has the same label text as the .rlinq filter above it, so a dialog listing
		/// both shows two entries told apart only by their pattern.
		/// </summary>
		public const string DataAccessModelExtension = ".daml";
		public const string DataAccessModelFileFilter = "Telerik Data Access (*.daml)|*.daml";
		public const string EntityDACModelExtension = ".enml";
		public const string EntityDACModelFileFilter = "EntityDAC (*.enml)|*.enml";
		public const string EFCoreModelExtension = ".efml";
		public const string EFCoreModelFileFilter = "Devart EF Core (*.efml)|*.efml";

		/// <summary>
		/// These are two help-protocol URIs and one web address for the documentation. They are
		/// kept as plain strings and are not validated here.
		/// </summary>
		public const string HxHelpUrl = "ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html";
		public const string HxHelpUrl2 = "ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us";
		public const string HelpUrl = "https://docs.example/entitydeveloper/docs/";

		/// <summary>
		/// These three category names group templates by the application layer they generate code
		/// for.
		/// </summary>
		public const string TemplateCategoryDataAccess = "Data Access Layer";
		public const string TemplateCategoryDomain = "Domain Layer";
		public const string TemplateCategoryPresentation = "Presentation Layer";

		/// <summary>
		/// The directory name contains a space, so any command line or path built from it must
		/// quote it.
		/// </summary>
		public const string SharedTemplatesDirectory = "Shared Templates";

		public const string AspNetMvcControllerCs = "MVC Controller C#";
		public const string AspNetMvcControllerVb = "MVC Controller VB";
		public const string AspNetMvcViewCs = "MVC View C#";
		public const string AspNetMvcViewVb = "MVC View VB";
		/// <summary>
		/// Only a C# variant exists for the Bootstrap view. Code that pairs C# and VB names must
		/// not assume a VB counterpart here.
		/// </summary>
		public const string AspNetMvcViewBootstrapCs = "MVC View Bootstrap C#";

		public const string DataTransferObjectCs = "Data Transfer Object C#";
		public const string DataTransferObjectVb = "Data Transfer Object VB";
		public const string DataAnnotationsMetadataCs = "Data Annotations Metadata C#";
		public const string DataAnnotationsMetadataVb = "Data Annotations Metadata VB";

		public const string EmptyCsTemplateName = "Empty C#";
		public const string EmptyVbTemplateName = "Empty Visual Basic";


		public const string EntityCsTemplateName = "Entity C#";
		public const string EntityVbTemplateName = "Entity Visual Basic";

		public const string EntityPOCOCsTemplateName = "Entity POCO C#";
		public const string EntityPOCOVbTemplateName = "Entity POCO Visual Basic";

		public const string EntitySelfTrackingCsTemplateName = "Entity Self-Tracking C#";
		public const string EntitySelfTrackingVbTemplateName = "Entity Self-Tracking Visual Basic";

		public const string EntityDbContextCsTemplateName = "Entity DbContext C#";
		public const string EntityDbContextVbTemplateName = "Entity DbContext Visual Basic";

		/// <summary>
		/// This value is identical to the repository template names for LinqConnect, LINQ to SQL,
		/// NHibernate, the .daml model and EF Core. Comparing by name alone therefore cannot tell
		/// which ORM a repository template belongs to.
		/// </summary>
		public const string EntityCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
		public const string EntityVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";

		public const string EntityCsWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service C#";
		public const string EntityVBWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service Visual Basic";


		public const string LinqConnectCsTemplateName = "LinqConnect C#";
		public const string LinqConnectVbTemplateName = "LinqConnect Visual Basic";

		public const string LinqConnectCsPOCOTemplateName = "LinqConnect POCO C#";
		public const string LinqConnectVbPOCOTemplateName = "LinqConnect POCO Visual Basic";

        /// <summary>
        /// This fluent mapping template has a C# name only, with no Visual Basic pair.
        /// </summary>
        public const string LinqConnectCsFluentMappingTemplateName = "LinqConnect Fluent Mapping C#";

		public const string LinqConnectCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
		public const string LinqConnectVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";

		public const string LinqConnectCsWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service C#";
		public const string LinqConnectVBWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service Visual Basic";

		/// <summary>
		/// These older LINQ names are distinct strings from the current LinqConnect names, so a
		/// template saved under the old name does not match the new constants.
		/// </summary>
		public const string OldLinqConnectCsTemplateName = "LINQ C#";
		public const string OldLinqConnectVbTemplateName = "LINQ Visual Basic";


		public const string MsLinqCsTemplateName = "LINQ to SQL C#";
		public const string MsLinqVbTemplateName = "LINQ to SQL Visual Basic";

		public const string MsLinqCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
		public const string MsLinqVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";

		public const string MsLinqCsWindowsPhoneTemplateName = "LINQ to SQL C# for Windows Phone";
		public const string MsLinqVbWindowsPhoneTemplateName = "LINQ to SQL Visual Basic for Windows Phone";

		public const string MsLinqCsPOCOTemplateName = "LINQ to SQL POCO C#";
		public const string MsLinqVbPOCOTemplateName = "LINQ to SQL POCO Visual Basic";

		public const string MsLinqCsWcfRiaDomainServiceTemplateName = "LINQ to SQL WCF RIA Domain Service C#";
		public const string MsLinqVBWcfRiaDomainServiceTemplateName = "LINQ to SQL WCF RIA Domain Service Visual Basic";

		public const string HibernateCsTemplateName = "NHibernate C#";
		public const string HibernateVbTemplateName = "NHibernate Visual Basic";

		/// <summary>
		/// FluentMapping, Loquacious and ActiveRecord are declared for C# only.
		/// </summary>
		public const string HibernateFluentMappingCsTemplateName = "NHibernate FluentMapping C#";
		public const string HibernateLoquaciousMappingCsTemplateName = "NHibernate Loquacious C#";
		public const string HibernateActiveRecordCsTemplateName = "NHibernate ActiveRecord C#";

		public const string HibernateRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
		public const string HibernateRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

		public const string DataAccessCsTemplateName = "Telerik Data Access C#";
		public const string DataAccessVbTemplateName = "Telerik Data Access Visual Basic";

		public const string DataAccessRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
		public const string DataAccessRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

		public const string EFCoreCsTemplateName = "EF Core C#";
		public const string EFCoreVbTemplateName = "EF Core Visual Basic";

		public const string EFCoreRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
		public const string EFCoreRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

		/// <summary>
		/// These are display names for the supported ORMs. They differ from the template names, for
		/// example "EF Core" here versus "EF Core C#" for its template.
		/// </summary>
		public const string OrmMsLinq = "LINQ to SQL";
		public const string OrmLinqConnect = "Devart LinqConnect";
		public const string OrmEntityFramework = "Entity Framework";
		public const string OrmEFCore = "EF Core";
		public const string OrmNHibernate = "NHibernate";
		public const string OrmEntityDAC = "EntityDAC";
		public const string OrmDataAccess = "Data Access";

		/// <summary>
		/// Because this is a const, its value of 10 is compiled into each use site and into the two
		/// messages below.
		/// </summary>
		public const int ExpressMaxEntityCount = 10;

		/// <summary>
		/// This uses static readonly instead of const because string.Format is not a compile-time
		/// constant. It is evaluated once at type initialization, which fills {0} with 10 and gives
		/// "...allows maximum 10 entities in the model...".
		/// </summary>
		public static readonly string CantAddClassExpress = string.Format("Can't add the class. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);
		/// <summary>
		/// This shares the same limit and wording as the class message. Only the leading action
		/// text differs.
		/// </summary>
		public static readonly string CantAddMethodExpress = string.Format("Can't add the method. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);

		/// <summary>
		/// This is the prefix text used when forming names for newly created views.
		/// </summary>
		public const string NewViewPrefix = "New";
	}
}
