/*
 * Holds the fields of an authorization response as six string properties, each backed by a private
 * field. The members carry DataMember with no explicit Name, so a data-contract serializer matches
 * them by property name; that is why the properties are spelled in snake_case, such as
 * access_token and instance_url. The class has no logic. A deserializer's values are read back
 * unchanged, and any field missing from the input stays null.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Devart.Data.Salesforce
{
    [DataContract]
    public sealed class AuthorizationResult
    {
        /// <summary>
        /// Every backing field is hidden from the debugger so that the debugger shows each value
        /// once, under its serialized property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string idValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string issuedAt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string refreshToken;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string instanceUrl;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string signatureValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string accessToken;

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

        [DataMember]
        public string issued_at
        {
            get
            {
                return this.issuedAt;
            }
            set
            {
                this.issuedAt = value;
            }
        }

        [DataMember]
        public string refresh_token
        {
            get
            {
                return this.refreshToken;
            }
            set
            {
                this.refreshToken = value;
            }
        }

        [DataMember]
        public string instance_url
        {
            get
            {
                return this.instanceUrl;
            }
            set
            {
                this.instanceUrl = value;
            }
        }

        [DataMember]
        public string signature
        {
            get
            {
                return this.signatureValue;
            }
            set
            {
                this.signatureValue = value;
            }
        }

        /// <summary>
        /// Stored exactly as received. Nothing here checks, trims or expires the token.
        /// </summary>
        [DataMember]
        public string access_token
        {
            get
            {
                return this.accessToken;
            }
            set
            {
                this.accessToken = value;
            }
        }
    }
}
