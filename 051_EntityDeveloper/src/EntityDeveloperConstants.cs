/*
 * Gathers the application's shared string and number constants: model and settings file
 * extensions, file-dialog filters, template categories and names, ORM names, and the Express
 * Edition limit together with its messages. Apart from the two Express messages, every value is a
 * compile-time const.
 */
namespace EntityDeveloper
{
	using System;
	internal static class EntityDeveloperConstants
	{

		// constants 
		// File Extensions 
		public const string EntityDeveloperFileName = "EntityDeveloper.exe";
		/// <summary>
		/// These are extensions for the settings, diagram view, template and query files that
		/// accompany a model.
		/// </summary>
		public const string ModelSettingsExtension = ".edps";
		public const string DiagramSettingFileExtension = ".view";
		public const string TemplateFileExtension = ".tmpl";
		public const string QueryFileExtension = ".eqry";

		public const string LinqModelExtension = ".lqml";
		public const string MicrosoftLinqModelExtension = ".dbml";
		/// <summary>
		/// The filter strings use the Windows Forms file-dialog format of description, a pipe, and
		/// then the wildcard pattern, so they can be joined with further pipes to offer several
		/// types.
		/// </summary>
		public const string LinqModelFileFilter = "LINQ to SQL (*.lqml)|*.lqml";
		public const string MicrosoftLinqModelFileFilter = "Microsoft LINQ to SQL (*.dbml)|*.dbml";

		public const string EntityModelExtension = ".edml";
		public const string MicrosoftEntityModelExtension = ".edmx";
		/// <summary>
		/// This is the name of the build action that model files are given in a project.
		/// </summary>
		public const string EntityBuildActionName = "DevartEntityDeploy";
		public const string EntityModelFileFilter = "Devart Entity Framework (*.edml)|*.edml";
		public const string MicrosoftEntityModelFileFilter = "Microsoft Entity Framework (*.edmx)|*.edmx";

		public const string HibernateModelExtension = ".hbml";
		public const string HibernateModelFileFilter = "Devart NHibernate (*.hbml)|*.hbml";

		public const string EntityDACModelExtension = ".enml";
		public const string EntityDACModelFileFilter = "EntityDAC (*.enml)|*.enml";

		// Help Urls  
		public const string HxHelpUrl = "ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html";
		public const string HxHelpUrl2 = "ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us";
		public const string HelpUrl = "http://www.vendor.example/entitydeveloper";

		// Template Categories 
		public const string TemplateCategoryDataAccess = "Data Access Layer";
		public const string TemplateCategoryDomain = "Domain Layer";
		public const string TemplateCategoryPresentation = "Presentation Layer";
		public const string SharedTemplatesDirectory = "Shared Templates";

		// Template Names 
		public const string AspNetMvcControllerCs = "MVC Controller C#";
		public const string AspNetMvcControllerVb = "MVC Controller VB";
		public const string AspNetMvcViewCs = "MVC View C#";
		public const string AspNetMvcViewVb = "MVC View VB";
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
		/// The Repository And Unit of Work names have the same text for Entity Framework,
		/// LinqConnect, LINQ to SQL and NHibernate. A name alone therefore does not identify which
		/// ORM's template it is.
		/// </summary>
		public const string EntityCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
		public const string EntityVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";

		public const string EntityCsWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service C#";
		public const string EntityVBWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service Visual Basic";

		public const string LinqConnectCsTemplateName = "LinqConnect C#";
		public const string LinqConnectVbTemplateName = "LinqConnect Visual Basic";

		public const string LinqConnectCsPOCOTemplateName = "LinqConnect POCO C#";
		public const string LinqConnectVbPOCOTemplateName = "LinqConnect POCO Visual Basic";
		
		public const string LinqConnectCsFluentMappingTemplateName = "LinqConnect Fluent Mapping C#";

		public const string LinqConnectCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
		public const string LinqConnectVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";

		public const string LinqConnectCsWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service C#";
		public const string LinqConnectVBWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service Visual Basic";

		/// <summary>
		/// The "LINQ C#" and "LINQ Visual Basic" names are distinct from the current LinqConnect
		/// names.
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

		public const string HibernateFluentMappingCsTemplateName = "NHibernate FluentMapping C#";

		public const string HibernateLoquaciousMappingCsTemplateName = "NHibernate Loquacious C#";

		public const string HibernateActiveRecordCsTemplateName = "NHibernate ActiveRecord C#";

		public const string HibernateRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
		public const string HibernateRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

		// Orm names 
		public const string OrmMsLinq = "LINQ to SQL";
		public const string OrmLinqConnect = "Devart LinqConnect";
		public const string OrmEntityFramework = "Entity Framework";
		public const string OrmNHibernate = "NHibernate";
		public const string OrmEntityDAC = "EntityDAC";

		// Express Edition constants 
		public const int ExpressMaxEntityCount = 10;
		/// <summary>
		/// This is static readonly rather than const because string.Format runs at type
		/// initialization. With the limit of 10, the message reads "allows maximum 10 entities in
		/// the model".
		/// </summary>
		public static readonly string CantAddClassExpress = string.Format("Can\'t add the class. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);
		public static readonly string CantAddMethodExpress = string.Format("Can\'t add the method. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);

		// Auto diagram intenal name 
		public const string NewViewPrefix = "New";

	}

}
