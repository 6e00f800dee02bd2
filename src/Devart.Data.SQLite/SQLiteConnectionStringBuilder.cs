using System;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Common;

namespace Devart.Data.SQLite
{
    public enum JournalMode
    {
        Default,
        Delete,
        Truncate,
        Persist,
        Memory,
        Wal,
        Off
    }

    public enum SynchronizationMode
    {
        Normal,
        Full,
        Off
    }

    // The options of an SQLite connection string; each keyword is kept under its canonical name, synonyms map to it.
    public class SQLiteConnectionStringBuilder : ConnectionStringBuilderBase
    {
        private static readonly Dictionary<string, string> keywords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static SQLiteConnectionStringBuilder()
        {
            foreach (string name in new[] { "Data Source", "FailIfMissing", "Read Only", "Pooling", "Max Pool Size", "Default Command Timeout",
                "Foreign Key Constraints", "Journal Mode", "Synchronous", "Cache Size", "Page Size", "BinaryGUID", "DateTime Format", "Version", "License Key" })
                keywords[name] = name;
            keywords["DataSource"] = keywords["Database"] = "Data Source";
            keywords["ReadOnly"] = "Read Only";
            keywords["Foreign Keys"] = keywords["ForeignKeys"] = "Foreign Key Constraints";
            keywords["JournalMode"] = "Journal Mode";
        }

        public SQLiteConnectionStringBuilder()
        {
        }

        public SQLiteConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        private static string Keyword(string keyword)
        {
            string name;
            if (!keywords.TryGetValue(keyword, out name))
                throw new ArgumentException(MessageResources.GetString("KeywordNotSupported", keyword));
            return name;
        }

        public override object this[string keyword]
        {
            get { return base[Keyword(keyword)]; }
            set
            {
                if (value == null)
                    Remove(keyword);
                else
                    base[Keyword(keyword)] = value;
            }
        }

        public override bool ContainsKey(string keyword)
        {
            return keywords.ContainsKey(keyword) && base.ContainsKey(keywords[keyword]);
        }

        public override bool Remove(string keyword)
        {
            return keywords.ContainsKey(keyword) && base.Remove(keywords[keyword]);
        }

        [Category("Source")]
        public string DataSource { get { return GetString("Data Source", ""); } set { this["Data Source"] = value; } }
        [Category("Source")]
        public bool FailIfMissing { get { return GetBool("FailIfMissing", false); } set { this["FailIfMissing"] = value; } }
        [Category("Source")]
        public bool ReadOnly { get { return GetBool("Read Only", false); } set { this["Read Only"] = value; } }
        [Category("Pooling")]
        public bool Pooling { get { return GetBool("Pooling", false); } set { this["Pooling"] = value; } }
        [Category("Pooling")]
        public int MaxPoolSize { get { return GetInt("Max Pool Size", 100); } set { this["Max Pool Size"] = value; } }
        [Category("Initialization")]
        public int DefaultCommandTimeout { get { return GetInt("Default Command Timeout", 30); } set { this["Default Command Timeout"] = value; } }
        [Category("Initialization")]
        public bool ForeignKeyConstraints { get { return GetBool("Foreign Key Constraints", false); } set { this["Foreign Key Constraints"] = value; } }
        [Category("Initialization")]
        public int CacheSize { get { return GetInt("Cache Size", 0); } set { this["Cache Size"] = value; } }
        [Category("Initialization")]
        public int PageSize { get { return GetInt("Page Size", 0); } set { this["Page Size"] = value; } }
        [Category("Initialization")]
        public string LicenseKey { get { return GetString("License Key", ""); } set { this["License Key"] = value; } }

        public bool BinaryGUID { get { return GetBool("BinaryGUID", true); } set { this["BinaryGUID"] = value; } }

        [Category("Initialization")]
        public JournalMode JournalMode
        {
            get { return (JournalMode)Enum.Parse(typeof(JournalMode), GetString("Journal Mode", "Default"), true); }
            set { this["Journal Mode"] = value.ToString(); }
        }

        [Category("Initialization")]
        public SynchronizationMode Synchronous
        {
            get { return (SynchronizationMode)Enum.Parse(typeof(SynchronizationMode), GetString("Synchronous", "Normal"), true); }
            set { this["Synchronous"] = value.ToString(); }
        }
    }
}
