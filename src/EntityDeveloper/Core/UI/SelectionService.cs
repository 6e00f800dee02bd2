using System.Collections.Generic;

namespace EntityDeveloper.ModelServices
{
  // Per-model selection broadcast: an object selected by one view (or by code, source null) is selected in every
  // other subscribed view (diagram, model explorer).
  public class SelectionService
  {
    private readonly List<ISelectionProvider> providers = new List<ISelectionProvider>();

    public void Subscribe(ISelectionProvider provider)
    {
      if (provider != null && !providers.Contains(provider))
        providers.Add(provider);
    }

    public void Unsubscribe(ISelectionProvider provider)
    {
      providers.Remove(provider);
    }

    public void SelectObject(ISelectionProvider source, object obj)
    {
      foreach (ISelectionProvider provider in providers.ToArray())
        if (provider != source)
          provider.SelectObject(obj);
    }

    public void SelectObjects(ISelectionProvider source, object[] objects)
    {
      foreach (ISelectionProvider provider in providers.ToArray())
        if (provider != source)
          provider.SelectObjects(objects);
    }
  }
}
