namespace Devart.Data.Internal.PartnerService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeSObjectResult : object , System.ComponentModel.INotifyPropertyChanged {
        private ActionOverride[] actionOverridesField;
        private bool activateableField;
        private string associateEntityTypeField;
        private string associateParentEntityField;
        private ChildRelationship[] childRelationshipsField;
        private bool compactLayoutableField;
        private bool createableField;
        private bool customField;
        private bool customSettingField;
        private bool dataTranslationEnabledField;
        private bool dataTranslationEnabledFieldSpecified;
        private bool deepCloneableField;
        private string defaultImplementationField;
        private bool deletableField;
        private bool deprecatedAndHiddenField;
        private bool feedEnabledField;
        private Field[] fieldsField;
        private bool hasSubtypesField;
        private bool idEnabledField;
        private string implementedByField;
        private string implementsInterfacesField;
        private bool isInterfaceField;
        private bool isSubtypeField;
        private string keyPrefixField;
        private string labelField;
        private string labelPluralField;
        private bool layoutableField;
        private bool mergeableField;
        private bool mruEnabledField;
        private string nameField;
        private NamedLayoutInfo[] namedLayoutInfosField;
        private string networkScopeFieldNameField;
        private bool queryableField;
        private RecordTypeInfo[] recordTypeInfosField;
        private bool replicateableField;
        private bool retrieveableField;
        private bool searchLayoutableField;
        private bool searchLayoutableFieldSpecified;
        private bool searchableField;
        private ScopeInfo[] supportedScopesField;
        private bool triggerableField;
        private bool triggerableFieldSpecified;
        private bool undeletableField;
        private bool updateableField;
        private string urlDetailField;
        private string urlEditField;
        private string urlNewField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;

        [System.Xml.Serialization.XmlElementAttribute("actionOverrides", IsNullable = true, Order = 0)]
        public ActionOverride[] actionOverrides {
            get {
                return this.actionOverridesField;
            }
            set {
                this.actionOverridesField = value;
                this.OnPropertyChanged("actionOverrides");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public bool activateable {
            get {
                return this.activateableField;
            }
            set {
                this.activateableField = value;
                this.OnPropertyChanged("activateable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 2)]
        public string associateEntityType {
            get {
                return this.associateEntityTypeField;
            }
            set {
                this.associateEntityTypeField = value;
                this.OnPropertyChanged("associateEntityType");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 3)]
        public string associateParentEntity {
            get {
                return this.associateParentEntityField;
            }
            set {
                this.associateParentEntityField = value;
                this.OnPropertyChanged("associateParentEntity");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("childRelationships", Order = 4)]
        public ChildRelationship[] childRelationships {
            get {
                return this.childRelationshipsField;
            }
            set {
                this.childRelationshipsField = value;
                this.OnPropertyChanged("childRelationships");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public bool compactLayoutable {
            get {
                return this.compactLayoutableField;
            }
            set {
                this.compactLayoutableField = value;
                this.OnPropertyChanged("compactLayoutable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public bool createable {
            get {
                return this.createableField;
            }
            set {
                this.createableField = value;
                this.OnPropertyChanged("createable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public bool custom {
            get {
                return this.customField;
            }
            set {
                this.customField = value;
                this.OnPropertyChanged("custom");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 8)]
        public bool customSetting {
            get {
                return this.customSettingField;
            }
            set {
                this.customSettingField = value;
                this.OnPropertyChanged("customSetting");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public bool dataTranslationEnabled {
            get {
                return this.dataTranslationEnabledField;
            }
            set {
                this.dataTranslationEnabledField = value;
                this.OnPropertyChanged("dataTranslationEnabled");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dataTranslationEnabledSpecified {
            get {
                return this.dataTranslationEnabledFieldSpecified;
            }
            set {
                this.dataTranslationEnabledFieldSpecified = value;
                this.OnPropertyChanged("dataTranslationEnabledSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 10)]
        public bool deepCloneable {
            get {
                return this.deepCloneableField;
            }
            set {
                this.deepCloneableField = value;
                this.OnPropertyChanged("deepCloneable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 11)]
        public string defaultImplementation {
            get {
                return this.defaultImplementationField;
            }
            set {
                this.defaultImplementationField = value;
                this.OnPropertyChanged("defaultImplementation");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 12)]
        public bool deletable {
            get {
                return this.deletableField;
            }
            set {
                this.deletableField = value;
                this.OnPropertyChanged("deletable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 13)]
        public bool deprecatedAndHidden {
            get {
                return this.deprecatedAndHiddenField;
            }
            set {
                this.deprecatedAndHiddenField = value;
                this.OnPropertyChanged("deprecatedAndHidden");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 14)]
        public bool feedEnabled {
            get {
                return this.feedEnabledField;
            }
            set {
                this.feedEnabledField = value;
                this.OnPropertyChanged("feedEnabled");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fields", IsNullable = true, Order = 15)]
        public Field[] fields {
            get {
                return this.fieldsField;
            }
            set {
                this.fieldsField = value;
                this.OnPropertyChanged("fields");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 16)]
        public bool hasSubtypes {
            get {
                return this.hasSubtypesField;
            }
            set {
                this.hasSubtypesField = value;
                this.OnPropertyChanged("hasSubtypes");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 17)]
        public bool idEnabled {
            get {
                return this.idEnabledField;
            }
            set {
                this.idEnabledField = value;
                this.OnPropertyChanged("idEnabled");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 18)]
        public string implementedBy {
            get {
                return this.implementedByField;
            }
            set {
                this.implementedByField = value;
                this.OnPropertyChanged("implementedBy");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 19)]
        public string implementsInterfaces {
            get {
                return this.implementsInterfacesField;
            }
            set {
                this.implementsInterfacesField = value;
                this.OnPropertyChanged("implementsInterfaces");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 20)]
        public bool isInterface {
            get {
                return this.isInterfaceField;
            }
            set {
                this.isInterfaceField = value;
                this.OnPropertyChanged("isInterface");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 21)]
        public bool isSubtype {
            get {
                return this.isSubtypeField;
            }
            set {
                this.isSubtypeField = value;
                this.OnPropertyChanged("isSubtype");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 22)]
        public string keyPrefix {
            get {
                return this.keyPrefixField;
            }
            set {
                this.keyPrefixField = value;
                this.OnPropertyChanged("keyPrefix");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 23)]
        public string label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
                this.OnPropertyChanged("label");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 24)]
        public string labelPlural {
            get {
                return this.labelPluralField;
            }
            set {
                this.labelPluralField = value;
                this.OnPropertyChanged("labelPlural");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 25)]
        public bool layoutable {
            get {
                return this.layoutableField;
            }
            set {
                this.layoutableField = value;
                this.OnPropertyChanged("layoutable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 26)]
        public bool mergeable {
            get {
                return this.mergeableField;
            }
            set {
                this.mergeableField = value;
                this.OnPropertyChanged("mergeable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 27)]
        public bool mruEnabled {
            get {
                return this.mruEnabledField;
            }
            set {
                this.mruEnabledField = value;
                this.OnPropertyChanged("mruEnabled");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 28)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.OnPropertyChanged("name");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("namedLayoutInfos", Order = 29)]
        public NamedLayoutInfo[] namedLayoutInfos {
            get {
                return this.namedLayoutInfosField;
            }
            set {
                this.namedLayoutInfosField = value;
                this.OnPropertyChanged("namedLayoutInfos");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 30)]
        public string networkScopeFieldName {
            get {
                return this.networkScopeFieldNameField;
            }
            set {
                this.networkScopeFieldNameField = value;
                this.OnPropertyChanged("networkScopeFieldName");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 31)]
        public bool queryable {
            get {
                return this.queryableField;
            }
            set {
                this.queryableField = value;
                this.OnPropertyChanged("queryable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("recordTypeInfos", Order = 32)]
        public RecordTypeInfo[] recordTypeInfos {
            get {
                return this.recordTypeInfosField;
            }
            set {
                this.recordTypeInfosField = value;
                this.OnPropertyChanged("recordTypeInfos");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 33)]
        public bool replicateable {
            get {
                return this.replicateableField;
            }
            set {
                this.replicateableField = value;
                this.OnPropertyChanged("replicateable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 34)]
        public bool retrieveable {
            get {
                return this.retrieveableField;
            }
            set {
                this.retrieveableField = value;
                this.OnPropertyChanged("retrieveable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 35)]
        public bool searchLayoutable {
            get {
                return this.searchLayoutableField;
            }
            set {
                this.searchLayoutableField = value;
                this.OnPropertyChanged("searchLayoutable");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool searchLayoutableSpecified {
            get {
                return this.searchLayoutableFieldSpecified;
            }
            set {
                this.searchLayoutableFieldSpecified = value;
                this.OnPropertyChanged("searchLayoutableSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 36)]
        public bool searchable {
            get {
                return this.searchableField;
            }
            set {
                this.searchableField = value;
                this.OnPropertyChanged("searchable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("supportedScopes", IsNullable = true, Order = 37)]
        public ScopeInfo[] supportedScopes {
            get {
                return this.supportedScopesField;
            }
            set {
                this.supportedScopesField = value;
                this.OnPropertyChanged("supportedScopes");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 38)]
        public bool triggerable {
            get {
                return this.triggerableField;
            }
            set {
                this.triggerableField = value;
                this.OnPropertyChanged("triggerable");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool triggerableSpecified {
            get {
                return this.triggerableFieldSpecified;
            }
            set {
                this.triggerableFieldSpecified = value;
                this.OnPropertyChanged("triggerableSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 39)]
        public bool undeletable {
            get {
                return this.undeletableField;
            }
            set {
                this.undeletableField = value;
                this.OnPropertyChanged("undeletable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 40)]
        public bool updateable {
            get {
                return this.updateableField;
            }
            set {
                this.updateableField = value;
                this.OnPropertyChanged("updateable");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 41)]
        public string urlDetail {
            get {
                return this.urlDetailField;
            }
            set {
                this.urlDetailField = value;
                this.OnPropertyChanged("urlDetail");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 42)]
        public string urlEdit {
            get {
                return this.urlEditField;
            }
            set {
                this.urlEditField = value;
                this.OnPropertyChanged("urlEdit");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 43)]
        public string urlNew {
            get {
                return this.urlNewField;
            }
            set {
                this.urlNewField = value;
                this.OnPropertyChanged("urlNew");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
        }
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedField;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    public class ActionOverride : object , System.ComponentModel.INotifyPropertyChanged {
        private string formFactorField;
        private bool isAvailableInTouchField;
        private string nameField;
        private string pageIdField;
        private string urlField;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public string formFactor {
            get {
                return this.formFactorField;
            }
            set {
                this.formFactorField = value;
                this.OnPropertyChanged("formFactor");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public bool isAvailableInTouch {
            get {
                return this.isAvailableInTouchField;
            }
            set {
                this.isAvailableInTouchField = value;
                this.OnPropertyChanged("isAvailableInTouch");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.OnPropertyChanged("name");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string pageId {
            get {
                return this.pageIdField;
            }
            set {
                this.pageIdField = value;
                this.OnPropertyChanged("pageId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 4)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
                this.OnPropertyChanged("url");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
        }
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedField;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    public class ChildRelationship : object , System.ComponentModel.INotifyPropertyChanged {
        private bool cascadeDeleteField;
        private string childSObjectField;
        private bool deprecatedAndHiddenField;
        private string fieldField;
        private string[] junctionIdListNamesField;
        private string[] junctionReferenceToField;
        private string relationshipNameField;
        private bool restrictedDeleteField;
        private bool restrictedDeleteFieldSpecified;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public bool cascadeDelete {
            get {
                return this.cascadeDeleteField;
            }
            set {
                this.cascadeDeleteField = value;
                this.OnPropertyChanged("cascadeDelete");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string childSObject {
            get {
                return this.childSObjectField;
            }
            set {
                this.childSObjectField = value;
                this.OnPropertyChanged("childSObject");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public bool deprecatedAndHidden {
            get {
                return this.deprecatedAndHiddenField;
            }
            set {
                this.deprecatedAndHiddenField = value;
                this.OnPropertyChanged("deprecatedAndHidden");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
                this.OnPropertyChanged("field");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("junctionIdListNames", IsNullable = true, Order = 4)]
        public string[] junctionIdListNames {
            get {
                return this.junctionIdListNamesField;
            }
            set {
                this.junctionIdListNamesField = value;
                this.OnPropertyChanged("junctionIdListNames");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("junctionReferenceTo", IsNullable = true, Order = 5)]
        public string[] junctionReferenceTo {
            get {
                return this.junctionReferenceToField;
            }
            set {
                this.junctionReferenceToField = value;
                this.OnPropertyChanged("junctionReferenceTo");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public string relationshipName {
            get {
                return this.relationshipNameField;
            }
            set {
                this.relationshipNameField = value;
                this.OnPropertyChanged("relationshipName");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public bool restrictedDelete {
            get {
                return this.restrictedDeleteField;
            }
            set {
                this.restrictedDeleteField = value;
                this.OnPropertyChanged("restrictedDelete");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool restrictedDeleteSpecified {
            get {
                return this.restrictedDeleteFieldSpecified;
            }
            set {
                this.restrictedDeleteFieldSpecified = value;
                this.OnPropertyChanged("restrictedDeleteSpecified");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, value2, handler2);
                } while ((object)handler != handler2);
            }
        }
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedField;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
