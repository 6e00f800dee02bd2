namespace EntityDeveloper.TemplateEngine
{
    /// <summary>
    /// These names are the item types of an MSBuild project file, kept as strings so that any other
    /// item type can still be passed.
    /// </summary>
    public class BuildAction
    {
        public BuildAction()
        {
        }

        /// <summary>
        /// The file is not used in the build process.
        /// </summary>
        public static string None = "None";

        /// <summary>
        /// The file is compiled.
        /// </summary>
        public static string Compile = "Compile";

        /// <summary>
        /// The file is not compiled, but is part of the application.
        /// </summary>
        public static string Content = "Content";

        /// <summary>
        /// The file is embedded into the an assembly as a resource.
        /// </summary>
        public static string EmbeddedResource = "EmbeddedResource";

        /// <summary>
        /// The file is compiled into the main assembly.
        /// </summary>
        public static string Resource = "Resource";
    }
}
