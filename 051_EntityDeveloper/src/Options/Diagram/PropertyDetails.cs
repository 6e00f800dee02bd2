/*
 * Two display choices for a property: its name alone, or its name and type.
 */
namespace EntityDeveloper.Options.Diagram
{
    public enum PropertyDetails
    {
        Name,
        NameAndType
    }
}
