#if !BUILD_ON_MONO
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraTab;

namespace DevExpress.XtraLayout.Helpers {
  public class LayoutGroupAppearance: LayoutPageAppearance {
    DevExpress.Utils.AppearanceObject groupAppearanceCore;
    DevExpress.Utils.AppearanceObject appearanceItemCaptionCore;

    public LayoutGroupAppearance()
      : base() {
    }

    public AppearanceObject AppearanceGroup {
      get {
        if(this.groupAppearanceCore == null) {
          this.groupAppearanceCore = new AppearanceObject();
        }
        return this.groupAppearanceCore; 
      }
      set {
        if(this.groupAppearanceCore == value) return;
        SetAppearanceCore(ref groupAppearanceCore, value);
      }
    }

    public AppearanceObject AppearanceItemCaption {
      get {
        if(this.appearanceItemCaptionCore == null) {
          this.appearanceItemCaptionCore = new AppearanceObject();
        }
        return this.appearanceItemCaptionCore; 
      }
      set {
        if(this.appearanceItemCaptionCore == value) return;
        SetAppearanceCore(ref appearanceItemCaptionCore, value);
      }
    }

    public override void Dispose() {
      if(this.groupAppearanceCore != null) {
        AppearanceGroup.Dispose();
        this.groupAppearanceCore = null;
      }
      if(this.appearanceItemCaptionCore != null) {
        AppearanceItemCaption.Dispose();
        this.appearanceItemCaptionCore = null;
      }
      base.Dispose();
    }

    private void SetAppearanceCore(ref AppearanceObject appearance, AppearanceObject value) {
      if(appearance != null) {
        appearance.Dispose();
      }
      appearance = value;
    }
  }
}
#endif
