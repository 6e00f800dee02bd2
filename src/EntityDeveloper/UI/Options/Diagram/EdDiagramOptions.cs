using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace EntityDeveloper.Options.Diagram
{
  // The settings of one model diagram (a service of its Diagram) and, in the "Diagram" option
  // group, the defaults new diagrams start with. The diagram part (IDiagramOptions) is edited on the
  // General tab, the rest (skin, property details, shape width, highlighting, collapsed navigation
  // properties) on the Notation tab. Every change raises PropertyChanged; between BeginInit and
  // EndInit the object is not initialized, and EndInit raises Initialized.
  [Serializable]
  public class EdDiagramOptions : IDiagramOptions, INotifyPropertyChanged, ISupportInitializeNotification, ICloneable
  {
    private Color backgroundColor = SystemColors.Window;
    private bool gridEnabled = true;
    private int gridStep = 10;
    private bool autoScale = true;
    private bool preserveRouting;
    private SkinType skinType = SkinType.Default;
    private bool selectionBasedHighlighting = true;
    private bool enableMultipleSelectionBasedHighlighting;
    private bool navigationPropertiesCollapsed;
    private int shapeWidth = 150;
    private PropertyDetails propertyDetails = PropertyDetails.NameAndType;
    [NonSerialized]
    private int initCount;

    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    [field: NonSerialized]
    public event EventHandler Initialized;

    private void Set<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      field = value;
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    [XmlIgnore]
    public Color BackgroundColor
    {
      get { return backgroundColor; }
      set { Set(ref backgroundColor, value, "BackgroundColor"); }
    }

    // The background color as invariant text, for the XML form of the options.
    [XmlElement("BackgroundColor"), Browsable(false)]
    public string BackgroundColorText
    {
      get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(BackgroundColor); }
      set { BackgroundColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(value); }
    }

    public bool GridEnabled
    {
      get { return gridEnabled; }
      set { Set(ref gridEnabled, value, "GridEnabled"); }
    }

    public int GridStep
    {
      get { return gridStep; }
      set { Set(ref gridStep, value, "GridStep"); }
    }

    public bool AutoScale
    {
      get { return autoScale; }
      set { Set(ref autoScale, value, "AutoScale"); }
    }

    public bool PreserveRouting
    {
      get { return preserveRouting; }
      set { Set(ref preserveRouting, value, "PreserveRouting"); }
    }

    public SkinType SkinType
    {
      get { return skinType; }
      set { Set(ref skinType, value, "SkinType"); }
    }

    public bool SelectionBasedHighlighting
    {
      get { return selectionBasedHighlighting; }
      set { Set(ref selectionBasedHighlighting, value, "SelectionBasedHighlighting"); }
    }

    public bool EnableMultipleSelectionBasedHighlighting
    {
      get { return enableMultipleSelectionBasedHighlighting; }
      set { Set(ref enableMultipleSelectionBasedHighlighting, value, "EnableMultipleSelectionBasedHighlighting"); }
    }

    public bool NavigationPropertiesCollapsed
    {
      get { return navigationPropertiesCollapsed; }
      set { Set(ref navigationPropertiesCollapsed, value, "NavigationPropertiesCollapsed"); }
    }

    public int ShapeWidth
    {
      get { return shapeWidth; }
      set { Set(ref shapeWidth, value, "ShapeWidth"); }
    }

    public PropertyDetails PropertyDetails
    {
      get { return propertyDetails; }
      set { Set(ref propertyDetails, value, "PropertyDetails"); }
    }

    [XmlIgnore, Browsable(false)]
    public bool IsInitialized
    {
      get { return initCount == 0; }
    }

    public void BeginInit()
    {
      initCount++;
    }

    public void EndInit()
    {
      if (initCount == 0 || --initCount > 0)
        return;
      EventHandler handler = Initialized;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    // The General tab's settings.
    public void AssignDiagramOptions(EdDiagramOptions options)
    {
      BackgroundColor = options.BackgroundColor;
      GridEnabled = options.GridEnabled;
      GridStep = options.GridStep;
      AutoScale = options.AutoScale;
      PreserveRouting = options.PreserveRouting;
    }

    // The Notation tab's settings.
    public void AssignNotationOptions(EdDiagramOptions options)
    {
      SkinType = options.SkinType;
      PropertyDetails = options.PropertyDetails;
      ShapeWidth = options.ShapeWidth;
      NavigationPropertiesCollapsed = options.NavigationPropertiesCollapsed;
      SelectionBasedHighlighting = options.SelectionBasedHighlighting;
      EnableMultipleSelectionBasedHighlighting = options.EnableMultipleSelectionBasedHighlighting;
    }

    // All settings, as one initialization: listeners see the single changes, then Initialized.
    public void AssignFrom(EdDiagramOptions options)
    {
      BeginInit();
      try
      {
        AssignDiagramOptions(options);
        AssignNotationOptions(options);
      }
      finally
      {
        EndInit();
      }
    }

    // A copy without this object's listeners.
    public object Clone()
    {
      EdDiagramOptions clone = (EdDiagramOptions)MemberwiseClone();
      clone.PropertyChanged = null;
      clone.Initialized = null;
      clone.initCount = 0;
      return clone;
    }
  }
}
