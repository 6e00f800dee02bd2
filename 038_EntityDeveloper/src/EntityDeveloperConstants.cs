/*
 * Holds the fixed strings and numbers that the rest of the add-in shares: model file names and
 * extensions, file dialog filters, help locations, code generation template names and categories,
 * ORM type names, and the limits of the Express edition. All members are compile-time constants
 * except the two Express messages. Those are static readonly fields, built once by string.Format
 * when the class is first used. The class is internal, so only code in the same assembly reads
 * these values.
 */
using System;

namespace EntityDeveloper
{
  /// <summary>
  /// Defines some constants for Entity Developer Add-in.
  /// </summary>
  internal static class EntityDeveloperConstants
  {
    #region Files
    /// <summary>
    /// Name of the designer executable, with no directory part, so callers must supply the folder.
    /// </summary>
    public const string EntityDeveloperFileName = @"EntityDeveloper.exe";
    /// <summary>
    /// Extensions here include the leading dot, so they can be compared directly with the result of
    /// Path.GetExtension.
    /// </summary>
    public const string ModelSettingsExtension = @".edps";
    public const string DiagramSettingFileExtension = @".view";
    public const string TemplateFileExtension = @".tmpl";
    public const string QueryFileExtension = @".eqry";
    public const string LinqModelExtension = @".lqml";
    public const string MicrosoftLinqModelExtension = @".dbml";
    /// <summary>
    /// Filters follow the Windows Forms file dialog format "description|pattern": the text before
    /// the pipe is shown to the user and the pattern after it selects files. Several filters can be
    /// joined with further pipes to build one combined dialog filter.
    /// </summary>
    public const string LinqModelFileFilter = @"LINQ to SQL (*.lqml)|*.lqml";
    public const string MicrosoftLinqModelFileFilter = @"Microsoft LINQ to SQL (*.dbml)|*.dbml";
    public const string EntityModelExtension = @".edml";
    public const string MicrosoftEntityModelExtension = @".edmx";
    /// <summary>
    /// Build action given to .edml model files in a project, distinct from the standard one used
    /// for .edmx files.
    /// </summary>
    public const string EntityBuildActionName = @"DevartEntityDeploy";
    public const string EntityModelFileFilter = @"Devart Entity Framework (*.edml)|*.edml";
    public const string MicrosoftEntityModelFileFilter = @"Microsoft Entity Framework (*.edmx)|*.edmx";
    public const string HibernateModelExtension = @".hbml";
    public const string HibernateModelFileFilter = @"Devart NHibernate (*.hbml)|*.hbml";
    /// <summary>
    /// The .rlinq and .daml filters below share the same description text, so a dialog listing both
    /// tells them apart only by their patterns.
    /// </summary>
    public const string TelerikRLinqModelExtension = @".rlinq";
    public const string TelerikRLinqModelFileFilter = @"Telerik Data Access (*.rlinq)|*.rlinq";
    public const string DataAccessModelExtension = @".daml";
    public const string DataAccessModelFileFilter = @"Telerik Data Access (*.daml)|*.daml";
    public const string EntityDACModelExtension = @".enml";
    public const string EntityDACModelFileFilter = @"EntityDAC (*.enml)|*.enml";
    public const string EFCoreModelExtension = @".efml";
    public const string EFCoreModelFileFilter = @"Devart EF Core (*.efml)|*.efml";
    #endregion

    #region Help
    /// <summary>
    /// Help locations: two help-viewer URI forms and a web address. They are kept as separate
    /// constants so a caller can pick the form that suits the help system it finds.
    /// </summary>
    public const string HxHelpUrl = @"ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html";
    public const string HxHelpUrl2 = @"ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us";
    public const string HelpUrl = @"https://docs.vendor.example/entitydeveloper/docs/";
    #endregion

    #region Templates
    /// <summary>
    /// Category names used to group templates by application layer. The strings are shown to the
    /// user as well as compared, so changing one alters both.
    /// </summary>
    public const string TemplateCategoryDataAccess = "Data Access Layer";
    public const string TemplateCategoryDomain = "Domain Layer";
    public const string TemplateCategoryPresentation = "Presentation Layer";
    /// <summary>
    /// Directory name for templates that are not tied to a single ORM.
    /// </summary>
    public const string SharedTemplatesDirectory = "Shared Templates";
    public const string AspNetMvcControllerCs = "MVC Controller C#";
    public const string AspNetMvcControllerVb = "MVC Controller VB";
    public const string AspNetMvcViewCs = "MVC View C#";
    public const string AspNetMvcViewVb = "MVC View VB";
    public const string AspNetMvcViewBootstrapCs = "MVC View Bootstrap C#";

    /// <summary>
    /// Template names for helper classes, in C# and Visual Basic pairs.
    /// </summary>
    public const string DataTransferObjectCs = "Data Transfer Object C#";
    public const string DataTransferObjectVb = "Data Transfer Object VB";
    public const string DataAnnotationsMetadataCs = "Data Annotations Metadata C#";
    public const string DataAnnotationsMetadataVb = "Data Annotations Metadata VB";

    #region Template names

    #region Microsoft Entity Framework templates

    /// <summary>
    /// Template display names are grouped by ORM, but the names are not unique across groups.
    /// "Repository And Unit of Work C#" and its Visual Basic twin appear with identical text under
    /// Entity Framework, LinqConnect, LINQ to SQL, NHibernate, Data Access and EF Core. A lookup
    /// must therefore pair the name with the ORM, because the name alone cannot tell them apart.
    /// </summary>
    public const string EmptyCsTemplateName = @"Empty C#";
    public const string EmptyVbTemplateName = @"Empty Visual Basic";
    public const string EntityCsTemplateName = @"Entity C#";
    public const string EntityVbTemplateName = @"Entity Visual Basic";
    public const string EntityPOCOCsTemplateName = @"Entity POCO C#";
    public const string EntityPOCOVbTemplateName = @"Entity POCO Visual Basic";
    public const string EntitySelfTrackingCsTemplateName = @"Entity Self-Tracking C#";
    public const string EntitySelfTrackingVbTemplateName = @"Entity Self-Tracking Visual Basic";
    public const string EntityDbContextCsTemplateName = @"Entity DbContext C#";
    public const string EntityDbContextVbTemplateName = @"Entity DbContext Visual Basic";
    /// <summary>
    /// Same text as the repository template names in every other ORM group below.
    /// </summary>
    public const string EntityCsRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work C#";
    public const string EntityVbRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work Visual Basic";

    public const string EntityCsWcfRiaDomainServiceTemplateName = @"Entity WCF RIA Domain Service C#";
    public const string EntityVBWcfRiaDomainServiceTemplateName = @"Entity WCF RIA Domain Service Visual Basic";

    #endregion

    #region LinqConnect templates

    /// <summary>
    /// The C# and Visual Basic names form pairs, except Fluent Mapping, which has a C# name only.
    /// </summary>
    public const string LinqConnectCsTemplateName = @"LinqConnect C#";
    public const string LinqConnectVbTemplateName = @"LinqConnect Visual Basic";
    public const string LinqConnectCsPOCOTemplateName = @"LinqConnect POCO C#";
    public const string LinqConnectVbPOCOTemplateName = @"LinqConnect POCO Visual Basic";
    public const string LinqConnectCsFluentMappingTemplateName = @"LinqConnect Fluent Mapping C#";
    public const string LinqConnectCsRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work C#";
    public const string LinqConnectVbRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work Visual Basic";

    public const string LinqConnectCsWcfRiaDomainServiceTemplateName = @"LinqConnect WCF RIA Domain Service C#";
    public const string LinqConnectVBWcfRiaDomainServiceTemplateName = @"LinqConnect WCF RIA Domain Service Visual Basic";

    #endregion

    #region Outdated versions of LinqConnect templates

    /// <summary>
    /// Earlier names of the LinqConnect templates, kept so that models which still refer to them
    /// can be recognised.
    /// </summary>
    public const string OldLinqConnectCsTemplateName = @"LINQ C#";
    public const string OldLinqConnectVbTemplateName = @"LINQ Visual Basic";

    #endregion

    #region Microsoft LINQ to SQL templates

    public const string MsLinqCsTemplateName = @"LINQ to SQL C#";
    public const string MsLinqVbTemplateName = @"LINQ to SQL Visual Basic";
    public const string MsLinqCsRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work C#";
    public const string MsLinqVbRepositoryAndUnitOfWorkTemplateName = @"Repository And Unit of Work Visual Basic";
    /// <summary>
    /// Windows Phone variants of the LINQ to SQL templates, with their own distinct names.
    /// </summary>
    public const string MsLinqCsWindowsPhoneTemplateName = @"LINQ to SQL C# for Windows Phone";
    public const string MsLinqVbWindowsPhoneTemplateName = @"LINQ to SQL Visual Basic for Windows Phone";
    public const string MsLinqCsPOCOTemplateName = @"LINQ to SQL POCO C#";
    public const string MsLinqVbPOCOTemplateName = @"LINQ to SQL POCO Visual Basic";

    public const string MsLinqCsWcfRiaDomainServiceTemplateName = @"LINQ to SQL WCF RIA Domain Service C#";
    public const string MsLinqVBWcfRiaDomainServiceTemplateName = @"LINQ to SQL WCF RIA Domain Service Visual Basic";

    #endregion

    #region NHibernate templates

    public const string HibernateCsTemplateName = @"NHibernate C#";
    public const string HibernateVbTemplateName = @"NHibernate Visual Basic";
    /// <summary>
    /// The Fluent, Loquacious and ActiveRecord NHibernate templates have C# names only, with no
    /// Visual Basic counterpart.
    /// </summary>
    public const string HibernateFluentMappingCsTemplateName = @"NHibernate FluentMapping C#";
    public const string HibernateLoquaciousMappingCsTemplateName = @"NHibernate Loquacious C#";
    public const string HibernateActiveRecordCsTemplateName = @"NHibernate ActiveRecord C#";
    public const string HibernateRepositoryAndUnitOfWorkCsTemplateName = @"Repository And Unit of Work C#";
    public const string HibernateRepositoryAndUnitOfWorkVBTemplateName = @"Repository And Unit of Work Visual Basic";

    #endregion

    #region Data Access templates

    public const string DataAccessCsTemplateName = @"Telerik Data Access C#";
    public const string DataAccessVbTemplateName = @"Telerik Data Access Visual Basic";
    public const string DataAccessRepositoryAndUnitOfWorkCsTemplateName = @"Repository And Unit of Work C#";
    public const string DataAccessRepositoryAndUnitOfWorkVBTemplateName = @"Repository And Unit of Work Visual Basic";

    #endregion

    #region EF Core templates

    /// <summary>
    /// EF Core templates. The repository pair repeats the shared repository names again.
    /// </summary>
    public const string EFCoreCsTemplateName = @"EF Core C#";
    public const string EFCoreVbTemplateName = @"EF Core Visual Basic";
    public const string EFCoreRepositoryAndUnitOfWorkCsTemplateName = @"Repository And Unit of Work C#";
    public const string EFCoreRepositoryAndUnitOfWorkVBTemplateName = @"Repository And Unit of Work Visual Basic";

    #endregion

    #endregion
    #endregion

    #region Model structure
    //ormTypeName
    public const string OrmMsLinq = @"LINQ to SQL";
    /// <summary>
    /// ORM type names are separate from template names. For example, OrmDataAccess is "Data
    /// Access", while the matching template names carry a longer prefix, so the two sets must not
    /// be used interchangeably.
    /// </summary>
    public const string OrmLinqConnect = @"Devart LinqConnect";
    public const string OrmEntityFramework = @"Entity Framework";
    public const string OrmEFCore = @"EF Core";
    public const string OrmNHibernate = @"NHibernate";
    public const string OrmEntityDAC = @"EntityDAC";
    public const string OrmDataAccess = @"Data Access";
    #endregion

    #region Express-specific
    /// <summary>
    /// Entity limit for the Express edition. It is inserted into both messages below through the
    /// {0} placeholder, so with 10 they read "allows maximum 10 entities".
    /// </summary>
    public const int ExpressMaxEntityCount = 10;
    /// <summary>
    /// This is static readonly rather than const because a const cannot hold the result of a method
    /// call such as string.Format. The text is built once when the type initializer runs, reading
    /// ExpressMaxEntityCount at that time.
    /// </summary>
    public readonly static string CantAddClassExpress = string.Format(@"Can't add the class. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);
    public readonly static string CantAddMethodExpress = string.Format(@"Can't add the method. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);
    #endregion

    /// <summary>
    /// Prefix used when creating a name for a new view.
    /// </summary>
    public const string NewViewPrefix = @"New";
  }
}
