/*
 * Wraps a single DevExpress Bar that serves as the bar manager's main menu. The constructor
 * creates and configures the bar docked at the top row as a fixed, full-width, multi-line bar. It
 * then adds the bar to the manager, makes it MainMenu and stores it in nativeItem for the base
 * class. The overridden properties forward to that bar. CreateBarControl makes only buttons and
 * popup submenus, and ClearLinks both empties the bar and detaches it as the main menu.
 */
using System;
using DevExpress.XtraBars;
using System.Globalization;

namespace Devart.Shell.Studio
{
  internal sealed class MainMenuBar : CommandBarBase
  {
    public MainMenuBar(DevExpress.XtraBars.BarManager barManager, string name, string displayName, Guid id)
      : base(barManager, CommandBarType.MenuBar, name, displayName, id)
    {
      DevExpress.XtraBars.Bar bar = new DevExpress.XtraBars.Bar();
      
      bar.BarName = name;
      bar.Text = displayName;
      bar.BarItemHorzIndent = 7;
      bar.DockCol = 0;
      bar.DockRow = 0;
      bar.DockStyle = BarDockStyle.Top;
      // Quick customization, full customization, closing and the drag border are all turned off,
      // so the user cannot alter, move or remove the menu.
      bar.OptionsBar.AllowQuickCustomization = false;
      bar.OptionsBar.DisableClose = true;
      bar.OptionsBar.DisableCustomization = true;
      bar.OptionsBar.DrawDragBorder = false;
      bar.OptionsBar.Hidden = true;
      bar.OptionsBar.MultiLine = true;
      bar.OptionsBar.UseWholeRow = true;
      barManager.Bars.Add(bar);
      barManager.MainMenu = bar;

      nativeItem = bar;
    }

    #region ICommandBar implementation

    public override bool Visible
    {
      get { return ((DevExpress.XtraBars.Bar)nativeItem).Visible; }
      set { ((DevExpress.XtraBars.Bar)nativeItem).Visible = value; }
    }

    public override LinksInfo LinksPersistInfo
    {
      get { return ((DevExpress.XtraBars.Bar)nativeItem).LinksPersistInfo; }
    }

    public override BarItemLinkCollection BarItemLinks
    {
      get { return ((DevExpress.XtraBars.Bar)nativeItem).ItemLinks; }
    }
    #endregion

    protected override IInternalBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
    {
      IInternalBarControl result;
      switch (type)
      {
        case CommandBarControlType.Button:
          result = new CommandBarButton(this, type, command, position);
          break;
        case CommandBarControlType.PopupMenu:
          result = new SubMenuControl(this, type, command, position);
          break;
        default:
          // Any other control type, such as a combo box, is rejected with ArgumentException.
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Controls of type '{0}' are not supported.", type));
      }

      return result;
    }

    protected override void ClearLinks()
    {
      ((DevExpress.XtraBars.Bar)nativeItem).ClearLinks();
      // After this the manager has no main menu until another bar is assigned.
      barManager.MainMenu = null;
    }
  }
}
