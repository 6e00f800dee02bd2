/*
 * View model for a property row, 100×18 pixels by default, carrying the Oid used to look up its
 * domain object; RelationPropertyVwModel adds only constructors.
 */
using Devart.ObjectModel;
using Devart.Diagram;

namespace EntityDeveloper
{
  public abstract class PropertyVwModelBase : Model, IOidHolder
  {
    private Oid oid;

    public PropertyVwModelBase()
    {
      this.Size = new SizeD(100, 18, MeasurementUnits.PixelUnit);
    }

    public PropertyVwModelBase(Oid oid)
      : this()
    {
      this.oid = oid;
    }

    public Oid Oid
    {
      get { return oid; }
      set
      {
        // The change is recorded under "Oid" with its old and new values between BeginUpdate and
        // EndUpdate.
        BeginUpdate(new ModelChange("Oid", oid, value));
        oid = value;
        EndUpdate();
      }
    }
  }

  public class RelationPropertyVwModel : PropertyVwModelBase
  {
    public RelationPropertyVwModel()
      : base()
    {
    }

    public RelationPropertyVwModel(Oid oid)
      : base(oid)
    {
    }
  }
}
