/*
 * Builds and edits Sugar connection strings, with designer attributes on each property. Each Sugar
 * setting has a fixed index from 22 to 28. A static table maps keyword aliases to those indexes,
 * and an array gives the canonical name for each index, with the common keywords added by the base
 * helper. The GetAt, SetAt and Reset overrides work by index: SetAt converts the raw value and
 * assigns the typed property, whose setter writes the entry through SetValue and updates its
 * field. EquivalentTo either compares the login settings directly or defers to the base.
 */
namespace Devart.Data.Sugar { using Devart.Common;
    using Devart.Data;
    using Devart.Data.SqlShim;
    using System.Collections;
    using System.ComponentModel;
    using System.Data.Common;
    
/// <summary>
/// SugarConnectionStringBuilder is created for creating connection strings that are used by the SugarConnection.  SugarConnectionStringBuilder provides properties and methods for accessing and manipulating the connection string. 
/// The following are the login properties of the connection string.
///<list type="table"><listheader ><term >
///Property
///</term><description>
///Description
///</description></listheader><item ><term>
///Server
///</term><description>
///Server adress
///</description></item><item ><term>
///User Id
///</term><description>
///User name.
///</description></item><item ><term>
///Password
///</term><description>
///Password.
///</description></item></list>
/// </summary>
    public class SugarConnectionStringBuilder : SqlShimConnectionStringBuilder
{

    /// <summary>
    /// Index of each Sugar setting. These values match the literal indexes in the static
    /// constructor and in GetAt, SetAt and Reset, so changing one index means changing it in every
    /// one of those places.
    /// </summary>
    private static class Keywords
    {
        public const int Server = 22;
        public const int UserId = 23;
        public const int Password = 24;
        public const int Platform = 25;
        public const int IgnoreUntrusted = 26;
        public const int IgnoreNameMismatch = 27;
        public const int UseEmailRelationship = 28;
    }
    
    /// <summary>
    /// Canonical keyword name for each index, used to write entries back to the connection string.
    /// </summary>
    private static readonly string[] validKeywords;
    /// <summary>
    /// Maps each accepted alias to its setting index.
    /// </summary>
    private static readonly Hashtable keywords;
    
    private string server;
    private string userId;
    private string password;
    private string platform;
    private bool ignoreCertificateUntrusted;
    private bool ignoreCertificateNameMismatch;
    private bool useEmailRelationship;

    static SugarConnectionStringBuilder()
    {
        // The length of 29 is the highest index, 28, plus one; a new setting needs a larger array.
        string[] validKeys = new string[29];
        System.Collections.Hashtable keys = Utils.CreateHashtable(true);
        SqlShimConnectionStringBuilder.AddCommonKeywords(validKeys, keys);
        validKeys[22] = "Server";
        validKeys[23] = "User Id";
        validKeys[24] = "Password";
        validKeys[25] = "Platform";
        validKeys[26] = "Ignore Certificate Untrusted";
        validKeys[27] = "Ignore Certificate Name Mismatch";
        validKeys[28] = "Use Email Relationship";
        // Several aliases share one index; for example, "Server" and "Host" both map to 22. Add
        // throws if an alias is already present, including one added as a common keyword.
        keys.Add("Server", 22);
        keys.Add("Host", 22);
        keys.Add("User Id", 23);
        keys.Add("UserId", 23);
        keys.Add("User", 23);
        keys.Add("Uid", 23);
        keys.Add("Password", 24);
        keys.Add("Pwd", 24);
        keys.Add("Platform", 25);
        keys.Add("IgnoreCertificateUntrusted", 26);
        keys.Add("Ignore Certificate Untrusted", 26);
        keys.Add("IgnoreCertificateNameMismatch", 27);
        keys.Add("Ignore Certificate Name Mismatch", 27);
        keys.Add("Use Email Relationship", 28);
        keys.Add("UseEmailRelationship", 28);
        keywords = keys;
        validKeywords = validKeys;
    }

    ///<summary>
    ///Creates new SugarConnectionStringBuilder object.
    ///</summary>
    public SugarConnectionStringBuilder() : this((string) null)
    {
    }

    ///<summary>
    ///Creates new SugarConnectionStringBuilder with the specified connection string.
    ///</summary>
    ///<param name="connectionString">Initial value of the connection string.</param>
    public SugarConnectionStringBuilder(string connectionString) : base(validKeywords, keywords)
    {
        // The defaults are set before parsing, so keys absent from the string read as "" or false.
        this.server = "";
        this.userId = "";
        this.password = "";
        this.platform = "";
        this.ignoreCertificateUntrusted = false;
        this.ignoreCertificateNameMismatch = false;
        this.useEmailRelationship = false;
        // Only a non-null, non-empty string is assigned to ConnectionString; otherwise the builder
        // keeps its defaults.
        if (((connectionString != null)
                    && (connectionString != "")))
        {
            this.ConnectionString = connectionString;
        }
    }

    /// <summary>
    /// Gets or sets the Server property of the connection string.
    ///<para>
    /// <sql-op-help path="Connecting_to_databases/Connection_strings/connecting_with_server" />
    /// </para></summary>
    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Server")]
    [LocalizedDescription("SugarConnectionString_Server")]
    public string Server
    {
        get
        {
            return this.server;
        }
        set
        {
            // SetValue writes the entry under its canonical name before the field is updated,
            // which keeps the connection string and the property in step.
            this.SetValue("Server", value);
            this.server = value;
        }
    }

    ///<value>Gets or sets the User Id property of the connection string.</value>
    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("User Id")]
    [LocalizedDescription("SugarConnectionString_User")]
    public string UserId
    {
        get
        {
            return this.userId;
        }
        set
        {
            this.SetValue("User Id", value);
            this.userId = value;
        }
    }

    /// <summary>
    /// Gets or sets the Password property of the connection string.
    ///<para>
    /// <sql-op-help path="Connecting_to_databases/Login_to_database/dbms_authentication_and_login" />
    /// </para></summary>
    [DisplayName("Password")]
    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [ResourceDescription("DbConnection_Password")]
    public string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            // Like the other setters, this updates both the string entry and the backing field;
            // setting only the field would leave the connection string stale.
            this.SetValue("Password", value);
            this.password = value;
        }
    }

    ///<summary>
    ///Gets or sets platform name.
    ///</summary>
    [DisplayName("Platform")]
    [Category("Login")]
    [RefreshProperties(RefreshProperties.All)]
    [ResourceDescription("SugarConnectionString_Platform")]
    public string Platform
    {
        get
        {
            return this.platform;
        }
        set
        {
            this.SetValue("Platform", value);
            this.platform = value;
        }
    }

    ///<summary>
    ///Indicates whether this Connection ignores certificate trust warnings.
    ///</summary>
    [DisplayName("Ignore Certificate Untrusted")]
    [Category("Login")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("SugarConnectionStringBuilder_IgnoreCertificateUntrusted")]
    public bool IgnoreCertificateUntrusted
    {
        get
        {
            return this.ignoreCertificateUntrusted;
        }
        set
        {
            this.SetValue("Ignore Certificate Untrusted", value);
            this.ignoreCertificateUntrusted = value;
        }
    }
    
    ///<summary>
    ///Indicates whether this Connection ignores certificate trust warnings like a Common Name mismatch.
    ///</summary>
    [DisplayName("Ignore Certificate Name Mismatch")]
    [Category("Login")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("SugarConnectionStringBuilder_IgnoreCertificateNameMismatch")]
    public bool IgnoreCertificateNameMismatch
    {
        get
        {
            return this.ignoreCertificateNameMismatch;
        }
        set
        {
            this.SetValue("Ignore Certificate Name Mismatch", value);
            this.ignoreCertificateNameMismatch = value;
        }
    }

    ///<summary>
    ///Gets or sets a flag indicating whether backward email relationships should be processed.
    ///</summary>
    [DisplayName("Use Email Relationship")]
    [Category("Metadata")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("SugarConnectionStringBuilder_UseEmailRelationship")]
    public bool UseEmailRelationship
    {
        get
        {
            return this.useEmailRelationship;
        }
        set
        {
            this.SetValue("Use Email Relationship", value);
            this.useEmailRelationship = value;
        }
    }

    ///<summary>
    ///Compares connection string properties of this and specified SugarConnectionStringBuilder objects.
    ///</summary>
    public override bool EquivalentTo(Devart.Common.DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
    {
        // A builder that is not a SugarConnectionStringBuilder is never equivalent.
        SugarConnectionStringBuilder builder =  connectionStringBuilder as SugarConnectionStringBuilder;
        if ((builder == null))
        {
            return false;
        }
        if (loginOnly)
        {
            // With loginOnly, password and platform must match exactly, user id and server are
            // compared through Utils.Compare, and the three boolean flags must also match.
            return (this.Password == builder.Password)
                    && (Utils.Compare(this.UserId, builder.UserId, true)
                        && (Utils.Compare(this.Server, builder.Server, true)
                            && (this.Platform == builder.Platform)
                            && (this.UseEmailRelationship == builder.UseEmailRelationship)
                            && (this.IgnoreCertificateUntrusted == builder.IgnoreCertificateUntrusted)
                            && (this.IgnoreCertificateNameMismatch == builder.IgnoreCertificateNameMismatch)
                            ));
        }
        else
        {
            // Without loginOnly, the comparison is left entirely to the base single-argument
            // overload.
            return base.EquivalentTo(connectionStringBuilder);
        }
    }

    protected override object GetAt(int index)
    {
        // Indexes 22 to 28 return the typed property, with booleans boxed; any other index is
        // handled by the base.
        switch (index)
        {
            case 22:
                return this.Server;
            case 23:
                return this.UserId;
            case 24:
                return this.Password;
            case 25:
                return this.Platform;
            case 26:
                return this.IgnoreCertificateUntrusted;
            case 27:
                return this.IgnoreCertificateNameMismatch;
            case 28:
                return this.UseEmailRelationship;
        }
        return base.GetAt(index);
    }

    protected override void SetAt(int index, string keyword, object value)
    {
        // Raw values are converted to string or bool by ValueConverter and then assigned through
        // the property, so SetValue runs for these keys as well.
        switch (index)
        {
            case 22:
                this.Server = ValueConverter.ToString(value);
                break;
            case 23:
                this.UserId = ValueConverter.ToString(value);
                break;
            case 24:
                this.Password = ValueConverter.ToString(value);
                break;
            case 25:
                this.Platform = ValueConverter.ToString(value);
                break;
            case 26:
                this.IgnoreCertificateUntrusted = ValueConverter.ToBoolean(value);
                break;
            case 27:
                this.IgnoreCertificateNameMismatch = ValueConverter.ToBoolean(value);
                break;
            case 28:
                this.UseEmailRelationship = ValueConverter.ToBoolean(value);
                break;
            default:
                base.SetAt(index, keyword, value);
                break;
        }
    }

    protected override void Reset(int index)
    {
        // Writes the fields directly rather than through the properties, so no SetValue call is
        // made; each field returns to its constructor default of "" or false.
        switch (index)
        {
            case 22:
                this.server = "";
                break;
            case 23:
                this.userId = "";
                break;
            case 24:
                this.password = "";
                break;
            case 25:
                this.platform = "";
                break;
            case 26:
                this.ignoreCertificateUntrusted = false;
                break;
            case 27:
                this.ignoreCertificateNameMismatch = false;
                break;
            case 28:
                this.useEmailRelationship = false;
                break;
            default:
                base.Reset(index);
                break;
        }
    }
}
}
