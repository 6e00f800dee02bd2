using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DemoCenter.Entity
{
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class SfEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new SfEntities object using the connection string found in the 'Entities' section of the application configuration file.
        /// </summary>
        public SfEntities() : base("name=Entities", "Entities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }

        /// <summary>
        /// Initialize a new SfEntities object.
        /// </summary>
        public SfEntities(string connectionString) : base(connectionString, "Entities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }

        /// <summary>
        /// Initialize a new SfEntities object.
        /// </summary>
        public SfEntities(EntityConnection connection) : base(connection, "Entities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }

        #endregion

        #region Partial Methods

        partial void OnContextCreated();

        #endregion

        #region ObjectSet Properties

        private ObjectSet<Account> _Account;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Account> Account
        {
            get
            {
                if ((_Account == null))
                {
                    _Account = base.CreateObjectSet<Account>("Account");
                }
                return _Account;
            }
        }

        private ObjectSet<Contact> _Contact;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Contact> Contact
        {
            get
            {
                if ((_Contact == null))
                {
                    _Contact = base.CreateObjectSet<Contact>("Contact");
                }
                return _Contact;
            }
        }

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the Account EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAccount(Account account)
        {
            base.AddObject("Account", account);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Contact EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToContact(Contact contact)
        {
            base.AddObject("Contact", contact);
        }

        #endregion

        #region Function Imports
        #endregion
    }

    #endregion

    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Account")]
    public partial class Account : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new Account object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static Account CreateAccount(string id, string name)
        {
            return new Account() { Id = id, Name = name };
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    OnIdChanging(value);
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private string _Id;
        partial void OnIdChanging(string value);
        partial void OnIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private string _Name;
        partial void OnNameChanging(string value);
        partial void OnNameChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                OnTypeChanging(value);
                ReportPropertyChanging("Type");
                _Type = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Type");
                OnTypeChanged();
            }
        }
        private string _Type;
        partial void OnTypeChanging(string value);
        partial void OnTypeChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string BillingStreet
        {
            get
            {
                return _BillingStreet;
            }
            set
            {
                OnBillingStreetChanging(value);
                ReportPropertyChanging("BillingStreet");
                _BillingStreet = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BillingStreet");
                OnBillingStreetChanged();
            }
        }
        private string _BillingStreet;
        partial void OnBillingStreetChanging(string value);
        partial void OnBillingStreetChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string BillingCity
        {
            get
            {
                return _BillingCity;
            }
            set
            {
                OnBillingCityChanging(value);
                ReportPropertyChanging("BillingCity");
                _BillingCity = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BillingCity");
                OnBillingCityChanged();
            }
        }
        private string _BillingCity;
        partial void OnBillingCityChanging(string value);
        partial void OnBillingCityChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string BillingState
        {
            get
            {
                return _BillingState;
            }
            set
            {
                OnBillingStateChanging(value);
                ReportPropertyChanging("BillingState");
                _BillingState = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BillingState");
                OnBillingStateChanged();
            }
        }
        private string _BillingState;
        partial void OnBillingStateChanging(string value);
        partial void OnBillingStateChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string BillingPostalCode
        {
            get
            {
                return _BillingPostalCode;
            }
            set
            {
                OnBillingPostalCodeChanging(value);
                ReportPropertyChanging("BillingPostalCode");
                _BillingPostalCode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BillingPostalCode");
                OnBillingPostalCodeChanged();
            }
        }
        private string _BillingPostalCode;
        partial void OnBillingPostalCodeChanging(string value);
        partial void OnBillingPostalCodeChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string BillingCountry
        {
            get
            {
                return _BillingCountry;
            }
            set
            {
                OnBillingCountryChanging(value);
                ReportPropertyChanging("BillingCountry");
                _BillingCountry = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BillingCountry");
                OnBillingCountryChanged();
            }
        }
        private string _BillingCountry;
        partial void OnBillingCountryChanging(string value);
        partial void OnBillingCountryChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ShippingStreet
        {
            get
            {
                return _ShippingStreet;
            }
            set
            {
                OnShippingStreetChanging(value);
                ReportPropertyChanging("ShippingStreet");
                _ShippingStreet = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ShippingStreet");
                OnShippingStreetChanged();
            }
        }
        private string _ShippingStreet;
        partial void OnShippingStreetChanging(string value);
        partial void OnShippingStreetChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ShippingCity
        {
            get
            {
                return _ShippingCity;
            }
            set
            {
                OnShippingCityChanging(value);
                ReportPropertyChanging("ShippingCity");
                _ShippingCity = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ShippingCity");
                OnShippingCityChanged();
            }
        }
        private string _ShippingCity;
        partial void OnShippingCityChanging(string value);
        partial void OnShippingCityChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ShippingState
        {
            get
            {
                return _ShippingState;
            }
            set
            {
                OnShippingStateChanging(value);
                ReportPropertyChanging("ShippingState");
                _ShippingState = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ShippingState");
                OnShippingStateChanged();
            }
        }
        private string _ShippingState;
        partial void OnShippingStateChanging(string value);
        partial void OnShippingStateChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ShippingPostalCode
        {
            get
            {
                return _ShippingPostalCode;
            }
            set
            {
                OnShippingPostalCodeChanging(value);
                ReportPropertyChanging("ShippingPostalCode");
                _ShippingPostalCode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ShippingPostalCode");
                OnShippingPostalCodeChanged();
            }
        }
        private string _ShippingPostalCode;
        partial void OnShippingPostalCodeChanging(string value);
        partial void OnShippingPostalCodeChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string ShippingCountry
        {
            get
            {
                return _ShippingCountry;
            }
            set
            {
                OnShippingCountryChanging(value);
                ReportPropertyChanging("ShippingCountry");
                _ShippingCountry = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ShippingCountry");
                OnShippingCountryChanged();
            }
        }
        private string _ShippingCountry;
        partial void OnShippingCountryChanging(string value);
        partial void OnShippingCountryChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                OnPhoneChanging(value);
                ReportPropertyChanging("Phone");
                _Phone = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Phone");
                OnPhoneChanged();
            }
        }
        private string _Phone;
        partial void OnPhoneChanging(string value);
        partial void OnPhoneChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                OnFaxChanging(value);
                ReportPropertyChanging("Fax");
                _Fax = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Fax");
                OnFaxChanged();
            }
        }
        private string _Fax;
        partial void OnFaxChanging(string value);
        partial void OnFaxChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string AccountNumber
        {
            get
            {
                return _AccountNumber;
            }
            set
            {
                OnAccountNumberChanging(value);
                ReportPropertyChanging("AccountNumber");
                _AccountNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AccountNumber");
                OnAccountNumberChanged();
            }
        }
        private string _AccountNumber;
        partial void OnAccountNumberChanging(string value);
        partial void OnAccountNumberChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Website
        {
            get
            {
                return _Website;
            }
            set
            {
                OnWebsiteChanging(value);
                ReportPropertyChanging("Website");
                _Website = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Website");
                OnWebsiteChanged();
            }
        }
        private string _Website;
        partial void OnWebsiteChanging(string value);
        partial void OnWebsiteChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private string _Description;
        partial void OnDescriptionChanging(string value);
        partial void OnDescriptionChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                OnRatingChanging(value);
                ReportPropertyChanging("Rating");
                _Rating = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Rating");
                OnRatingChanged();
            }
        }
        private string _Rating;
        partial void OnRatingChanging(string value);
        partial void OnRatingChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Site
        {
            get
            {
                return _Site;
            }
            set
            {
                OnSiteChanging(value);
                ReportPropertyChanging("Site");
                _Site = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Site");
                OnSiteChanged();
            }
        }
        private string _Site;
        partial void OnSiteChanging(string value);
        partial void OnSiteChanged();

        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [EdmRelationshipNavigationProperty("Model", "FK_Contact_AccountId_Account_Id", "Contact")]
        public EntityCollection<Contact> Contact
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Contact>("Model.FK_Contact_AccountId_Account_Id", "Contact");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Contact>("Model.FK_Contact_AccountId_Account_Id", "Contact", value);
                }
            }
        }

        #endregion
    }

    #endregion
    
}
