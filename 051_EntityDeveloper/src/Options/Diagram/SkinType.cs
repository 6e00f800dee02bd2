/*
 * Three skin choices, Default, Classic and Simple, numbered 0 to 2 by C# default.
 */
namespace EntityDeveloper.Options.Diagram
{
    public enum SkinType
    {
        Default,
        Classic,
        Simple
    };
}
