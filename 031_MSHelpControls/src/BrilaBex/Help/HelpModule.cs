/*
 * Plugs the help features into the shell as a module. Attach creates the StudioHelpService,
 * registers its command handlers on this module and applies the configured default help type. It
 * also hides the five advanced help tool windows when the service is unavailable or its HtmlHelp
 * version is below 2. GetService hands out that service for the shell's IHelpService id, SetupUI
 * registers the Help command group under this class's GUID, and CreateToolWindowControl builds the
 * control for each help tool window id. Detach drops the service reference.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace BrilaBex.Help
{
  [Guid("2C4783A1-9CD5-47D8-BDE6-F36E537381D4")]
  public class HelpModule : CommandTargetHelper, IModule
  {
    private StudioHelpService helpService = null;

    public HelpModule()
    {
    }

    #region IModule
    public IToolWindowControl CreateToolWindowControl(Guid id) {
			// Tool windows can be created only after Attach and with HtmlHelp 2 or later;
			// otherwise creation is aborted with an exception instead of returning null.
			if (helpService == null || !helpService.IsAvailable || helpService.HtmlHelpVersion < 2)
				throw new OperationAbortedException();

			try {
				if (id == ToolWindows.HelpContents)
					return new HelpContentsControl();
				if (id == ToolWindows.HelpIndexResults)
					return new HelpIndexResultsControl();
				if (id == ToolWindows.HelpIndex)
					return new HelpIndexControl();
				if (id == ToolWindows.HelpSearchResults)
					return new HelpSearchResultsControl();
				if (id == ToolWindows.HelpSearch)
					return new HelpSearchControl(); 
			} catch (COMException) {
				// A COM failure while building a control resets the service's COM objects and
				// yields null.
				helpService.ResetComObjects();
			}
			// Unknown ids also end here and get null.
			return null;
		}

    public void Attach() {
			helpService = new StudioHelpService();
			helpService.RegisterCommandHandlers(this);

			helpService.HelpType = (StudioHelpType)ServiceManager.Options.GetValue("Shell", "DefaultHelpType");

      if (!helpService.IsAvailable || helpService.HtmlHelpVersion < 2) {
				// Disable Advanced HtmlHelp2 tool windows
				IWindowService windows = ServiceManager.Windows;
				Guid[] toolWindows = new Guid[] {
																					ToolWindows.HelpContents,
																					ToolWindows.HelpIndexResults,
																					ToolWindows.HelpIndex,
																					ToolWindows.HelpSearchResults,
																					ToolWindows.HelpSearch
																				};
				foreach (Guid toolWindowId in toolWindows) {
					IToolWindow toolWindow = windows.FindToolWindow(toolWindowId);
					if (toolWindow != null)
						toolWindow.Visible = false;
				}
			}
    }

    public void Detach()
    {
      helpService = null;
    }

    public void SetupUI() {
			ServiceManager.Commands.RegisterCommandGroup("Help", typeof(HelpModule).GUID);

			HelpUI.SetupUI();
		}

    /// <summary>
    /// Any other service id returns null, and this id also returns null before Attach or after
    /// Detach.
    /// </summary>
    public object GetService(Guid serviceId) {
      if (serviceId == typeof(Devart.Shell.IHelpService).GUID)
        return helpService;
      else
        return null;
    }
    #endregion
  }
}
