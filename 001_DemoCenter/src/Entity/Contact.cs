/*
 * Maps a contact record onto the Entity Framework's ObjectContext-style change tracking, as an
 * EntityObject bound to the conceptual type "Contact" in namespace "Model". Each scalar property
 * keeps its value in a private field, and its setter wraps the write in ReportPropertyChanging and
 * ReportPropertyChanged, in that order, so the tracker sees both the old and the new value. Values
 * pass through StructuralObject.SetValidValue, whose flag says whether null is allowed. The
 * Account link has no field of its own: both navigation properties ask the RelationshipManager for
 * the same association end. DataContract with IsReference=true lets serialization keep shared or
 * circular references between entities.
 */
namespace DemoCenter.Entity
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Contact")]
    public class Contact : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Contact object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="lastName">Initial value of the LastName property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static Contact CreateContact(string id, string lastName, string name)
        {
            // Builds the entity through its public setters, so each value gets the same
            // SetValidValue check as any later write. Id and LastName use a non-nullable flag, so
            // passing null for either throws rather than returning a half-filled contact. Every
            // other property stays null, and Birthdate has no value, until set.
            Contact Contact = new Contact();
            Contact.Id = id;
            Contact.LastName = lastName;
            Contact.Name = name;
            // The new object is not tracked by any context until a caller adds it to one.
            return Contact;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Does nothing when the new key equals the current one by string equality. For
                // example, setting "A" over "A" raises no notifications and leaves the field as it
                // is. A different value, or the first assignment over the initial null, goes
                // through the full changing, write and changed sequence.
                if (_Id != value)
                {
                    // The changing notification comes before the write so the tracker can record
                    // the original key before it is replaced.
                    ReportPropertyChanging("Id");
                    // The false flag makes SetValidValue reject null, so a null key cannot be
                    // stored through this setter.
                    _Id = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// Backing value for the entity key; writes go through Id so the notifications fire.
        /// </summary>
        private string _Id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string AccountId
        {
            get
            {
                return _AccountId;
            }
            set
            {
                // Unlike Id, nothing compares values first, so assigning the value already held
                // still reports a change to the tracker.
                ReportPropertyChanging("AccountId");
                // Passing true lets null through, so the value can be cleared.
                _AccountId = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AccountId");
            }
        }
        /// <summary>
        /// Backing value for AccountId; the Account navigation property reads a separate
        /// relationship reference, not this field.
        /// </summary>
        private string _AccountId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                // Same changing, write and changed order as the other setters. Setting LastName
                // from "Smith" to "Smith" still raises both notifications because no equality
                // check runs first.
                ReportPropertyChanging("LastName");
                // The false flag rejects null, which is why CreateContact requires a last name.
                _LastName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LastName");
            }
        }
        private string _LastName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                ReportPropertyChanging("FirstName");
                // Nullable, so FirstName may be left unset or cleared with null.
                _FirstName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FirstName");
            }
        }
        private string _FirstName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Salutation
        {
            get
            {
                return _Salutation;
            }
            set
            {
                ReportPropertyChanging("Salutation");
                _Salutation = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Salutation");
            }
        }
        private string _Salutation;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MailingStreet
        {
            get
            {
                return _MailingStreet;
            }
            set
            {
                // The Mailing properties each follow this pattern and are each nullable on their
                // own; setting one leaves the others as they are.
                ReportPropertyChanging("MailingStreet");
                _MailingStreet = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MailingStreet");
            }
        }
        private string _MailingStreet;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MailingCity
        {
            get
            {
                return _MailingCity;
            }
            set
            {
                ReportPropertyChanging("MailingCity");
                _MailingCity = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MailingCity");
            }
        }
        private string _MailingCity;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MailingState
        {
            get
            {
                return _MailingState;
            }
            set
            {
                ReportPropertyChanging("MailingState");
                _MailingState = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MailingState");
            }
        }
        private string _MailingState;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MailingPostalCode
        {
            get
            {
                return _MailingPostalCode;
            }
            set
            {
                ReportPropertyChanging("MailingPostalCode");
                _MailingPostalCode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MailingPostalCode");
            }
        }
        private string _MailingPostalCode;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MailingCountry
        {
            get
            {
                return _MailingCountry;
            }
            set
            {
                ReportPropertyChanging("MailingCountry");
                _MailingCountry = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MailingCountry");
            }
        }
        private string _MailingCountry;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                ReportPropertyChanging("Phone");
                _Phone = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Phone");
            }
        }
        private string _Phone;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                ReportPropertyChanging("Fax");
                _Fax = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Fax");
            }
        }
        private string _Fax;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                ReportPropertyChanging("Email");
                // Stored as given; neither this setter nor SetValidValue checks the address
                // format.
                _Email = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Email");
            }
        }
        private string _Email;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Title");
            }
        }
        private string _Title;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Department
        {
            get
            {
                return _Department;
            }
            set
            {
                ReportPropertyChanging("Department");
                _Department = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Department");
            }
        }
        private string _Department;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string AssistantName
        {
            get
            {
                return _AssistantName;
            }
            set
            {
                ReportPropertyChanging("AssistantName");
                _AssistantName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AssistantName");
            }
        }
        private string _AssistantName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LeadSource
        {
            get
            {
                return _LeadSource;
            }
            set
            {
                ReportPropertyChanging("LeadSource");
                _LeadSource = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LeadSource");
            }
        }
        private string _LeadSource;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> Birthdate
        {
            get
            {
                return _Birthdate;
            }
            set
            {
                ReportPropertyChanging("Birthdate");
                // Nullable<DateTime> uses the SetValidValue overload without a nullable flag, so a
                // Birthdate with no value is stored as is.
                _Birthdate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Birthdate");
            }
        }
        /// <summary>
        /// Holds no value by default, both for new contacts and for those made by CreateContact.
        /// </summary>
        private Nullable<global::System.DateTime> _Birthdate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                ReportPropertyChanging("Description");
                // Like the other string properties, the text is stored without any length or
                // content check in this setter.
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
            }
        }
        private string _Description;

        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Model", "FK_Contact_AccountId_Account_Id", "Account")]
        public Account Account
        {
            // XmlIgnore and SoapIgnore keep this property out of XML and SOAP serialization, while
            // DataMember still includes it in data contract serialization.
            get
            {
                // Looks up the "Account" end of the association
                // "Model.FK_Contact_AccountId_Account_Id" and returns that reference's Value,
                // which is null when no Account is related to this contact or the related one has
                // not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Account>("Model.FK_Contact_AccountId_Account_Id", "Account").Value;
            }
            // Assigning sets the Value of the same reference that AccountReference returns. Giving
            // an Account relates the contact to it, and giving null removes the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Account>("Model.FK_Contact_AccountId_Account_Id", "Account").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Account> AccountReference
        {
            get
            {
                // Returns the EntityReference itself rather than its Value, which gives callers
                // access to members such as Load and EntityKey.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Account>("Model.FK_Contact_AccountId_Account_Id", "Account");
            }
            set
            {
                // A null assignment is ignored and the current reference stays in place. A
                // non-null reference is installed for the "Account" end through
                // InitializeRelatedReference, which lets data contract deserialization set this
                // member.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Account>("Model.FK_Contact_AccountId_Account_Id", "Account", value);
                }
            }
        }
        #endregion

    }
}
