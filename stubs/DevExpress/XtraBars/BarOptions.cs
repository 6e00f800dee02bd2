// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public class BarOptions
  {
    readonly Bar bar;
    bool useWholeRow, drawSizeGrip;

    internal BarOptions(Bar bar)
    {
      this.bar = bar;
    }

    public bool AllowQuickCustomization { get; set; } = true;
    public bool DisableClose { get; set; }
    public bool DisableCustomization { get; set; }
    public bool DrawDragBorder { get; set; } = true;
    public bool Hidden { get; set; }
    public bool AllowDelete { get; set; }
    public bool AllowRename { get; set; }
    public bool RotateWhenVertical { get; set; } = true;

    public bool UseWholeRow
    {
      get { return useWholeRow; }
      set { useWholeRow = value; bar.OptionsChanged(); }
    }

    public bool MultiLine { get; set; }

    public bool DrawSizeGrip
    {
      get { return drawSizeGrip; }
      set { drawSizeGrip = value; bar.OptionsChanged(); }
    }
  }
}
