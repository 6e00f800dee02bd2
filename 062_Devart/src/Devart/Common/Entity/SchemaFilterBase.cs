/*
 * Collects schema names and per-schema table names and renders them as a SQL filter over a schema
 * column and, optionally, a table column. Callers fill tableNamesBySchema through AddSchemaNames,
 * AddTableName or AddCurrentSchemaMarker, then call BuildWhereClause or BuildFilterClause, which
 * rebuild the text from the current contents on each call. Subclasses supply GetSchemaValue for
 * the current-schema marker, may change casing through ShouldLowerCase and ShouldUpperCase, and
 * may drop the schema test by clearing useSchemaPrefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
    internal abstract class SchemaFilterBase
    {
        /// <summary>
        /// Sentinel key that BuildFilterClause replaces with the unquoted result of GetSchemaValue
        /// instead of a quoted literal.
        /// </summary>
        public static string CurrentSchemaMarker = "Current SCHEMA {C353AD3D-7207-416E-A4C4-7FE3BEE0E887}";

        /// <summary>
        /// True from construction until the first AddSchemaNames or AddTableName call; nothing sets
        /// it back afterwards.
        /// </summary>
        private bool isInitializing;

        protected Dictionary<string, List<string>> tableNamesBySchema = new Dictionary<string, List<string>>();
        protected bool useSchemaPrefix = true;

        protected SchemaFilterBase()
        {
            SetInitializing(true);
        }

        internal abstract string GetSchemaValue();

        public void AddSchemaNames(List<string> schemaNames)
        {
            SetInitializing(false);
            List<string> tableNames = new List<string>();
            foreach (string schemaName in schemaNames)
            {
                // Dictionary.Add throws ArgumentException when a schema is already present,
                // whether from an earlier call or a repeat within the same list.
                tableNamesBySchema.Add(schemaName, tableNames);
            }
        }

        public void AddTableName(string schemaName, string tableName)
        {
            SetInitializing(false);
            // With caching on, the history table is stored under MigrationsHistoryAlias, so the
            // generated filter matches the alias rather than the table name.
            if (ServiceLocator.GetProviderFlags().GetCachingEnabled() && MigrationDefaults.IsEntityFrameworkLoaded() && tableName == MigrationDefaults.MigrationsHistoryTable)
            {
                tableName = MigrationDefaults.MigrationsHistoryAlias;
            }
            if (schemaName == null)
            {
                // Dictionary keys cannot be null, so a null schema is kept under the empty string.
                schemaName = string.Empty;
            }
            if (!tableNamesBySchema.Keys.Contains(schemaName))
            {
                tableNamesBySchema.Add(schemaName, new List<string>());
            }
            List<string> tableNames = tableNamesBySchema[schemaName];
            if (!tableNames.Contains(tableName))
            {
                tableNames.Add(tableName);
            }
        }

        public void AddCurrentSchemaMarker()
        {
            AddSchemaNames(new List<string> { CurrentSchemaMarker });
        }

        public string BuildWhereClause(string schemaColumn)
        {
            return BuildFilterClause(schemaColumn, null);
        }

        public virtual string BuildFilterClause(string schemaColumn, string tableColumn)
        {
            StringBuilder builder = new StringBuilder();
            bool firstSchema = true;
            List<string> schemaNames = tableNamesBySchema.Keys.ToList();
            // The OR chain is wrapped in outer parentheses only for two or more schemas: schemas a
            // and b with no table column give ((s = 'a') OR (s = 'b')) with a newline before OR,
            // and no schemas give an empty string.
            bool hasManySchemas = schemaNames.Count > 1;
            if (hasManySchemas)
            {
                builder.Append("(");
            }
            foreach (string schemaName in schemaNames)
            {
                if (firstSchema)
                {
                    firstSchema = false;
                }
                else
                {
                    builder.Append("\n    OR ");
                }
                builder.Append("(");
                if (useSchemaPrefix)
                {
                    if (schemaName == CurrentSchemaMarker)
                    {
                        builder.AppendFormat("{0} = {1}", schemaColumn, GetSchemaValue());
                    }
                    else
                    {
                        string formattedSchema = EscapeLiteral(FormatName(schemaName));
                        builder.AppendFormat("{0} = '{1}'", schemaColumn, formattedSchema);
                    }
                    // AND is written only when a table test follows, so a schema with no tables
                    // yields just its schema test.
                    if (tableColumn != null && tableNamesBySchema[schemaName].Count > 0)
                    {
                        builder.Append(" AND ");
                    }
                }
                if (tableColumn != null && tableNamesBySchema[schemaName].Count > 0)
                {
                    List<string> tableNames = tableNamesBySchema[schemaName];
                    // One table gives an equality and several give an IN list: schema sales with
                    // Orders and Items gives (s = 'sales' AND t IN ('Orders', 'Items')) when
                    // caching is off and the dialect separator is a comma.
                    if (tableNames.Count == 1)
                    {
                        string tableName = tableNames[0];
                        string formattedTable = EscapeLiteral(FormatName(tableName));
                        builder.AppendFormat("{0} = '{1}'", tableColumn, formattedTable);
                    }
                    else
                    {
                        builder.AppendFormat("{0} IN (", tableColumn);
                        bool firstTable = true;
                        foreach (string tableName in tableNames)
                        {
                            string formattedTable = EscapeLiteral(FormatName(tableName));
                            if (firstTable)
                            {
                                firstTable = false;
                            }
                            else
                            {
                                builder.Append(ServiceLocator.GetSqlDialect().GetListSeparator());
                            }
                            builder.AppendFormat("'{0}'", formattedTable);
                        }
                        builder.Append(")");
                    }
                }
                builder.Append(")");
            }
            if (hasManySchemas)
            {
                builder.Append(")");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Doubles single quotes, so A'B is written as 'A''B'; null stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        protected string FormatName(string name)
        {
            // Upper-casing overrides everything else; otherwise names pass unchanged unless
            // caching is on, in which case Orders becomes orders by default, or ORDERS when
            // ShouldLowerCase returns false.
            if (ShouldUpperCase())
            {
                return name.ToUpperInvariant();
            }
            if (!ServiceLocator.GetProviderFlags().GetCachingEnabled())
            {
                return name;
            }
            if (ShouldLowerCase())
            {
                return name.ToLowerInvariant();
            }
            return name.ToUpperInvariant();
        }

        protected virtual bool ShouldLowerCase()
        {
            return true;
        }

        protected virtual bool ShouldUpperCase()
        {
            return false;
        }

        public bool IsInitializing()
        {
            return isInitializing;
        }

        private void SetInitializing(bool value)
        {
            isInitializing = value;
        }
    }
}
