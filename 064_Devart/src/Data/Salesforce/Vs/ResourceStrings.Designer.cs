namespace Devart.Data.Salesforce.Vs {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager GetResourceManager() {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Data.Salesforce.Vs.Resources", typeof(ResourceStrings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
        
        /// <summary>
        ///   Returns the culture used for all resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo GetResourceCulture() {
            return resourceCulture;
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
            resourceCulture = value;
        }
        
        internal static string GetResource100() {
            return GetResourceManager().GetString("100", resourceCulture);
        }
        
        internal static string GetResource1001() {
            return GetResourceManager().GetString("1001", resourceCulture);
        }
        
        internal static string GetResource1002() {
            return GetResourceManager().GetString("1002", resourceCulture);
        }
        
        internal static string GetResource1006() {
            return GetResourceManager().GetString("1006", resourceCulture);
        }
        
        internal static string GetResource102() {
            return GetResourceManager().GetString("102", resourceCulture);
        }
        
        internal static string GetCategoryDataType() {
            return GetResourceManager().GetString("Category_DataType", resourceCulture);
        }
        
        internal static string GetCategoryIdentifier() {
            return GetResourceManager().GetString("Category_Identifier", resourceCulture);
        }
        
        internal static string GetDataViewSalesforceServer() {
            return GetResourceManager().GetString("DataView_SalesforceServer", resourceCulture);
        }
        
        internal static string GetDescriptionCheckOption() {
            return GetResourceManager().GetString("Description_CheckOption", resourceCulture);
        }
        
        internal static string GetDescriptionCreateDate() {
            return GetResourceManager().GetString("Description_CreateDate", resourceCulture);
        }
        
        internal static string GetDescriptionDefault() {
            return GetResourceManager().GetString("Description_Default", resourceCulture);
        }
        
        internal static string GetDescriptionFunction() {
            return GetResourceManager().GetString("Description_Function", resourceCulture);
        }
        
        internal static string GetDescriptionIsOutput() {
            return GetResourceManager().GetString("Description_IsOutput", resourceCulture);
        }
        
        internal static string GetDescriptionIsUpdatable() {
            return GetResourceManager().GetString("Description_IsUpdatable", resourceCulture);
        }
        
        internal static string GetDescriptionLength() {
            return GetResourceManager().GetString("Description_Length", resourceCulture);
        }
        
        internal static string GetDescriptionNullable() {
            return GetResourceManager().GetString("Description_Nullable", resourceCulture);
        }
        
        internal static string GetDescriptionOrdinal() {
            return GetResourceManager().GetString("Description_Ordinal", resourceCulture);
        }
        
        internal static string GetDescriptionPrecision() {
            return GetResourceManager().GetString("Description_Precision", resourceCulture);
        }
        
        internal static string GetDescriptionProviderType() {
            return GetResourceManager().GetString("Description_ProviderType", resourceCulture);
        }
        
        internal static string GetDescriptionScale() {
            return GetResourceManager().GetString("Description_Scale", resourceCulture);
        }
        
        internal static string GetDescriptionStoredProcedure() {
            return GetResourceManager().GetString("Description_StoredProcedure", resourceCulture);
        }
        
        internal static string GetDescriptionSystemType() {
            return GetResourceManager().GetString("Description_SystemType", resourceCulture);
        }
        
        internal static string GetDescriptionTable() {
            return GetResourceManager().GetString("Description_Table", resourceCulture);
        }
        
        internal static string GetDescriptionType() {
            return GetResourceManager().GetString("Description_Type", resourceCulture);
        }
        
        internal static string GetDescriptionUpdateDate() {
            return GetResourceManager().GetString("Description_UpdateDate", resourceCulture);
        }
        
        internal static string GetDescriptionView() {
            return GetResourceManager().GetString("Description_View", resourceCulture);
        }
        
        internal static string GetNodeFunctions() {
            return GetResourceManager().GetString("Node_Functions", resourceCulture);
        }
        
        internal static string GetNodeStoredProcedures() {
            return GetResourceManager().GetString("Node_StoredProcedures", resourceCulture);
        }
        
        internal static string GetNodeTables() {
            return GetResourceManager().GetString("Node_Tables", resourceCulture);
        }
        
        internal static string GetNodeUsers() {
            return GetResourceManager().GetString("Node_Users", resourceCulture);
        }
        
        internal static string GetNodeViews() {
            return GetResourceManager().GetString("Node_Views", resourceCulture);
        }
        
        internal static string GetPropertyCheckOption() {
            return GetResourceManager().GetString("Property_CheckOption", resourceCulture);
        }
        
        internal static string GetPropertyCreateDate() {
            return GetResourceManager().GetString("Property_CreateDate", resourceCulture);
        }
        
        internal static string GetPropertyDefault() {
            return GetResourceManager().GetString("Property_Default", resourceCulture);
        }
        
        internal static string GetPropertyFunction() {
            return GetResourceManager().GetString("Property_Function", resourceCulture);
        }
        
        internal static string GetPropertyIsOutput() {
            return GetResourceManager().GetString("Property_IsOutput", resourceCulture);
        }
        
        internal static string GetPropertyIsUpdatable() {
            return GetResourceManager().GetString("Property_IsUpdatable", resourceCulture);
        }
        
        internal static string GetPropertyLength() {
            return GetResourceManager().GetString("Property_Length", resourceCulture);
        }
        
        internal static string GetPropertyNullable() {
            return GetResourceManager().GetString("Property_Nullable", resourceCulture);
        }
        
        internal static string GetPropertyOrdinal() {
            return GetResourceManager().GetString("Property_Ordinal", resourceCulture);
        }
        
        internal static string GetPropertyPrecision() {
            return GetResourceManager().GetString("Property_Precision", resourceCulture);
        }
        
        internal static string GetPropertyProviderType() {
            return GetResourceManager().GetString("Property_ProviderType", resourceCulture);
        }
        
        internal static string GetPropertyScale() {
            return GetResourceManager().GetString("Property_Scale", resourceCulture);
        }
        
        internal static string GetPropertyStoredProcedure() {
            return GetResourceManager().GetString("Property_StoredProcedure", resourceCulture);
        }
        
        internal static string GetPropertySystemType() {
            return GetResourceManager().GetString("Property_SystemType", resourceCulture);
        }
        
        internal static string GetPropertyTable() {
            return GetResourceManager().GetString("Property_Table", resourceCulture);
        }
        
        internal static string GetPropertyType() {
            return GetResourceManager().GetString("Property_Type", resourceCulture);
        }
        
        internal static string GetPropertyUpdateDate() {
            return GetResourceManager().GetString("Property_UpdateDate", resourceCulture);
        }
        
        internal static string GetPropertyView() {
            return GetResourceManager().GetString("Property_View", resourceCulture);
        }
        
        internal static string GetProviderDescription() {
            return GetResourceManager().GetString("Provider_Description", resourceCulture);
        }
        
        internal static string GetProviderDisplayName() {
            return GetResourceManager().GetString("Provider_DisplayName", resourceCulture);
        }
        
        internal static string GetProviderShortDisplayName() {
            return GetResourceManager().GetString("Provider_ShortDisplayName", resourceCulture);
        }
        
        internal static string GetTypeColumn() {
            return GetResourceManager().GetString("Type_Column", resourceCulture);
        }
        
        internal static string GetTypeFunction() {
            return GetResourceManager().GetString("Type_Function", resourceCulture);
        }
        
        internal static string GetTypeFunctionColumn() {
            return GetResourceManager().GetString("Type_FunctionColumn", resourceCulture);
        }
        
        internal static string GetTypeFunctionParameter() {
            return GetResourceManager().GetString("Type_FunctionParameter", resourceCulture);
        }
        
        internal static string GetTypeStoredProcedure() {
            return GetResourceManager().GetString("Type_StoredProcedure", resourceCulture);
        }
        
        internal static string GetTypeStoredProcedureColumn() {
            return GetResourceManager().GetString("Type_StoredProcedureColumn", resourceCulture);
        }
        
        internal static string GetTypeStoredProcedureParameter() {
            return GetResourceManager().GetString("Type_StoredProcedureParameter", resourceCulture);
        }
        
        internal static string GetTypeTable() {
            return GetResourceManager().GetString("Type_Table", resourceCulture);
        }
        
        internal static string GetTypeUser() {
            return GetResourceManager().GetString("Type_User", resourceCulture);
        }
        
        internal static string GetTypeView() {
            return GetResourceManager().GetString("Type_View", resourceCulture);
        }
        
        internal static string GetTypeViewColumn() {
            return GetResourceManager().GetString("Type_ViewColumn", resourceCulture);
        }
        
        internal static string GetValueAggregateFunction() {
            return GetResourceManager().GetString("Value_AggregateFunction", resourceCulture);
        }
        
        internal static string GetValueBigInt() {
            return GetResourceManager().GetString("Value_BigInt", resourceCulture);
        }
        
        internal static string GetValueBinary() {
            return GetResourceManager().GetString("Value_Binary", resourceCulture);
        }
        
        internal static string GetValueBit() {
            return GetResourceManager().GetString("Value_Bit", resourceCulture);
        }
        
        internal static string GetValueChar() {
            return GetResourceManager().GetString("Value_Char", resourceCulture);
        }
        
        internal static string GetValueDateTime() {
            return GetResourceManager().GetString("Value_DateTime", resourceCulture);
        }
        
        internal static string GetValueFloat() {
            return GetResourceManager().GetString("Value_Float", resourceCulture);
        }
        
        internal static string GetValueImage() {
            return GetResourceManager().GetString("Value_Image", resourceCulture);
        }
        
        internal static string GetValueInlineTableValuedFunction() {
            return GetResourceManager().GetString("Value_InlineTableValuedFunction", resourceCulture);
        }
        
        internal static string GetValueInt() {
            return GetResourceManager().GetString("Value_Int", resourceCulture);
        }
        
        internal static string GetValueMoney() {
            return GetResourceManager().GetString("Value_Money", resourceCulture);
        }
        
        internal static string GetValueNChar() {
            return GetResourceManager().GetString("Value_NChar", resourceCulture);
        }
        
        internal static string GetValueNo() {
            return GetResourceManager().GetString("Value_No", resourceCulture);
        }
        
        internal static string GetValueNText() {
            return GetResourceManager().GetString("Value_NText", resourceCulture);
        }
        
        internal static string GetValueNumeric() {
            return GetResourceManager().GetString("Value_Numeric", resourceCulture);
        }
        
        internal static string GetValueNVarChar() {
            return GetResourceManager().GetString("Value_NVarChar", resourceCulture);
        }
        
        internal static string GetValueReal() {
            return GetResourceManager().GetString("Value_Real", resourceCulture);
        }
        
        internal static string GetValueRow() {
            return GetResourceManager().GetString("Value_Row", resourceCulture);
        }
        
        internal static string GetValueScalarFunction() {
            return GetResourceManager().GetString("Value_ScalarFunction", resourceCulture);
        }
        
        internal static string GetValueSmallDateTime() {
            return GetResourceManager().GetString("Value_SmallDateTime", resourceCulture);
        }
        
        internal static string GetValueSmallInt() {
            return GetResourceManager().GetString("Value_SmallInt", resourceCulture);
        }
        
        internal static string GetValueSmallMoney() {
            return GetResourceManager().GetString("Value_SmallMoney", resourceCulture);
        }
        
        internal static string GetValueSqlVariant() {
            return GetResourceManager().GetString("Value_SqlVariant", resourceCulture);
        }
        
        internal static string GetValueTableValuedFunction() {
            return GetResourceManager().GetString("Value_TableValuedFunction", resourceCulture);
        }
        
        internal static string GetValueText() {
            return GetResourceManager().GetString("Value_Text", resourceCulture);
        }
        
        internal static string GetValueTimestamp() {
            return GetResourceManager().GetString("Value_Timestamp", resourceCulture);
        }
        
        internal static string GetValueTinyInt() {
            return GetResourceManager().GetString("Value_TinyInt", resourceCulture);
        }
        
        internal static string GetValueUdt() {
            return GetResourceManager().GetString("Value_Udt", resourceCulture);
        }
        
        internal static string GetValueUniqueIdentifier() {
            return GetResourceManager().GetString("Value_UniqueIdentiifer", resourceCulture);
        }
        
        internal static string GetValueVarBinary() {
            return GetResourceManager().GetString("Value_VarBinary", resourceCulture);
        }
        
        internal static string GetValueVarChar() {
            return GetResourceManager().GetString("Value_VarChar", resourceCulture);
        }
        
        internal static string GetValueXml() {
            return GetResourceManager().GetString("Value_Xml", resourceCulture);
        }
        
        internal static string GetValueYes() {
            return GetResourceManager().GetString("Value_Yes", resourceCulture);
        }
    }
}
