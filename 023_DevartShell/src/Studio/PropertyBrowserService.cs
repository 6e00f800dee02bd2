/*
 * Keeps the property-browser selection in a single list and replaces it only through
 * SetSelectedObjects. After each change it refreshes the tool window if its control exists, then
 * raises SelectionChanged with the new and previous selections. SelectableListFilter subscribers
 * can hide components from the window's component list or change their type text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;


using Devart.Shell.Controls;

namespace Devart.Shell.Studio
{
  internal class PropertyBrowserService : IPropertyBrowserService
  {
    private IToolWindow window;
    /// <summary>
    /// SelectedObjects returns this same instance, so it is cleared and refilled rather than
    /// replaced; the reference check in SetSelectedObjects relies on that.
    /// </summary>
    private ArrayList selectedObjects;
    private bool allowShowDescription;

    public PropertyBrowserService()
    {
      allowShowDescription = true;
      window = ServiceManager.Windows.FindToolWindow(ToolWindows.PropertyBrowser);
      selectedObjects = new ArrayList();
    }

    /// <summary>
    /// With no subscribers every component is shown with a null type name. Otherwise the full type
    /// name is offered, and the event arguments decide visibility and the final text.
    /// </summary>
    internal bool OnComponentListFilter(IComponent component, out string typeName)
    {
      typeName = null;

      if (SelectableListFilter != null)
      {
        typeName = component.GetType().FullName;

        IDesignerHost designer_host = null;
        IServiceProvider service_provider = component.Site;
        if (service_provider != null)
          designer_host = service_provider.GetService(typeof(IDesignerHost)) as IDesignerHost;

        SelectableListFilterEventArgs arg = new SelectableListFilterEventArgs(designer_host, component, typeName);
        SelectableListFilter(this, arg);

        if (!arg.Display)
          return false;

        typeName = arg.TypeName;
      }

      return true;
    }

    /// <summary>
    /// Unless forced, nothing happens if the selection is this list itself, or if one object is
    /// stored and the new selection is that object or a one-item list holding it. For example, with
    /// [a] stored, setting [a] raises no event.
    /// </summary>
    private void SetSelectedObjects(object selection, bool addAsCollection, bool force)
    {
      if (!force)
      {
        if (addAsCollection && object.ReferenceEquals(selectedObjects, selection))
          return;

        if (selectedObjects.Count == 1)
        {
          if (selectedObjects[0] == selection)
            return;

          IList list = selection as IList;
          if (list != null && list.Count == 1 && list[0] == selectedObjects[0])
            return;
        }
      }

      // Copied before clearing so SelectionChanged receives the previous selection.
      ICollection old_selection = selectedObjects.Clone() as ICollection;
      selectedObjects.Clear();

      if (selection != null)
      {
        if (addAsCollection)
          selectedObjects.AddRange(selection as ICollection);
        else
          selectedObjects.Add(selection);
      }

      if (null != window && window.IsControlCreated)
        ((PropertyBrowserControl)window.HostedControl).UpdateControls();

      if (SelectionChanged != null)
        SelectionChanged(selectedObjects, old_selection);
    }

    public event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;

    public bool AllowShowDescription
    {
      get
      {
        return allowShowDescription;
      }
      set
      {
        allowShowDescription = value;
      }
    }

    public void ClearSelectedObject()
    {
      SetSelectedObjects(null, false, false);
    }

    public void UpdateSelectedObject(bool force)
    {
      object selection = null;

      IWindow active_window = ServiceManager.Windows.ActiveWindow;

      if (active_window != null)
      {
        // When the browser window itself is active, a copy is passed. Passing the list itself
        // would either hit the reference check or be emptied by Clear before AddRange.
        if (object.ReferenceEquals(active_window, window))
          selection = selectedObjects.Clone();
        else
          selection = active_window.SelectedObjects;
      }

      SetSelectedObjects(selection, true, force);
    }

    public object SelectedObject
    {
      get
      {
        if (selectedObjects.Count > 0)
          return selectedObjects[0];

        return null;
      }
      set
      {
        SetSelectedObjects(value, false, false);
      }
    }

    public ICollection SelectedObjects
    {
      get
      {
        return selectedObjects;
      }
      set
      {
        SetSelectedObjects(value, true, false);
      }
    }

    public event BrowseObjectChangedEventHandler SelectionChanged;

    public IWindow Window
    {
      get
      {
        return window;
      }
    }
  }
}
