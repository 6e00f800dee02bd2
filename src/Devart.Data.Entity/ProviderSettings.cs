// Own code: the process-wide settings the provider layers read while they write SQL and send DML.
namespace Devart.Common.Entity
{
    public static class ProviderSettings
    {
        public static readonly DmlOptionsSettings DmlOptions = new DmlOptionsSettings();
        public static readonly SqlFormattingSettings SqlFormatting = new SqlFormattingSettings();
        public static readonly QueryOptionsSettings QueryOptions = new QueryOptionsSettings();
    }

    public class DmlOptionsSettings
    {
        public readonly BatchUpdatesSettings BatchUpdates = new BatchUpdatesSettings();

        // Values written into the SQL text instead of parameters.
        public bool InlineLiterals { get; set; }
    }

    public class BatchUpdatesSettings
    {
        // Commands are queued and sent together on commit when on.
        public bool Enabled { get; set; }
        public int BatchSize { get; set; } = 30;
        public bool AsynchronousBatch { get; set; }
    }

    public class SqlFormattingSettings
    {
        public string LessThan { get; set; } = " < ";
        public string LessThanOrEqual { get; set; } = " <= ";
        public string NotEqual { get; set; } = " <> ";
        public string GreaterThan { get; set; } = " > ";
        public string GreaterThanOrEqual { get; set; } = " >= ";
        public string Equal { get; set; } = " = ";
        public string ListSeparator { get; set; } = ", ";
        public bool SpaceAfterNot { get; set; } = true;
    }

    public class QueryOptionsSettings
    {
        public bool UseColumnAliases { get; set; }
    }
}
