namespace EntityDeveloper.TemplateEngine
{
    public class GeneratedFile
    {
        private OutputInfo outputInfo;

        public GeneratedFile()
            : this(null)
        {
        }

        private string fileName = string.Empty;
        private string parentFileName = string.Empty;

        public GeneratedFile(OutputInfo outputInfo)
        {
            // OutputInfo is never null after construction, which Output relies on when it compares
            // OutputInfo values.
            if (outputInfo == null)
            {
                this.outputInfo = new OutputInfo();
            }
            else
            {
                this.outputInfo = outputInfo;
            }
            // New files overwrite any existing file unless a caller sets another mode.
            this.OverwriteMode = OverwriteMode.Overwrite;
        }

        public string ParentFileName
        {
            get
            {
                return parentFileName;
            }
            set
            {
                parentFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the generated file.
        /// </summary>
        /// <value>The name of the generated file.</value>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public OutputInfo OutputInfo
        {
            get
            {
                return outputInfo;
            }
            set
            {
                outputInfo = value;
            }
        }

        /// <summary>
        /// Gets the overwrite mode for the generated file.
        /// </summary>
        /// <value>The overwrite mode for the generated file.</value>
        public OverwriteMode OverwriteMode
        {
            get;
            set;
        }
    }
}
