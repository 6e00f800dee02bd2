/*
 * Declares an interface that exposes a single read-only Property value.
 */
namespace EntityDeveloper.EditorDialogs
{
    public interface IPropertyDataSource 
    {
        Property Property { get; }
    }
}
