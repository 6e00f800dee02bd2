namespace Devart.Data.Internal.PartnerService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:partner.soap.sforce.com")]
    public class SearchResultsMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
        private LabelsSearchMetadata[] entityLabelMetadataField;

        private EntitySearchMetadata[] entityMetadataField;

        [System.Xml.Serialization.XmlElementAttribute("entityLabelMetadata", Order=0)]
        public LabelsSearchMetadata[] entityLabelMetadata {
            get {
                return this.entityLabelMetadataField;
            }
            set {
                this.entityLabelMetadataField = value;
                this.RaisePropertyChanged("entityLabelMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("entityMetadata", Order=1)]
        public EntitySearchMetadata[] entityMetadata {
            get {
                return this.entityMetadataField;
            }
            set {
                this.entityMetadataField = value;
                this.RaisePropertyChanged("entityMetadata");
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
