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
        Remove
    }

    /// <summary>
    /// A database column known only by a name that can be changed.
    /// </summary>
    public interface IDbColumn
    {
        string Name { get; set; }
    }
}
