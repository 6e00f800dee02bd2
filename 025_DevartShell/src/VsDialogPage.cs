/*
 * Connects option page controls to the Visual Studio options dialog. An
 * OptionsPageControlAttribute on a VsDialogPage subclass names either a control type with a
 * parameterless constructor or a module Guid and page id, and the page constructor reads the first
 * such attribute, inherited ones included, to create its IOptionPage. The page loads settings into
 * that control on the first activation after each close, applies them on OK, and discards changes
 * when closed without applying.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell;
using Devart.Shell.Vs;

namespace Devart.Shell {
  public class OptionsPageControlAttribute : Attribute {
    public OptionsPageControlAttribute(Type controlType) {
      this.controlType = controlType;
    }
    public OptionsPageControlAttribute(String moduleId, String pageId) {
      // The string is parsed with new Guid, which throws FormatException for malformed text.
      this.moduleId = new Guid(moduleId);
      this.pageId = pageId;
    }

    /// <summary>
    /// Get a instance of control representing and option page.
    /// </summary>
    /// <returns>An instance of control representing and option page.</returns>
    public IOptionPage GetControl() {
      // A control type without a public parameterless constructor falls back to module lookup,
      // where moduleId is Guid.Empty unless the string constructor was used.
      if (controlType != null) {
        System.Reflection.ConstructorInfo ctor = controlType.GetConstructor(Type.EmptyTypes);
        if (ctor != null) {
          return (IOptionPage)ctor.Invoke(null);
        }
      }

      IOptionProvider provider = ServiceManager.Modules.LoadModule(moduleId) as IOptionProvider;
      // Null when the loaded module is not an IOptionProvider.
      if (provider == null) {
        return null;
      }

      return provider.CreateOptionPage(pageId);
    }

    private Type controlType;
    private Guid moduleId;
    private String pageId;
  }

  public class VsDialogPage : Microsoft.VisualStudio.Shell.DialogPage {
    protected override void OnActivate(System.ComponentModel.CancelEventArgs e) {
      // Captured before isInitialized is set below, so navigation runs only on the activation that
      // loaded the settings.
      Boolean firstActivate = !isInitialized;

      if (!isInitialized) {
        control.LoadToControls();
        isInitialized = true;
        applied = false;
      }

      IScalableControl scalable = control as IScalableControl;
      if (scalable != null) {
        // Font scaling runs on every activation, not just the first.
        scalable.PerformFontScaling();
      }

      if (firstActivate && VsOptionService.PageIdToNavigate == this.GetType().GUID) {
        try {
          // The navigation request lives in static VsOptionService fields and is cleared in
          // finally, so it is consumed once even if NavigateToItem throws.
          control.NavigateToItem(VsOptionService.ItemToNavigate);
        } finally {
          VsOptionService.PageIdToNavigate = Guid.Empty;
          VsOptionService.ItemToNavigate = null;
        }
      }
    }

    protected override void OnClosed(EventArgs e) {
      if (!applied && control != null) { control.DiscardChanges(); }
      // Clearing isInitialized makes the next activation reload the settings into the control.
      isInitialized = false;
    }

    protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e) {
    }

    protected override void OnApply(PageApplyEventArgs e) {
      // Set before applying so OnClosed skips DiscardChanges.
      applied = true;
      UserControl usrControl = control as UserControl;
      if (usrControl != null)
        usrControl.ValidateChildren();
      control.ApplyChanges();
      base.OnApply(e);
    }

    protected override IWin32Window Window {
      get { return (IWin32Window)control; }
    }

    public VsDialogPage() {
      Object[] objectAttributes = this.GetType().GetCustomAttributes(typeof(OptionsPageControlAttribute), true); // Inherit
      if (objectAttributes.Length > 0) {
        // control stays null when no attribute is found, and Window then returns null.
        this.control = (objectAttributes[0] as OptionsPageControlAttribute).GetControl();
      }
    }

    private Boolean isInitialized;
    private Boolean applied;
    protected IOptionPage control;
  }
}
