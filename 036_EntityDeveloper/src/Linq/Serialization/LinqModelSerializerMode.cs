/*
 * Distinguishes serializing the LINQ model itself from serializing its XML mapping.
 */
namespace EntityDeveloper.Linq.Serialization
{
    public enum LinqModelSerializerMode
    {
        Model,
        XmlMapping
    }
}
