/*
 * Represents one named diagram of a ContextModel, stored as its own view file beside the model
 * file and shown in a property grid. The view file name is always derived from the model file name
 * and the diagram name. For that reason, renaming the diagram also moves the file on disk. Name
 * changes are validated against file-name rules and existing diagrams before the rename is
 * announced. ObjectName and ObjectType expose the diagram through IObjectView.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace EntityDeveloper
{
    public class ModelDiagram : NotifiedPropertyObjectBase, IObjectView
    {
        /// <summary>
        /// Model is assigned before Name on purpose, because the Name setter reads Model for
        /// duplicate checks and for moving the view file.
        /// </summary>
        public ModelDiagram(string name, ContextModel model)
        {
            Model = model;
            Name = name;
        }

        private string name;

        #region Name

        [Description("Name of the diagram.")]
        [DisplayName("Name")]
        [Browsable(true)]
        [Category("General")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    // A change that only differs in letter case skips validation and the file
                    // move, since the view file path would match case-insensitively anyway.
                    if (!string.Equals(name, value, StringComparison.CurrentCultureIgnoreCase))
                        ValidateName(value);

                    SendPropertyChanging("Name");
                    if(!StartupInfo.IsUnderVs)
                        if (!string.Equals(name, value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // This runs before name is assigned, because RenameFile finds the old
                            // file through ViewFile, which still uses the current Name.
                            RenameFile(value);
                        }
                    name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Does nothing when the old view file is missing; the new file sits in the same directory
        /// as the model file.
        /// </summary>
        private void RenameFile(string newDiagramName)
        {
            string filePath = Path.Combine(Path.GetDirectoryName(Model.FullFileName), ViewFile);
            if (File.Exists(filePath))
            {
                File.Move(filePath, Path.Combine(Path.GetDirectoryName(Model.FullFileName), GetViewFilePath(Model.FileName, newDiagramName)));
            }
        }

        public void ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new EDApplicationException(string.Format(
                    "The value of the property '{0}' cannot be empty.", "Name"));

            // Rejects names that contain any character invalid in file names, or that consist only
            // of spaces.
            if (name.ToCharArray().Any(c => Path.GetInvalidFileNameChars().Contains(c)) ||
                name.ToCharArray().All(c => c == ' '))
                throw new EDApplicationException(string.Format(
                        "The value for the property '{0}' is not valid.", "Name"));

            if (Model != null)
                if (NamesValidator.IsDiagramExists(Model, name))
                    throw new EDApplicationException(
                        string.Format("An item named '{0}' already exists. Please choose a different name.", name));
        }
        #endregion Name

        [DisplayName("View File")]
        [Browsable(true)]
        [Category("General")]
        [ReadOnly(true)]
        [Description("File of the diagram.")]
        public string ViewFile
        {
            get { return ModelDiagram.GetViewFilePath(Model.FileName, Name);}
        }

        [Browsable(false)]
        public ContextModel Model { get; private set; }

        /// <summary>
        /// For example, a model file "Model1" and a diagram "Main" give "Model1.Main.view".
        /// </summary>
        public static string GetViewFilePath(string modelFileName, string diagramName)
        {
            return modelFileName + "." + diagramName + ".view";
        }

        private bool defaultDiagram;

        [Browsable(false)]
        public bool DefaultDiagram
        {
            get { return defaultDiagram; }
            set 
            {
                if (defaultDiagram != value)
                {
                    SendPropertyChanging("DefaultDiagram");
                    defaultDiagram = value;
                    SendPropertyChanged("DefaultDiagram");
                }
            }
        }

        /// <summary>
        /// Reads the view file as XML and returns true as soon as any text node equals the object's
        /// Guid exactly. A missing file, or any exception while reading, gives false.
        /// </summary>
        public bool CheckViewFileContainsObject(ModelObjectBase modelObject)
        {
            try
            {
                string viewFilePath = Path.Combine(Path.GetDirectoryName(Model.FullFileName), ViewFile);
                if (File.Exists(viewFilePath))
                {
                    using(FileStream fs = new FileStream(viewFilePath, FileMode.Open, FileAccess.Read))
                    using (XmlTextReader reader = new XmlTextReader(fs))
                    {
                        // A null resolver keeps the reader from fetching external resources that
                        // the file refers to.
                        reader.XmlResolver = null;
                        if (reader != null)
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Text && reader.Value == modelObject.Guid)
                                {
                                    return true;
                                }
                            }
                    }
                }
            }
            catch { }
            return false;
        }

        [Browsable(false)]
        public string ObjectName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public string ObjectType
        {
            // Uses the runtime type, so a subclass reports its own type name.
            get { return GetType().Name; }
        }
    }
}
