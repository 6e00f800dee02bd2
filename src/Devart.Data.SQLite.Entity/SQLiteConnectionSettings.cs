// Own code: what part 016's SQLite classes read of a connection (its GUID storage, the server's version and
// what that version's ALTER TABLE can do), cached per connection string.
using System;
using System.Collections.Generic;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
    internal class SQLiteConnectionSettings : ConnectionSettings
    {
        public SQLiteConnectionSettings(bool useGuidAsString, Version serverVersion)
        {
            UseGuidAsString = useGuidAsString;
            ServerVersion = serverVersion;
        }

        // GUIDs are stored as text (BinaryGUID=false) rather than as 16-byte blobs.
        public bool UseGuidAsString { get; private set; }

        public Version ServerVersion { get; private set; }

        public bool SupportsRenameColumn
        {
            get { return ServerVersion >= new Version(3, 25); }
        }

        public bool SupportsDropColumn
        {
            get { return ServerVersion >= new Version(3, 35); }
        }
    }

    internal class SQLiteConnectionSettingsCache
    {
        public static readonly SQLiteConnectionSettingsCache Instance = new SQLiteConnectionSettingsCache();

        private readonly Dictionary<string, SQLiteConnectionSettings> settings = new Dictionary<string, SQLiteConnectionSettings>();

        // The settings of a connection; without one (commands written before a connection is known), the defaults.
        public SQLiteConnectionSettings GetSettings(SQLiteConnection connection)
        {
            string connectionString = connection == null ? "" : connection.ConnectionString ?? "";
            lock (settings)
            {
                SQLiteConnectionSettings result;
                if (!settings.TryGetValue(connectionString, out result))
                {
                    var builder = new SQLiteConnectionStringBuilder(connectionString);
                    result = new SQLiteConnectionSettings(!builder.BinaryGUID, new Version(global::System.Data.SQLite.SQLiteConnection.SQLiteVersion));
                    settings[connectionString] = result;
                }
                return result;
            }
        }
    }

    // A point in time with its offset from UTC, as DateTimeOffset parameters are stored: "yyyy-MM-dd HH:mm:ss.fff+hh:mm".
    internal class SQLiteDateTime
    {
        public SQLiteDateTime(DateTime dateTime, TimeSpan offset)
        {
            DateTime = dateTime;
            Offset = offset;
        }

        public DateTime DateTime { get; private set; }
        public TimeSpan Offset { get; private set; }

        public override string ToString()
        {
            return new DateTimeOffset(DateTime, Offset).ToString("yyyy-MM-dd HH:mm:ss.fffzzz", global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
