/*
 * Holds the naming settings used when generating database objects from a model: naming rules,
 * target server, schema and provider, and the templates for column names. Each column rule is a
 * string containing %…% keywords. A Get…ColumnName method expands a rule by substituting, in
 * order, the keywords listed in that rule's keyword array, then checks that the result is a valid
 * identifier. Every rule setter falls back to the rule's default when given null or empty text. It
 * then expands the new rule once with sample names, so that a rule that cannot produce a valid
 * name throws before it is stored. Changes are reported through SendPropertyChanging and
 * SendPropertyChanged.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper
{
    public class ModelFirstSettings : NotifiedPropertyObjectBase
    {
        public const string PropertyNameKeyword = "%property name%";
        public const string EntityNameKeyword = "%entity name%";
        public const string MasterEntityNameKeyword = "%master entity name%";
        public const string MasterPropertyNameKeyword = "%master property name%";
        public const string MasterColumnNameKeyword = "%master column name%";
        public const string BaseEntityNameKeyword = "%base entity name%";
        public const string BasePropertyNameKeyword = "%base property name%";
        public const string ParentPropertyPrefixKeyword = "%parent property prefix%";
        public const string ParentPropertyNameKeyword = "%parent property name%";
        public const string ComplexTypeNameKeyword = "%complex type name%";

        /// <summary>
        /// Each keyword array lists the keywords that one rule may contain, and its expansion
        /// method loops over exactly that array. A keyword not in the array stays in the result as
        /// literal text.
        /// </summary>
        public static string[] PrimaryKeyColumnRulesKeywords =
            {
                EntityNameKeyword, PropertyNameKeyword
            };

        public static string[] ForeignKeyColumnRuleKeywords =
            {
                EntityNameKeyword, MasterEntityNameKeyword, MasterPropertyNameKeyword, MasterColumnNameKeyword
            };

        public static string[] TPHDiscriminatorColumnRuleKeywords =
            {
                BaseEntityNameKeyword
            };

        public static string[] TPTPrimaryKeyColumnRuleKeywords =
            {
                EntityNameKeyword, BaseEntityNameKeyword, BasePropertyNameKeyword
            };

        public static string[] ComplexTypePropertyColumnRuleKeywords =
            {
                PropertyNameKeyword, ParentPropertyPrefixKeyword, ParentPropertyNameKeyword, ComplexTypeNameKeyword
            };

        /// <summary>
        /// The defaults build on the keyword constants. For example, the TPH discriminator default
        /// "%base entity name%Discriminator" with base entity "Animal" expands to
        /// "AnimalDiscriminator". The complex-type default joins the parent prefix and the property
        /// name.
        /// </summary>
        public const string PrimaryKeyColumnRuleDefault = PropertyNameKeyword;
        public const string ForeignKeyColumnRuleDefault = MasterPropertyNameKeyword;
        public const string TPHDiscriminatorColumnRuleDefault = BaseEntityNameKeyword + "Discriminator";
        public const string TPTPrimaryKeyColumnRuleDefault = BasePropertyNameKeyword;
        public const string ComplexTypePropertyColumnRuleDefault = ParentPropertyPrefixKeyword + PropertyNameKeyword;
        
        /// <summary>
        /// Both rule sets strip invalid characters, and only the object rules pluralize. Each
        /// column rule starts at its default. Schema and provider start empty, so
        /// TargetProviderName is derived from TargetServerInfo until it is set.
        /// </summary>
        public ModelFirstSettings()
        {
            this.dbObjectRules = new NamingRules();
            this.dbObjectMemberRules = new NamingRules();
            this.dbObjectRules.RemoveInvalidCharacters = true;
            this.dbObjectMemberRules.RemoveInvalidCharacters = true;

            this.TargetServerInfo = new TargetServerInfo();

            this.dbObjectRules.Pluralization = Pluralization.Pluralize;
            this.storageSynchronizationEnabled = false;
            this.targetSchema = string.Empty;
            this.targetProviderName = string.Empty;
            this.primaryKeyColumnRule = PrimaryKeyColumnRuleDefault;
            this.foreignKeyColumnRule = ForeignKeyColumnRuleDefault;
            this.tPHDiscriminatorColumnRule = TPHDiscriminatorColumnRuleDefault;
            this.tPTPrimaryKeyColumnRule = TPTPrimaryKeyColumnRuleDefault;
            this.complexTypePropertyColumnRule = ComplexTypePropertyColumnRuleDefault;
        }

        #region Static
        /// <summary>
        /// Compares TargetServer by reference with each known server singleton and returns a fixed
        /// provider invariant name for it. A null TargetServer gives an empty string, and a
        /// non-null server not in the list throws InvalidOperationException.
        /// </summary>
        private static string GetDefaultTargetProviderName(TargetServerInfo serverInfo)
        {
            if (serverInfo.TargetServer != null)
            {
                if (serverInfo.TargetServer == MySqlServerInfo.Instance)
                    return "Devart.Data.MySql";
                else
                if (serverInfo.TargetServer == OracleServerInfo.Instance)
                    return "Devart.Data.Oracle";
                else
                if (serverInfo.TargetServer == PgSqlServerInfo.Instance)
                    return "Devart.Data.PostgreSql";
                else
                if (serverInfo.TargetServer == SQLiteServerInfo.Instance)
                    return "Devart.Data.SQLite";
                else
                if (serverInfo.TargetServer == SqlServerInfo.Instance)
                    return "System.Data.SqlClient";
                else
                if (serverInfo.TargetServer == SqlCeServerInfo.Instance)
                {
                    // Only the exact version string "4.0" selects the 4.0 provider; any other
                    // version, including null, falls back to the 3.5 name.
                    if (serverInfo.TargetVersion == "4.0")
                        return "System.Data.SqlServerCe.4.0";
                    
                    return "System.Data.SqlServerCe.3.5";
                }
                else
                if (serverInfo.TargetServer == FirebirdServerInfo.Instance)
                    return "FirebirdSql.Data.FirebirdClient";
                else
                if (serverInfo.TargetServer == DB2ServerInfo.Instance)
                    return "Devart.Data.DB2";
                else
                if (serverInfo.TargetServer == SalesforceServerInfo.Instance)
                    return "Devart.Data.Salesforce";
                else
                if (serverInfo.TargetServer == ZohoServerInfo.Instance)
                    return "Devart.Data.Zoho";
                else
                if (serverInfo.TargetServer == SugarServerInfo.Instance)
                    return "Devart.Data.Sugar";
                else
                if (serverInfo.TargetServer == DynamicsServerInfo.Instance)
                    return "Devart.Data.Dynamics";
                else
                if (serverInfo.TargetServer == MailChimpServerInfo.Instance)
                    return "Devart.Data.MailChimp";
                else
                if (serverInfo.TargetServer == MagentoServerInfo.Instance)
                    return "Devart.Data.Magento";
                else
                if (serverInfo.TargetServer == ExactTargetServerInfo.Instance)
                    return "Devart.Data.ExactTarget";
                else
                if (serverInfo.TargetServer == FreshBooksServerInfo.Instance)
                    return "Devart.Data.FreshBooks";
                else
                if (serverInfo.TargetServer == QuickBooksServerInfo.Instance)
                    return "Devart.Data.QuickBooks";
                else
                if (serverInfo.TargetServer == BigcommerceServerInfo.Instance)
                    return "Devart.Data.Bigcommerce";
                else
                    throw new InvalidOperationException("TargetServer");
            }
            else
                return "";
        }

        #endregion

        #region DbObjectRules Related

        /// <summary>
        /// The two NamingRules instances are created once in the constructor and exposed read-only,
        /// so callers change their settings in place rather than replacing them.
        /// </summary>
        NamingRules dbObjectRules;
        public NamingRules DbObjectRules
        {
            get { return this.dbObjectRules; }
        }

        NamingRules dbObjectMemberRules;
        public NamingRules DbObjectMemberRules
        {
            get { return this.dbObjectMemberRules; }
        }

        bool storageSynchronizationEnabled;
        public bool StorageSynchronizationEnabled
        {
            get { return this.storageSynchronizationEnabled; }
            set
            {
                if (this.storageSynchronizationEnabled != value)
                {
                    this.SendPropertyChanging("StorageSynchronizationEnabled");
                    this.storageSynchronizationEnabled = value;
                    this.SendPropertyChanged("StorageSynchronizationEnabled");
                }

            }
        }
        string targetSchema;
        public string TargetSchema
        {
            get { return this.targetSchema; }
            set
            {
                if (this.targetSchema != value)
                {
                    this.SendPropertyChanging("TargetSchema");
                    this.targetSchema = value;
                    this.SendPropertyChanged("TargetSchema");
                }

            }
        }

        public TargetServerInfo TargetServerInfo { get; private set; }
        string targetProviderName;
        public string TargetProviderName
        {
            // An explicitly set provider name wins; an empty or null stored value makes the getter
            // compute the default from the current TargetServerInfo on every read.
            get
            {
                if (string.IsNullOrEmpty(this.targetProviderName))
                    return GetDefaultTargetProviderName(TargetServerInfo);
                else
                    return this.targetProviderName;
            }
            set
            {
                if (this.targetProviderName != value)
                {
                    this.SendPropertyChanging("TargetProviderName");
                    this.targetProviderName = value;
                    this.SendPropertyChanged("TargetProviderName");
                }

            }
        }

        string primaryKeyColumnRule;
        public string PrimaryKeyColumnRule
        {
            get { return this.primaryKeyColumnRule; }
            set
            {
                if (this.primaryKeyColumnRule != value)
                {
                    this.SendPropertyChanging("PrimaryKeyColumnRule");
                    // Null or empty input is replaced by the default after the equality check.
                    // Setting an empty string while the default is already stored still raises
                    // both notifications.
                    if (string.IsNullOrEmpty(value))
                        value = PrimaryKeyColumnRuleDefault;
                    // Trial expansion with placeholder names, whose result is discarded. If the
                    // rule yields an invalid identifier, the exception leaves primaryKeyColumnRule
                    // unchanged and PropertyChanged is not raised, although PropertyChanging has
                    // already been sent.
                    GetPrimaryKeyColumnName(value, "prop", "class");
                    this.primaryKeyColumnRule = value;
                    this.SendPropertyChanged("PrimaryKeyColumnRule");
                }

            }
        }

        string foreignKeyColumnRule;
        public string ForeignKeyColumnRule
        {
            get { return this.foreignKeyColumnRule; }
            set
            {
                if (this.foreignKeyColumnRule != value)
                {
                    this.SendPropertyChanging("ForeignKeyColumnRule");
                    if (string.IsNullOrEmpty(value))
                        value = ForeignKeyColumnRuleDefault;
                    // Validates the candidate foreign key rule the same way, passing a non-empty
                    // master column sample so that the master column keyword is also substituted.
                    GetForeignKeyColumnName(value, "prop", "col", "class", "detclass");
                    this.foreignKeyColumnRule = value;
                    this.SendPropertyChanged("ForeignKeyColumnRule");
                }

            }
        }

        string complexTypePropertyColumnRule;
        public string ComplexTypePropertyColumnRule
        {
            get { return this.complexTypePropertyColumnRule; }
            set
            {
                if (this.complexTypePropertyColumnRule != value)
                {
                    this.SendPropertyChanging("ComplexTypePropertyColumnRule");
                    if (string.IsNullOrEmpty(value))
                        value = ComplexTypePropertyColumnRuleDefault;
                    // Trial expansion in which "prop" is the owner property name and "complextype"
                    // the type name. "prop" does not contain "complextype", so the parent prefix
                    // expands to empty here.
                    GetComplexTypePropertyColumnName(value, "prop", "class", "complextype");
                    this.complexTypePropertyColumnRule = value;
                    this.SendPropertyChanged("ComplexTypePropertyColumnRule");
                }

            }
        }

        string tPHDiscriminatorColumnRule;
        public string TPHDiscriminatorColumnRule
        {
            get { return this.tPHDiscriminatorColumnRule; }
            set
            {
                if (this.tPHDiscriminatorColumnRule != value)
                {
                    this.SendPropertyChanging("TPHDiscriminatorColumnRule");
                    if (string.IsNullOrEmpty(value))
                        value = TPHDiscriminatorColumnRuleDefault;
                    // Trial expansion with a sample base entity name; only the base entity keyword
                    // is substituted for this rule.
                    GetTPHDiscriminatorColumnName(value, "class");
                    this.tPHDiscriminatorColumnRule = value;
                    this.SendPropertyChanged("TPHDiscriminatorColumnRule");
                }
            }
        }

        /// <summary>
        /// Shared final check for every expansion method; ruleName only feeds the error message,
        /// which names the rule being applied.
        /// </summary>
        void ValidateGenerateName(string value, string ruleName)
        {
            if (!NamesValidator.IsValidIdentifier(value))
                throw new EDApplicationException(string.Format(
                "The value created using the rule for {0} generation is invalid and cannot be used.", ruleName));
        }

        public string GetPrimaryKeyColumnName(string propertyName, string parentName)
        {
            return GetPrimaryKeyColumnName(this.PrimaryKeyColumnRule, propertyName, parentName);
        }

        /// <summary>
        /// Starts from the rule text and hands each keyword in PrimaryKeyColumnRulesKeywords to
        /// ModelUtils.ReplaceString with an invariant, case-insensitive comparison. For example,
        /// "%entity name%ID" with parentName "Order" becomes "OrderID".
        /// </summary>
        private string GetPrimaryKeyColumnName(string rule, string propertyName, string parentName)
        {
            string value = rule;
            foreach (string kw in ModelFirstSettings.PrimaryKeyColumnRulesKeywords)
            {
                switch (kw)
                {
                    case EntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.EntityNameKeyword, parentName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case PropertyNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.PropertyNameKeyword, propertyName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;
                }
            }

            ValidateGenerateName(value, "primary key columns");
            return value;
        }

        /// <summary>
        /// The detail entity's name fills %entity name%, and the master entity's name fills %master
        /// entity name%.
        /// </summary>
        public string GetForeignKeyColumnName(string masterPropertyName, string masterColumnName, string masterName, string ditailsName)
        {
            return GetForeignKeyColumnName(this.ForeignKeyColumnRule, masterPropertyName, masterColumnName, masterName, ditailsName);
        }

        private string GetForeignKeyColumnName(string rule, string masterPropertyName, string masterColumnName, string masterName, string ditailsName)
        {
            string value = rule;
            foreach (string kw in ModelFirstSettings.ForeignKeyColumnRuleKeywords)
            {
                switch (kw)
                {
                    case EntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.EntityNameKeyword, ditailsName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case MasterEntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.MasterEntityNameKeyword, masterName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case MasterPropertyNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.MasterPropertyNameKeyword, masterPropertyName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case MasterColumnNameKeyword:
                        // With a null or empty masterColumnName the keyword is left untouched in
                        // the value, and the expanded text then goes through the identifier check
                        // as it is.
                        if (!string.IsNullOrEmpty(masterColumnName))
                            value = ModelUtils.ReplaceString(value, ModelFirstSettings.MasterColumnNameKeyword, masterColumnName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;
                }
            }

            ValidateGenerateName(value, "foreign key columns");
            return value;
        }

        public string GetComplexTypePropertyColumnName(string propertyName, string complexTypeName, string ownerPropertyName)
        {
            return GetComplexTypePropertyColumnName(this.ComplexTypePropertyColumnRule, propertyName, complexTypeName, ownerPropertyName);
        }

        /// <summary>
        /// Fills the property name, the owner-derived prefix, the owner property name and the
        /// complex type name, in the order of ComplexTypePropertyColumnRuleKeywords.
        /// </summary>
        private string GetComplexTypePropertyColumnName(string rule, string propertyName, string complexTypeName, string ownerPropertyName)
        {
            string value = rule;

            foreach (string kw in ModelFirstSettings.ComplexTypePropertyColumnRuleKeywords)
            {
                switch (kw)
                {
                    case PropertyNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.PropertyNameKeyword, propertyName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case ParentPropertyPrefixKeyword:
                        string ownerPrefixName = string.Empty;
                        if (!string.IsNullOrEmpty(ownerPropertyName))
                        {
                            // The prefix is the part of the owner property name before the last
                            // occurrence of the complex type name. For example, owner
                            // "HomeAddress" with type "Address" gives index 4 and prefix "Home",
                            // so the default rule with property "City" yields "HomeCity". With
                            // owner "Address" the index is 0, the prefix stays empty and the
                            // result is "City".
                            int idx = ownerPropertyName.LastIndexOf(complexTypeName);
                            if (idx > 0)
                            {
                                ownerPrefixName = ownerPropertyName.Remove(idx); 
                            }
                        }
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.ParentPropertyPrefixKeyword, ownerPrefixName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case ParentPropertyNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.ParentPropertyNameKeyword, ownerPropertyName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case ComplexTypeNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.ComplexTypeNameKeyword, complexTypeName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;
                }
            }

            ValidateGenerateName(value, "complex type property columns");
            return value;
        }

        public string GetTPHDiscriminatorColumnName(string baseEntityName)
        {
            return GetTPHDiscriminatorColumnName(this.TPHDiscriminatorColumnRule, baseEntityName);
        }

        /// <summary>
        /// Only %base entity name% is substituted; any other keyword text in the rule remains
        /// literally in the column name.
        /// </summary>
        private string GetTPHDiscriminatorColumnName(string rule, string baseEntityName)
        {
            string value = rule;
            foreach (string kw in ModelFirstSettings.TPHDiscriminatorColumnRuleKeywords)
            {
                switch (kw)
                {
                    case BaseEntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.BaseEntityNameKeyword, baseEntityName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;
                }
            }

            ValidateGenerateName(value, "TPH inheritance discriminator column");
            return value;
        }

        string tPTPrimaryKeyColumnRule;
        public string TPTPrimaryKeyColumnRule
        {
            get { return this.tPTPrimaryKeyColumnRule; }
            set
            {
                if (this.tPTPrimaryKeyColumnRule != value)
                {
                    this.SendPropertyChanging("TPTPrimaryKeyColumnRule");
                    if (string.IsNullOrEmpty(value))
                        value = TPTPrimaryKeyColumnRuleDefault;
                    // Sample arguments in order are base property, base class and derived class,
                    // matching the public overload's parameters.
                    GetTPTPrimaryKeyColumnName(value, "prop", "baseclass", "devclass");
                    this.tPTPrimaryKeyColumnRule = value;
                    this.SendPropertyChanged("TPTPrimaryKeyColumnRule");
                }

            }
        }

        public string GetTPTPrimaryKeyColumnName(string basePropertyName, string baseClassName, string derivedClassName)
        {
            return GetTPTPrimaryKeyColumnName(this.TPTPrimaryKeyColumnRule, basePropertyName, baseClassName, derivedClassName);
        }

        /// <summary>
        /// The base class fills %base entity name%, the derived class fills %entity name%, and the
        /// base property fills %base property name%. For example, the default rule with base
        /// property "Id" yields "Id".
        /// </summary>
        private string GetTPTPrimaryKeyColumnName(string rule, string basePropertyName, string baseClassName, string derivedClassName)
        {
            string value = rule;

            foreach (string kw in ModelFirstSettings.TPTPrimaryKeyColumnRuleKeywords)
            {
                switch (kw)
                {
                    case BaseEntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.BaseEntityNameKeyword, baseClassName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case EntityNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.EntityNameKeyword, derivedClassName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case BasePropertyNameKeyword:
                        value = ModelUtils.ReplaceString(value, ModelFirstSettings.BasePropertyNameKeyword, basePropertyName,
                                                         StringComparison.InvariantCultureIgnoreCase);
                        break;
                }
            }

            ValidateGenerateName(value, "TPT inheritance primary key columns");
            return value;
        }

        #endregion
    }
}
