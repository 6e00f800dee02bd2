/*
 * Holds the fixed strings and the one number the designer uses for model and settings file
 * extensions, file-dialog filters, help locations, template category and template names for each
 * ORM, ORM identifiers, and the Express-edition entity limit with its messages. Every member is a
 * compile-time constant except the two Express messages, which are built once when the class is
 * first touched because they need string.Format. Nothing here keeps state. Any assembly that reads
 * a const copies its value when it is compiled, so a change to a const reaches that assembly only
 * after it is rebuilt.
 */
namespace EntityDeveloper
{
  public static class EntityDeveloperConstants
  {
    public const string EntityDeveloperFileName = "EntityDeveloper.exe";
    /// <summary>
    /// Every extension constant starts with the dot, the same form Path.GetExtension returns, so
    /// the two can be compared without adding or stripping a dot.
    /// </summary>
    public const string ModelSettingsExtension = ".edps";

    /// <summary>
    /// Diagram, template and query files get their own extensions, separate from the per-ORM model
    /// extensions further down.
    /// </summary>
    public const string DiagramSettingFileExtension = ".view";
    public const string TemplateFileExtension = ".tmpl";
    public const string QueryFileExtension = ".eqry";

    //LINQ to SQL
    public const string LinqModelExtension = ".lqml";
    public const string MicrosoftLinqModelExtension = ".dbml";
    /// <summary>
    /// Filter strings use the Windows Forms FileDialog.Filter form "label|pattern". Several can be
    /// joined with another '|' to show more than one choice, e.g. LinqModelFileFilter + "|" +
    /// MicrosoftLinqModelFileFilter gives a dialog with two entries, *.lqml and *.dbml.
    /// </summary>
    public const string LinqModelFileFilter = "LINQ to SQL (*.lqml)|*.lqml";
    public const string MicrosoftLinqModelFileFilter = "Microsoft LINQ to SQL (*.dbml)|*.dbml";

    //Entity Framework
    public const string EntityModelExtension = ".edml";
    public const string MicrosoftEntityModelExtension = ".edmx";
    public const string EntityBuildActionName = "DevartEntityDeploy";
    public const string EntityModelFileFilter = "Devart Entity Framework (*.edml)|*.edml";
    public const string MicrosoftEntityModelFileFilter = "Microsoft Entity Framework (*.edmx)|*.edmx";

    //NHibernate
    public const string HibernateModelExtension = ".hbml";
    public const string HibernateModelFileFilter = "Devart NHibernate (*.hbml)|*.hbml";

    // EntityDAC
    public const string EntityDACModelExtension = ".enml";
    public const string EntityDACModelFileFilter = "EntityDAC (*.enml)|*.enml";


    //Help
    public const string HxHelpUrl = "ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html";
    public const string HxHelpUrl2 = "ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us";
    public const string HelpUrl = "http://www.vendor.example/entitydeveloper";

    //template categories
    public const string TemplateCategoryDataAccess = "Data Access Layer";
    public const string TemplateCategoryDomain = "Domain Layer";
    public const string TemplateCategoryPresentation = "Presentation Layer";

    /// <summary>
    /// A bare folder name with no separators, so it has to be combined with a base directory before
    /// it points anywhere.
    /// </summary>
    public const string SharedTemplatesDirectory = "Shared Templates";

    //ASP.NET MVC templates
    public const string AspNetMvcControllerCs = "MVC Controller C#";
    public const string AspNetMvcControllerVb = "MVC Controller VB";
    public const string AspNetMvcViewCs = "MVC View C#";
    public const string AspNetMvcViewVb = "MVC View VB";
    public const string AspNetMvcViewBootstrapCs = "MVC View Bootstrap C#";

    //Data Transfer Object
    public const string DataTransferObjectCs = "Data Transfer Object C#";
    public const string DataTransferObjectVb = "Data Transfer Object VB";

    //Data Annotations Metadata
    public const string DataAnnotationsMetadataCs = "Data Annotations Metadata C#";
    public const string DataAnnotationsMetadataVb = "Data Annotations Metadata VB";

    //Entity Framework templates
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
    /// The "Repository And Unit of Work C#" and "... Visual Basic" strings repeat exactly in the
    /// Entity Framework, LinqConnect, LINQ to SQL and NHibernate groups. A template name alone
    /// therefore does not say which ORM it belongs to, and any lookup by name must also take the
    /// ORM into account.
    /// </summary>
    public const string EntityCsRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work C#";
    public const string EntityVbRepositoryAndUnitOfWorkTemplateName = "Repository And Unit of Work Visual Basic";
    public const string EntityCsWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service C#";
    public const string EntityVBWcfRiaDomainServiceTemplateName = "Entity WCF RIA Domain Service Visual Basic";

    //LinqConnect templates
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
    /// These two shorter LinqConnect names are distinct strings, so "LINQ C#" does not match
    /// "LinqConnect C#".
    /// </summary>
    public const string OldLinqConnectCsTemplateName = "LINQ C#";
    public const string OldLinqConnectVbTemplateName = "LINQ Visual Basic";

    //LINQ to SQL templates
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

    //Hibernate templates
    public const string HibernateCsTemplateName = "NHibernate C#";
    public const string HibernateVbTemplateName = "NHibernate Visual Basic";
    public const string HibernateFluentMappingCsTemplateName = "NHibernate FluentMapping C#";
    public const string HibernateLoquaciousMappingCsTemplateName = "NHibernate Loquacious C#";
    public const string HibernateActiveRecordCsTemplateName = "NHibernate ActiveRecord C#";
    public const string HibernateRepositoryAndUnitOfWorkCsTemplateName = "Repository And Unit of Work C#";
    public const string HibernateRepositoryAndUnitOfWorkVBTemplateName = "Repository And Unit of Work Visual Basic";

    //Ormat IDs and names
    public const string OrmMsLinq = "LINQ to SQL";
    public const string OrmLinqConnect = "Devart LinqConnect";
    public const string OrmEntityFramework = "Entity Framework";
    public const string OrmNHibernate = "NHibernate";
    public const string OrmEntityDAC = "EntityDAC";

    //Express model entity max count
    public const int ExpressMaxEntityCount = 10;
    
    /// <summary>
    /// This is static readonly rather than const because string.Format runs at type initialization.
    /// With ExpressMaxEntityCount at 10, the text reads "...allows maximum 10 entities in the
    /// model...", and changing the count changes the message with it.
    /// </summary>
    public static readonly string CantAddClassExpress = string.Format("Can't add the class. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);
    /// <summary>
    /// The method message fills in the same entity limit, so it also reports the number of
    /// entities.
    /// </summary>
    public static readonly string CantAddMethodExpress = string.Format("Can't add the method. The Express Edition of Entity Developer allows maximum {0} entities in the model. To remove this limitation please purchase a commercial license for Entity Developer.", ExpressMaxEntityCount);

    /// <summary>
    /// A short fixed prefix. It carries no separator or number of its own.
    /// </summary>
    public const string NewViewPrefix = "New";
  }
}
