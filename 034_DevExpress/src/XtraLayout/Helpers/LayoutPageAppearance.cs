#if !BUILD_ON_MONO
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraTab;

namespace DevExpress.XtraLayout.Helpers {
  public class LayoutPageAppearance: PageAppearance {
    List<AppearanceObject> appList = new List<AppearanceObject>();

    protected override AppearanceObject CreateAppearance(bool suppressNotifications, AppearanceObject parent) {
      if(suppressNotifications) return new AppearanceObject(parent);
      AppearanceObject res = new AppearanceObject();
      AppearanceObject result = new AppearanceObject(this, res);
      appList.Add(res);
      result.Changed += new EventHandler(OnApperanceChanged);
      return result;
    }

    public override void Dispose() {
			if(appList != null) {
				foreach(AppearanceObject app in appList) app.Dispose();
				appList.Clear();
				appList = null;
			}
      base.Dispose();
    }

    [XtraSerializableProperty(XtraSerializationVisibility.Hidden)]
    public override AppearanceObject Header {
      get { return base.Header; }
    }

    [XtraSerializableProperty(XtraSerializationVisibility.Hidden)]
    public override AppearanceObject HeaderActive {
      get { return base.HeaderActive; }
    }

    [XtraSerializableProperty(XtraSerializationVisibility.Hidden)]
    public override AppearanceObject HeaderDisabled {
      get { return base.HeaderDisabled; }
    }

    [XtraSerializableProperty(XtraSerializationVisibility.Hidden)]
    public override AppearanceObject HeaderHotTracked {
      get { return base.HeaderHotTracked; }
    }

    [XtraSerializableProperty(XtraSerializationVisibility.Hidden)]
    public override AppearanceObject PageClient {
      get { return base.PageClient; }
    }

    #region HIDE

    bool ShouldSerializeHeader() { return Header != null && Header.ShouldSerialize(); }
    bool ShouldSerializeHeaderActive() { return HeaderActive != null && HeaderActive.ShouldSerialize(); }
    bool ShouldSerializeHeaderDisabled() { return HeaderDisabled != null && HeaderDisabled.ShouldSerialize(); }
    bool ShouldSerializeHeaderHotTracked() { return HeaderHotTracked != null && HeaderHotTracked.ShouldSerialize(); }
    bool ShouldSerializePageClient() { return PageClient != null && PageClient.ShouldSerialize(); }
    public override string ToString() {
      return "Appearance";
    }
    #endregion
  }
}
#endif
