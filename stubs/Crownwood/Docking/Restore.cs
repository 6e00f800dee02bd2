// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Drawing;
using System.Globalization;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
  // Where a content goes back to when shown again; each kind stores its own attributes in XML.
  public class Restore
  {
    public Restore Child { get; set; }

    public virtual void SaveInternalToXml(XmlTextWriter xmlOut)
    {
    }

    public virtual void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
    {
    }
  }

  public class RestoreContent : Restore
  {
  }

  public class RestoreContentState : RestoreContent
  {
    public RestoreContentState()
    {
      State = State.DockRight;
    }

    public RestoreContentState(State state)
    {
      State = state;
    }

    public State State { get; set; }

    public override void SaveInternalToXml(XmlTextWriter xmlOut)
    {
      xmlOut.WriteAttributeString("State", State.ToString());
    }

    public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
    {
      State state;
      if (System.Enum.TryParse(xmlIn.GetAttribute("State"), out state))
        State = state;
    }
  }

  public class RestoreAutoHideState : RestoreContentState
  {
    public RestoreAutoHideState() { }
    public RestoreAutoHideState(State state) : base(state) { }
  }

  public class RestoreAutoHideAffinity : RestoreAutoHideState
  {
  }

  public class RestoreContentDockingAffinity : RestoreContentState
  {
    public RestoreContentDockingAffinity() { }

    public RestoreContentDockingAffinity(State state, int order) : base(state)
    {
      Order = order;
    }

    public int Order { get; set; }

    public override void SaveInternalToXml(XmlTextWriter xmlOut)
    {
      base.SaveInternalToXml(xmlOut);
      xmlOut.WriteAttributeString("Order", Order.ToString(CultureInfo.InvariantCulture));
    }

    public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
    {
      base.LoadInternalFromXml(xmlIn, formatVersion);
      int order;
      if (int.TryParse(xmlIn.GetAttribute("Order"), NumberStyles.Integer, CultureInfo.InvariantCulture, out order))
        Order = order;
    }
  }

  public class RestoreContentFloatingAffinity : RestoreContentState
  {
    public RestoreContentFloatingAffinity() : base(State.Floating) { }

    public RestoreContentFloatingAffinity(Point location, Size size) : base(State.Floating)
    {
      Location = location;
      Size = size;
    }

    public Point Location { get; set; }
    public Size Size { get; set; }

    public override void SaveInternalToXml(XmlTextWriter xmlOut)
    {
      base.SaveInternalToXml(xmlOut);
      xmlOut.WriteAttributeString("Location", ConversionHelper.PointToString(Location));
      xmlOut.WriteAttributeString("Size", ConversionHelper.SizeToString(Size));
    }

    public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
    {
      base.LoadInternalFromXml(xmlIn, formatVersion);
      Location = ConversionHelper.StringToPoint(xmlIn.GetAttribute("Location"));
      Size = ConversionHelper.StringToSize(xmlIn.GetAttribute("Size"));
    }
  }

  public class RestoreZoneAffinity : RestoreContent
  {
  }

  public class RestoreWindowContent : RestoreContent
  {
  }
}
