/*
 * Builds column and relationship metadata for QuickBooks entities. The AddColumn overloads fill in
 * defaults and all end in the full overload, which gets a column by name and sets its API name,
 * parent path, types, flags and size, with fixed defaults for decimal columns and two physical
 * types. Fixed helpers add the Id/SyncToken, MetaData time and Active columns, and AddCustomFields
 * adds one column per custom field from the session. AddReferences turns an entity's own
 * RefId-style columns into outgoing links. AddReverseReferences scans every table for columns that
 * point back at the entity. Both reference methods work from columns already on the entities.
 */
using System;
using System.Linq;

namespace Devart.Data.QuickBooks
{
    /// <summary>
    /// Represents metadata information about QuickBooks items.
    /// </summary>
    internal sealed partial class EntityFieldMapper : EntityMapperBase
    {
        /// <summary>
        /// Adds the key column Id (read-only, not nullable, size 36, default "0") and, unless
        /// idField is false, a SyncToken column that is not available and not searchable with LIKE.
        /// </summary>
        private void AddIdColumns(ProviderSettings obj, bool idField = true)
        {
            // The result is cast with as, so anything but a QuickBooksColumn becomes null and the
            // next assignment throws NullReferenceException.
            QuickBooksColumn field = (obj.GetOrAddColumn("Id") as QuickBooksColumn);
            field.ApiName = "Id";
            field.SetPhysicalType(1);
            field.SetDbType(ToDbType(NativeType.String));
            field.SetKey(true);
            field.SetReadOnly(true);
            field.SetAllowSorting(false);
            field.SetNullable(false);
            field.SetSize(36);
            field.SetDefaultValue("0");

            if (idField)
            {
                field = (obj.GetOrAddColumn("SyncToken") as QuickBooksColumn);
                field.ApiName = "SyncToken";
                field.SetPhysicalType(1);
                field.SetDbType(ToDbType(NativeType.String));
                field.SetRequired(false);
                field.SetAvailable(false);
                field.SetSupportsLike(false);
                field.SetAllowSorting(false);
                field.SetNullable(false);
                field.SetSize(20);
                field.SetDefaultValue("0");
            }
        }

        /// <summary>
        /// Adds the two MetaData timestamps as flat datetime columns, named Parent_Child, whose
        /// values sit under the MetaData node.
        /// </summary>
        private void AddMetaDataColumns(ProviderSettings obj)
        {
            QuickBooksColumn field = (obj.GetOrAddColumn("MetaData_CreateTime") as QuickBooksColumn);
            field.ApiName = "MetaData.CreateTime";
            field.ParentFieldName = "MetaData";
            field.ChildFieldName = "CreateTime";
            // A single path segment, because both values sit one level under MetaData.
            field.ParentNodes = new string[] { "MetaData" };
            field.SetPhysicalType(4);
            field.SetDbType(ToDbType(NativeType.Datetime));
            field.SetAllowSorting(false);
            field.SetNullable(false);

            field = (obj.GetOrAddColumn("MetaData_LastUpdatedTime") as QuickBooksColumn);
            field.ApiName = "*";
            field.ParentFieldName = "MetaData";
            field.ChildFieldName = "LastUpdatedTime";
            field.ParentNodes = new string[] { "MetaData" };
            field.SetPhysicalType(4);
            field.SetDbType(ToDbType(NativeType.Datetime));
            field.SetAllowSorting(false);
            field.SetNullable(false);
        }

        /// <summary>
        /// Boolean Active column that is nullable, not updatable and not available. It is returned
        /// so the caller can change it further.
        /// </summary>
        private QuickBooksColumn AddActiveColumn(ProviderSettings obj)
        {
            QuickBooksColumn field = (obj.GetOrAddColumn("Active") as QuickBooksColumn);
            field.ApiName = "Active";
            field.SetPhysicalType(2);
            field.SetDbType(ToDbType(NativeType.Boolean));
            field.SetAllowSorting(false);
            field.SetNullable(true);
            field.SetRequired(false);
            field.SetUpdatable(false);
            field.SetSupportsLike(true);
            field.SetAvailable(false);
            return field;
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn AddColumn(ProviderSettings obj, string apiName, NativeType type, bool isRequired, int ordinal = 0)
        {
            // Defaults notUpdatable to false.
            return AddColumn(obj, apiName, type, isRequired, false, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn AddColumn(ProviderSettings obj, string apiName, NativeType type, bool isRequired, bool notUpdatable, int ordinal = 0)
        {
            // Defaults customQueryable and fieldAvailable to true.
            return AddColumn(obj, apiName, type, isRequired, notUpdatable, true, true, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn AddColumn(ProviderSettings obj, string apiName, NativeType type, bool isRequired, bool notUpdatable, bool customQueryable, bool fieldAvailable, int ordinal = 0)
        {
            // The column name is the API name, and parent and child are empty, so no ParentNodes
            // are set. notUpdatable lands in the notQueryable slot of the full overload, so it
            // drives sorting and nullability. Updatability there comes from the read-only and key
            // flags.
            return AddColumn(obj, apiName, apiName, "", "", type, isRequired, notUpdatable, customQueryable, fieldAvailable, ordinal);
        }

        private QuickBooksColumn AddColumn(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, int ordinal = 0)
        {
            // Defaults notQueryable to false.
            return AddColumn(obj, columnName, apiName, parentFieldName, childFieldName, type, isRequired, false, ordinal);
        }

        private QuickBooksColumn AddColumn(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, bool notQueryable, int ordinal = 0)
        {
            // Defaults customQueryable and fieldAvailable to true.
            return AddColumn(obj, columnName, apiName, parentFieldName, childFieldName, type, isRequired, notQueryable, true, true, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="columnName">Name to be displayed</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn AddColumn(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, bool notQueryable, bool customQueryable, bool fieldAvailable, int ordinal = 0)
        {
            var field = (obj.GetOrAddColumn(columnName) as QuickBooksColumn);
            field.ApiName = apiName;
            field.ParentFieldName = parentFieldName;
            field.ChildFieldName = childFieldName;
            // A dotted parent path such as "A.B" gives ParentNodes ["A","B"]. An empty parent
            // leaves ParentNodes as it was.
            if (!string.IsNullOrEmpty(parentFieldName))
                field.ParentNodes = parentFieldName.Split(new char[] { '.' });
            field.SetPhysicalType((int)type);
            field.SetDbType(ToDbType(type));
            field.SetRequired(isRequired);
            // Uses flags already on the column, not parameters. A column marked read-only or key
            // earlier, as AddIdColumns does for Id, stays non-updatable.
            field.SetUpdatable(!field.IsReadOnly() && !field.IsKeyField());
            // Sorting is allowed unless notQueryable is set, but a required column keeps sorting
            // anyway. For example, notQueryable true and isRequired true gives sorting on and
            // nullable off.
            field.SetAllowSorting(!notQueryable || isRequired);
            field.SetNullable(!notQueryable);
            field.SetSupportsLike(customQueryable);
            field.SetAvailable(fieldAvailable);
            // ordinal is used as the size. A value of 0 means none was given and is filled in
            // below for some types.
            field.SetSize(ordinal);
            // NativeType.Double maps to Decimal in ToDbType, so those columns get scale 4 and
            // precision 22.
            if (field.GetDbType() == System.Data.DbType.Decimal)
            {
                field.SetScale(4);
                field.SetPrecision(22);
            }
            // Only when no size was passed: physical type 7 gets 36 and physical type 8 gets 100.
            // Every other type keeps size 0.
            if (field.GetSize() == 0)
            {
                if (field.GetPhysicalType() == 7)
                {
                    field.SetSize(36);
                }
                else if (field.GetPhysicalType() == 8)
                {
                    field.SetSize(100);
                }
            }
            return field;
        }

        /// <summary>
        /// Adds one outgoing reference per qualifying column, each pointing at the target table's
        /// Id column.
        /// </summary>
        private void AddReferences(EntityFieldMapper di, EntityDefinition mapping)
        {
            FieldMetadata columnInfo = null;
            EntityReferences objectInfo = null;
            string idField = "";
            if (mapping.GetName().EndsWith("LineItem"))
            {
                // For a line-item entity, the parent id column name is the prefix plus "Id". For
                // example, "InvoiceLineItem" gives "InvoiceId".
                idField = mapping.GetName().Substring(0, mapping.GetName().IndexOf("LineItem")) + "Id";
            }
            else
            {
                idField = "";
            }
            foreach (FieldMetadata column in mapping.GetProperties())
            {
                // && binds tighter than ||. A column qualifies if it has physical type 7, ends in
                // "RefId" and has no underscore, or if its name equals idField.
                if (column.GetPhysicalType() == 7 && column.GetName().EndsWith("RefId") && !column.GetName().Contains("_") ||
                    column.GetName() == idField)
                {
                    // CurrencyRefId never gets a reference.
                    if (column.GetName() != "CurrencyRefId")
                    {
                        columnInfo = column;
                        // Strips "RefId" (5 chars) from ref columns and "Id" (2 chars) from the
                        // parent id column. For example, "CustomerRefId" gives "Customer" and
                        // "InvoiceId" gives "Invoice".
                        string objectName = (column.GetName() != idField ? column.GetName().Substring(0, column.GetName().Length - 5) : column.GetName().Substring(0, column.GetName().Length - 2));
                        string targetName = objectName;
                        // Maps role names to the table they point at. "Parent" points at the
                        // entity itself.
                        switch (targetName)
                        {
                            case "Parent":
                                targetName = mapping.GetName();
                                break;
                            case "SalesTerm":
                                targetName = "Term";
                                break;
                            case "IncomeAccount":
                            case "ExpenseAccount":
                            case "APAccount":
                            case "DepositToAccount":
                            case "ARAccount":
                            case "AssetAccount":
                            case "CashBackAccount":
                            case "FromAccount":
                            case "ToAccount":
                                targetName = "Account";
                                break;
                            case "Agency":
                                targetName = "TaxAgency";
                                break;
                            case "DefaultTaxcode":
                            case "SalesTaxCode":
                            case "PurchaseTaxCode":
                                targetName = "TaxCode";
                                break;
                            case "TaxReturnLine":
                            case "ShipMethod":
                            case "Entity":
                            case "RemitTo":
                                // continue applies to the foreach, so these columns are skipped
                                // and get no reference.
                                continue;
                            default:
                                break;
                        }
                        objectInfo = di.GetTable(targetName);

                        // The reference is named after the role, not the table. For example,
                        // "IncomeAccountRefId" gives reference "IncomeAccount" targeting
                        // Account.Id.
                        ReferenceLink fk = mapping.AddReference(objectName);
                        fk.SetColumn(columnInfo);
                        fk.SetTargetTable(objectInfo.GetName());
                        fk.SetTargetColumn("Id");
                    }
                }
            }
        }

        /// <summary>
        /// Every table of di is checked for columns pointing at this entity. Each match adds a link
        /// from this entity's Id to that column.
        /// </summary>
        private void AddReverseReferences(EntityMapperBase di, EntityDefinition mapping)
        {
            FieldMetadata[] columnInfos = new FieldMetadata[0];
            string idField = mapping.GetName() + "RefId";
            string rIdField = "";
            foreach (EntityReferences table in di.GetTables())
            {
                if (table.GetName() == mapping.GetName())
                {
                    // On the entity's own table, only ParentRefId counts, which pairs with the
                    // "Parent" case in AddReferences.
                    columnInfos = (from column in table.GetProperties()
                                   where column.GetPhysicalType() == 7 && column.GetName() == "ParentRefId"
                                   select column).ToArray();
                }
                else
                {
                    if (table.GetName().EndsWith("LineItem"))
                    {
                        // A line-item table matches only through a column named entity+"Id". For
                        // example, Invoice matches "InvoiceId" in a line-item table; a line-item
                        // table with no such column adds nothing.
                        rIdField = mapping.GetName() + "Id";
                    }
                    else
                    {
                        rIdField = "";
                    }
                    if (rIdField != "")
                    {
                        columnInfos = (from column in table.GetProperties()
                                       where column.GetName() == rIdField
                                       select column).ToArray();
                    }
                    else if (mapping.GetName() == "Account" || mapping.GetName() == "Term")
                    {
                        // Account and Term are reached through role-prefixed columns, so any name
                        // ending in the id counts. For example, "IncomeAccountRefId" and
                        // "SalesTermRefId" both match.
                        columnInfos = (from column in table.GetProperties()
                                       where column.GetPhysicalType() == 7 && !column.GetName().Contains("_") && column.GetName().EndsWith(idField)
                                       select column).ToArray();

                    }
                    else
                    {
                        // Other entities match only the exact name, such as "CustomerRefId" for
                        // Customer.
                        columnInfos = (from column in table.GetProperties()
                                       where column.GetPhysicalType() == 7 && !column.GetName().Contains("_") && column.GetName() == idField
                                       select column).ToArray();
                    }
                }
                if (columnInfos != null && columnInfos.Length > 0)
                {
                    foreach (FieldMetadata columnInfo in columnInfos)
                    {
                        // Every branch reassigns columnInfos, so nothing carries over between
                        // tables. Two matching columns in one table, such as IncomeAccountRefId
                        // and ExpenseAccountRefId, give two links with the same table name.
                        ReferenceLink link = mapping.AddReferenceFrom(table.GetName());
                        link.SetColumn(mapping.GetColumn("Id"));
                        link.SetTargetTable(table.GetName());
                        link.SetTargetColumn(columnInfo.GetName());
                    }
                }
            }
        }

        /// <summary>
        /// Adds session-defined custom fields as string columns. The five sales entities use
        /// SalesFields, PurchaseOrder uses PurchaseFields, and any other entity gets none.
        /// </summary>
        private void AddCustomFields(ProviderSettings obj)
        {
            //Add fields to Sales object
            if (obj.GetName() == "Invoice" || obj.GetName() == "SalesReceipt" || obj.GetName() == "RefundReceipt" || obj.GetName() == "CreditMemo" || obj.GetName() == "Estimate")
            {
                foreach (CustomFieldPreferences.CustomFieldValue field in restClient.Session.SalesFields)
                {
                    // The column name combines index and value to stay distinct. For example,
                    // Index 1 and Value "Color" give "SalesCustom1_Color". The API name is then
                    // set back to the plain value.
                    var column = AddColumn(obj, ("SalesCustom" + field.Index + "_" + field.Value), NativeType.String, false);
                    column.ApiName = field.Value;
                    column.IsCustomField = true;
                    column.CustomFieldId = field.Index;
                    // Size 31 and the disabled flags are set after AddColumn, overriding what it
                    // set.
                    column.SetSize(31);
                    column.SetSupportsLike(false);
                    column.SetAllowLike(false);
                    column.SetAvailable(false);
                }

            }
            else if (obj.GetName() == "PurchaseOrder")
            {
                // Add fields to PO
                foreach (CustomFieldPreferences.CustomFieldValue field in restClient.Session.PurchaseFields)
                {
                    // Same naming scheme as for sales, with the "PurchaseCustom" prefix.
                    var column = AddColumn(obj, ("PurchaseCustom" + field.Index + "_" + field.Value), NativeType.String, false);
                    column.ApiName = field.Value;
                    column.IsCustomField = true;
                    column.CustomFieldId = field.Index;
                    column.SetSize(31);
                    column.SetSupportsLike(false);
                    column.SetAllowLike(false);
                    column.SetAvailable(false);
                }
            }
        }

        /// <summary>
        /// Turns a comma-separated list into allowed values whose name and value are the same.
        /// Empty entries are dropped and nothing is trimmed, so "A,,B" gives A and B, and " B"
        /// keeps its space. An empty list leaves the field unchanged.
        /// </summary>
        private void SetAllowedValueList(FieldBase tab, string items)
        {
            string[] values = items.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length > 0)
            {
                AllowedValue[] fields = new AllowedValue[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    fields[i] = new AllowedValue();
                    fields[i].SetName(values[i]);
                    fields[i].SetValue(values[i]);
                }
                tab.SetHasAllowedValues(true);
                tab.SetAllowedValues(fields);
            }
        }

        /// <summary>
        /// Reference, Attr, Array and Enum all map to String. Double maps to Decimal. Any unlisted
        /// type throws NotSupportedException.
        /// </summary>
        private static System.Data.DbType ToDbType(NativeType objectIn)
        {
            switch (objectIn)
            {
                case NativeType.String:
                    return System.Data.DbType.String;
                case NativeType.Boolean:
                    return System.Data.DbType.Boolean;
                case NativeType.Date:
                    return System.Data.DbType.Date;
                case NativeType.Datetime:
                    return System.Data.DbType.DateTime;
                case NativeType.Integer:
                    return System.Data.DbType.Int32;
                case NativeType.Double:
                    return System.Data.DbType.Decimal;
                case NativeType.Reference:
                case NativeType.Attr:
                case NativeType.Array:
                    return System.Data.DbType.String;
                case NativeType.Enum:
                    return System.Data.DbType.String;
            }
            throw new NotSupportedException(string.Format("Unexpected Native QuickBooks type '{0}'.", objectIn));
        }
    }
}
