/*
 * A WCF behavior configuration element resolves a database connection string and passes it to a
 * derived class, which builds the tracking behavior object. The string comes from the inline
 * connectionString attribute, from a named entry in the application's connectionStrings section,
 * or, when neither attribute is set, from a default entry name. Derived classes implement
 * CreateTrackingBehavior and may override the default name. ProfileName is the element's key
 * attribute and defaults to empty.
 */
namespace Devart.Common.WorkflowFoundation.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.ServiceModel.Configuration;

    public abstract class DbTrackingElement : BehaviorExtensionElement
    {
        protected const string connectionStringParameter = "connectionString";
        protected const string connectionStringNameParameter = "connectionStringName";
        protected const string profileNameParameter = "profileName";

        protected DbTrackingElement()
            : base()
        {
        }

        public abstract object CreateTrackingBehavior(string connectionString);

        /// <summary>
        /// MinLength 0 lets an empty attribute pass validation, and CreateBehavior treats empty the
        /// same as absent.
        /// </summary>
        [StringValidator(MinLength = 0)]
        [ConfigurationProperty(connectionStringParameter, IsRequired = false)]
        public string ConnectionString
        {
            get { return (string)base[connectionStringParameter]; }
            set { base[connectionStringParameter] = value; }
        }

        [ConfigurationProperty(connectionStringNameParameter, IsRequired = false)]
        [StringValidator(MinLength = 0)]
        public string ConnectionStringName
        {
            get { return (string)base[connectionStringNameParameter]; }
            set { base[connectionStringNameParameter] = value; }
        }

        [StringValidator(MinLength = 0)]
        [ConfigurationProperty(profileNameParameter, IsKey = true, DefaultValue = "")]
        public string ProfileName
        {
            get { return (string)base[profileNameParameter]; }
            set { base[profileNameParameter] = value; }
        }

        /// <summary>
        /// Looked up only when both connectionString and connectionStringName are empty, so
        /// overriding it changes the fallback entry.
        /// </summary>
        protected virtual string defaultConnectionStringName
        {
            get { return "DefaultDbTrackingConnectionString"; }
        }

        /// <summary>
        /// WCF calls this when it builds behaviors from configuration. At most one of the two
        /// attributes may be set, and the connection string is resolved before the derived class is
        /// asked for a behavior.
        /// </summary>
        protected override object CreateBehavior()
        {
            string cs;
            bool defaultNames = false;
            if (string.IsNullOrEmpty(this.ConnectionString) && string.IsNullOrEmpty(this.ConnectionStringName))
                defaultNames = true;

            // Setting both attributes is rejected before any connectionStrings lookup happens.
            if (!string.IsNullOrEmpty(this.ConnectionString) && !string.IsNullOrEmpty(this.ConnectionStringName))
            {
                throw new InvalidOperationException("Cannot specify both connectionString and connectionStringName properties.");
            }

            if (!string.IsNullOrEmpty(this.ConnectionStringName) || defaultNames)
            {
                // if defaultNames == true then use default connection string name
                string connectionStringName = defaultNames ? this.defaultConnectionStringName : this.ConnectionStringName;

                ConnectionStringSettings connSettings = ConfigurationManager.ConnectionStrings[connectionStringName];
                // For example, if neither attribute is set and no
                // "DefaultDbTrackingConnectionString" entry exists, the error asks for one of the
                // attributes. An unknown explicit name raises ArgumentException carrying the
                // attribute name instead.
                if (connSettings == null)
                {
                    if (defaultNames)
                        throw new InvalidOperationException("Need to specify either connectionString or connectionStringName property.");
                    else
                        throw new ArgumentException(connectionStringNameParameter);
                }
                cs = connSettings.ConnectionString;
            }
            else // connectionString specified
            {
                cs = this.ConnectionString;
            }
            // The derived class receives the raw string in every path and does no further lookup.
            return this.CreateTrackingBehavior(cs);
        }
    }

}
