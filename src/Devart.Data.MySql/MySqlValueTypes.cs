using System;

namespace Devart.Data.MySql
{
    // The provider's value types for MySQL TEXT, BLOB, binary string and GUID values (the web providers map them to
    // column types by type).
    public class MySqlText
    {
        public string Value { get; set; }
    }

    public class MySqlBlob
    {
        public byte[] Value { get; set; }
    }

    public struct MySqlBinaryString
    {
        public byte[] Value { get; set; }
    }

    public struct MySqlGuid
    {
        public Guid Value { get; set; }
    }
}
