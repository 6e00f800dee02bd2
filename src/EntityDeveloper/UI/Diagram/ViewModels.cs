using System.Drawing;
using Devart.Diagram;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  // The box of a class, complex type or enum type on a diagram. Children[0] is the list of its
  // member rows; it can be collapsed down to its header (FixedHeight).
  public abstract class ShapeObjectVwModel : Model, ICollapsableModel, ILinkableModel, IOidHolder
  {
    private Oid oid;
    private bool isCollapsed;
    private Dimension fixedHeight = new Dimension(35);

    protected ShapeObjectVwModel()
    {
      Size = new SizeD(150, 100, MeasurementUnits.PixelUnit);
      AddChild(new PropertiesVwModel());
    }

    public Oid Oid
    {
      get { return oid; }
      set
      {
        BeginUpdate(new ModelChange("Oid", oid, value));
        oid = value;
        EndUpdate();
      }
    }

    public PropertiesVwModel Properties
    {
      get { return Children.Count > 0 ? Children[0] as PropertiesVwModel : null; }
    }

    public bool IsCollapsed { get { return isCollapsed; } set { Set(ref isCollapsed, value, "IsCollapsed"); } }

    public Dimension FixedHeight { get { return fixedHeight; } set { Set(ref fixedHeight, value, "FixedHeight"); } }

    // A shape read back from a stored diagram gets its stored member list in place of the empty one
    // its constructor made (the first child).
    public override void OnDeserialize()
    {
      if (Children.Count > 0 && Children[0] is PropertiesVwModel)
        RemoveChild(Children[0], false);
      base.OnDeserialize();
    }
  }

  // The member rows (properties or enum members) of a shape.
  public class PropertiesVwModel : Model
  {
  }

  // The navigation property rows of a class or complex type shape, kept apart from the properties.
  public class RelationPropertiesVwModel : Model
  {
  }

  public class PropertyVwModel : PropertyVwModelBase
  {
    public PropertyVwModel() { }
    public PropertyVwModel(Oid oid) : base(oid) { }
  }

  public class EnumTypeVwModel : ShapeObjectVwModel
  {
    public EnumTypeVwModel() { }
    public EnumTypeVwModel(Oid oid) : this() { Oid = oid; }
  }

  public class EnumTypeMemberVwModel : PropertyVwModelBase
  {
    public EnumTypeMemberVwModel() { }
    public EnumTypeMemberVwModel(Oid oid) : base(oid) { }
  }

  // A connector between two shapes that stands for a domain object (an association or an
  // inheritance).
  public abstract class DomainLinkVwModel : Model, ILinkModel, IOidHolder
  {
    private Oid oid;
    private IModel inModel, outModel, inPort, outPort;

    protected DomainLinkVwModel() { }
    protected DomainLinkVwModel(Oid oid) { this.oid = oid; }

    public Oid Oid
    {
      get { return oid; }
      set
      {
        BeginUpdate(new ModelChange("Oid", oid, value));
        oid = value;
        EndUpdate();
      }
    }

    public IModel InModel { get { return inModel; } set { Set(ref inModel, value, "InModel"); } }
    public IModel OutModel { get { return outModel; } set { Set(ref outModel, value, "OutModel"); } }
    public IModel InPort { get { return inPort; } set { Set(ref inPort, value, "InPort"); } }
    public IModel OutPort { get { return outPort; } set { Set(ref outPort, value, "OutPort"); } }
  }

  public class AssociationVwModel : DomainLinkVwModel
  {
    public AssociationVwModel() { }
    public AssociationVwModel(Oid oid) : base(oid) { }
  }

  public class InheritanceVwModel : DomainLinkVwModel
  {
    public InheritanceVwModel() { }
    public InheritanceVwModel(Oid oid) : base(oid) { }
  }

  // A free text note on the diagram, optionally carrying a hyperlink to a web page, file or folder
  // (RelativePath keeps a file link relative to the diagram file).
  public class NoteVwModel : Model, ILinkableModel
  {
    private string text;
    private string hyperlink;
    private string hyperlinkText;
    private string relativePath;
    private Color backgroundColor = NoteController.DefaultBackgroundColor;

    public NoteVwModel()
    {
      Size = new SizeD(150, 80, MeasurementUnits.PixelUnit);
    }

    public string Text { get { return text; } set { Set(ref text, value, "Text"); } }
    public string Hyperlink { get { return hyperlink; } set { Set(ref hyperlink, value, "Hyperlink"); } }
    public string HyperlinkText { get { return hyperlinkText; } set { Set(ref hyperlinkText, value, "HyperlinkText"); } }
    public string RelativePath { get { return relativePath; } set { Set(ref relativePath, value, "RelativePath"); } }
    public Color BackgroundColor { get { return backgroundColor; } set { Set(ref backgroundColor, value, "BackgroundColor"); } }
  }

  // The model stamp: a box showing the model's name on the diagram.
  public class StampVwModel : Model
  {
    public StampVwModel()
    {
      Size = new SizeD(200, 40, MeasurementUnits.PixelUnit);
    }
  }

  // The diagram's root: the canvas every shape and connector of the model lies on.
  public class ContextVwModel : Model, IRootModel, IOidHolder
  {
    private Oid oid;

    public ContextVwModel() { }
    public ContextVwModel(Oid oid) { this.oid = oid; }

    public Oid Oid
    {
      get { return oid; }
      set
      {
        BeginUpdate(new ModelChange("Oid", oid, value));
        oid = value;
        EndUpdate();
      }
    }
  }
}
