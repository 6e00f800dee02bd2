using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;

namespace EntityDeveloper.TemplateEngine
{
    /// <summary>
    /// Represents an output file and it's related properties.
    /// </summary>
    public class OutputFile : GeneratedFile
    {
        /// <summary>
        /// Initializes a new instance of the OutputFile class.
        /// </summary>
        public OutputFile()
        {
        }

        /// <summary>
        /// Holds either full file paths or bare assembly names, and never both for the same entry.
        /// </summary>
        private List<string> references = new List<string>();
        private StringBuilder source = new StringBuilder();

        /// <summary>
        /// Gets a collection of file references.
        /// </summary>
        /// <value>A collection of file references.</value>
        public ReadOnlyCollection<string> References
        {
            get
            {
                return references.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the copy to output directory.
        /// </summary>
        /// <value>The copy to output directory.</value>
        public CopyToOutputDirectory CopyToDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the build action.
        /// </summary>
        /// <value>The build action.</value>
        public string BuildAction
        {
            get;
            set;
        }

        public string CustomTool
        {
            get;
            set;
        }

        public string CustomToolNamespace
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the generated source for the file.
        /// </summary>
        /// <value>The generated source for the file.</value>
        public StringBuilder Source
        {
            get
            {
                return source;
            }
        }

        /// <summary>
        /// Adds a reference to the output file.
        /// </summary>
        /// <param name="reference">The file.</param>
        public void AddReference(string reference)
        {
            // An existing file on disk is stored by full path, but is skipped when its full path
            // or its bare file name is already listed, ignoring case.
            if (Path.HasExtension(reference) && File.Exists(reference))
            {
                if (!references.Any(r => string.Compare(r, reference, true) == 0) &&
                    !references.Any(r => string.Compare(r, Path.GetFileName(reference), true) == 0))
                {
                    references.Add(reference);
                }
            }
            else
            {
                // Anything else is parsed as an assembly display name, and only its simple name is
                // stored. AssemblyName throws on a null reference or on text that does not parse.
                AssemblyName assemblyName = new AssemblyName(reference);
                if (references.Count(r => string.Compare(r, assemblyName.Name, true) == 0) == 0)
                {
                    references.Add(assemblyName.Name);
                }
            }
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
