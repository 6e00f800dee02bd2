/*
 * Opens the Visual Studio Options dialog, optionally on a given page. A navigateTo such as
 * "Root\Sub:item" is split at the first colon, and the part before it is resolved through the
 * option tree by name. That page's GUID is passed to the ToolsOptions command, and the item after
 * the colon is left in static fields together with the page GUID.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace Devart.Shell.Vs
{
  #region VsOptionService
  internal sealed class VsOptionService : OptionService
  {
    #region Fields
    /// <summary>
    /// Shared across instances; set only when navigateTo names an item, and not cleared here.
    /// </summary>
    internal static Guid PageIdToNavigate = Guid.Empty;
    internal static string ItemToNavigate = null;
    #endregion Fields

    #region Methods
    public override void EditOptions(string navigateTo)
    {
      object pvaIn;
      if (!String.IsNullOrEmpty(navigateTo))
      {
        string rootPage;
        string item;
        int sepIndex = navigateTo.IndexOf(':');
        // A colon at position 0 is not treated as a separator, so ":x" becomes a page path that
        // includes the colon, which FindPageNode will not find.
        if (sepIndex > 0)
        {
          rootPage = navigateTo.Substring(0, sepIndex);
          item = navigateTo.Substring(sepIndex + 1);
        }
        else
        {
          rootPage = navigateTo;
          item = null;
        }

        OptionTreeNode pageNode = FindPageNode(rootPage);
        if (pageNode == null)
          throw new ArgumentException(String.Format("The page node does not exist by path '{0}'", rootPage));
        if (pageNode.PageGuid == Guid.Empty)
          throw new InvalidOperationException(String.Format("The page '{0}' does not have a GUID. The navigation is impossible.", pageNode.PageId));

		// The command receives the page GUID as a string.
		pvaIn = pageNode.PageGuid.ToString();

        if (!String.IsNullOrEmpty(item))
        {
          PageIdToNavigate = pageNode.PageGuid;
          ItemToNavigate = item;
        }
      }
      else
      {
		  pvaIn = null;
      }
      // The command is posted rather than run immediately, so the dialog opens after this method
      // returns; the exception covers only a failed post.
      IVsUIShell uiShell = (IVsUIShell)((VsServiceProvider)ServiceManager.Globals[Constants.ServiceProvider]).GetService(typeof(SVsUIShell));
      Guid cmdGroup = Microsoft.VisualStudio.VSConstants.GUID_VSStandardCommandSet97;
      if (uiShell.PostExecCommand(ref cmdGroup, (uint)VSConstants.VSStd97CmdID.ToolsOptions, 0U, ref pvaIn) != VSConstants.S_OK)
        throw new InvalidOperationException("Failed to execute global command 'ToolsOptions'.");
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Walks the tree one backslash-separated segment at a time, matching names case-insensitively
    /// in the current culture; for "text editor\General", the root's child "Text Editor" is
    /// matched, then its child "General".
    /// </summary>
    private OptionTreeNode FindPageNode(string path)
    {
      if (String.IsNullOrEmpty(path)) 
        return null;
      OptionTreeNode root = RootNode;
      int pos = 0;
      while (pos < path.Length)
      {
        int sepIndex = path.IndexOf('\\', pos);
        // With no further backslash, the last segment runs to the end of the string.
        if (sepIndex < 0)
          sepIndex = path.Length;
        string subPath = path.Substring(pos, sepIndex - pos);
        OptionTreeNode subNode = null;
        foreach (OptionTreeNode item in root.SubNodes)
        {
          if (item.Name.Equals(subPath, StringComparison.CurrentCultureIgnoreCase))
          {
            subNode = item;
            break;
          }
        }

        if (subNode == null) 
          return null;
        root = subNode;
        pos = sepIndex + 1;
      }

      // Only a node with both a module id and a page id counts as a page; a folder node gives
      // null, and EditOptions then throws ArgumentException.
      if (root.ModuleId != Guid.Empty && !String.IsNullOrEmpty(root.PageId)) 
        return root;
      return null;
    }
    #endregion
  }
  #endregion
}
