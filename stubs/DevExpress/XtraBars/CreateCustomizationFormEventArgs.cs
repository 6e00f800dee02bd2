// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using DevExpress.XtraBars.Customization;

namespace DevExpress.XtraBars
{
  public class CreateCustomizationFormEventArgs : EventArgs
  {
    public CustomizationForm CustomizationForm { get; set; }
  }

  public delegate void CreateCustomizationFormEventHandler(object sender, CreateCustomizationFormEventArgs e);
}
