/*
 * Holds string constants for entity model setting names; each value matches its field name, so
 * renaming a field leaves its string unchanged.
 */
namespace EntityDeveloper.EntityFrameworkCore.Serialization
{
    static internal class EntityModelSettingsAttribute
    {
        /// <summary>
        /// Constants are compiled into callers, so changing a value requires rebuilding dependent
        /// code.
        /// </summary>
        public const string ShadowForeignKeyProperties = "ShadowForeignKeyProperties";
        public const string PreserveColumnDetails = "PreserveColumnDetails";
        public const string PreserveColumnType = "PreserveColumnType";
        public const string DetectFunctionBasedColumnDefault = "DetectFunctionBasedColumnDefault";
    }
}
