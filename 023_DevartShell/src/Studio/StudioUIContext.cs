/*
 * Adds a UI context that flags its studio tool window while the base class changes that window's
 * visibility. Also adds a contexts service that creates these contexts and uses the main form's
 * BarManager, or a private one when no main form service exists.
 */
using System;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using XtraBars = DevExpress.XtraBars;

namespace Devart.Shell.Studio {
  internal class StudioUIContext : UIContext {

    public StudioUIContext(UIContextCollection collection, string name, Guid id) : base (collection, name, id) {}

    protected override void ChangeToolWindowVisibility(IToolWindow toolWnd, bool show) {
      ((StudioToolWindow)toolWnd).InnerVisibleChanging = true;
      try {
        base.ChangeToolWindowVisibility(toolWnd, show);
      }
      finally {
        ((StudioToolWindow)toolWnd).InnerVisibleChanging = false;
      }
    }
  }  

  internal class StudioUIContextsService : UIContextsServiceCacheable {

    #region Initialization

    protected override void Initialize() {
      base.Initialize();

      IMainForm mainForm = ServiceManager.GetService(typeof(IMainForm)) as IMainForm;
      // Shares the main form's bar manager when there is one; otherwise a standalone manager with
      // menu animation off is used.
      if (mainForm != null)
        barManager = (XtraBars.BarManager)mainForm.BarManager;
      else {
        barManager = new XtraBars.BarManager();
        barManager.MenuAnimationType = XtraBars.AnimationType.None;
      }
    }

    #endregion

    #region Internal

    internal override IUIContext CreateContext(UIContextCollection collection, string name, Guid id) {
      return new StudioUIContext(collection, name, id);
    }

    #endregion

  }

}
