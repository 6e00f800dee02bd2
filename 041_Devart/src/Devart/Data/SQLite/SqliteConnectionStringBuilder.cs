/*
 * Keeps SQLite connection settings both as typed fields and as keyword/value pairs in the base
 * builder, and translates between the two. A case-insensitive table maps each accepted keyword
 * spelling, including aliases such as "Sync Mode" or "BinaryGUID", to a SettingKey. The ordinal of
 * that SettingKey also indexes the array of canonical keyword names. The indexer converts a raw
 * value and calls a typed setter; that setter records the value in the base under its canonical
 * name and then updates its field. Reads come from the fields, so unset keywords report defaults,
 * and Remove, Clear or assigning null restore the defaults kept in Reset.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Devart.Common;
using Devart.Common;
using System.Reflection;

namespace Devart.Data.SQLite
{
  /// <summary>
  /// Overrides the dictionary-style members of ConnectionStringBuilderBase (ContainsKey, Remove,
  /// TryGetValue, Keys, Values, the indexer) so that keyword lookups go through the alias table and
  /// values are served from typed fields rather than from the base keyword store.
  /// </summary>
  [Obfuscation]
  internal class SqliteConnectionStringBuilder : ConnectionStringBuilderBase
  {
    /// <summary>
    /// Each field holds the effective value of one setting. The base store only holds keywords that
    /// were explicitly set, so a field keeps the default assigned in the constructor until a setter
    /// or the indexer changes it, and Reset puts that same default back.
    /// </summary>
    private bool _pooling;
    private int _minPoolSize;
    private int _maxPoolSize;
    private int _connectionLifetime;
    private int _connectionTimeout;
    private int _defaultCommandTimeout;
    private int _busyTimeout;
    private int _version;
    private bool _UTF16;
    private bool _binaryGuid;
    private string _dataSource;
    private AutoVacuumMode _autoVacuum;
    private int _cacheSize;
    private bool _caseSensitiveLike;
    private bool _countChanges;
    private bool _fullColumnNames;
    private bool _fullFSync;
    private bool _legacyFileFormat;
    private LockingMode _locking;
    private int _pageSize;
    private int _maxPageCount;
    private bool _readUncommitted;
    private bool _shortColumnNames;
    private SynchronousMode _synchronous;
    private TempStoreMode _tempStore;
    private string _tempStoreDirectory;
    private DateTimeFormatMode _dateTimeFormat;
    private bool _failIfMissing;
    private bool _readOnly;
    private string _attach;
    private bool _enableLoadExtension;
    private string _loadExtension;
    private JournalMode _journalMode;
    private string _password;
    private bool _persistSecurityInfo;
    private EncryptionMode _encryption;
    /// <summary>
    /// Backs the Encryption License Key setting whichever alias was used to set it; GetLicenseKey
    /// and SetLicenseKey read and write this same field.
    /// </summary>
    private string _sqliteCryptLicenseKey;
    private bool _enlist;
    private bool _transactionScopeLocal;
    private bool _validateConnection;
    private bool _automaticIndex;
    private bool _checkpointFullFSync;
    private ForeignKeyMode _foreignKeyConstraints;
    private bool _ignoreCheckConstraints;
    private bool _recursiveTriggers;
    private bool _reverseUnorderedSelects;
    private SecureDeleteMode _secureDelete;
    private bool _writableSchema;
    private bool _cellSizeCheck;
    private bool _cacheSpill;
    private int _journalSizeLimit;
    private int _threads;
    private int _walAutoCheckpoint;

    /// <summary>
    /// Canonical keyword for each setting, indexed by the SettingKey ordinal. Keys returns it,
    /// while Remove, ShouldSerialize and the error messages use it to turn a SettingKey back into
    /// the text the base store knows.
    /// </summary>
    private static readonly string[] _validKeywords;
    /// <summary>
    /// Maps each accepted spelling, compared case-insensitively with the invariant culture, to a
    /// boxed SettingKey. ContainsKey, GetIndex, Remove, ShouldSerialize and TryGetValue all resolve
    /// keywords through it.
    /// </summary>
    private static readonly Hashtable _hash;

    static SqliteConnectionStringBuilder()
    {
      // The array is sized from the enum's member count, which ties it to SettingKey. A new member
      // therefore needs a line here, a _hash entry, and cases in InternalGet, Reset and the
      // indexer setter. Without a line here, its slot in the array stays null.
      string[] keywords = new string[Enum.GetNames(typeof(SettingKey)).Length];
      keywords[(int) SettingKey.ConnectionTimeout] = "Connection Timeout";
      keywords[(int) SettingKey.DefaultCommandTimeout] = "Default Command Timeout";
      keywords[(int) SettingKey.BusyTimeout] = "Busy Timeout";
      keywords[(int) SettingKey.Pooling] = "Pooling";
      keywords[(int) SettingKey.MinPoolSize] = "Min Pool Size";
      keywords[(int) SettingKey.MaxPoolSize] = "Max Pool Size";
      keywords[(int) SettingKey.ConnectionLifetime] = "Connection Lifetime";
      keywords[(int) SettingKey.Version] = "Version";
      keywords[(int) SettingKey.Utf16] = "UTF16";
      keywords[(int) SettingKey.BinaryGuid] = "Binary GUID";
      keywords[(int) SettingKey.DataSource] = "Data Source";
      keywords[(int) SettingKey.AutoVacuum] = "AutoVacuum";
      keywords[(int) SettingKey.CacheSize] = "Cache Size";
      keywords[(int) SettingKey.CaseSensitiveLike] = "Case Sensitive Like";
      keywords[(int) SettingKey.CountChanges] = "Count Changes";
      keywords[(int) SettingKey.FullColumnNames] = "Full Column Names";
      keywords[(int) SettingKey.FullFsync] = "Full FSync";
      keywords[(int) SettingKey.LegacyFileFormat] = "Legacy File Format";
      keywords[(int) SettingKey.Locking] = "Locking";
      keywords[(int) SettingKey.PageSize] = "Page Size";
      keywords[(int) SettingKey.MaxPageCount] = "Max Page Count";
      keywords[(int) SettingKey.ReadUncommitted] = "Read Uncommitted";
      keywords[(int) SettingKey.ShortColumnNames] = "Short Column Names";
      keywords[(int) SettingKey.Synchronous] = "Synchronous";
      keywords[(int) SettingKey.TempStore] = "Temp Store";
      keywords[(int) SettingKey.TempStoreDirectory] = "Temp Store Directory";
      keywords[(int) SettingKey.DateTimeFormat] = "DateTime Format";
      keywords[(int) SettingKey.FailIfMissing] = "FailIfMissing";
      keywords[(int) SettingKey.ReadOnly] = "ReadOnly";
      keywords[(int) SettingKey.Attach] = "Attach";
      keywords[(int) SettingKey.EnableLoadExtension] = "Enable Load Extension";
      keywords[(int) SettingKey.LoadExtension] = "Load Extension";
      keywords[(int) SettingKey.JournalMode] = "Journal Mode";
      keywords[(int) SettingKey.Password] = "Password";
      keywords[(int) SettingKey.PersistSecurityInfo] = "Persist Security Info";
      keywords[(int) SettingKey.Encryption] = "Encryption";
      keywords[(int) SettingKey.EncryptionLicenseKey] = "Encryption License Key";
      keywords[(int) SettingKey.Enlist] = "Enlist";
      keywords[(int) SettingKey.TransactionScopeLocal] = "Transaction Scope Local";
      keywords[(int) SettingKey.ValidateConnection] = "Validate Connection";
      keywords[(int) SettingKey.InitializationCommand] = "Initialization Command";
      keywords[(int) SettingKey.RunOnceCommand] = "Run Once Command";
      keywords[(int) SettingKey.AutomaticIndex] = "Automatic Index";
      keywords[(int) SettingKey.CheckpointFullFsync] = "Checkpoint FullFSync";
      keywords[(int) SettingKey.ForeignKeyConstraints] = "Foreign Key Constraints";
      keywords[(int) SettingKey.IgnoreCheckConstraints] = "Ignore Check Constraints";
      keywords[(int) SettingKey.RecursiveTriggers] = "Recursive Triggers";
      keywords[(int) SettingKey.ReverseUnorderedSelects] = "Reverse Unordered Selects";
      keywords[(int) SettingKey.SecureDelete] = "Secure Delete";
      keywords[(int) SettingKey.WritableSchema] = "Writable Schema";
      keywords[(int) SettingKey.CellSizeCheck] = "Cell Size Check";
      keywords[(int) SettingKey.CacheSpill] = "Cache Spill";
      keywords[(int) SettingKey.JournalSizeLimit] = "Journal Size Limit";
      keywords[(int) SettingKey.Threads] = "Threads";
      keywords[(int) SettingKey.WalAutoCheckpoint] = "WAL Auto Checkpoint";
      // From here on _validKeywords is shared by every instance and never written again.
      _validKeywords = keywords;

      // Holds the canonical names plus alternative spellings, with and without spaces. Because the
      // comparer ignores case, "data source" also matches the canonical "Data Source". Every
      // canonical name in _validKeywords has an entry here under this comparison. The initializer
      // calls Hashtable.Add, which throws on a duplicate key, so a new alias must differ from
      // every existing key once case is ignored; the static constructor would otherwise fail.
      _hash = new Hashtable(StringComparer.InvariantCultureIgnoreCase)
        {
          {"Connection Timeout", SettingKey.ConnectionTimeout},
          {"Default Command Timeout", SettingKey.DefaultCommandTimeout},
          {"BusyTimeout", SettingKey.BusyTimeout},
          {"Busy Timeout", SettingKey.BusyTimeout},
          {"Pooling", SettingKey.Pooling},
          {"Min Pool Size", SettingKey.MinPoolSize},
          {"Max Pool Size", SettingKey.MaxPoolSize},
          {"Connection Lifetime", SettingKey.ConnectionLifetime},
          {"data source", SettingKey.DataSource},
          {"DataSource", SettingKey.DataSource},
          {"connect timeout", SettingKey.ConnectionTimeout},
          {"Version", SettingKey.Version},
          {"UTF16", SettingKey.Utf16},
          {"Binary GUID", SettingKey.BinaryGuid},
          {"BinaryGUID", SettingKey.BinaryGuid},
          {"AutoVacuum", SettingKey.AutoVacuum},
          {"Cache Size", SettingKey.CacheSize},
          {"Case Sensitive Like", SettingKey.CaseSensitiveLike},
          {"Count Changes", SettingKey.CountChanges},
          {"Full Column Names", SettingKey.FullColumnNames},
          {"Full FSync", SettingKey.FullFsync},
          {"Legacy File Format", SettingKey.LegacyFileFormat},
          {"Locking", SettingKey.Locking},
          {"Page Size", SettingKey.PageSize},
          {"Max Page Count", SettingKey.MaxPageCount},
          {"Read Uncommitted", SettingKey.ReadUncommitted},
          {"Short Column Names", SettingKey.ShortColumnNames},
          {"Sync Mode", SettingKey.Synchronous},
          {"Synchronous", SettingKey.Synchronous},
          {"Temp Store", SettingKey.TempStore},
          {"Temp Store Directory", SettingKey.TempStoreDirectory},
          {"DateTime Format", SettingKey.DateTimeFormat},
          {"DateTimeFormat", SettingKey.DateTimeFormat},
          {"FailIfMissing", SettingKey.FailIfMissing},
          {"ReadOnly", SettingKey.ReadOnly},
          {"Attach", SettingKey.Attach},
          {"Enable Load Extension", SettingKey.EnableLoadExtension},
          {"EnableLoadExtension", SettingKey.EnableLoadExtension},
          {"Load Extension", SettingKey.LoadExtension},
          {"LoadExtension", SettingKey.LoadExtension},
          {"Journal Mode", SettingKey.JournalMode},
          {"JournalMode", SettingKey.JournalMode},
          {"Password", SettingKey.Password},
          {"Persist Security Info", SettingKey.PersistSecurityInfo},
          {"Encryption", SettingKey.Encryption},          
          {"SQLiteCrypt License Key", SettingKey.EncryptionLicenseKey},
          {"SQLiteCrypt LicenseKey", SettingKey.EncryptionLicenseKey},
          {"SQLiteCryptLicenseKey", SettingKey.EncryptionLicenseKey},
          {"SQLCipher License Key", SettingKey.EncryptionLicenseKey},
          {"SQLCipher LicenseKey", SettingKey.EncryptionLicenseKey},
          {"SQLCipherLicenseKey", SettingKey.EncryptionLicenseKey},
          {"Encryption License Key", SettingKey.EncryptionLicenseKey},
          {"Encryption LicenseKey", SettingKey.EncryptionLicenseKey},
          {"EncryptionLicenseKey", SettingKey.EncryptionLicenseKey},
          {"Enlist", SettingKey.Enlist},
          {"Transaction Scope Local", SettingKey.TransactionScopeLocal},
          {"Validate Connection", SettingKey.ValidateConnection},
          {"ValidateConnection", SettingKey.ValidateConnection},
          {"Initialization Command", SettingKey.InitializationCommand},
          {"InitializationCommand", SettingKey.InitializationCommand},
          {"Run Once Command", SettingKey.RunOnceCommand},
          {"RunOnceCommand", SettingKey.RunOnceCommand},
          {"Automatic Index", SettingKey.AutomaticIndex},
          {"AutomaticIndex", SettingKey.AutomaticIndex},
          {"CheckpointFullFSync", SettingKey.CheckpointFullFsync},
          {"Checkpoint FullFSync", SettingKey.CheckpointFullFsync},
          {"Foreign Key Constraints", SettingKey.ForeignKeyConstraints},
          {"ForeignKey Constraints", SettingKey.ForeignKeyConstraints},
          {"ForeignKeyConstraints", SettingKey.ForeignKeyConstraints},
          {"Ignore Check Constraints", SettingKey.IgnoreCheckConstraints},
          {"IgnoreCheckConstraints", SettingKey.IgnoreCheckConstraints},
          {"Recursive Triggers", SettingKey.RecursiveTriggers},
          {"RecursiveTriggers", SettingKey.RecursiveTriggers},
          {"Reverse Unordered Selects", SettingKey.ReverseUnorderedSelects},
          {"ReverseUnorderedSelects", SettingKey.ReverseUnorderedSelects},
          {"Secure Delete", SettingKey.SecureDelete},
          {"SecureDelete", SettingKey.SecureDelete},
          {"WritableSchema", SettingKey.WritableSchema},
          {"Writable Schema", SettingKey.WritableSchema},
          {"CellSizeCheck", SettingKey.CellSizeCheck},
          {"Cell Size Check", SettingKey.CellSizeCheck},
          {"CacheSpill", SettingKey.CacheSpill},
          {"Cache Spill", SettingKey.CacheSpill},
          {"JournalSizeLimit", SettingKey.JournalSizeLimit},
          {"Journal Size Limit", SettingKey.JournalSizeLimit},
          {"Threads", SettingKey.Threads},
          {"WALAutoCheckpoint", SettingKey.WalAutoCheckpoint},
          {"WAL AutoCheckpoint", SettingKey.WalAutoCheckpoint},
          {"WAL Auto Checkpoint", SettingKey.WalAutoCheckpoint},
        };
    }

    /// <summary>
    /// Passes null, which the other constructor treats like an empty string, so every setting keeps
    /// its default.
    /// </summary>
    public SqliteConnectionStringBuilder() : this(null)
    {
    }

    /// <summary>
    /// Assigns every default first and only then the connection string, so whatever the
    /// ConnectionString assignment sets lands on top of these values rather than being overwritten
    /// by them. These defaults must match the ones in Reset, which Clear and Remove rely on.
    /// </summary>
    public SqliteConnectionStringBuilder(string connectionString)
    {
      _pooling = true;
      _minPoolSize = 0;
      _maxPoolSize = 100;
      _connectionLifetime = 0;
      _connectionTimeout = 15;
      _defaultCommandTimeout = 30;
      _busyTimeout = 0;
      // 3 is also the only value SetVersion accepts.
      _version = 3;
      _UTF16 = false;
      _binaryGuid = true;
      _dataSource = "";
      _autoVacuum = AutoVacuumMode.None;
      _cacheSize = 2000;
      _caseSensitiveLike = false;
      _countChanges = true;
      _fullColumnNames = false;
      _fullFSync = false;
      _legacyFileFormat = true;
      _locking = LockingMode.Normal;
      _pageSize = 1024;
      _maxPageCount = 0;
      _readUncommitted = false;
      _shortColumnNames = false;
      _synchronous = SynchronousMode.Normal;
      _tempStore = TempStoreMode.Default;
      _tempStoreDirectory = "";
      _dateTimeFormat = DateTimeFormatMode.ISO8601;
      _failIfMissing = true;
      _readOnly = false;
      _attach = string.Empty;
      _enableLoadExtension = false;
      _loadExtension = "";
      _journalMode = JournalMode.Default;
      _password = string.Empty;
      _persistSecurityInfo = false;
      _encryption = EncryptionMode.None;
      _sqliteCryptLicenseKey = string.Empty;
      _enlist = true;
      _transactionScopeLocal = false;
      _validateConnection = false;
      // Set through the member behind InitializationCommand rather than the property, so the
      // default is not recorded in the base keyword store.
      initializationCommandInternal = "";
      _automaticIndex = true;
      _checkpointFullFSync = false;
      _foreignKeyConstraints = ForeignKeyMode.Default;
      _ignoreCheckConstraints = false;
      _recursiveTriggers = false;
      _reverseUnorderedSelects = false;
      _secureDelete = SecureDeleteMode.Default;
      _writableSchema = false;
      _cellSizeCheck = false;
      _cacheSpill = true;
      // -1 is what GetJournalSizeLimit reports when the keyword is never set; Reset restores the
      // same value.
      _journalSizeLimit = -1;
      _threads = 0;
      _walAutoCheckpoint = 1000;

      // Null and "" both skip the assignment; any other text, whitespace included, goes to the
      // base ConnectionString property.
      if (connectionString != null && connectionString != "")
        ConnectionString = connectionString;
    }

    /// <summary>
    /// Empties the base keyword store, then passes each ordinal of _validKeywords through Reset so
    /// every field returns to its default. For example, after Clear, GetPageSize gives 1024 and
    /// GetWalAutoCheckpoint gives 1000, whatever was set before.
    /// </summary>
    public override void Clear()
    {
      base.Clear();

      // Casting the loop counter to SettingKey relies on the enum members running from 0 without
      // gaps, in the same order as the array.
      for (int i = 0; i < _validKeywords.Length; ++i)
        Reset((SettingKey) i);
    }

    /// <summary>
    /// Gives callers elsewhere in the assembly access to the protected base method that discards
    /// the cached property descriptors.
    /// </summary>
    internal void ClearDescriptors()
    {
      base.ClearPropertyDescriptors();
    }

    /// <summary>
    /// Checks the alias table, not the base store, so it answers true for aliases such as "connect
    /// timeout" or "Sync Mode". It tells whether a keyword is supported, not whether it was set. A
    /// null keyword is rejected by the argument check.
    /// </summary>
    public override bool ContainsKey(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");
      return _hash.ContainsKey(keyword);
    }

    /// <summary>
    /// Requires exactly this runtime type, so an instance of a derived type never matches, and a
    /// null argument throws NullReferenceException at GetType. With treatIgnoredAsEqual, only
    /// password, encryption mode and data source are compared and every other setting is ignored.
    /// The password and mode must be equal, and the data sources go through Utils.Compare with
    /// true. Without the flag, the single-argument base comparison decides.
    /// </summary>
    public override bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool treatIgnoredAsEqual)
    {
      if (connectionStringBuilder.GetType() != typeof(SqliteConnectionStringBuilder))
        return false;

      SqliteConnectionStringBuilder builder = (SqliteConnectionStringBuilder) connectionStringBuilder;

      if (treatIgnoredAsEqual)
      {
        // Both values come from the fields, so two builders that never set a password both report
        // string.Empty and count as equal here.
        if (GetPassword() == builder.GetPassword() && GetEncryption() == builder.GetEncryption())
          return Utils.Compare(GetDataSource(), builder.GetDataSource(), true);
        return false;
      }

      return base.EquivalentTo(connectionStringBuilder);
    }

    /// <summary>
    /// Returns the current field value for a SettingKey, boxed; the indexer getter, TryGetValue and
    /// Values all use it. InitializationCommand and RunOnceCommand are read through their
    /// properties instead of a field of this class.
    /// </summary>
    private object InternalGet(SettingKey keyword)
    {
      switch (keyword)
      {
        case SettingKey.ConnectionTimeout:
          return GetConnectionTimeout();
        case SettingKey.ConnectionLifetime:
          return GetConnectionLifetime();
        case SettingKey.DefaultCommandTimeout:
          return GetDefaultCommandTimeout();
        case SettingKey.BusyTimeout:
          return GetBusyTimeout();
        case SettingKey.Pooling:
          return GetPooling();
        case SettingKey.MinPoolSize:
          return GetMinPoolSize();
        case SettingKey.MaxPoolSize:
          return GetMaxPoolSize();
        case SettingKey.Version:
          return GetVersion();
        case SettingKey.Utf16:
          return GetUtf16();
        case SettingKey.BinaryGuid:
          return GetBinaryGuid();
        case SettingKey.DataSource:
          return GetDataSource();
        case SettingKey.AutoVacuum:
          return GetAutoVacuum();
        case SettingKey.CacheSize:
          return GetCacheSize();
        case SettingKey.CaseSensitiveLike:
          return GetCaseSensitiveLike();
        case SettingKey.FullFsync:
          return GetFullFsync();
        case SettingKey.LegacyFileFormat:
          return GetLegacyFileFormat();
        case SettingKey.Locking:
          return GetLocking();
        case SettingKey.PageSize:
          return GetPageSize();
        case SettingKey.MaxPageCount:
          return GetMaxPageCount();
        case SettingKey.ReadUncommitted:
          return GetReadUncommitted();
        case SettingKey.Synchronous:
          return GetSynchronous();
        case SettingKey.TempStore:
          return GetTempStore();
        case SettingKey.TempStoreDirectory:
          return GetTempStoreDirectory();
        case SettingKey.DateTimeFormat:
          return GetDateTimeFormat();
        case SettingKey.FailIfMissing:
          return GetFailIfMissing();
        case SettingKey.ReadOnly:
          return GetReadOnly();
        case SettingKey.Attach:
          return GetAttach();
        case SettingKey.EnableLoadExtension:
          return GetEnableLoadExtension();
        case SettingKey.LoadExtension:
          return GetLoadExtension();
        case SettingKey.JournalMode:
          return GetJournalMode();
        case SettingKey.Password:
          return GetPassword();
        case SettingKey.PersistSecurityInfo:
          return GetPersistSecurityInfo();
        case SettingKey.Encryption:
          return GetEncryption();
        case SettingKey.EncryptionLicenseKey:
          return GetEncryptionLicenseKey();
        case SettingKey.Enlist:
          return GetEnlist();
        case SettingKey.TransactionScopeLocal:
          return GetTransactionScopeLocal();
        case SettingKey.ValidateConnection:
          return GetValidateConnection();
        case SettingKey.InitializationCommand:
          return InitializationCommand;
        case SettingKey.RunOnceCommand:
          return RunOnceCommand;
        case SettingKey.AutomaticIndex:
          return GetAutomaticIndex();
        case SettingKey.CheckpointFullFsync:
          return GetCheckpointFullFsync();
        case SettingKey.ForeignKeyConstraints:
          return GetForeignKeyConstraints();
        case SettingKey.IgnoreCheckConstraints:
          return GetIgnoreCheckConstraints();
        case SettingKey.RecursiveTriggers:
          return GetRecursiveTriggers();
        case SettingKey.ReverseUnorderedSelects:
          return GetReverseUnorderedSelects();
        case SettingKey.SecureDelete:
          return GetSecureDelete();
        case SettingKey.WritableSchema:
          return GetWritableSchema();
        case SettingKey.CellSizeCheck:
          return GetCellSizeCheck();
        case SettingKey.CacheSpill:
          return GetCacheSpill();
        case SettingKey.JournalSizeLimit:
          return GetJournalSizeLimit();
        case SettingKey.Threads:
          return GetThreads();
        case SettingKey.WalAutoCheckpoint:
          return GetWalAutoCheckpoint();
        case SettingKey.CountChanges:
          return GetCountChanges();
        case SettingKey.FullColumnNames:
          return GetFullColumnNames();
        case SettingKey.ShortColumnNames:
          return GetShortColumnNames();
        // Builds its message from _validKeywords, so the key must be a valid ordinal of that
        // array.
        default:
          throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", _validKeywords[(int) keyword]));
      }
    }

    /// <summary>
    /// Copies the descriptor's read-only attribute collection into a new array, the form the
    /// CustomPropertyDescriptor constructor takes.
    /// </summary>
    private Attribute[] GetAttributes(AttributeCollection attributes)
    {
      Attribute[] attributeList = new Attribute[attributes.Count];
      attributes.CopyTo(attributeList, 0);
      return attributeList;
    }

    /// <summary>
    /// Resolves any accepted spelling to its SettingKey. Unlike TryGetValue, Remove and
    /// ShouldSerialize, it throws NotSupportedException for an unknown keyword, quoting the text as
    /// given. Because the indexer uses it, builder["bogus"] throws on both get and set.
    /// </summary>
    private SettingKey GetIndex(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");

      object value;
      if (Utils.TryGetValue(_hash, keyword, out value))
        return (SettingKey) value;

      throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", keyword));
    }

    /// <summary>
    /// Adds one CustomPropertyDescriptor per public property of this object, keyed by display name,
    /// copying its name, component type, property type and attributes. Each copy is created
    /// writable and not obsolete. Passing true to TypeDescriptor.GetProperties reads the class's
    /// own properties without consulting a custom type descriptor. base.GetProperties runs
    /// afterwards on the same table, once these entries are already in it.
    /// </summary>
    protected override void GetProperties(Hashtable propertyDescriptors)
    {
      foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(this, true))
      {
        bool isReadOnly = false;
        bool isObsolete = false;
            
        string text = propertyDescriptor.DisplayName;
        isObsolete = false;

        Attribute[] attributes = GetAttributes(propertyDescriptor.Attributes);
        CustomPropertyDescriptor customPropertyDescriptor = new CustomPropertyDescriptor(
          propertyDescriptor.Name, propertyDescriptor.ComponentType, propertyDescriptor.PropertyType, isReadOnly,
          attributes);
        customPropertyDescriptor.IsObsolete = isObsolete;

        // An indexer assignment rather than Add, so two properties with the same display name
        // leave the later one in the table instead of throwing.
        propertyDescriptors[text] = customPropertyDescriptor;
      }

      base.GetProperties(propertyDescriptors);
    }

    /// <summary>
    /// Resolves the alias, drops the canonical keyword from the base store and resets the field.
    /// For example, Remove("Sync Mode") removes "Synchronous" and sets the field back to
    /// SynchronousMode.Normal. The base return value is not used, so the result is true for any
    /// supported keyword whether or not it had been set. Unknown keywords return false instead of
    /// throwing.
    /// </summary>
    public override bool Remove(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");

      object value;
      if (Utils.TryGetValue(_hash, keyword, out value))
      {
        // The base store is keyed by canonical name, so the alias that was passed in must be
        // translated first; removing by alias would leave the stored entry in place.
        base.Remove(_validKeywords[(int) value]);
        Reset((SettingKey) value);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Holds the default for every setting and must agree with the constructor, since Clear and
    /// Remove use it to undo changes. Each case writes only the field or backing member, never the
    /// base store; callers remove base entries themselves. A key with no case throws
    /// NotSupportedException.
    /// </summary>
    private void Reset(SettingKey keyword)
    {
      switch (keyword)
      {
        case SettingKey.Pooling:
          _pooling = true;
          break;
        case SettingKey.MinPoolSize:
          _minPoolSize = 0;
          break;
        case SettingKey.MaxPoolSize:
          _maxPoolSize = 100;
          break;
        case SettingKey.ConnectionLifetime:
          _connectionLifetime = 0;
          break;
        case SettingKey.ConnectionTimeout:
          _connectionTimeout = 15;
          break;
        case SettingKey.DefaultCommandTimeout:
          _defaultCommandTimeout = 30;
          break;
        case SettingKey.BusyTimeout:
          _busyTimeout = 0;
          break;
        case SettingKey.Version:
          _version = 3;
          break;
        case SettingKey.Utf16:
          _UTF16 = false;
          break;
        case SettingKey.BinaryGuid:
          _binaryGuid = true;
          break;
        case SettingKey.DataSource:
          _dataSource = "";
          break;
        case SettingKey.AutoVacuum:
          _autoVacuum = AutoVacuumMode.None;
          break;
        case SettingKey.CacheSize:
          _cacheSize = 2000;
          break;
        case SettingKey.CaseSensitiveLike:
          _caseSensitiveLike = false;
          break;
        case SettingKey.CountChanges:
          _countChanges = true;
          break;
        case SettingKey.FullColumnNames:
          _fullColumnNames = false;
          break;
        case SettingKey.FullFsync:
          _fullFSync = false;
          break;
        case SettingKey.LegacyFileFormat:
          _legacyFileFormat = true;
          break;
        case SettingKey.Locking:
          _locking = LockingMode.Normal;
          break;
        case SettingKey.PageSize:
          _pageSize = 1024;
          break;
        case SettingKey.MaxPageCount:
          _maxPageCount = 0;
          break;
        case SettingKey.ReadUncommitted:
          _readUncommitted = false;
          break;
        case SettingKey.ShortColumnNames:
          _shortColumnNames = false;
          break;
        case SettingKey.Synchronous:
          _synchronous = SynchronousMode.Normal;
          break;
        case SettingKey.TempStore:
          _tempStore = TempStoreMode.Default;
          break;
        case SettingKey.TempStoreDirectory:
          _tempStoreDirectory = "";
          break;
        case SettingKey.DateTimeFormat:
          _dateTimeFormat = DateTimeFormatMode.ISO8601;
          break;
        case SettingKey.FailIfMissing:
          _failIfMissing = true;
          break;
        case SettingKey.ReadOnly:
          _readOnly = false;
          break;
        case SettingKey.Attach:
          _attach = string.Empty;
          break;
        case SettingKey.EnableLoadExtension:
          _enableLoadExtension = false;
          break;
        case SettingKey.LoadExtension:
          _loadExtension = "";
          break;        
        case SettingKey.JournalMode:
          _journalMode = JournalMode.Default;
          break;
        case SettingKey.Password:
          _password = string.Empty;
          break;
        case SettingKey.PersistSecurityInfo:
          _persistSecurityInfo = false;
          break;
        case SettingKey.Encryption:
          _encryption = EncryptionMode.None;
          break;
        case SettingKey.EncryptionLicenseKey:
          _sqliteCryptLicenseKey = string.Empty;
          break;
        case SettingKey.Enlist:
          _enlist = true;
          break;
        case SettingKey.TransactionScopeLocal:
          _transactionScopeLocal = false;
          break;
        case SettingKey.ValidateConnection:
          _validateConnection = false;
          break;
        case SettingKey.InitializationCommand:
          initializationCommandInternal = "";
          break;
        case SettingKey.RunOnceCommand:
          // Reset handles RunOnceCommand here, like every other key, so Clear and Remove set it
          // back to "".
          runOnceCommandInternal = "";
          break;
        case SettingKey.AutomaticIndex:
          _automaticIndex = true;
          break;
        case SettingKey.CheckpointFullFsync:
          _checkpointFullFSync = false;
          break;
        case SettingKey.ForeignKeyConstraints:
          _foreignKeyConstraints = ForeignKeyMode.Default;
          break;
        case SettingKey.IgnoreCheckConstraints:
          _ignoreCheckConstraints = false;
          break;
        case SettingKey.RecursiveTriggers:
          _recursiveTriggers = false;
          break;
        case SettingKey.ReverseUnorderedSelects:
          _reverseUnorderedSelects = false;
          break;
        case SettingKey.SecureDelete:
          _secureDelete = SecureDeleteMode.Default;
          break;
        case SettingKey.WritableSchema:
          _writableSchema = false;
          break;
        case SettingKey.CellSizeCheck:
          _cellSizeCheck = false;
          break;
        case SettingKey.CacheSpill:
          _cacheSpill = true;
          break;
        case SettingKey.JournalSizeLimit:
          _journalSizeLimit = -1;
          break;
        case SettingKey.Threads:
          _threads = 0;
          break;
        case SettingKey.WalAutoCheckpoint:
          _walAutoCheckpoint = 1000;
          break;
        default:
          throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", _validKeywords[(int) keyword]));
      }
    }

    /// <summary>
    /// Translates the alias to its canonical name before asking the base, so
    /// ShouldSerialize("BusyTimeout") and ShouldSerialize("Busy Timeout") give the same answer.
    /// Unknown keywords return false instead of throwing, after the null check.
    /// </summary>
    public override bool ShouldSerialize(string keyword)
    {
      Utils.CheckArgumentNull(keyword, "keyword");

      object value;
      if (Utils.TryGetValue(_hash, keyword, out value))
        return base.ShouldSerialize(_validKeywords[(int) value]);

      return false;
    }

    /// <summary>
    /// Reads the field, so a supported keyword that was never set still yields true with its
    /// default, for example 1024 for "Page Size" or SynchronousMode.Normal for "Sync Mode". An
    /// unknown keyword gives false and a null value rather than an exception.
    /// </summary>
    public override bool TryGetValue(string keyword, out object value)
    {
      object index;
      if (Utils.TryGetValue(_hash, keyword, out index))
      {
        value = InternalGet((SettingKey) index);
        return true;
      }

      value = null;
      return false;
    }

    /// <summary>
    /// Only the canonical names, in SettingKey order; aliases that ContainsKey accepts are not
    /// listed.
    /// </summary>
    public override ICollection Keys
    {
      get { return _validKeywords; }
    }

    /// <summary>
    /// Builds a new array in the same order as Keys, so element i of Values is the value of element
    /// i of Keys, defaults included.
    /// </summary>
    public override ICollection Values
    {
      get
      {
        var values = new object[_validKeywords.Length];
        for (int i = 0; i < _validKeywords.Length; ++i)
          values[i] = InternalGet((SettingKey) i);
        return values;
      }
    }

    /// <summary>
    /// Both accessors accept any alias through GetIndex; the getter returns the field value whether
    /// or not the keyword was ever set.
    /// </summary>
    public override object this [string keyword]
    {
      get
      {
        SettingKey index = GetIndex(keyword);
        return InternalGet(index);
      }
      set
      {
        // Assigning null removes the keyword and restores its default; for example, builder["Page
        // Size"] = null brings GetPageSize back to 1024.
        if (value == null)
          Remove(keyword);
        else
        {
          // Converts the raw value with ValueConverter or one of the To helpers below before
          // calling the typed setter, so strings such as "true", "WAL" or "2" can be assigned. If
          // conversion throws, the setter is never reached and the setting keeps its old value.
          switch (GetIndex(keyword))
          {
            case SettingKey.Pooling:
              SetPooling(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.MinPoolSize:
              SetMinPoolSize(ValueConverter.ToInt32(value));
              break;
            case SettingKey.MaxPoolSize:
              SetMaxPoolSize(ValueConverter.ToInt32(value));
              break;            
            case SettingKey.ConnectionLifetime:
              SetConnectionLifetime(ValueConverter.ToInt32(value));
              break;
            case SettingKey.ConnectionTimeout:
              SetConnectionTimeout(ValueConverter.ToInt32(value));
              break;
            case SettingKey.DefaultCommandTimeout:
              SetDefaultCommandTimeout(ValueConverter.ToInt32(value));
              break;
            case SettingKey.BusyTimeout:
              SetBusyTimeout(ValueConverter.ToInt32(value));
              break;
            // Goes through SetVersion, so any value other than 3 throws NotSupportedException
            // after conversion.
            case SettingKey.Version:
              SetVersion(ValueConverter.ToInt32(value));
              break;
            case SettingKey.Utf16:
              SetUtf16(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.BinaryGuid:
              SetBinaryGuid(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.DataSource:
              SetDataSource(ValueConverter.ToString(value));
              break;
            case SettingKey.AutoVacuum:
              SetAutoVacuum(ToAutoVacuumMode(value));
              break;
            case SettingKey.CacheSize:
              SetCacheSize(ValueConverter.ToInt32(value));
              break;
            case SettingKey.CaseSensitiveLike:
              SetCaseSensitiveLike(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.FullFsync:
              SetFullFsync(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.LegacyFileFormat:
              SetLegacyFileFormat(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.Locking:
              SetLocking(ToLockingMode(value));
              break;
            case SettingKey.PageSize:
              SetPageSize(ValueConverter.ToInt32(value));
              break;
            case SettingKey.MaxPageCount:
              SetMaxPageCount(ValueConverter.ToInt32(value));
              break;
            case SettingKey.ReadUncommitted:
              SetReadUncommitted(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.Synchronous:
              SetSynchronous(ToSynchronousMode(value));
              break;
            case SettingKey.TempStore:
              SetTempStore(ToTempStoreMode(value));
              break;
            case SettingKey.TempStoreDirectory:
              SetTempStoreDirectory(ValueConverter.ToString(value));
              break;
            case SettingKey.DateTimeFormat:
              SetDateTimeFormat(ToDateTimeFormatMode(value));
              break;
            case SettingKey.FailIfMissing:
              SetFailIfMissing(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.ReadOnly:
              SetReadOnly(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.Attach:
              SetAttach(ValueConverter.ToString(value));
              break;
            case SettingKey.EnableLoadExtension:
              SetEnableLoadExtension(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.LoadExtension:
              SetLoadExtension(ValueConverter.ToString(value));
              break;
            case SettingKey.JournalMode:
              SetJournalMode(ToJournalMode(value));
              break;            
            case SettingKey.Password:
              SetPassword(ValueConverter.ToString(value));
              break;
            case SettingKey.PersistSecurityInfo:
              SetPersistSecurityInfo(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.Encryption:
              SetEncryption(ToEncryptionMode(value));
              break;
            case SettingKey.EncryptionLicenseKey:
              SetEncryptionLicenseKey(ValueConverter.ToString(value));
              break;
            case SettingKey.Enlist:
              SetEnlist(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.TransactionScopeLocal:
              SetTransactionScopeLocal(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.ValidateConnection:
              SetValidateConnection(ValueConverter.ToBoolean(value));
              break;
            // These two keys are assigned through properties rather than Set methods, unlike every
            // other case in this switch.
            case SettingKey.InitializationCommand:
              InitializationCommand = ValueConverter.ToString(value);
              break;
            case SettingKey.RunOnceCommand:
              RunOnceCommand = ValueConverter.ToString(value);
              break;
            case SettingKey.AutomaticIndex:
              SetAutomaticIndex(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.CheckpointFullFsync:
              SetCheckpointFullFsync(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.ForeignKeyConstraints:
              SetForeignKeyConstraints(ToForeignKeyMode(value));
              break;
            case SettingKey.IgnoreCheckConstraints:
              SetIgnoreCheckConstraints(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.RecursiveTriggers:
              SetRecursiveTriggers(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.ReverseUnorderedSelects:
              SetReverseUnorderedSelects(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.SecureDelete:
              SetSecureDelete(ToSecureDeleteMode(value));
              break;
            case SettingKey.WritableSchema:
              SetWritableSchema(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.CellSizeCheck:
              SetCellSizeCheck(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.CacheSpill:
              SetCacheSpill(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.JournalSizeLimit:
              SetJournalSizeLimit(ValueConverter.ToInt32(value));
              break;
            case SettingKey.Threads:
              SetThreads(ValueConverter.ToInt32(value));
              break;
            case SettingKey.WalAutoCheckpoint:
              SetWalAutoCheckpoint(ValueConverter.ToInt32(value));
              break;
            case SettingKey.CountChanges:
              SetCountChanges(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.FullColumnNames:
              SetFullColumnNames(ValueConverter.ToBoolean(value));
              break;
            case SettingKey.ShortColumnNames:
              SetShortColumnNames(ValueConverter.ToBoolean(value));
              break;
            default:
              throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", keyword));
          }
        }
      }
    }

    /// <summary>
    /// Accepts the enum itself, or text compared after lowercasing with the invariant culture. "",
    /// "iso8601", "default" and "0" give ISO8601; "1" and "ticks" give Ticks. Any other text throws
    /// ArgumentException. For example, "Ticks" becomes "ticks" and returns Ticks.
    /// </summary>
    internal static DateTimeFormatMode ToDateTimeFormatMode(object value)
    {
      if (value is DateTimeFormatMode)
        return (DateTimeFormatMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "iso8601":
        case "default":
        case "0":
          return DateTimeFormatMode.ISO8601;
        case "1":
        case "ticks":
          return DateTimeFormatMode.Ticks;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidDateTimeFormat"));
      }
    }

    /// <summary>
    /// "", "0" and "default" give Default, "1" or "file" gives File, and "2" or "memory" gives
    /// Memory. For example, "MEMORY" lowercases to "memory" and returns Memory. Other text throws
    /// ArgumentException.
    /// </summary>
    internal static TempStoreMode ToTempStoreMode(object value)
    {
      if (value is TempStoreMode)
        return (TempStoreMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "0":
        case "default":
          return TempStoreMode.Default;
        case "1":
        case "file":
          return TempStoreMode.File;
        case "2":
        case "memory":
          return TempStoreMode.Memory;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidTempStore"));
      }
    }

    /// <summary>
    /// The digits "0" to "6" and the names map, in order, to Default, Delete, Truncate, Persist,
    /// Memory, Off and Wal; "" also gives Default. For example, "WAL" lowercases to "wal" and
    /// returns Wal. Unmatched text throws ArgumentException.
    /// </summary>
    internal static JournalMode ToJournalMode(object value)
    {
      if (value is JournalMode)
        return (JournalMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "0":
        case "default":
          return JournalMode.Default;
        case "1":
        case "delete":
          return JournalMode.Delete;
        case "2":
        case "truncate":
          return JournalMode.Truncate;
        case "3":
        case "persist":
          return JournalMode.Persist;
        case "4":
        case "memory":
          return JournalMode.Memory;
        case "5":
        case "off":
          return JournalMode.Off;
        case "6":
        case "wal":
          return JournalMode.Wal;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidTempStore"));
      }
    }

    /// <summary>
    /// Accepts the digits "0" to "11" or the mode names in any case; "" and "none" give None. For
    /// example, "AES256" becomes "aes256" and returns AES256, the same result as "3". Other text
    /// throws ArgumentException.
    /// </summary>
    internal static EncryptionMode ToEncryptionMode(object value)
    {
      if (value is EncryptionMode)
        return (EncryptionMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "0":
        case "none":
          return EncryptionMode.None;
        case "1":
        case "aes128":
          return EncryptionMode.AES128;
        case "2":
        case "aes192":
          return EncryptionMode.AES192;
        case "3":
        case "aes256":
          return EncryptionMode.AES256;
        case "4":
        case "blowfish":
          return EncryptionMode.Blowfish;
        case "5":
        case "cast128":
          return EncryptionMode.Cast128;
        case "6":
        case "rc4":
          return EncryptionMode.RC4;
        case "7":
        case "tripledes":
          return EncryptionMode.TripleDES;
        case "8":
        case "see":
          return EncryptionMode.SEE;
        case "9":
        case "cerod":
          return EncryptionMode.CEROD;
        case "10":
        case "sqlitecrypt":
          return EncryptionMode.SQLiteCrypt;
        case "11":
        case "sqlcipher":
          return EncryptionMode.SQLCipher;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidEncryption"));
      }
    }

    /// <summary>
    /// Numbering starts at Off here: "0" is Off, "1" Normal, "2" Full and "3" Extra. Empty text
    /// maps to Normal, the default of the field, not to the "0" member.
    /// </summary>
    internal static SynchronousMode ToSynchronousMode(object value)
    {
      if (value is SynchronousMode)
        return (SynchronousMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "1":
        case "normal":
          return SynchronousMode.Normal;
        case "2":
        case "full":
          return SynchronousMode.Full;
        case "3":
        case "extra":
          return SynchronousMode.Extra;
        case "0":
        case "off":
          return SynchronousMode.Off;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidSynchronous"));
      }
    }

    /// <summary>
    /// No digit selects Default; only "" or "default" give it. "1" or "on" gives On and "0" or
    /// "off" gives Off, so "2" throws ArgumentException.
    /// </summary>
    internal static ForeignKeyMode ToForeignKeyMode(object value)
    {
      if (value is ForeignKeyMode)
        return (ForeignKeyMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "default":
          return ForeignKeyMode.Default;
        case "1":
        case "on":
          return ForeignKeyMode.On;
        case "0":
        case "off":
          return ForeignKeyMode.Off;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidForeignKeyConstraints"));
      }
    }

    /// <summary>
    /// Besides digits and "on"/"off", it takes "true" and "false". This lets it read back the text
    /// that FormatSecureDeleteMode produces: "True" lowercases to "true" and gives On, and "false"
    /// gives Off.
    /// </summary>
    internal static SecureDeleteMode ToSecureDeleteMode(object value)
    {
      if (value is SecureDeleteMode)
        return (SecureDeleteMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "default":
          return SecureDeleteMode.Default;
        case "true":
        case "1":
        case "on":
          return SecureDeleteMode.On;
        case "false":
        case "0":
        case "off":
          return SecureDeleteMode.Off;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidSecureDelete"));
      }
    }

    /// <summary>
    /// "", "0" and "normal" give Normal; "1" and "exclusive" give Exclusive. For example,
    /// "Exclusive" lowercases and returns Exclusive. Any other text throws ArgumentException.
    /// </summary>
    internal static LockingMode ToLockingMode(object value)
    {
      if (value is LockingMode)
        return (LockingMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "0":
        case "normal":
          return LockingMode.Normal;
        case "1":
        case "exclusive":
          return LockingMode.Exclusive;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidLocking"));
      }
    }

    /// <summary>
    /// Full is "1" and Incremental is "2", and "" gives None. For example, "Incremental" lowercases
    /// to "incremental" and returns Incremental.
    /// </summary>
    internal static AutoVacuumMode ToAutoVacuumMode(object value)
    {
      if (value is AutoVacuumMode)
        return (AutoVacuumMode) value;

      switch (ValueConverter.ToString(value).ToLower(CultureInfo.InvariantCulture))
      {
        case "":
        case "0":
        case "none":
          return AutoVacuumMode.None;
        case "1":
        case "full":
          return AutoVacuumMode.Full;
        case "2":
        case "incremental":
          return AutoVacuumMode.Incremental;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidAutoVacuum"));
      }
    }

    /// <summary>
    /// Gives the display text for a mode. Lowercased, that text is one of the names the matching To
    /// helper accepts, so Format and To round-trip: Ticks gives "Ticks", then "ticks", then Ticks
    /// again. A value outside the listed members throws ArgumentException.
    /// </summary>
    internal static string FormatDateTimeFormatMode(DateTimeFormatMode value)
    {
      switch (value)
      {
        case DateTimeFormatMode.Ticks:
          return "Ticks";
        case DateTimeFormatMode.ISO8601:
          return "ISO8601";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidDateTimeFormat"));
      }
    }

    /// <summary>
    /// Returns "Default", "File" or "Memory"; each lowercases to a name ToTempStoreMode accepts.
    /// </summary>
    internal static string FormatTempStoreMode(TempStoreMode value)
    {
      switch (value)
      {
        case TempStoreMode.Default:
          return "Default";
        case TempStoreMode.File:
          return "File";
        case TempStoreMode.Memory:
          return "Memory";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidTempStore"));
      }
    }

    /// <summary>
    /// Wal is written as "WAL" here; ToJournalMode lowercases before matching, so the text still
    /// parses back to Wal.
    /// </summary>
    internal static string FormatJournalMode(JournalMode value)
    {
      switch (value)
      {
        case JournalMode.Default:
          return "Default";
        case JournalMode.Delete:
          return "Delete";
        case JournalMode.Truncate:
          return "Truncate";
        case JournalMode.Persist:
          return "Persist";
        case JournalMode.Memory:
          return "Memory";
        case JournalMode.Off:
          return "Off";
        case JournalMode.Wal:
          return "WAL";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidTempStore"));
      }
    }

    /// <summary>
    /// Returns the names in any order of members; ToSynchronousMode accepts each one once
    /// lowercased, so for example "Extra" comes back as Extra.
    /// </summary>
    internal static string FormatSynchronousMode(SynchronousMode value)
    {
      switch (value)
      {
        case SynchronousMode.Full:
          return "Full";
        case SynchronousMode.Normal:
          return "Normal";
        case SynchronousMode.Extra:
          return "Extra";
        case SynchronousMode.Off:
          return "Off";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidSynchronous"));
      }
    }

    /// <summary>
    /// Returns "Normal" or "Exclusive", the same names ToLockingMode matches after lowercasing.
    /// </summary>
    internal static string FormatLockingMode(LockingMode value)
    {
      switch (value)
      {
        case LockingMode.Normal:
          return "Normal";
        case LockingMode.Exclusive:
          return "Exclusive";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidLocking"));
      }
    }

    /// <summary>
    /// Mixed-case names such as "TripleDES" or "AES192" lowercase to exactly the strings
    /// ToEncryptionMode matches, so each of these values parses back to the same member.
    /// </summary>
    internal static string FormatEncryptionMode(EncryptionMode value)
    {
      switch (value)
      {
        case EncryptionMode.None:
          return "None";
        case EncryptionMode.AES128:
          return "AES128";
        case EncryptionMode.AES192:
          return "AES192";
        case EncryptionMode.AES256:
          return "AES256";
        case EncryptionMode.Blowfish:
          return "Blowfish";
        case EncryptionMode.Cast128:
          return "Cast128";
        case EncryptionMode.RC4:
          return "RC4";
        case EncryptionMode.TripleDES:
          return "TripleDES";
        case EncryptionMode.SEE:
          return "SEE";
        case EncryptionMode.CEROD:
          return "CEROD";
        case EncryptionMode.SQLiteCrypt:
          return "SQLiteCrypt";
        case EncryptionMode.SQLCipher:
          return "SQLCipher";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidEncryption"));
      }
    }

    /// <summary>
    /// Returns "None", "Incremental" or "Full"; ToAutoVacuumMode accepts all three once lowercased.
    /// </summary>
    internal static string FormatAutoVacuumMode(AutoVacuumMode value)
    {
      switch (value)
      {
        case AutoVacuumMode.None:
          return "None";
        case AutoVacuumMode.Incremental:
          return "Incremental";
        case AutoVacuumMode.Full:
          return "Full";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidAutoVacuum"));
      }
    }

    /// <summary>
    /// SetForeignKeyConstraints stores this text in the base, so "Default", "On" or "Off" is what
    /// the base keeps for that keyword.
    /// </summary>
    internal static string FormatForeignKeyMode(ForeignKeyMode value)
    {
      switch (value)
      {
        case ForeignKeyMode.Default:
          return "Default";
        case ForeignKeyMode.On:
          return "On";
        case ForeignKeyMode.Off:
          return "Off";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidForeignKeyConstraints"));
      }
    }

    /// <summary>
    /// On becomes "True", Off becomes "false" and Default becomes "Default". SetSecureDelete stores
    /// this text, and ToSecureDeleteMode parses each form back to the same member.
    /// </summary>
    internal static string FormatSecureDeleteMode(SecureDeleteMode value)
    {
      switch (value)
      {
        case SecureDeleteMode.Default:
          return "Default";
        case SecureDeleteMode.On:
          return "True";
        case SecureDeleteMode.Off:
          return "false";
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidSecureDelete"));
      }
    }

    /// <summary>
    /// The keyword set is fixed by SettingKey: Keys always lists the same canonical names, whatever
    /// has been set or removed.
    /// </summary>
    public override bool IsFixedSize
    {
      get { return true; }
    }

    public bool GetPooling()
    {
      return _pooling;
    }

    /// <summary>
    /// Like most setters that follow, it passes the canonical keyword and value to base.SetValue
    /// first and assigns the field only after that call returns, so an exception from the base
    /// leaves the field at its old value.
    /// </summary>
    public void SetPooling(bool value)
    {
      base.SetValue("Pooling", value);
      _pooling = value;
    }

    public int GetMinPoolSize()
    {
      return _minPoolSize;
    }

    /// <summary>
    /// Reset and the constructor both give 0; the indexer reaches this through
    /// ValueConverter.ToInt32.
    /// </summary>
    public void SetMinPoolSize(int value)
    {
      base.SetValue("Min Pool Size", value);
      _minPoolSize = value;
    }

    public int GetMaxPoolSize()
    {
      return _maxPoolSize;
    }

    /// <summary>
    /// Reset and the constructor both give 100.
    /// </summary>
    public void SetMaxPoolSize(int value)
    {
      base.SetValue("Max Pool Size", value);
      _maxPoolSize = value;
    }

    public int GetConnectionLifetime()
    {
      return _connectionLifetime;
    }

    public void SetConnectionLifetime(int value)
    {
      base.SetValue("Connection Lifetime", value);
      _connectionLifetime = value;
    }

    public int GetConnectionTimeout()
    {
      return _connectionTimeout;
    }

    public void SetConnectionTimeout(int value)
    {
      base.SetValue("Connection Timeout", value);
      _connectionTimeout = value;
    }

    public int GetDefaultCommandTimeout()
    {
      return _defaultCommandTimeout;
    }

    public void SetDefaultCommandTimeout(int value)
    {
      base.SetValue("Default Command Timeout", value);
      _defaultCommandTimeout = value;
    }

    public int GetBusyTimeout()
    {
      return _busyTimeout;
    }

    /// <summary>
    /// Reset and the constructor both give 0, the value reported until this is called.
    /// </summary>
    public void SetBusyTimeout(int value)
    {
      base.SetValue("Busy Timeout", value);
      _busyTimeout = value;
    }

    public int GetVersion()
    {
      return _version;
    }

    /// <summary>
    /// The check runs before anything is stored, so SetVersion(2) throws NotSupportedException and
    /// both the base store and the field keep their values.
    /// </summary>
    public void SetVersion(int value)
    {
      if (value != 3)
        throw new NotSupportedException();
      base.SetValue("Version", value);
      _version = value;
    }

    public bool GetUtf16()
    {
      return _UTF16;
    }

    public void SetUtf16(bool value)
    {
      base.SetValue("UTF16", value);
      _UTF16 = value;
    }

    public string GetAttach()
    {
      return _attach;
    }

    public void SetAttach(string value)
    {
      base.SetValue("Attach", value);
      _attach = value;
    }

    public bool GetEnableLoadExtension()
    {
      return _enableLoadExtension;
    }

    public void SetEnableLoadExtension(bool value)
    {
      base.SetValue("Enable Load Extension", value);
      _enableLoadExtension = value;
    }

    public string GetLoadExtension()
    {
      return _loadExtension;
    }

    public void SetLoadExtension(string value)
    {
      base.SetValue("Load Extension", value);
      _loadExtension = value;
    }

    public JournalMode GetJournalMode()
    {
      return _journalMode;
    }

    /// <summary>
    /// Stores the numeric value of the mode in the base rather than its name; the field keeps the
    /// enum itself.
    /// </summary>
    public void SetJournalMode(JournalMode value)
    {
      base.SetValue("Journal Mode", (int) value);
      _journalMode = value;
    }

    public bool GetBinaryGuid()
    {
      return _binaryGuid;
    }

    public void SetBinaryGuid(bool value)
    {
      base.SetValue("Binary GUID", value);
      _binaryGuid = value;
    }

    public bool GetFailIfMissing()
    {
      return _failIfMissing;
    }

    public void SetFailIfMissing(bool value)
    {
      base.SetValue("FailIfMissing", value);
      _failIfMissing = value;
    }

    public bool GetReadOnly()
    {
      return _readOnly;
    }

    public void SetReadOnly(bool value)
    {
      base.SetValue("ReadOnly", value);
      _readOnly = value;
    }

    public string GetDataSource()
    {
      return _dataSource;
    }

    /// <summary>
    /// Data source is one of the three settings EquivalentTo compares when ignored settings count
    /// as equal; the constructor and Reset give "".
    /// </summary>
    public void SetDataSource(string value)
    {
      base.SetValue("Data Source", value);
      _dataSource = value;
    }

    public AutoVacuumMode GetAutoVacuum()
    {
      return _autoVacuum;
    }

    public void SetAutoVacuum(AutoVacuumMode value)
    {
      base.SetValue("AutoVacuum", (int) value);
      _autoVacuum = value;
    }

    public int GetCacheSize()
    {
      return _cacheSize;
    }

    public void SetCacheSize(int value)
    {
      base.SetValue("Cache Size", value);
      _cacheSize = value;
    }

    public bool GetCaseSensitiveLike()
    {
      return _caseSensitiveLike;
    }

    public void SetCaseSensitiveLike(bool value)
    {
      base.SetValue("Case Sensitive Like", value);
      _caseSensitiveLike = value;
    }

    public bool GetCountChanges()
    {
      return _countChanges;
    }

    public void SetCountChanges(bool value)
    {
      base.SetValue("Count Changes", value);
      _countChanges = value;
    }

    public bool GetFullColumnNames()
    {
      return _fullColumnNames;
    }

    public void SetFullColumnNames(bool value)
    {
      base.SetValue("Full Column Names", value);
      _fullColumnNames = value;
    }

    public bool GetFullFsync()
    {
      return _fullFSync;
    }

    public void SetFullFsync(bool value)
    {
      base.SetValue("Full FSync", value);
      _fullFSync = value;
    }

    public bool GetLegacyFileFormat()
    {
      return _legacyFileFormat;
    }

    public void SetLegacyFileFormat(bool value)
    {
      base.SetValue("Legacy File Format", value);
      _legacyFileFormat = value;
    }

    public LockingMode GetLocking()
    {
      return _locking;
    }

    public void SetLocking(LockingMode value)
    {
      base.SetValue("Locking", (int) value);
      _locking = value;
    }

    public int GetPageSize()
    {
      return _pageSize;
    }

    /// <summary>
    /// Defaults to 1024 in the constructor and Reset; the indexer converts text such as "4096" with
    /// ValueConverter.ToInt32 before calling this.
    /// </summary>
    public void SetPageSize(int value)
    {
      base.SetValue("Page Size", value);
      _pageSize = value;
    }

    public int GetMaxPageCount()
    {
      return _maxPageCount;
    }

    public void SetMaxPageCount(int value)
    {
      base.SetValue("Max Page Count", value);
      _maxPageCount = value;
    }

    public bool GetReadUncommitted()
    {
      return _readUncommitted;
    }

    public void SetReadUncommitted(bool value)
    {
      base.SetValue("Read Uncommitted", value);
      _readUncommitted = value;
    }

    public bool GetShortColumnNames()
    {
      return _shortColumnNames;
    }

    public void SetShortColumnNames(bool value)
    {
      base.SetValue("Short Column Names", value);
      _shortColumnNames = value;
    }

    public SynchronousMode GetSynchronous()
    {
      return _synchronous;
    }

    /// <summary>
    /// Stored as a number, like the other mode setters; ToSynchronousMode numbers the members
    /// starting from Off at "0".
    /// </summary>
    public void SetSynchronous(SynchronousMode value)
    {
      base.SetValue("Synchronous", (int) value);
      _synchronous = value;
    }

    public TempStoreMode GetTempStore()
    {
      return _tempStore;
    }

    public void SetTempStore(TempStoreMode value)
    {
      base.SetValue("Temp Store", (int) value);
      _tempStore = value;
    }

    public string GetTempStoreDirectory()
    {
      return _tempStoreDirectory;
    }

    public void SetTempStoreDirectory(string value)
    {
      base.SetValue("Temp Store Directory", value);
      _tempStoreDirectory = value;
    }

    public DateTimeFormatMode GetDateTimeFormat()
    {
      return _dateTimeFormat;
    }

    public void SetDateTimeFormat(DateTimeFormatMode value)
    {
      base.SetValue("DateTime Format", (int) value);
      _dateTimeFormat = value;
    }

    public string GetPassword()
    {
      return _password;
    }

    /// <summary>
    /// Compared directly with the other builder's value in EquivalentTo when ignored settings count
    /// as equal.
    /// </summary>
    public void SetPassword(string value)
    {
      base.SetValue("Password", value);
      _password = value;
    }

    public bool GetPersistSecurityInfo()
    {
      return _persistSecurityInfo;
    }

    public void SetPersistSecurityInfo(bool value)
    {
      base.SetValue("Persist Security Info", value);
      _persistSecurityInfo = value;
    }

    public EncryptionMode GetEncryption()
    {
      return _encryption;
    }

    /// <summary>
    /// Stored as a number, like the other mode setters; ForeignKeyConstraints and SecureDelete are
    /// the settings that store text instead.
    /// </summary>
    public void SetEncryption(EncryptionMode value)
    {
      base.SetValue("Encryption", (int) value);
      _encryption = value;
    }

    public string GetEncryptionLicenseKey()
    {
      return _sqliteCryptLicenseKey;
    }

    /// <summary>
    /// Writes under "Encryption License Key" whichever alias the caller used; each license-key
    /// spelling in _hash resolves to this setting.
    /// </summary>
    public void SetEncryptionLicenseKey(string value)
    {
      base.SetValue("Encryption License Key", value);
      _sqliteCryptLicenseKey = value;
    }

    /// <summary>
    /// Returns the same field as GetEncryptionLicenseKey.
    /// </summary>
    public string GetLicenseKey()
    {
      return GetEncryptionLicenseKey();
    }

    /// <summary>
    /// Forwards to SetEncryptionLicenseKey, so the base store and the field change together.
    /// </summary>
    public void SetLicenseKey(string value)
    {
      SetEncryptionLicenseKey(value);
    }

    public bool GetEnlist()
    {
      return _enlist;
    }

    public void SetEnlist(bool value)
    {
      base.SetValue("Enlist", value);
      _enlist = value;
    }

    public bool GetTransactionScopeLocal()
    {
      return _transactionScopeLocal;
    }

    public void SetTransactionScopeLocal(bool value)
    {
      base.SetValue("Transaction Scope Local", value);
      _transactionScopeLocal = value;
    }

    public bool GetValidateConnection()
    {
      return _validateConnection;
    }

    public void SetValidateConnection(bool value)
    {
      base.SetValue("Validate Connection", value);
      _validateConnection = value;
    }

    public bool GetAutomaticIndex()
    {
      return _automaticIndex;
    }

    public void SetAutomaticIndex(bool value)
    {
      base.SetValue("Automatic Index", value);
      _automaticIndex = value;
    }

    public bool GetCheckpointFullFsync()
    {
      return _checkpointFullFSync;
    }

    public void SetCheckpointFullFsync(bool value)
    {
      base.SetValue("Checkpoint FullFSync", value);
      _checkpointFullFSync = value;
    }

    public ForeignKeyMode GetForeignKeyConstraints()
    {
      return _foreignKeyConstraints;
    }

    public void SetForeignKeyConstraints(ForeignKeyMode value)
    {
      // Unlike the numeric mode setters, stores the formatted name, such as "On".
      // FormatForeignKeyMode throws for an undefined value before anything is stored.
      base.SetValue("Foreign Key Constraints", FormatForeignKeyMode(value));
      _foreignKeyConstraints = value;
    }

    public bool GetIgnoreCheckConstraints()
    {
      return _ignoreCheckConstraints;
    }

    public void SetIgnoreCheckConstraints(bool value)
    {
      base.SetValue("Ignore Check Constraints", value);
      _ignoreCheckConstraints = value;
    }

    public bool GetRecursiveTriggers()
    {
      return _recursiveTriggers;
    }

    public void SetRecursiveTriggers(bool value)
    {
      base.SetValue("Recursive Triggers", value);
      _recursiveTriggers = value;
    }

    public bool GetReverseUnorderedSelects()
    {
      return _reverseUnorderedSelects;
    }

    public void SetReverseUnorderedSelects(bool value)
    {
      base.SetValue("Reverse Unordered Selects", value);
      _reverseUnorderedSelects = value;
    }

    public SecureDeleteMode GetSecureDelete()
    {
      return _secureDelete;
    }

    public void SetSecureDelete(SecureDeleteMode value)
    {
      // Stores text from FormatSecureDeleteMode, so On is kept as "True". An undefined value
      // throws there, before the field changes.
      base.SetValue("Secure Delete", FormatSecureDeleteMode(value));
      _secureDelete = value;
    }

    public bool GetWritableSchema()
    {
      return _writableSchema;
    }

    public void SetWritableSchema(bool value)
    {
      base.SetValue("Writable Schema", value);
      _writableSchema = value;
    }

    public bool GetCellSizeCheck()
    {
      return _cellSizeCheck;
    }

    public void SetCellSizeCheck(bool value)
    {
      base.SetValue("Cell Size Check", value);
      _cellSizeCheck = value;
    }

    public bool GetCacheSpill()
    {
      return _cacheSpill;
    }

    public void SetCacheSpill(bool value)
    {
      base.SetValue("Cache Spill", value);
      _cacheSpill = value;
    }

    public int GetJournalSizeLimit()
    {
      return _journalSizeLimit;
    }

    /// <summary>
    /// Defaults to -1 in the constructor and Reset; the value is passed through without a range
    /// check here.
    /// </summary>
    public void SetJournalSizeLimit(int value)
    {
      base.SetValue("Journal Size Limit", value);
      _journalSizeLimit = value;
    }

    public int GetThreads()
    {
      return _threads;
    }

    public void SetThreads(int value)
    {
      base.SetValue("Threads", value);
      _threads = value;
    }

    public int GetWalAutoCheckpoint()
    {
      return _walAutoCheckpoint;
    }

    /// <summary>
    /// Defaults to 1000 in the constructor and Reset.
    /// </summary>
    public void SetWalAutoCheckpoint(int value)
    {
      base.SetValue("WAL Auto Checkpoint", value);
      _walAutoCheckpoint = value;
    }

    /// <summary>
    /// Type converter for the builder. On top of ExpandableObjectConverter, it can turn a builder
    /// into an InstanceDescriptor so design-time code generation can recreate it.
    /// </summary>
    internal sealed class ConnectionStringBuilderConverter : ExpandableObjectConverter
    {
      public ConnectionStringBuilderConverter()
      {
      }

      /// <summary>
      /// Advertises InstanceDescriptor as a target; other target types are left to the base
      /// converter.
      /// </summary>
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (typeof(InstanceDescriptor) == destinationType)
          return true;

        return base.CanConvertTo(context, destinationType);
      }

      /// <summary>
      /// A null destinationType throws ArgumentNullException. Values that are not this builder
      /// type, and every other target type, fall through to the base converter.
      /// </summary>
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == null)
          throw new ArgumentNullException("destinationType");

        if (typeof(InstanceDescriptor) == destinationType)
        {
          SqliteConnectionStringBuilder scsb = value as SqliteConnectionStringBuilder;
          if (scsb != null)
            return ToInstanceDescriptor(scsb);
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }

      /// <summary>
      /// Describes the builder as a call to the string constructor with its current connection
      /// string. Recreating it runs that constructor again: defaults first, then the string.
      /// Settings therefore survive only as far as they appear in ConnectionString.
      /// </summary>
      private InstanceDescriptor ToInstanceDescriptor(SqliteConnectionStringBuilder options)
      {
        return new InstanceDescriptor(typeof(SqliteConnectionStringBuilder).GetConstructor(new Type[] {typeof(string)}),
          new object[] {options.ConnectionString});
      }
    }

    /// <summary>
    /// Members have implicit values from 0 in declaration order. That ordinal indexes
    /// _validKeywords, and Clear and Values loop from 0 to the array length casting ints back to
    /// SettingKey. Members must therefore stay contiguous, without explicit values, and the order
    /// here must match the keyword array.
    /// </summary>
    [Obfuscation]
    private enum SettingKey
    {
      ConnectionTimeout,
      DefaultCommandTimeout,
      BusyTimeout,
      Pooling,
      MinPoolSize,
      MaxPoolSize,
      ConnectionLifetime,
      Version,
      Utf16,
      BinaryGuid,
      DataSource,
      AutoVacuum,
      CacheSize,
      CaseSensitiveLike,
      CountChanges,
      FullColumnNames,
      FullFsync,
      LegacyFileFormat,
      Locking,
      PageSize,
      MaxPageCount,
      ReadUncommitted,
      ShortColumnNames,
      Synchronous,
      TempStore,
      TempStoreDirectory,
      DateTimeFormat,      
      FailIfMissing,
      ReadOnly,
      Attach,
      EnableLoadExtension,
      LoadExtension,
      JournalMode,
      Password,
      PersistSecurityInfo,
      Encryption,
      EncryptionLicenseKey,
      Enlist,
      TransactionScopeLocal,
      ValidateConnection,
      InitializationCommand,
      RunOnceCommand,
      AutomaticIndex,
      CheckpointFullFsync,
      ForeignKeyConstraints,
      IgnoreCheckConstraints,
      RecursiveTriggers,
      ReverseUnorderedSelects,
      SecureDelete,
      WritableSchema,
      CellSizeCheck,
      CacheSpill,
      JournalSizeLimit,
      Threads,
      WalAutoCheckpoint
    }
  }
}
