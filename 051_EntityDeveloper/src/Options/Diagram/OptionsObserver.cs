/*
 * Keeps one open diagram in step with its own document option set and with the global "Diagram"
 * option group. The constructor subscribes to three event sources and applies the skin, and Close
 * removes those subscriptions and drops the references. Cheap changes take effect at once:
 * repaint, grid settings on layer models, routing mode and wheel scale. Changes that need the
 * model rebound are only marked in the shared state flags. RefreshDiagram acts on those flags once
 * the document options are initialized, then clears them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Devart.Diagram;
using Devart.Shell;

namespace EntityDeveloper.Options.Diagram
{
  // this observer listen for changes in document's options and then updates the diagram or view if needed
  internal class OptionsObserver : IOptionsObserver
  {
    /// <summary>
    /// Both references are set to null by Close, so the handlers below are only meant to run while
    /// their subscriptions are live.
    /// </summary>
    private EdDiagramOptions documentOptions;
    private Devart.Diagram.Diagram diagram;

    /// <summary>
    /// Flags gathered by DocumentOptionsChanged and ApplyGridOptions; RefreshDiagram reads them and
    /// always resets them to None.
    /// </summary>
    private State state;
    
    #region Close

    /// <summary>
    /// The null checks on the two fields make a repeated call skip those unsubscriptions; the
    /// global options handler is removed whenever ServiceManager.Options exists.
    /// </summary>
    public void Close()
    {
      if (documentOptions != null)
      {
        documentOptions.Initialized -= DocumentOptionsInitialized;
        documentOptions.PropertyChanged -= DocumentOptionsChanged;
        documentOptions = null;
      }

      if (diagram != null)
      {
        diagram.Options.Changed -= DiagramOptionsChanged;
      }

      if (ServiceManager.Options != null)
      {
        ServiceManager.Options.OptionsChanged -= Options_OptionsChanged;
      }

      diagram = null;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Neither argument is checked, so a null diagram or options object fails at its first use;
    /// ServiceManager.Options must also be non-null here, unlike in Close.
    /// </summary>
    public OptionsObserver(Devart.Diagram.Diagram diagram, EdDiagramOptions options)
    {
      this.diagram = diagram;
      diagram.Options.Changed += DiagramOptionsChanged;

      documentOptions = options;
      documentOptions.Initialized += DocumentOptionsInitialized;
      documentOptions.PropertyChanged += DocumentOptionsChanged;

      ServiceManager.Options.OptionsChanged += Options_OptionsChanged;

      // Applies the document's skin straight away instead of waiting for a SkinType change event.
      ApplySkin();
    }

    #endregion
    
    #region Modification of options
    
    /// <summary>
    /// Removes the old ShapeSkin service before adding one, so only one is registered; Classic and
    /// Simple map to their own skins, and any other value gets DefaultSkin.
    /// </summary>
    private void ApplySkin()
    {
      diagram.ViewService.RemoveService(typeof(ShapeSkin));

      switch (documentOptions.SkinType)
      {
        case SkinType.Classic:
          diagram.ViewService.AddService(typeof(ShapeSkin), ShapeSkin.ClassicSkin);
          break;
        case SkinType.Simple:
          diagram.ViewService.AddService(typeof(ShapeSkin), ShapeSkin.SimpleSkin);
          break;
        default:
          diagram.ViewService.AddService(typeof(ShapeSkin), ShapeSkin.DefaultSkin);
          break;
      }
    }

    private void ApplyGridOptions()
    {
      // Grid is set only around UpdateContainers, the one place that reads it, and cleared after
      // so it cannot leak into later visits.
      SetState(State.Grid, true);
      UpdateContainers();
      SetState(State.Grid, false);
    }

    private void DocumentOptionsChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Swapping the skin service alone does not rebuild existing shapes, so the change is also
        // marked Critical for RefreshDiagram.
        case "SkinType":
          ApplySkin();
          SetState(State.Critical, true);
          break;
        case "NavigationPropertiesCollapsed":
          SetState(State.Critical, true);
          break;
        case "PropertyDetails":
          SetState(State.Critical, true);
          break;

        // A background change only needs a repaint and does not mark Critical.
        case "BackgroundColor":
          diagram.ControllerService.RootController.Refresh();
          break;

        case "GridEnabled":
        case "GridStep":
          ApplyGridOptions();
          break;

        case "PreserveRouting":
          UpdateRoutingMode();
          break;
      }
      // While options are still being initialized, Critical stays set and the refresh is deferred.
      // Example: if SkinType changes during loading, the skin service is swapped at once, but the
      // rebinding waits until Initialized fires DocumentOptionsInitialized.
      if (!documentOptions.IsInitialized)
        return;

      RefreshDiagram();
    }

    private void DocumentOptionsInitialized(object sender, EventArgs e)
    {
      RefreshDiagram();
    }

    /// <summary>
    /// Mirrors the page margins into header and footer margins. For example, TopLeftMargins.Height
    /// 20 with HeaderMargin 10 sets HeaderMargin to 20; equal values are not rewritten.
    /// </summary>
    private void DiagramOptionsChanged(object sender, OptionsChangeEventArgs eventArgs)
    {      
      switch (eventArgs.OptionsGroup)
        {
          case DiagramOptionsGroup.PageOptions:
            PageOptions pageOptions = diagram.Options.PageOptions;
            if (pageOptions.HeaderMargin != pageOptions.TopLeftMargins.Height)
            {
              pageOptions.HeaderMargin = pageOptions.TopLeftMargins.Height;
            }
            if (pageOptions.FooterMargin != pageOptions.BottomRightMargins.Height)
            {
              pageOptions.FooterMargin = pageOptions.BottomRightMargins.Height;
            }
            break;
        }
    }

    /// <summary>
    /// Does nothing when there is no root model. The try/finally makes sure EndUpdate closes the
    /// update batch even if the visit throws.
    /// </summary>
    private void UpdateContainers()
    {
      if (diagram.ModelService.RootModel == null)
        return;

      diagram.ControllerService.BeginUpdate();

      try
      {
        IRootModel root = diagram.ModelService.RootModel;

        TreeVisitor.Visit(root, delegate(IModel child)
        {
          if (child is ILayerModel)
          {
            // Only ILayerModel nodes receive the grid values, GridStep wrapped in a Dimension, and
            // only while the Grid flag is set.
            if (IsInState(State.Grid))
            {
              ((ILayerModel) child).GridEnabled = documentOptions.GridEnabled;
              ((ILayerModel) child).GridSize = new Devart.Diagram.Dimension(documentOptions.GridStep);
            }
            return true;
          }
          return false;
        });
      }
      finally
      {
        diagram.ControllerService.EndUpdate();
      }
    }

    #endregion
    
    #region Update

    private void UpdateRoutingMode()
    {
      diagram.ControllerService.LayoutService.Router.PreserveRouteMode = 
        documentOptions.PreserveRouting;
    }

    /// <summary>
    /// When Critical is set, this detaches the model binding, clears OutPort on links that are
    /// direct children of the root, rebinds, and raises CriticalOptionChanged. Otherwise it only
    /// reapplies the routing mode.
    /// </summary>
    private void RefreshDiagram()
    {
      if (IsInState(State.Critical))
      {
        IRootModel root = diagram.ModelService.RootModel;
        if (root != null)
        {
          diagram.ModelService.RemoveModelBinding();
          foreach (IModel child in root.Children)
          {
            ILinkModel link = child as ILinkModel;
            if (link != null)
            {
              link.OutPort = null;
            }
          }
          diagram.ModelService.RestoreModelBinding();
        }

        if (CriticalOptionChanged != null)
        {
          CriticalOptionChanged(this, EventArgs.Empty);
        }
      }
      else
      {
        UpdateRoutingMode();
      }

      state = State.None;
    }

    #endregion
    
    #region State handling
    
    /// <summary>
    /// True only if every bit in checkState is set. For example, state Critical|Grid (3) checked
    /// against Grid (2) gives 3 &amp; 2 = 2, so the result is true.
    /// </summary>
    private bool IsInState(State checkState)
    {
      return (state & checkState) == checkState;
    }

    /// <summary>
    /// Sets or clears only the given bits; other flags keep their values.
    /// </summary>
    private void SetState(State setState, bool value)
    {
      if (value)
      {
        state |= setState;
      }
      else
      {
        state &= ~setState;
      }
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Raised only from RefreshDiagram, after a Critical change has rebound the model.
    /// </summary>
    public event EventHandler CriticalOptionChanged;

    #endregion
    
    /// <summary>
    /// Marked Flags so Critical and Grid can be held at the same time in one field.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [Flags]
    private enum State
    {
      None = 0,
      Critical = 1 << 0,
      Grid = 1 << 1
    }

    /// <summary>
    /// Reacts only to the "Diagram" group. It copies WheelScale from that group's view options into
    /// this diagram, writing only when the values differ. The direct cast throws if the group is of
    /// another type.
    /// </summary>
    private void Options_OptionsChanged(string optionGroupId)
    {
      if (optionGroupId == "Diagram")
      {
        EdDiagramOptionsGroup group = (EdDiagramOptionsGroup)ServiceManager.Options.GetOptionGroup(optionGroupId);

        if (diagram.Options.ViewOptions.WheelScale != group.ViewOptions.WheelScale)
          diagram.Options.ViewOptions.WheelScale = group.ViewOptions.WheelScale;
      }
    }
  }
}
