/*
 * String names for command categories. Each constant's value is spelled exactly like its field
 * name, from File through Help.
 */
namespace Devart.Shell
{
    internal static class CommandCategories
    {
        public const string File = "File";
        public const string Edit = "Edit";
        public const string View = "View";
        public const string Tools = "Tools";
        public const string Window = "Window";
        public const string Help = "Help";
    }
}
