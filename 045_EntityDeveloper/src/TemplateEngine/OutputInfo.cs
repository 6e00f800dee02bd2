/*
 * Holds where one generated file goes and controls how a property grid shows that location. Each
 * of the three string properties replaces null with an empty string. Each also calls
 * SendPropertyChanging before and SendPropertyChanged after a change. The ICustomTypeDescriptor
 * members send property listing through GetProperties. When StartupInfo.IsUnderVs is false, that
 * method drops Project and ProjectFolder. When it is true, it drops DestinationFolder. So the grid
 * shows only the fields that IsEqual compares in the current mode. Output.PushOutputRedirection
 * calls IsEqual to decide whether two files target the same place before it renumbers a clashing
 * file name.
 */
#region Imports

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using Devart.Shell;
using System.Windows.Forms;

#endregion

namespace EntityDeveloper.TemplateEngine
{
    [TypeConverter(typeof(OutputInfoConvertor))]
    public class OutputInfo : NotifiedPropertyObjectBase, ICustomTypeDescriptor
    {
        /// <summary>
        /// All three fields start empty and the setters turn null into an empty string, so they are
        /// never null. IsEqual relies on this when it calls Equals on them.
        /// </summary>
        private string project = string.Empty;
        private string projectFolder = string.Empty;
        private string destinationFolder = string.Empty;

        #region Properties

        /// <summary>
        /// Gets or sets the name of the Visual Studio project.
        /// </summary>
        /// <value>The name of the Visual Studio project.</value>
        [DisplayName("Project")]
        [Category("Visual Studio")]
        [Description("The name of the Visual Studio project where the result of generation will be located.")]
        public string Project
        {
            get
            {
                return project;
            }
            set
            {
                // This test runs on the incoming value before null is replaced. If the field is
                // empty and null is assigned, the test passes and both notification calls are
                // made, yet the field stays empty.
                if (project != value)
                {
                    this.SendPropertyChanging("Project");
                    if (value == null)
                    {
                        project = string.Empty;
                    }
                    else
                    {
                        project = value;
                    }
                    this.SendPropertyChanged("Project");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the project folder.
        /// </summary>
        /// <value>The name of the project folder.</value>
        [DisplayName("Project Folder")]
        [Description("The name of the directory in the Visual Studio project where the result of generation will be located.")]
        [Category("Visual Studio")]
        public string ProjectFolder
        {
            get
            {
                return projectFolder;
            }
            set
            {
                if (projectFolder != value)
                {
                    this.SendPropertyChanging("ProjectFolder");
                    if (value == null)
                    {
                        projectFolder = string.Empty;
                    }
                    else
                    {
                        projectFolder = value;
                    }
                    this.SendPropertyChanged("ProjectFolder");
                }
            }
        }

        /// <summary>
        /// When StartupInfo.IsUnderVs is false, this is the only one of the three properties the
        /// grid shows. Its editor opens a folder browser, and RefreshProperties.Repaint makes the
        /// grid redraw after a change.
        /// </summary>
        [Category("General")]
        [DisplayName("Destination Folder")]
        [Editor(typeof(OutputInfoDestinationFolderEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The directory to contain the generation results.")]
        public string DestinationFolder
        {
            get
            {
                return destinationFolder;
            }
            set
            {
                if (destinationFolder != value)
                {
                    SendPropertyChanging("DestinationFolder");
                    if (value == null)
                    {
                        destinationFolder = string.Empty;
                    }
                    else
                    {
                        destinationFolder = value;
                    }
                    SendPropertyChanged("DestinationFolder");
                }
            }
        }
        #endregion

        #region String Methods

        /// <summary>
        /// Compares case-insensitively under the invariant culture, and only on the fields used in
        /// the current mode. Under IsUnderVs both Project and ProjectFolder must match; otherwise
        /// only DestinationFolder is compared. For example, the folders Gen and gen count as equal.
        /// A non-null obj must be an OutputInfo, or the cast throws InvalidCastException.
        /// </summary>
        public bool IsEqual(object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }
            if (StartupInfo.IsUnderVs)
                return project.Equals(((OutputInfo)obj).project, StringComparison.InvariantCultureIgnoreCase) &&
                    projectFolder.Equals(((OutputInfo)obj).projectFolder, StringComparison.InvariantCultureIgnoreCase);
            else 
                return destinationFolder.Equals(((OutputInfo)obj).destinationFolder, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region ICustomTypeDescriptor Members

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true makes TypeDescriptor skip this custom descriptor and read the class's
            // own attributes, so the call does not loop back into this method.
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return "OutputInfo";
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return "OutputInfo";
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, new Attribute[0], true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return GetProperties(attributes);
        }

        /// <summary>
        /// Reads the reflected properties with the custom descriptor bypassed, then keeps only
        /// those that ShouldHideProperty does not reject. Both methods are virtual, so a derived
        /// class can change the filtering.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection filteredProperties = new PropertyDescriptorCollection(null);

            PropertyDescriptorCollection actualProperties = TypeDescriptor.GetProperties(this, attributes, true);

            foreach (PropertyDescriptor property in actualProperties)
            {
                if (!ShouldHideProperty(property))
                    filteredProperties.Add(property);
            }

            return filteredProperties;
        }

        protected virtual bool ShouldHideProperty(PropertyDescriptor propertyDescriptor)
        {
            // Hiding flips with the host mode. With IsUnderVs true, Project and ProjectFolder stay
            // visible and DestinationFolder is hidden; with it false, the reverse holds. Any other
            // property name is never hidden.
            switch (propertyDescriptor.Name)
            {
                case "Project":
                case "ProjectFolder":
                    return !StartupInfo.IsUnderVs;
                case "DestinationFolder":
                    return StartupInfo.IsUnderVs;
            }

            return false;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return this.GetProperties(new Attribute[0]);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }
}
