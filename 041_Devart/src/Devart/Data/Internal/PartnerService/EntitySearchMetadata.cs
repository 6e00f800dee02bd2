namespace Devart.Data.Internal.PartnerService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:partner.soap.sforce.com")]
    public class EntitySearchMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string entityNameField;

        private EntityErrorMetadata errorMetadataField;

        private FieldLevelSearchMetadata[] fieldMetadataField;

        private EntityIntentQueryMetadata intentQueryMetadataField;

        private EntitySearchPromotionMetadata searchPromotionMetadataField;

        private EntitySpellCorrectionMetadata spellCorrectionMetadataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string entityName {
            get {
                return this.entityNameField;
            }
            set {
                this.entityNameField = value;
                this.RaisePropertyChanged("entityName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EntityErrorMetadata errorMetadata {
            get {
                return this.errorMetadataField;
            }
            set {
                this.errorMetadataField = value;
                this.RaisePropertyChanged("errorMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("fieldMetadata", Order=2)]
        public FieldLevelSearchMetadata[] fieldMetadata {
            get {
                return this.fieldMetadataField;
            }
            set {
                this.fieldMetadataField = value;
                this.RaisePropertyChanged("fieldMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public EntityIntentQueryMetadata intentQueryMetadata {
            get {
                return this.intentQueryMetadataField;
            }
            set {
                this.intentQueryMetadataField = value;
                this.RaisePropertyChanged("intentQueryMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public EntitySearchPromotionMetadata searchPromotionMetadata {
            get {
                return this.searchPromotionMetadataField;
            }
            set {
                this.searchPromotionMetadataField = value;
                this.RaisePropertyChanged("searchPromotionMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public EntitySpellCorrectionMetadata spellCorrectionMetadata {
            get {
                return this.spellCorrectionMetadataField;
            }
            set {
                this.spellCorrectionMetadataField = value;
                this.RaisePropertyChanged("spellCorrectionMetadata");
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler assumed;
                do {
                    assumed = handler;
                    System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(assumed, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, combined, assumed);
                }
                while ((object.ReferenceEquals(handler, assumed) == false));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler assumed;
                do {
                    assumed = handler;
                    System.ComponentModel.PropertyChangedEventHandler removed = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(assumed, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, removed, assumed);
                }
                while ((object.ReferenceEquals(handler, assumed) == false));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedField;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
