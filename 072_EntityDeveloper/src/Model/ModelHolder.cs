/*
 * Declares an internal class ModelHolder that has no members.
 */
namespace EntityDeveloper.Model
{
    class ModelHolder
    {
    }
}
