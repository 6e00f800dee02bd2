#region Imports

using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

#endregion

namespace EntityDeveloper.TemplateEngine
{
    /// <summary>
    /// Used to generate the output from the template by managing the contents of
    /// all of the output files.
    /// </summary>
    public class Output
    {
        /// <summary>
        /// Current indent level, counted in units of _indentLength literals.
        /// </summary>
        private int _indent = 0;
        /// <summary>
        /// Every file ever pushed, in push order; index 0 is always the default file created in the
        /// constructor.
        /// </summary>
        private List<OutputFile> activeFiles = new List<OutputFile>();
        /// <summary>
        /// The top of this stack is the file that Result, AddReference and Indent write to.
        /// </summary>
        private Stack<OutputFile> outputStack = new Stack<OutputFile>();
        private string fileName = string.Empty;
        private string fileExtension = string.Empty;
        private bool enabled = true;
        private char _indentLiteral = ' ';
        private int _indentLength = 4;
        /// <summary>
        /// Must stay equal to _indent * _indentLength copies of _indentLiteral; it is rebuilt only
        /// in the Indent setter.
        /// </summary>
        private string indentString = "    ";
        private string eoln = Environment.NewLine;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Output class.
        /// </summary>
        public Output()
        {
            // The default file is both listed and stacked, so Result has a target before any
            // redirection.
            OutputFile defaultFile = new OutputFile();
            activeFiles.Add(defaultFile);
            outputStack.Push(defaultFile);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the main generated file.
        /// </summary>
        /// <value>The name of the main generated file.</value>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                // Extension should be set before FileName, since the extension is read only here;
                // with FileName "Model" and Extension ".cs" the default file becomes "Model.cs".
                this.DefaultFile.FileName = value + this.Extension;
            }
        }

        /// <summary>
        /// Gets or sets the extension of the main generated file.
        /// </summary>
        /// <value>The extension of the main generated file.</value>
        public string Extension
        {
            get
            {
                return fileExtension;
            }
            set
            {
                fileExtension = value;
            }
        }

        /// <summary>
        /// Gets the result of the current generation.
        /// </summary>
        /// <value>The result of the current generation.</value>
        public StringBuilder Result
        {
            get
            {
                // Peek throws once PopOutputRedirection has removed the default file as well.
                return this.outputStack.Peek().Source;
            }
        }

        /// <summary>
        /// Gets a list of generated files.
        /// </summary>
        /// <value>A list of generated files.</value>
        public List<OutputFile> Files
        {
            get
            {
                return activeFiles;
            }
        }

        public OutputFile DefaultFile
        {
            get
            {
                return activeFiles[0];
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the generator output is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        #endregion

        public void AddReference(string reference)
        {
            OutputFile file = outputStack.Peek();
            file.AddReference(reference);
        }

        #region PushOutputRedirection
        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="parentFileName">The parent file name.</param>
        /// <param name="targetFileName">The name of the target.</param>
        /// <param name="overwriteMode">The overwrite mode for target.</param>
        /// <param name="buildAction">The build action for target.</param>
        /// <param name="copyToOutputDirectory">The copy to output directory flag for target.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string parentFileName, 
            string targetFileName, OverwriteMode overwriteMode, string buildAction, 
            CopyToOutputDirectory copyToOutputDirectory, string customTool, string customToolNamespace)
        {
            // A name is taken only by a file that already has content, the same name ignoring
            // case, and an equal OutputInfo. For "Entity" with ".cs" the tries are "Entity.cs",
            // "Entity 1.cs", "Entity 2.cs", and so on.
            string fullOutputFileName = targetFileName + fileExtension;
            int c = 1;
            while (activeFiles.Exists(delegate(OutputFile f)
                {
                    return f.Source.Length > 0 && string.Equals(f.FileName, fullOutputFileName, StringComparison.InvariantCultureIgnoreCase)
                    && f.OutputInfo.IsEqual(outputInfo);
                })) 
            {
                fullOutputFileName = targetFileName + " " + c.ToString() + fileExtension;
                c++;
            }

            OutputFile nextFile = new OutputFile();
            nextFile.FileName = fullOutputFileName;
            nextFile.ParentFileName = parentFileName + fileExtension;
            nextFile.OverwriteMode = overwriteMode;
            nextFile.BuildAction = buildAction;
            nextFile.CustomTool = customTool;
            nextFile.CustomToolNamespace = customToolNamespace;
            nextFile.CopyToDirectory = copyToOutputDirectory;
            // When outputInfo is null the new file keeps the empty OutputInfo made by its
            // GeneratedFile constructor.
            if (outputInfo != null)
            {
                nextFile.OutputInfo = outputInfo;
            }

            // The file stays in Files after it is popped, so its content is still emitted.
            activeFiles.Add(nextFile);
            outputStack.Push(nextFile);
        }

        public void PushOutputRedirection(OutputInfo outputInfo, string parentFileName, 
            string targetFileName, OverwriteMode overwriteMode, string buildAction, 
            CopyToOutputDirectory copyToOutputDirectory)
        {
            this.PushOutputRedirection(outputInfo, parentFileName, targetFileName, 
                overwriteMode, buildAction, copyToOutputDirectory, null, null);
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="parentFileName">The parent file name.</param>
        /// <param name="targetFileName">The file.</param>
        /// <param name="overwriteMode">Overwrite mode.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string parentFileName, 
                string targetFileName, OverwriteMode overwriteMode)
        {
            this.PushOutputRedirection(outputInfo, parentFileName, targetFileName, 
                overwriteMode, "Compile", CopyToOutputDirectory.DoNotCopy);
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="parentFileName">The parent file name.</param>
        /// <param name="targetFileName">The file.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string parentFileName,
            string targetFileName)
        {
            this.PushOutputRedirection(outputInfo, parentFileName, targetFileName,
                OverwriteMode.Overwrite, "Compile", CopyToOutputDirectory.DoNotCopy);
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="targetFileName">The file.</param>
        /// <param name="overwriteMode">The overwrite mode.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string targetFileName,
                OverwriteMode overwriteMode)
        {
            this.PushOutputRedirection(outputInfo, "", targetFileName, overwriteMode, 
                "Compile", CopyToOutputDirectory.DoNotCopy);
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="targetFileName">The file.</param>
        /// <param name="buildAction">The build action.</param>
        /// <param name="copyToOutputDirectory">The copy to output directory.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string targetFileName,
            string buildAction, CopyToOutputDirectory copyToOutputDirectory)
        {
            this.PushOutputRedirection(outputInfo, string.Empty, targetFileName, OverwriteMode.Overwrite,
                buildAction, copyToOutputDirectory);
        }

        public void PushOutputRedirection(OutputInfo outputInfo, string targetFileName,
            string buildAction, CopyToOutputDirectory copyToOutputDirectory, string customTool)
        {
            this.PushOutputRedirection(outputInfo, string.Empty, targetFileName, OverwriteMode.Overwrite,
                buildAction, copyToOutputDirectory, customTool, "");
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="outputInfo">The output information.</param>
        /// <param name="targetFileName">The file.</param>
        public void PushOutputRedirection(OutputInfo outputInfo, string targetFileName)
        {
            this.PushOutputRedirection(outputInfo, string.Empty, targetFileName);
        }

        /// <summary>
        /// Pushes the output redirection.
        /// </summary>
        /// <param name="targetFileName">The file.</param>
        public void PushOutputRedirection(string targetFileName)
        {
            this.PushOutputRedirection(null, targetFileName);
        } 
        #endregion

        /// <summary>
        /// Pops the output redirection.
        /// </summary>
        public void PopOutputRedirection()
        {
            // There is no guard, so one pop too many also removes the default file.
            outputStack.Pop();
        }

        #region Indent

        /// <summary>
        /// Sets the indent.
        /// </summary>
        /// <value>The indent.</value>
        public int Indent
        {
            get
            {
                return _indent;
            }
            set
            {
                if (value < 0)
                {
                    throw new InvalidOperationException("Indent value must be greater than or equal to zero.");
                }

                // Only the first indent step is written here, and only once however large the
                // increase; later lines get the rest through AddIndent.
                if (_indent < value)
                {
                    Result.Append(new string(_indentLiteral, _indentLength));
                }
                else if (_indent > value)
                {
                    // On an outdent, if the buffer ends with a newline followed by the old indent,
                    // the trailing indent is cut down to the new level and the newline kept. With an
                    // indent of 2 lowered to 0 and length 4, "x\r\n        " becomes "x\r\n".
                    string value1 = eoln + indentString;
                    // The strict greater-than leaves a buffer that holds nothing but the newline
                    // and indent untouched.
                    if (Result.Length > value1.Length)
                    {
                        bool str_not_found = false;
                        for (int i = 0; i < value1.Length; i++)
                        {
                            if (Result[Result.Length - (value1.Length - i)] != value1[i])
                            {
                                str_not_found = true;
                                break;
                            }
                        }

                        if (!str_not_found)
                        {
                            Result.Remove(Result.Length - (_indent - value) * _indentLength,
                                (_indent - value) * _indentLength);
                        }
                    }
                }

                _indent = value;
                // The new level is also stored when the value is unchanged.
                indentString = new string(_indentLiteral, _indent * _indentLength);
            }
        }

        /// <summary>
        /// Gets or sets the indent literal.
        /// </summary>
        /// <value>The indent literal.</value>
        public char IndentLiteral
        {
            get
            {
                return _indentLiteral;
            }
            set
            {
                _indentLiteral = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the indent.
        /// </summary>
        /// <value>The length of the indent.</value>
        public int IndentLength
        {
            get
            {
                return _indentLength;
            }
            set
            {
                // One is allowed, so the message means one or more.
                if (value < 1)
                {
                    throw new InvalidOperationException("IndentLength value must be greater than one.");
                }
                _indentLength = value;
            }
        }

        /// <summary>
        /// Adds the indent.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public string AddIndent(string value)
        {
            // Only newlines inside the value get the current indent; the start of the value is
            // assumed to be indented already.
            if (Indent > 0 && !string.IsNullOrEmpty(value) && value.Contains(eoln))
            {
                value = value.Replace(eoln, eoln + indentString);
            }
            return value;
        }
        #endregion
    }
}
