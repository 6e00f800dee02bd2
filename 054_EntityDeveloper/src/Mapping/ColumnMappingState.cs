using System.Data.Common;
using Devart.Common;

namespace EntityDeveloper.Mapping
{
    /// <summary>
    /// Says whether a column mapping is custom, default or absent.
    /// </summary>
    public enum ColumnMappingState
    {
        Custom,
        Default,
        None,
        NotMapped = None,
        Remove,
        // Spellings the NHibernate plug-in uses: an own or the default mapping, none, a removed or rejected override, and a value not mapped yet.
        OwnMapping = Custom,
        Simple = Default,
        NoMapping = None,
        Removed = Remove,
        Reject = Remove,
        Deleted = Remove,
        NewValue
    }

    /// <summary>
    /// A database column known only by a name that can be changed.
    /// </summary>
    public interface IDbColumn
    {
        string Name { get; set; }
    }
}
