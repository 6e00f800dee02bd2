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
        /// Sets up the "Id" column with length 36; "SyncToken" (length 20) is set up only when
        /// idField is true.
        /// </summary>
        private void a(ProviderSettings obj, bool idField = true)
        {
            QuickBooksColumn field = (obj.n("Id") as QuickBooksColumn);
            field.ApiName = "Id";
            field.d(1);
            field.a(a(NativeType.String));
            field.j(true);
            field.k(true);
            field.p(false);
            field.q(false);
            field.a(36);
            field.i("0");

            if (idField)
            {
                field = (obj.n("SyncToken") as QuickBooksColumn);
                field.ApiName = "SyncToken";
                field.d(1);
                field.a(a(NativeType.String));
                field.f(false);
                field.m(false);
                field.n(false);
                field.p(false);
                field.q(false);
                field.a(20);
                field.i("0");
            }
        }

        private void c(ProviderSettings obj)
        {
            QuickBooksColumn field = (obj.n("MetaData_CreateTime") as QuickBooksColumn);
            field.ApiName = "MetaData.CreateTime";
            field.ParentFieldName = "MetaData";
            field.ChildFieldName = "CreateTime";
            field.ParentNodes = new string[] { "MetaData" };
            field.d(4);
            field.a(a(NativeType.Datetime));
            field.p(false);
            field.q(false);

            field = (obj.n("MetaData_LastUpdatedTime") as QuickBooksColumn);
            // Unlike CreateTime, LastUpdatedTime uses "*" as its API name while keeping the same
            // parent and child names.
            field.ApiName = "*";
            field.ParentFieldName = "MetaData";
            field.ChildFieldName = "LastUpdatedTime";
            field.ParentNodes = new string[] { "MetaData" };
            field.d(4);
            field.a(a(NativeType.Datetime));
            field.p(false);
            field.q(false);
        }

        /// <summary>
        /// Sets up the "Active" boolean column and returns it so callers can change it further.
        /// </summary>
        private QuickBooksColumn b(ProviderSettings obj)
        {
            QuickBooksColumn field = (obj.n("Active") as QuickBooksColumn);
            field.ApiName = "Active";
            field.d(2);
            field.a(a(NativeType.Boolean));
            field.p(false);
            field.q(true);
            field.f(false);
            field.i(false);
            field.n(true);
            field.m(false);
            return field;
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn a(ProviderSettings obj, string apiName, NativeType type, bool isRequired, int ordinal = 0)
        {
            return a(obj, apiName, type, isRequired, false, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn a(ProviderSettings obj, string apiName, NativeType type, bool isRequired, bool notUpdatable, int ordinal = 0)
        {
            return a(obj, apiName, type, isRequired, notUpdatable, true, true, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn a(ProviderSettings obj, string apiName, NativeType type, bool isRequired, bool notUpdatable, bool customQueryable, bool fieldAvailable, int ordinal = 0)
        {
            // With no parent, the column name equals the API name and parent and child names are
            // empty.
            return a(obj, apiName, apiName, "", "", type, isRequired, notUpdatable, customQueryable, fieldAvailable, ordinal);
        }

        private QuickBooksColumn a(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, int ordinal = 0)
        {
            return a(obj, columnName, apiName, parentFieldName, childFieldName, type, isRequired, false, ordinal);
        }

        private QuickBooksColumn a(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, bool notQueryable, int ordinal = 0)
        {
            return a(obj, columnName, apiName, parentFieldName, childFieldName, type, isRequired, notQueryable, true, true, ordinal);
        }

        /// <summary>
        /// Add a field specified by apiName
        /// </summary>
        /// <param name="obj">Object goes ahead the fields</param>
        /// <param name="columnName">Name to be displayed</param>
        /// <param name="apiName">Field name</param>
        private QuickBooksColumn a(ProviderSettings obj, string columnName, string apiName, string parentFieldName, string childFieldName, NativeType type, bool isRequired, bool notQueryable, bool customQueryable, bool fieldAvailable, int ordinal = 0)
        {
            var field = (obj.n(columnName) as QuickBooksColumn);
            field.ApiName = apiName;
            field.ParentFieldName = parentFieldName;
            field.ChildFieldName = childFieldName;
            if (!string.IsNullOrEmpty(parentFieldName))
                field.ParentNodes = parentFieldName.Split(new char[] { '.' });
            field.d((int)type);
            field.a(a(type));
            field.f(isRequired);
            // A field is marked as a second flag only when neither t() nor y() is set on it.
            field.i(!field.t() && !field.y());
            // A required field stays set here even when notQueryable is true; q() follows
            // notQueryable alone.
            field.p(!notQueryable || isRequired);
            field.q(!notQueryable);
            field.n(customQueryable);
            field.m(fieldAvailable);
            field.a(ordinal);
            // Decimal fields get fixed values 4 and 22.
            if (field.ao() == System.Data.DbType.Decimal)
            {
                field.c(4);
                field.b(22);
            }
            // Only a field with no length yet gets a default: 36 for type code 7, 100 for type
            // code 8.
            if (field.al() == 0)
            {
                if (field.ap() == 7)
                {
                    field.a(36);
                }
                else if (field.ap() == 8)
                {
                    field.a(100);
                }
            }
            return field;
        }

        private void a(EntityFieldMapper di, EntityDefinition mapping)
        {
            FieldMetadata columnInfo = null;
            EntityReferences objectInfo = null;
            string idField = "";
            if (mapping.w().EndsWith("LineItem"))
            {
                // For a line-item table the parent key is the table name before "LineItem" plus
                // "Id", e.g. "InvoiceLineItem" gives "InvoiceId"; other tables use an empty key.
                idField = mapping.w().Substring(0, mapping.w().IndexOf("LineItem")) + "Id";
            }
            else
            {
                idField = "";
            }
            foreach (FieldMetadata column in mapping.ag())
            {
                // A column qualifies when its type code is 7, it ends in "RefId" and has no
                // underscore (so nested fields are skipped), or when it is the line item's parent
                // key.
                if (column.am() == 7 && column.n().EndsWith("RefId") && !column.n().Contains("_") ||
                    column.n() == idField)
                {
                    // "CurrencyRefId" never becomes a foreign key, even though it matches the
                    // pattern.
                    if (column.n() != "CurrencyRefId")
                    {
                        columnInfo = column;
                        // The object name strips "RefId" (5 chars) from normal columns, e.g.
                        // "CustomerRefId" gives "Customer", or "Id" (2 chars) from a line-item
                        // key, e.g. "InvoiceId" gives "Invoice".
                        string objectName = (column.n() != idField ? column.n().Substring(0, column.n().Length - 5) : column.n().Substring(0, column.n().Length - 2));
                        string targetName = objectName;
                        switch (targetName)
                        {
                            // A "ParentRefId" column points back to the same entity, making a
                            // self-reference.
                            case "Parent":
                                targetName = mapping.w();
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
                                // These names get no foreign key; continue moves on to the next
                                // column.
                                continue;
                            default:
                                break;
                        }
                        // The target name must match a table the mapper defines, or the link would
                        // refer to an unknown table.
                        objectInfo = di.d(targetName);

                        ReferenceLink fk = mapping.o(objectName);
                        fk.a(columnInfo);
                        fk.b(objectInfo.a());
                        // Every foreign key targets the "Id" column of the referenced table.
                        fk.c("Id");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the reverse links: for each table, finds the columns that refer to this entity
        /// and adds a link from this entity's "Id" to them.
        /// </summary>
        private void a(EntityMapperBase di, EntityDefinition mapping)
        {
            // Starts empty so a table that matches nothing adds no link.
            FieldMetadata[] columnInfos = new FieldMetadata[0];
            string idField = mapping.w() + "RefId";
            string rIdField = "";
            foreach (EntityReferences table in di.az())
            {
                if (table.a() == mapping.w())
                {
                    // On the entity's own table only "ParentRefId" counts, which gives the
                    // self-reference.
                    columnInfos = (from column in table.k()
                                   where column.am() == 7 && column.n() == "ParentRefId"
                                   select column).ToArray();
                }
                else
                {
                    if (table.a().EndsWith("LineItem"))
                    {
                        rIdField = mapping.w() + "Id";
                    }
                    else
                    {
                        rIdField = "";
                    }
                    if (rIdField != "")
                    {
                        columnInfos = (from column in table.k()
                                       where column.n() == rIdField
                                       select column).ToArray();
                    }
                    else if (mapping.w() == "Account" || mapping.w() == "Term")
                    {
                        // Account and Term match any suffix, so prefixed columns such as
                        // "IncomeAccountRefId" or "SalesTermRefId" link too.
                        columnInfos = (from column in table.k()
                                       where column.am() == 7 && !column.n().Contains("_") && column.n().EndsWith(idField)
                                       select column).ToArray();

                    }
                    else
                    {
                        // Other entities need an exact "<Entity>RefId" name.
                        columnInfos = (from column in table.k()
                                       where column.am() == 7 && !column.n().Contains("_") && column.n() == idField
                                       select column).ToArray();
                    }
                }
                // columnInfos keeps the previous table's result until reassigned, so every branch
                // above sets it first.
                if (columnInfos != null && columnInfos.Length > 0)
                {
                    foreach (FieldMetadata columnInfo in columnInfos)
                    {
                        ReferenceLink link = mapping.p(table.a());
                        link.a(mapping.m("Id"));
                        link.b(table.a());
                        link.c(columnInfo.n());
                    }
                }
            }
        }

        /// <summary>
        /// Adds one string column per custom field in the session, for the sales documents and for
        /// purchase orders only.
        /// </summary>
        private void a(ProviderSettings obj)
        {
            //Add fields to Sales object
            if (obj.w() == "Invoice" || obj.w() == "SalesReceipt" || obj.w() == "RefundReceipt" || obj.w() == "CreditMemo" || obj.w() == "Estimate")
            {
                foreach (CustomFieldPreferences.CustomFieldValue field in iq.Session.SalesFields)
                {
                    // The column name joins the prefix, index and value, e.g. index 2, value
                    // "Color" gives "SalesCustom2_Color"; the API name is the value alone.
                    var column = a(obj, ("SalesCustom" + field.Index + "_" + field.Value), NativeType.String, false);
                    column.ApiName = field.Value;
                    column.IsCustomField = true;
                    column.CustomFieldId = field.Index;
                    column.a(31);
                    column.n(false);
                    column.o(false);
                    column.m(false);
                }

            }
            else if (obj.w() == "PurchaseOrder")
            {
                // Add fields to PO
                foreach (CustomFieldPreferences.CustomFieldValue field in iq.Session.PurchaseFields)
                {
                    var column = a(obj, ("PurchaseCustom" + field.Index + "_" + field.Value), NativeType.String, false);
                    column.ApiName = field.Value;
                    column.IsCustomField = true;
                    column.CustomFieldId = field.Index;
                    column.a(31);
                    column.n(false);
                    column.o(false);
                    column.m(false);
                }
            }
        }

        /// <summary>
        /// Splits a comma list into allowed values, using each value as both members; empty entries
        /// are dropped, and an empty list leaves the field unchanged.
        /// </summary>
        private void a(FieldBase tab, string items)
        {
            string[] values = items.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length > 0)
            {
                AllowedValue[] fields = new AllowedValue[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    fields[i] = new AllowedValue();
                    fields[i].a(values[i]);
                    fields[i].b(values[i]);
                }
                tab.u(true);
                tab.a(fields);
            }
        }

        /// <summary>
        /// Maps native types to DbType; Double maps to Decimal, and reference, attribute, array and
        /// enum map to String. Any other value throws NotSupportedException.
        /// </summary>
        private static System.Data.DbType a(NativeType objectIn)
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
