/*
 * Drives a modal multi-page wizard. A subclass supplies pages through AddPages. ShowWizard then
 * creates the form, places the pages in its container panel, activates the first page and shows
 * the dialog. Navigation moves an index through the page list, asks the outgoing page to
 * deactivate and the incoming page to activate, and goes back to the old page whenever either
 * refuses. Button and help updates are held back while a page change is under way and then run
 * once through ForceUpdate.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper
{
  public abstract class Wizard: IDisposable
  {
    private WizardForm form;
    /// <summary>
    /// Index into pages. It is -1 after Current is set to a page that is not in the list, and
    /// Current then returns null.
    /// </summary>
    private int currentPage;

    private List<WizardPage> pages;

    public Wizard()
    {
      pages = new List<WizardPage>();
    }

    protected abstract void AddPages(IList pages);

    protected virtual WizardForm CreateForm()
    {
      return new WizardForm(this);
    }

    public DialogResult ShowWizard()
    {
      return ShowWizardInternal(null);
    }

    public DialogResult ShowWizard(IWin32Window owner)
    {
      return ShowWizardInternal(owner);
    }

    private DialogResult ShowWizardInternal(IWin32Window owner)
    {
      // The form must exist before ResetPages runs, because ResetPages puts each page into
      // form.pnPageContainer.
      form = CreateForm();
      form.HelpRequested += OnHelp;
      ResetPages();
      Start();

      if (owner != null)
      {
        return form.ShowDialog(owner);
      }
      return form.ShowDialog();
    }

    public void ResetPages()
    {
      var currentPage = Current;

      // Old pages that AddPages returns again are removed from deletedPages, and whatever is left
      // is hidden and detached. For example, old [A,B,C] with B current and new [A,B,D]: B stays
      // visible at index 1, and C is taken off the panel.
      ArrayList deletedPages = null;
      if (pages.Count > 0)
      {
        deletedPages = new ArrayList(pages);
        pages.Clear();
      }

      AddPages(pages);
      foreach (WizardPage page in pages)
      {
        page.Visible = (page == currentPage);
        page.Dock = DockStyle.Fill;
        page.Parent = form.pnPageContainer;

        if (deletedPages != null)
        {
          deletedPages.Remove(page);
        }
      }

      if (currentPage != null && pages.Contains(currentPage))
      {
        Current = currentPage;
      }

      if (deletedPages != null)
      {
        foreach (WizardPage page in deletedPages)
        {
          page.Visible = false;
          page.Parent = null;
        }
      }
    }

    public void DeletePage(Type pageType)
    {
      // Matches the exact runtime type only, so pages of types derived from pageType are kept.
      pages.RemoveAll(delegate(WizardPage page)
      {
        return page.GetType() == pageType;
      });
    }

    private void Start()
    {
      currentPage = 0;

      var current = Current;

      // Holds back updates while the first page activates. ForceUpdate clears the flag and
      // refreshes once.
      lockUpdate = true;
      if (current != null)
      {
        current.OnActivateInternal(true);
        current.Show();
        current.OnAfterShowInternal(true);
      }
      ForceUpdate();
    }

    private bool MoveNext()
    {
      if (currentPage < 0 || currentPage + 1 >= pages.Count)
      {
        return false;
      }
      ++currentPage;
      return true;
    }

    private bool MovePrev()
    {
      if (currentPage <= 0)
      {
        return false;
      }
      --currentPage;
      return true;
    }

    public void Next()
    {
      var last = Current;

      // The index moves forward before the old page is asked to deactivate, so each refusal path
      // puts it back by assigning Current = last.
      var canMove = MoveNext();

      lockUpdate = true;
      // If there was no next page, MoveNext is tried again after deactivation, which succeeds only
      // if the page list grew in the meantime. Otherwise the wizard closes and the last page stays
      // current.
      if (last != null && last.OnDeactivateInternal(true))
        if (!canMove && !MoveNext() || Current == null)
        {
          Current = last;
          CloseWizard();
          return;
        }
      else
          if (Current.OnActivateInternal(true))
          {
            Current.Show();
            last.Hide();
            Current.OnAfterShowInternal(true);
          }
          else
          {
            // The new page refused, so the old page becomes current again and is reactivated with
            // the same true argument it received before.
            Current = last;
            last.OnActivateInternal(false);
            last.OnAfterShowInternal(false);
          }
      else
        Current = last;

      ForceUpdate();
    }

    public void Prev()
    {
      var curent = Current;
      // On the first page Prev does nothing, and no update runs.
      if (!MovePrev())
        return;

      lockUpdate = true;
      // Follows the same pattern as Next, passing false where Next passes true.
      if (curent.OnDeactivateInternal(false))
        if (Current == null)
        {
          Current = curent;
          return;
        }
      else
        if (Current.OnActivateInternal(false))
        {
            Current.Show();
            curent.Hide();
            Current.OnAfterShowInternal(false);
        }
        else
        {
          Current = curent;
          curent.OnActivateInternal(true);
          curent.OnAfterShowInternal(true);
        }
      else
        Current = curent;

      ForceUpdate();
    }

    public virtual void CloseWizard()
    {
      form.DialogResult = DialogResult.OK;
    }

    public void ShowError(string message)
    {
      Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message);
    }

    protected virtual void OnHelp(object sender, HelpEventArgs args)
    {
    }

    public virtual string OwnerCaption => form.Text;

    public WizardPage Current
    {
      get => currentPage >= 0 && currentPage < pages.Count ? pages[currentPage] : null;

      set => currentPage = pages.IndexOf(value);
    }

    private bool lockUpdate;

    public void ForceUpdate()
    {
      lockUpdate = false;
      InternalUpdate();
    }

    /// <summary>
    /// Calls made while lockUpdate is set are dropped, and only ForceUpdate clears the flag.
    /// </summary>
    internal void InternalUpdate()
    {
      if (lockUpdate)
        return;

      Update();
    }

    protected virtual void Update()
    {
      // Buttons are refreshed on every call. The help keyword changes only when there is a current
      // page.
      form.UpdateButtonsState();

      var current = Current;
      if (current != null)
      {
        form.HelpKeyword = current.HelpKeyword;
      }
    }

    public event EventHandler WizardClosing;
    internal void OnWizardClosing(object sender, EventArgs e)
    {
      if (WizardClosing != null)
        WizardClosing(sender, e);
    }

    public void Dispose()
    {
      // Only the form is disposed. It is null if ShowWizard was never called.
      if (form != null) form.Dispose();
    }
  }
}
