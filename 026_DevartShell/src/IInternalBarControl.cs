using System;
using DevExpress.XtraBars;

namespace Devart.Shell
{
  /// <summary>
  /// Describes the UI element(CommandBarButton or CommandBarPopup in VS)
  /// </summary>
  internal interface IInternalBarControl: ICommandBarControl
  {
    /// <summary>
    /// Gets value indicating whether the object is created already
    /// </summary>
    bool IsCreated
    {
      get;
    }

    LinkPersistInfo LinkPersistInfo
    {
      get;
      set;
    }

    BarItemLink BarItemLink
    {
      get;
      set;
    }

    /// <summary>
    /// Null until the bar item exists; IsCreated and BarItemCreated report when it does.
    /// </summary>
    BarItem BarItem { get; }

    event EventHandler BarItemCreated;

    void SetBeginGroup(bool value);

    void PrepareForUpdate();
    /// <summary>
    /// byDefault selects the default state instead of querying the command.
    /// </summary>
    void UpdateState(bool byDefault);
  }
  #region IInternalCommandBar
  /// <summary>
  /// Describes the ICommandBar for VS
  /// </summary>
  internal interface IInternalCommandBar: ICommandBar
  {
    BarManager BarManager { get; }

    LinksInfo LinksPersistInfo { get; }
    BarItemLinkCollection BarItemLinks { get; }
    object NativeItem { get; }

    /// <summary>
    /// Status and invoke are routed through the owning bar so it can resolve the control's command.
    /// </summary>
    CommandStatus UpdateCommand(ICommandBarControl control);
    CommandStatus InvokeCommand(ICommandBarControl control);

    void CreateControls();
    void UpdateControls();
    void OnItemClicked(IInternalBarControl control);
    /// <summary>
    /// Setting cancelPopup to true stops the popup from opening.
    /// </summary>
    void OnBeforePopup(ref bool cancelPopup);

    event System.EventHandler ItemClicked;
  }
  #endregion
}
