using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  // A shell tool window shown in one of the IDE's tool window frames. The frame is the IDE's (found by the
  // window id, the GUID of the package's tool window pane); the control comes from the owning module.
  public class VsToolWindow : IToolWindow
  {
    // The frame modes of VSFPROPID_FrameMode.
    public enum FRAMEMODE
    {
      Dock = 0,
      Float = 1,
      MdiChild = 2,
      FloatOnly = 3,
    }

    private readonly IVsServiceProvider serviceProvider;
    private readonly Guid moduleId;
    private readonly Guid id;
    private readonly Image icon;
    private string caption;
    private IVsWindowFrame frame;
    private Control hostedControl;
    private object selectedObject;
    private ICollection selectedObjects;

    public VsToolWindow(IVsServiceProvider serviceProvider, Guid moduleId, Guid id, string caption, Image icon)
    {
      this.serviceProvider = serviceProvider;
      this.moduleId = moduleId;
      this.id = id;
      this.caption = caption;
      this.icon = icon;
    }

    public Guid Id { get { return id; } }
    public Guid ModuleId { get { return moduleId; } }
    public Image Icon { get { return icon; } }
    public IHelpContext HelpContext { get; set; }
    public bool AutoHides { get; set; }
    public bool Linkable { get; set; }

    // The IDE's frame of this window, created on first use.
    public IVsWindowFrame Frame
    {
      get
      {
        if (frame == null && serviceProvider != null)
        {
          IVsUIShell shell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
          if (shell != null)
          {
            Guid windowId = id;
            IVsWindowFrame found;
            // FTW_fForceCreate makes the IDE create the frame if none exists. On failure the field
            // stays null, and the next read tries again.
            if (shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref windowId, out found) == VSConstants.S_OK)
              frame = found;
          }
        }
        return frame;
      }
    }

    public bool IsMDIChild
    {
      get { return GetFrameMode() == FRAMEMODE.MdiChild; }
    }

    public bool IsFloating
    {
      get
      {
        FRAMEMODE mode = GetFrameMode();
        return mode == FRAMEMODE.Float || mode == FRAMEMODE.FloatOnly;
      }
    }

    /// <summary>
    /// Reads only the cached frame and never creates it. Without a frame or a readable mode it
    /// reports Dock, so IsMDIChild and IsFloating are false.
    /// </summary>
    private FRAMEMODE GetFrameMode()
    {
      object mode;
      if (frame == null || frame.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out mode) != VSConstants.S_OK || mode == null)
        return FRAMEMODE.Dock;
      // Convert rather than a cast, so any boxed integer type converts.
      return (FRAMEMODE)Convert.ToInt32(mode);
    }

    public string Caption
    {
      get { return caption; }
      set
      {
        // Always stored, but pushed to the frame only if the frame already exists.
        caption = value;
        if (frame != null)
          frame.SetProperty((int)__VSFPROPID.VSFPROPID_Caption, value);
      }
    }

    public string FullCaption
    {
      get { return Caption; }
      set { Caption = value; }
    }

    public virtual bool IsControlCreated
    {
      get { return hostedControl != null; }
    }

    // The module's control for this window; the IDE's pane shows it.
    public virtual Control HostedControl
    {
      get
      {
        // Created once. It stays null, and is retried on the next read, when there is no module
        // id, the module does not load or the module returns no Control.
        if (hostedControl == null && moduleId != Guid.Empty)
        {
          IModule module = ServiceManager.Modules.LoadModule(moduleId);
          if (module != null)
          {
            hostedControl = module.CreateToolWindowControl(id) as Control;
            IToolWindowControl control = hostedControl as IToolWindowControl;
            if (control != null)
              control.Window = this;
            if (hostedControl != null)
              hostedControl.Dock = DockStyle.Fill;
          }
        }
        return hostedControl;
      }
    }

    public bool Visible
    {
      get { return frame != null && frame.IsVisible() == VSConstants.S_OK; }
      set
      {
        // Showing creates the frame if needed without activating it. Hiding never creates a frame.
        if (value)
          ShowNoActivate();
        else if (frame != null)
          frame.Hide();
      }
    }

    // The IDE keeps the window's visibility per context itself; the forced states show or hide the frame.
    public WindowVisibility Visibility
    {
      // Always reports Auto. Setting Auto is ignored.
      get { return WindowVisibility.Auto; }
      set
      {
        if (value == WindowVisibility.Always)
          Visible = true;
        else if (value == WindowVisibility.Never)
          Visible = false;
      }
    }

    public object SelectedObject
    {
      get { return selectedObject; }
      set
      {
        selectedObject = value;
        // Both fields are kept in step: one object becomes a one-element collection, and null
        // clears both.
        selectedObjects = value == null ? null : new object[] { value };
        // The cached frame is passed as it is and may still be null.
        VsPropertyBrowserService.UpdateSelectionContainer(frame, selectedObjects);
      }
    }

    public ICollection SelectedObjects
    {
      get { return selectedObjects; }
      set
      {
        selectedObjects = value;
        // The first element becomes SelectedObject. A null or empty collection leaves it null.
        selectedObject = null;
        if (value != null)
          foreach (object o in value)
          {
            selectedObject = o;
            break;
          }
        VsPropertyBrowserService.UpdateSelectionContainer(frame, selectedObjects);
      }
    }

    public void Activate()
    {
      IVsWindowFrame f = Frame;
      if (f != null)
        f.Show();
    }

    public void ShowNoActivate()
    {
      IVsWindowFrame f = Frame;
      if (f != null)
        f.ShowNoActivate();
    }

    public void Close()
    {
      // Closes without saving. A window whose frame was never created is left alone.
      if (frame != null)
        frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
    }

    public void Dispose()
    {
      // Only the hosted control is disposed. The frame is dropped, not closed, and the next
      // HostedControl read creates a new control.
      if (hostedControl != null)
      {
        hostedControl.Dispose();
        hostedControl = null;
      }
      frame = null;
    }
  }
}
