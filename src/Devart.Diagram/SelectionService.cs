using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Diagram
{
  // Selected controllers (first is primary) and the focused one; sends Select/Focus commands.
  public class SelectionService
  {
    private readonly ControllerService controllerService;
    private readonly List<Controller> selection = new List<Controller>();
    private Controller focused;
    private int updateCount;
    private bool changedWhileUpdating;

    public SelectionService(ControllerService controllerService) { this.controllerService = controllerService; }

    public event EventHandler SelectionChanged;

    /// <summary>
    /// The earliest entry still selected; null when the selection is empty.
    /// </summary>
    public Controller PrimarySelection { get { return selection.Count > 0 ? selection[0] : null; } }
    /// <summary>
    /// A copy, so callers may change the selection while iterating it.
    /// </summary>
    public Controller[] Selections { get { return selection.ToArray(); } }
    public bool IsSelected(Controller c) { return selection.Contains(c); }

    public IModel[] ModelSelections
    {
      get { return selection.Select(c => c.Model).ToArray(); }
      // Models without a controller are skipped, and null clears the selection.
      set { SetSelection((value ?? new IModel[0]).Select(controllerService.GetControllerForModel).Where(c => c != null).ToArray()); }
    }

    public Controller FocusedController
    {
      get { return focused; }
      set
      {
        if (focused == value) return;
        var old = focused;
        focused = value;
        // The old controller loses focus before the new one gains it.
        if (old != null) old.Execute(new FocusCommand(false));
        if (value != null) value.Execute(new FocusCommand(true));
        controllerService.ViewService.Invalidate();
      }
    }

    /// <summary>
    /// Controllers that stay selected keep their place, and new ones are appended. The primary
    /// therefore stays the earliest one kept, not necessarily controllers[0].
    /// </summary>
    public void SetSelection(params Controller[] controllers)
    {
      foreach (var c in selection.ToArray())
        if (Array.IndexOf(controllers, c) < 0) { selection.Remove(c); c.Execute(new SelectCommand(false)); }
      foreach (var c in controllers)
        if (!selection.Contains(c)) { selection.Add(c); c.Execute(new SelectCommand(true)); }
      Changed();
    }

    public void Add(Controller c)
    {
      if (c == null || selection.Contains(c)) return;
      selection.Add(c);
      c.Execute(new SelectCommand(true));
      Changed();
    }

    public void Remove(Controller c)
    {
      if (!selection.Remove(c)) return;
      c.Execute(new SelectCommand(false));
      if (focused == c) focused = null;
      Changed();
    }

    public void Clear() { selection.Clear(); focused = null; }

    // Batches several selection edits into one SelectionChanged.
    public void BeginUpdate() { updateCount++; }

    public void EndUpdate()
    {
      // Extra EndUpdate calls are ignored. Closing the last batch raises SelectionChanged once,
      // and only if something changed.
      if (updateCount > 0 && --updateCount == 0 && changedWhileUpdating) { changedWhileUpdating = false; Changed(); }
    }

    private void Changed()
    {
      // While a batch is open, the change is only recorded; there is no repaint or event.
      if (updateCount > 0) { changedWhileUpdating = true; return; }
      controllerService.ViewService.Invalidate();
      SelectionChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
