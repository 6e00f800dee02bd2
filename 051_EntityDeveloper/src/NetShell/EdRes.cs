/*
 * Supplies fixed English user-interface text through read-only static properties, with no state
 * and no lookup of localized resources. The filter properties use the file dialog convention of
 * display text, a vertical bar, then a wildcard pattern. Another group pairs a category, an item
 * name and a description for each kind of model offered in a new-model dialog. The region near the
 * end holds captions for the pages of the project options. Every getter returns a literal, except
 * the two filters that are built with String.Format.
 */
using System;

namespace EntityDeveloper.NetShell
{
    /// <summary>
    /// Being internal and static, the class is reachable only from its own assembly and cannot be
    /// instantiated, so callers read the text directly through the type name.
    /// </summary>
    internal static class EdRes
    {
        /// <summary>
        /// The part before the bar is the text the dialog shows, and the part after it is the
        /// pattern used to match files. A caller can join two such filters with another bar to
        /// offer both choices in one dialog.
        /// </summary>
        public static string LinqModelFileFilter
        {
            get { return "LINQ to SQL (*.lqml)|*.lqml"; }
        }

        public static string MicrosoftLinqModelFileFilter
        {
            get { return "Microsoft LINQ to SQL (*.dbml)|*.dbml"; }
        }

        public static string LinqItemsCategory
        {
            get { return "LINQ to SQL"; }
        }

        public static string LinqItemsDescription
        {
            get { return "LINQ to SQL"; }
        }

        public static string MsLinqItemName
        {
            get { return "LINQ to SQL Model"; }
        }

        public static string DevartLinqItemName
        {
            get { return "LinqConnect Model"; }
        }

        /// <summary>
        /// This is the description for the item named by MsLinqItemName, and
        /// DevartLinqItemDescription below is the description for the second item. Each description
        /// belongs to the item name of the same prefix.
        /// </summary>
        public static string MsLinqItemDescription
        {
            get { return "Creating a new Devart LINQ to SQL Model."; }
        }

        public static string DevartLinqItemDescription
        {
            get { return "Creating a new Devart LinqConnect Model."; }
        }

        /// <summary>
        /// Unlike the filters, this value has no wildcard or extension, so it is a bare name stem
        /// rather than a match pattern.
        /// </summary>
        public static string LinqFilePattern
        {
            get { return "DataContext"; }
        }

        public static string EntityModelFileFilter
        {
            get { return "Devart Entity Framework (*.edml)|*.edml"; }
        }

        public static string MicrosoftEntityModelFileFilter
        {
            get { return "Microsoft Entity Framework (*.edmx)|*.edmx"; }
        }

        public static string EntityItemsCategory
        {
            get { return "Entity Framework"; }
        }

        public static string EntityItemsDescription
        {
            get { return "Devart Entity Framework"; }
        }

        public static string EntityItemName
        {
            get { return "Entity Model"; }
        }

        public static string EntityItemDescription
        {
            get { return "Creating a new Devart Entity Framework Model."; }
        }

        public static string EntityFilePattern
        {
            get { return "DataModel"; }
        }

        public static string HibernateModelFileFilter
        {
            get { return "Devart NHibernate (*.hbml)|*.hbml"; }
        }

        public static string HibernateItemsCategory
        {
            get { return "NHibernate"; }
        }

        public static string HibernateItemsDescription
        {
            get { return "Devart NHibernate"; }
        }

        public static string HibernateItemName
        {
            get { return "NHibernate Model"; }
        }

        public static string HibernateItemDescription
        {
            get { return "Creating a new Devart NHibernate Model."; }
        }

        /// <summary>
        /// This returns the same text as EntityFilePattern, so comparing the two values cannot tell
        /// the two model kinds apart.
        /// </summary>
        public static string HibernateFilePattern
        {
            get { return "DataModel"; }
        }

        public static string EntityDACItemsCategory
        {
            get { return "EntityDAC"; }
        }

        public static string EntityDACItemsDescription
        {
            get { return "Devart EntityDAC"; }
        }

        /// <summary>
        /// The four item names that follow share one category and one file pattern. Each name is
        /// paired with the description property of the same prefix.
        /// </summary>
        public static string EntityDACCodeMappedEntitiesItemName
        {
            get { return "Code-mapped Entities"; }
        }

        public static string EntityDACCodeMappedEntitiesItemDescription
        {
            get { return "Creating a new Devart EntityDAC Code-mapped Entities Model."; }
        }

        public static string EntityDACAttributeMappedEntitiesItemName
        {
            get { return "Attribute-mapped Entities"; }
        }

        public static string EntityDACAttributeMappedEntitiesItemDescription
        {
            get { return "Creating a new Devart EntityDAC Attribute-mapped Entities Model."; }
        }

        public static string EntityDACXMLMappedEntitiesItemName
        {
            get { return "XML-mapped Entities"; }
        }

        public static string EntityDACXMLMappedEntitiesItemDescription
        {
            get { return "Creating a new Devart EntityDAC XML-mapped Entities Model."; }
        }

        public static string EntityDACAttributeMappedObjectsItemName
        {
            get { return "Attribute-mapped Objects"; }
        }

        public static string EntityDACAttributeMappedObjectsItemDescription
        {
            get { return "Creating a new Devart EntityDAC Attribute-mapped Objects Model."; }
        }

        public static string EntityDACFilePattern
        {
            get { return "EntityDACModel"; }
        }

        /// <summary>
        /// This filter has the same display text, bar and pattern shape as the other model filters
        /// above.
        /// </summary>
        public static string EntityDACModelFileFilter
        {
            get { return "EntityDAC (*.enml)|*.enml"; }
        }

        /// <summary>
        /// The {0} placeholder appears twice, so the one extension fills both halves. The display
        /// part ends in "(*.eqry)" and the pattern is "*.eqry". The string is formatted again on
        /// every read.
        /// </summary>
        public static string QueryFileFilter
        {
            get { return String.Format("Entity Developer Query(*{0})|*{0}", ".eqry"); }
        }

        public static string TemplateFileFilter
        {
            // This is built the same way as QueryFileFilter, giving a display part ending in
            // "(*.tmpl)" and a pattern of "*.tmpl". Changing the extension argument changes both
            // halves together.
            get { return String.Format("Entity Developer Template(*{0})|*{0}", ".tmpl"); }
        }

        /// <summary>
        /// The parentheses set this name apart in text from the name of any scheme that a user
        /// could create.
        /// </summary>
        public static string ShortcutSchemeName
        {
            get { return "(Default Settings)"; }
        }

        public static string OpenFileDialogCaption
        {
            get { return "Open Project"; }
        }
        
        public static string NewFileDialogCaption
        {
            get { return "New Model"; }
        }

        public static string NewFileDialogTemplatesCaption
        {
            // The trailing colon makes this a label placed before the list of templates in the
            // new-model dialog.
            get { return "Items:"; }
        }

        #region Project options
        /// <summary>
        /// This is the caption of the parent page, and the captions that follow in this region name
        /// its sub-pages and the other option groups.
        /// </summary>
        public static string ServersOptionsCaption
        {
            get { return "Servers' Options"; }
        }
        public static string OracleOptionsCaption
        {
            get { return "Oracle"; }
        }

        public static string PgSqlOptionsCaption
        {
            get { return "PostgreSQL"; }
        }

        public static string MySqlOptionsCaption
        {
            get { return "MySQL"; }
        }

        public static string SqlOptionsCaption
        {
            get { return "SQL Server"; }
        }

        public static string SQLiteOptionsCaption
        {
            get { return "SQLite"; }
        }

        public static string FirebirdOptionsCaption
        {
            get { return "Firebird"; }
        }

        public static string DB2OptionsCaption
        {
            get { return "DB2"; }
        }

        public static string SalesforceOptionsCaption
        {
            get { return "Salesforce"; }
        }

        public static string ZohoOptionsCaption
        {
            get { return "Zoho"; }
        }

        public static string SugarOptionsCaption
        {
            get { return "Sugar"; }
        }

        public static string DynamicsOptionsCaption
        {
            get { return "Dynamics"; }
        }

        public static string MailChimpOptionsCaption
        {
            get { return "MailChimp"; }
        }

        public static string MagentoOptionsCaption
        {
            get { return "Magento"; }
        }

        public static string ExactTargetOptionsCaption
        {
            get { return "ExactTarget"; }
        }

        public static string FreshBooksOptionsCaption
        {
            get { return "FreshBooks"; }
        }

        public static string QuickBooksOptionsCaption
        {
            get { return "QuickBooks"; }
        }

        public static string BigcommerceOptionsCaption
        {
            get { return "Bigcommerce"; }
        }
    
        /// <summary>
        /// This caption and the four that follow make up the diagram options. The property names do
        /// not always match the text they return, for example DiagramDefaultOptions returns
        /// "Notation".
        /// </summary>
        public static string DiagramOptions
        {
            get { return "Diagram"; }
        }

        public static string DiagramGeneral
        {
            get { return "General"; }
        }

        public static string DiagramDefaultOptions
        {
            get { return "Notation"; }
        }

        public static string DiagramPageOptions
        {
            get { return "Page"; }
        }

        public static string DiagramPrintOptions
        {
            get { return "Print"; }
        }

        /// <summary>
        /// This returns the same text as HibernateItemsCategory, so one word serves both as an
        /// options caption and as an item category.
        /// </summary>
        public static string NHibernateOptions
        {
            get { return "NHibernate"; }
        }
        #endregion


    }
}
