/*
 * Holds the application's shared constants: file extensions and file-dialog filters for each model
 * format, help addresses, code-generation template names grouped by category and ORM, ORM display
 * names, and the Express edition entity limit with its messages. Every member is a compile-time
 * const except the two message strings. Those two are built once, at type initialization, by
 * formatting ExpressMaxEntityCount into fixed text.
 */
using System;
using EntityDeveloper.Common;

namespace EntityDeveloper {

  /// <summary>
  /// Being internal, these values are visible only inside this assembly. Consts are copied into
  /// each use site at compile time, so a changed value takes effect only in code rebuilt against
  /// it.
  /// </summary>
  internal static class EntityDeveloperConstants {
    public const string EntityDeveloperFileName = "EntityDeveloper.exe";

    #region Extensions

    /// <summary>
    /// Extensions keep the leading dot, the same form Path.GetExtension returns, so a value such as
    /// ".edml" can be compared directly with its result.
    /// </summary>
    public const string ModelSettingsExtension = ".edps";
    public const string DiagramSettingFileExtension = ".view";
    public const string TemplateFileExtension = ".tmpl";
    public const string QueryFileExtension = ".eqry";

    public const string LinqModelExtension = ".lqml";
    public const string MicrosoftLinqModelExtension = ".dbml";
    /// <summary>
    /// Each filter is a "label|pattern" pair, the format a Windows file dialog Filter property
    /// expects. To offer several entries at once, filters must be joined with a further "|".
    /// </summary>
    public const string LinqModelFileFilter = "LINQ to SQL (*.lqml)|*.lqml";
    public const string MicrosoftLinqModelFileFilter = "Microsoft LINQ to SQL (*.dbml)|*.dbml";

    public const string EntityModelExtension = ".edml";
    public const string MicrosoftEntityModelExtension = ".edmx";
    public const string EntityBuildActionName = "DevartEntityDeploy";
    public const string EntityModelFileFilter = "Devart Entity Framework (*.edml)|*.edml";
    public const string MicrosoftEntityModelFileFilter = "Microsoft Entity Framework (*.edmx)|*.edmx";

    public const string HibernateModelExtension = ".hbml";
    public const string HibernateModelFileFilter = "Devart NHibernate (*.hbml)|*.hbml";

    public const string EntityDACModelExtension = ".enml";
    public const string EntityDACModelFileFilter = "EntityDAC (*.enml)|*.enml";

    #endregion

    #region URLs

    /// <summary>
    /// These are two local help addresses, in the ms-help and ms-xhelp protocol forms, followed by
    /// a plain web address in HelpUrl.
    /// </summary>
    public const string HxHelpUrl = "ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html";
    public const string HxHelpUrl2 = "ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us";
    public const string HelpUrl = "http://www.examplesoft.example/entitydeveloper";

    #endregion

    #region Template names

    /// <summary>
    /// These three strings are template category names. SharedTemplatesDirectory differs from them:
    /// it names a folder rather than a category.
    /// </summary>
    public const string TemplateCategoryDataAccess = "Data Access Layer";
    public const string TemplateCategoryDomain = "Domain Layer";
    public const string TemplateCategoryPresentation = "Presentation Layer";
    public const string SharedTemplatesDirectory = "Shared Templates";

    // Shared templates
    public const string AspNetMvcControllerCs = "MVC Controller C#";
    /// <summary>
    /// Shared templates come in C# and VB pairs, except the Bootstrap view, which exists only in
    /// C#.
    /// </summary>
    public const string AspNetMvcControllerVb = "MVC Controller VB";
    public const string AspNetMvcViewCs = "MVC View C#";
    public const string AspNetMvcViewVb = "MVC View VB";
    public const string AspNetMvcViewBootstrapCs = "MVC View Bootstrap C#";
    public const string DataTransferObjectCs = "Data Transfer Object C#";
    public const string DataTransferObjectVb = "Data Transfer Object VB";
    public const string DataAnnotationsMetadataCs = "Data Annotations Metadata C#";
    public const string DataAnnotationsMetadataVb = "Data Annotations Metadata VB";

     // Entity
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
    /// This display name is reused word for word by the LinqConnect, LINQ to SQL and NHibernate
    /// groups. The name alone therefore does not identify which ORM a template belongs to.
    /// </summary>
    public const string EntityCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
    public const string EntityVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";
    public const string EntityCsWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service C#";
    public const string EntityVBWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service Visual Basic";

    // LinqConnect
    public const string LinqConnectCsTemplateName = "LinqConnect C#";
    public const string LinqConnectVbTemplateName = "LinqConnect Visual Basic";
    public const string LinqConnectCsPOCOTemplateName = "LinqConnect POCO C#";
    public const string LinqConnectVbPOCOTemplateName = "LinqConnect POCO Visual Basic";
    /// <summary>
    /// Fluent mapping is offered only in C# for LinqConnect; no Visual Basic counterpart is
    /// declared.
    /// </summary>
    public const string LinqConnectCsFluentMappingTemplateName = "LinqConnect Fluent Mapping C#";
    public const string LinqConnectCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
    public const string LinqConnectVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";
    public const string LinqConnectCsWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service C#";
    public const string LinqConnectVBWcfRiaDomainServiceTemplateName = "LinqConnect WCF RIA Domain Service Visual Basic";
    public const string OldLinqConnectCsTemplateName = "LINQ C#";
    public const string OldLinqConnectVbTemplateName = "LINQ Visual Basic";

    // LINQ to SQL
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

    // NHibernate
    public const string HibernateCsTemplateName = "NHibernate C#";
    public const string HibernateVbTemplateName = "NHibernate Visual Basic";
    /// <summary>
    /// NHibernate has three C#-only variants. Only the basic template and Repository And Unit of
    /// Work come in both languages.
    /// </summary>
    public const string HibernateFluentMappingCsTemplateName = "NHibernate FluentMapping C#";
    public const string HibernateLoquaciousMappingCsTemplateName = "NHibernate Loquacious C#";
    public const string HibernateActiveRecordCsTemplateName = "NHibernate ActiveRecord C#";
    public const string HibernateRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
    public const string HibernateRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

    #endregion
    #region ORM names

    /// <summary>
    /// These are the display names of the five ORMs that the extensions, filters and template
    /// groups above are organised around.
    /// </summary>
    public const string OrmMsLinq = "LINQ to SQL";
    public const string OrmLinqConnect = "Devart LinqConnect";
    public const string OrmEntityFramework = "Entity Framework";
    public const string OrmNHibernate = "NHibernate";
    public const string OrmEntityDAC = "EntityDAC";

    #endregion

    /// <summary>
    /// This is static readonly rather than const because string.Format runs when the type
    /// initializes. It reads ExpressMaxEntityCount, which is a const, so the value is already 10
    /// even though it is declared below. The resulting message reads "allows maximum 10 entities".
    /// </summary>
    public static readonly string CantAddClassExpress =
      string.Format("Can't add the class. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.",
        ExpressMaxEntityCount);

    /// <summary>
    /// Same text as CantAddClassExpress apart from the opening clause, with the same entity count
    /// substituted.
    /// </summary>
    public static readonly string CantAddMethodExpress =
      string.Format("Can't add the method. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.",
                    ExpressMaxEntityCount);

    /// <summary>
    /// Changing this limit also changes both messages above, since they are formatted from it.
    /// Making it static readonly instead would make them format 0, because static fields initialize
    /// in declaration order.
    /// </summary>
    public const int ExpressMaxEntityCount = 10;
    public const string NewViewPrefix = "New";
  }
}
