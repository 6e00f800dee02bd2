namespace Devart.Data.PostgreSql
{
    public enum ProtocolVersion
    {
        Undefined,
        Ver20,
        Ver30
    }

    public enum TransactionErrorBehavior
    {
        None,
        RollbackTransaction
    }

    // The numbers are the ones the connection string accepts.
    public enum TargetSession
    {
        SuppressLoadBalancing = 0,
        Any = 1,
        PreferStandby = 2,
        PreferPrimary = 3,
        Primary = 4,
        Standby = 5
    }

    /// <summary>
    /// Disable is 0, so an unset SslMode means no SSL.
    /// </summary>
    public enum SslMode
    {
        Disable,
        Allow,
        Prefer,
        Require
    }

    /// <summary>
    /// Members take their values by position, so inserting one shifts every later value; Unknown is
    /// 0, the default.
    /// </summary>
    public enum PgSqlType
    {
        Unknown,
        Array,
        BigInt,
        BigIntRange,
        Bit,
        Boolean,
        Box,
        ByteA,
        CIdr,
        Char,
        Circle,
        Date,
        DateRange,
        Double,
        Inet,
        Int,
        IntRange,
        Interval,
        Json,
        JsonB,
        LSeg,
        LargeObject,
        Line,
        MacAddr,
        MacAddr8,
        Money,
        Numeric,
        NumericRange,
        Path,
        Point,
        Polygon,
        Real,
        Row,
        SmallInt,
        Text,
        Time,
        TimeStamp,
        TimeStampRange,
        TimeStampTZ,
        TimeStampTZRange,
        TimeTZ,
        Uuid,
        VarBit,
        VarChar,
        Xml
    }
}
