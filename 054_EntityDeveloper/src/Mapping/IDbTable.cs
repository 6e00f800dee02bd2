/*
 * Declares a table abstraction with a single Source string that can be read and written.
 */
using System.Data.Common;
using EntityDeveloper.Serialization;
using System.Xml.Serialization;
using Devart.Common;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper.Mapping
{
    public interface IDbTable
    {
        string Source { get; set; }
    }
}
