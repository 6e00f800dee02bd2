/*
 * Holds an identity response about a user: ids, names, email, active flag, user type, language,
 * locale, UTC offset and a nested Urls object with a partner URL. The members carry DataMember
 * without explicit names, so serialized names follow the property spelling, which is snake_case
 * except for utcOffset. No value is checked. If a field is missing from the input, strings stay
 * null, the two booleans stay false and utcOffset stays 0.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Devart.Data.Salesforce
{
    [DataContract]
    public sealed class IdResult
    {
        /// <summary>
        /// Every backing field is hidden from the debugger so that each value shows once, under its
        /// serialized property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string idValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool assertedUser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string userId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string organizationId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string userName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string nickName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string displayName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string emailValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isActive;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string userType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string languageValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string localeValue;
        /// <summary>
        /// Kept as a raw long. Nothing here converts it to a TimeSpan or checks its range.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long utcOffsetValue;
        /// <summary>
        /// Stays null unless the input carries a urls object, so reading urls.partner needs a null
        /// check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IdResult.Urls urlsValue;

        [DataMember]
        public string id
        {
            get
            {
                return this.idValue;
            }
            set
            {
                this.idValue = value;
            }
        }

        /// <summary>
        /// A missing value deserializes as false, which cannot be told apart from an explicit
        /// false.
        /// </summary>
        [DataMember]
        public bool asserted_user
        {
            get
            {
                return this.assertedUser;
            }
            set
            {
                this.assertedUser = value;
            }
        }

        [DataMember]
        public string user_id
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        [DataMember]
        public string organization_id
        {
            get
            {
                return this.organizationId;
            }
            set
            {
                this.organizationId = value;
            }
        }

        [DataMember]
        public string username
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }

        [DataMember]
        public string nick_name
        {
            get
            {
                return this.nickName;
            }
            set
            {
                this.nickName = value;
            }
        }

        [DataMember]
        public string display_name
        {
            get
            {
                return this.displayName;
            }
            set
            {
                this.displayName = value;
            }
        }

        [DataMember]
        public string email
        {
            get
            {
                return this.emailValue;
            }
            set
            {
                this.emailValue = value;
            }
        }

        /// <summary>
        /// If the input has no active field, this stays false, so a missing value reads the same as
        /// an inactive user.
        /// </summary>
        [DataMember]
        public bool active
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }

        [DataMember]
        public string user_type
        {
            get
            {
                return this.userType;
            }
            set
            {
                this.userType = value;
            }
        }

        [DataMember]
        public string language
        {
            get
            {
                return this.languageValue;
            }
            set
            {
                this.languageValue = value;
            }
        }

        [DataMember]
        public string locale
        {
            get
            {
                return this.localeValue;
            }
            set
            {
                this.localeValue = value;
            }
        }

        /// <summary>
        /// This is the only camelCase member name, so the input has to spell it exactly "utcOffset"
        /// for the value to bind.
        /// </summary>
        [DataMember]
        public long utcOffset
        {
            get
            {
                return this.utcOffsetValue;
            }
            set
            {
                this.utcOffsetValue = value;
            }
        }

        [DataMember]
        public IdResult.Urls urls
        {
            get
            {
                return this.urlsValue;
            }
            set
            {
                this.urlsValue = value;
            }
        }

        /// <summary>
        /// Nested contract with a single partner member. Only a value named "partner" is bound to
        /// it.
        /// </summary>
        [DataContract]
        public sealed class Urls
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string partnerUrl;

            [DataMember]
            public string partner
            {
                get
                {
                    return this.partnerUrl;
                }
                set
                {
                    this.partnerUrl = value;
                }
            }
        }
    }
}
