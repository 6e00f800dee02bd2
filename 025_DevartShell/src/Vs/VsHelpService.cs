/*
 * Shows Visual Studio help topics by F1 keyword, keyword or URL through the help service obtained
 * once at construction, and creates empty help contexts wrapped in VsHelpContext. When no help
 * service was found, each show method warns that documentation is unavailable instead.
 */
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Help.Interop;

namespace Devart.Shell.Vs
{
  #region VsHelpService

  internal sealed class VsHelpService : IHelpService
  {
    private IHelp help;
    private IVsServiceProvider serviceProvider;

    public VsHelpService(IVsServiceProvider serviceProvider)
    {
      this.serviceProvider = serviceProvider;
      // The as cast leaves help null when the service is absent or of another type; the show
      // methods test for that.
      help = serviceProvider.GetService(typeof(Microsoft.VisualStudio.VSHelp.SVsHelp)) as IHelp;
    }

    #region IHelpService Members

    /// <summary>
    /// Accepts the table and ignores it.
    /// </summary>
    public void AddKeywordMap(Hashtable keywordTable)
    {
    }

    public void ShowHelpFromF1Keyword(string keyword)
    {
      if (help != null)
      {
        try
        {
          // Exceptions from the help viewer are swallowed, so a failed lookup neither shows a
          // topic nor throws.
          help.DisplayTopicFromF1Keyword(keyword);
        }
        catch
        { }
      }
      else
      {
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
      }
    }

    public void ShowHelpFromKeyword(string keyword)
    {
      if (help != null)
      {
        try
        {
          help.DisplayTopicFromKeyword(keyword);
        }
        catch
        { }
      }
      else
      {
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
      }
    }

    public void ShowHelpFromUrl(string url)
    {
      if (help != null)
      {
        try
        {
          help.DisplayTopicFromURL(url);
        }
        catch
        { }
      }
      else
      {
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
      }
    }

    public IHelpContext CreateEmptyHelpContext()
    {
      // The monitor service is fetched on each call, and the new empty context is owned by the
      // returned wrapper, whose Dispose releases it.
      IVsUserContext userContext;
      (serviceProvider.GetService(typeof(SVsMonitorUserContext)) as IVsMonitorUserContext).CreateEmptyContext(out userContext);
      return new VsHelpContext(userContext);
    }
    #endregion

    /// <summary>
    /// ServiceManager invokes this method when he unloads from memory.
    /// Service needs to close down all of its resources.
    /// </summary>
    public void Unload()
    {
      // After Unload, the show methods take the warning branch.
      help = null;
    }
  }

  #endregion
}
