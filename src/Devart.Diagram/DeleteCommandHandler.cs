using System;
using System.Collections.Generic;

namespace Devart.Diagram
{
  // Removes the controller's model from its parent model, together with the connectors that end
  // at it (or at a model inside it); the controller tree follows.
  public class DeleteCommandHandler : CommandHandler
  {
    public DeleteCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(DeleteCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      // A model with no parent, such as the root, cannot be deleted.
      e.IsSupported = Controller.Model != null && Controller.Model.Parent != null;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      IModel model = Controller.Model;
      IModel root = model;
      while (root.Parent != null) root = root.Parent;
      var links = new List<IModel>();
      CollectLinks(root, model, links);
      // Connectors are removed before the model, so none is left pointing into the removed
      // subtree.
      foreach (var link in links)
        if (link.Parent != null) link.Parent.RemoveChild(link);
      if (model.Parent != null) model.Parent.RemoveChild(model);
    }

    private static void CollectLinks(IModel node, IModel removed, List<IModel> links)
    {
      var link = node as ILinkModel;
      // Links inside the removed subtree go with it and are not collected. Any end model or port
      // in the subtree makes a link count.
      if (link != null && node != removed && !IsWithin(node, removed)
          && (IsWithin(link.InModel, removed) || IsWithin(link.OutModel, removed) || IsWithin(link.InPort, removed) || IsWithin(link.OutPort, removed)))
        links.Add(node);
      foreach (var child in node.Children) CollectLinks(child, removed, links);
    }

    private static bool IsWithin(IModel model, IModel ancestor)
    {
      // A model counts as within itself; null is within nothing.
      for (; model != null; model = model.Parent) if (model == ancestor) return true;
      return false;
    }
  }
}
