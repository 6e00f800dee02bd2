/*
 * Opens the Visual Studio Tools Options dialog by posting its command, optionally at a page found
 * by walking the option tree along a backslash-separated path, with an item name after a colon.
 * The item and page GUID are left in static fields for the option page to read.
 */
namespace Devart.Shell.Vs
{
  using System;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.Package;

  /// <summary>
  /// Provides VS IDE specific IOptionService methods.
  /// </summary>
  internal sealed class VsOptionService : OptionService
  {
    //internal for VsOptionPage.CreateForm
    internal static Guid PageIdToNavigate = Guid.Empty;
    internal static string ItemToNavigate = null;

    public override void EditOptions(string navigateTo)
    {
      object vsNavigateTo;

      if (!String.IsNullOrEmpty(navigateTo))
      {
        string pagePath, itemName; // itemName is optional

        // "A\B:Font" gives page path "A\B" and item "Font"; a colon at index 0 keeps the whole
        // string as the path.
        int i = navigateTo.IndexOf(':');
        if (i > 0)
        {
          pagePath = navigateTo.Substring(0, i);
          itemName = navigateTo.Substring(i + 1);
        }
        else
        {
          pagePath = navigateTo;
          itemName = null;
        }

        OptionTreeNode pageNode = FindPageNode(pagePath);
        if (pageNode == null)
          throw new ArgumentException(
            String.Format("The page node does not exist by path '{0}'", pagePath));

        if (pageNode.PageGuid == Guid.Empty)
          throw new InvalidOperationException(
            String.Format("The page '{0}' does not have a GUID. The navigation is impossible.", pageNode.PageId));

        vsNavigateTo = pageNode.PageGuid.ToString();

        // The static fields change only when an item is given; otherwise they keep earlier values.
        if (!String.IsNullOrEmpty(itemName))
        {
          PageIdToNavigate = pageNode.PageGuid;
          ItemToNavigate = itemName;
        }
      }
      else
        vsNavigateTo = null;

      VsServiceProvider serviceProvider = (VsServiceProvider)ServiceManager.Globals[Devart.Shell.Constants.ServiceProvider];      
      IVsUIShell vsUShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));                    
      Guid guidStandardCommandSet97 = VSConstants.GUID_VSStandardCommandSet97;
      // PostExecCommand queues the command, so hr shows only whether it was posted, not whether
      // the dialog opened.
      int hr = vsUShell.PostExecCommand(ref guidStandardCommandSet97, (uint)VSConstants.VSStd97CmdID.ToolsOptions, 0, ref vsNavigateTo);
      if (hr != VSConstants.S_OK)
        throw new InvalidOperationException("Failed to execute global command 'ToolsOptions'.");
    }

    private OptionTreeNode FindPageNode(string path)
    {
      if (String.IsNullOrEmpty(path))
        return null;

      OptionTreeNode node = RootNode;

      int pos = 0;
      // Each segment is matched, ignoring case, among the current node's subnodes; for "A\B" pos
      // goes 0, 2, 4 and the loop ends.
      while (pos < path.Length)
      {
        int nextIndex = path.IndexOf('\\', pos);
        if (nextIndex < 0)
          nextIndex = path.Length;

        string relPath = path.Substring(pos, nextIndex - pos);

        OptionTreeNode nextNode = null;
        foreach (OptionTreeNode subnode in node.SubNodes)
          if (subnode.Name.Equals(relPath, StringComparison.CurrentCultureIgnoreCase))
          {
            nextNode = subnode;
            break;
          }

        if (nextNode == null)
          return null;
        node = nextNode;
        pos = nextIndex + 1;
      }

      if (node.ModuleId == Guid.Empty || String.IsNullOrEmpty(node.PageId))
        return null; // this is an option page folder, not page itself
      return node;
    }
  }
}
