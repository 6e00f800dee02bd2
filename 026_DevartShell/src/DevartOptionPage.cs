  /*
   * Builds the content of a Tools > Options page from an attribute on the page class and drives
   * its load, apply and discard cycle. The VsDialogPage constructor reads the first
   * OptionsPageControlAttribute and asks it for an IOptionPage, created either directly from a
   * type or through a module's IOptionProvider. Activation loads values once per opening of the
   * dialog, Apply marks the page as applied and saves, and closing discards changes unless Apply
   * ran.
   */
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Reflection;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Devart.Shell.Vs;
  using Devart.Shell;
  
  namespace Devart.Shell
  {
    /// <summary>
    /// The attribute to apply to an instance of VsDialogPage. This contains the page type which must derived directly from
    /// IOptionPage
    /// </summary>
    public class OptionsPageControlAttribute : Attribute
    {
      private Type controlType;
      private Guid moduleId;
      private string pageId;

      public OptionsPageControlAttribute(Type controlType)
      {
        this.controlType = controlType;
      }

      public OptionsPageControlAttribute(string moduleId, string pageId)
      {
        // Parsed when the attribute is constructed; text that is not a valid Guid throws
        // FormatException there.
        this.moduleId = new Guid(moduleId);
        this.pageId = pageId;
      }

      /// <summary>
      /// A type with a public parameterless constructor is instantiated and cast to IOptionPage.
      /// Otherwise the module lookup runs, with moduleId still Guid.Empty if only the type
      /// constructor was used. Returns null when neither path yields a page.
      /// </summary>
      public IOptionPage GetControl()
      {
        if (controlType != null)
        {
          ConstructorInfo ctor = controlType.GetConstructor(Type.EmptyTypes);
          if (ctor != null)
            return (IOptionPage) ctor.Invoke(null);
        }

        IOptionProvider optionProvider = ServiceManager.Modules.LoadModule(moduleId) as IOptionProvider;
        if (optionProvider != null)
          return optionProvider.CreateOptionPage(pageId);

        return null;
      }
    }

    /// <summary>
    /// Represents a custom page that will be displayed in Tools-&gt;Options Dialog
    /// </summary>
    public class VsDialogPage :  DialogPage
    {
      bool isInitialized = false;
      bool applied = false;
      protected IOptionPage control;

      public VsDialogPage()
      {
        // pretty ugly thing but I know no other workaround.

        // Obtains the first OptionPageControlAttribute of this class and then gets the type to be instanciated
        // from there
        Type t = this.GetType();
        // Inherited attributes are included; if there are none, control stays null.
        object[] attributes = t.GetCustomAttributes(typeof(OptionsPageControlAttribute), true);
        if (attributes.Length != 0)
          control = (attributes[0] as OptionsPageControlAttribute).GetControl();
      }

      protected override void OnActivate(CancelEventArgs e)
      {
        bool firstLoad = !isInitialized;
        if (!isInitialized)
        {
          // Loads stored values into the controls only on the first activation since the last
          // close, so switching between pages keeps unsaved edits.
          control.LoadToControls();
          isInitialized = true;
          applied = false;
        }

        // Font scaling runs on every activation, not just the first.
        IScalableControl scalableControl = control as IScalableControl;
        if (scalableControl != null)
          scalableControl.PerformFontScaling();

        if (firstLoad)
        {
          // A pending navigation request is honoured only on first load, and only when its page id
          // equals this class's GUID.
          if (Devart.Shell.Vs.VsOptionService.PageIdToNavigate == this.GetType().GUID)
          {
            try
            {
              control.NavigateToItem(Devart.Shell.Vs.VsOptionService.ItemToNavigate);
            }
            finally
            {
              // Cleared in finally, so the request is used once even if NavigateToItem throws.
              Devart.Shell.Vs.VsOptionService.PageIdToNavigate = Guid.Empty;
              Devart.Shell.Vs.VsOptionService.ItemToNavigate = null;
            }
          }
        }
      }

      protected override void OnClosed(EventArgs e)
      {
        // Unapplied edits are dropped, and resetting isInitialized makes the next activation
        // reload stored values.
        if (!applied && control != null)
          control.DiscardChanges();
        isInitialized = false;
      }

      protected override void OnDeactivate(CancelEventArgs e)
      {
      }

      protected override void OnApply(DialogPage.PageApplyEventArgs e)
      {
        applied = true;

        // ValidateChildren raises validation on the child controls before ApplyChanges is called.
        UserControl uc = control as UserControl;
        if (uc != null)
          uc.ValidateChildren();
        control.ApplyChanges();
        base.OnApply(e);
      }

      protected override IWin32Window Window
      {
        get
        {
          // The control must also implement IWin32Window, or this cast throws.
          return (System.Windows.Forms.IWin32Window)control;
        }
      }
    }
 }
