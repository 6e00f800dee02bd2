using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Devart.Diagram;

namespace EntityDeveloper
{
  // Writes and reads a diagram's layout file: the tree of view models with their places and sizes,
  // the Oid (type name and Guid) of the model element each one shows, collapsed shapes, connector
  // ends and notes. Elements of unknown kinds are not written.
  internal static class DiagramLayoutSerializer
  {
    private static readonly Type[] knownTypes =
    {
      typeof(ContextVwModel), typeof(ClassVwModel), typeof(ComplexTypeVwModel), typeof(EnumTypeVwModel),
      typeof(PropertiesVwModel), typeof(RelationPropertiesVwModel), typeof(PropertyVwModel),
      typeof(RelationPropertyVwModel), typeof(EnumTypeMemberVwModel), typeof(AssociationVwModel),
      typeof(InheritanceVwModel), typeof(NoteVwModel), typeof(StampVwModel)
    };

    /// <summary>
    /// Ids start at 1 in depth-first order. A model of an unlisted type is left out together with
    /// its whole subtree.
    /// </summary>
    public static void Save(IModel root, string fileName)
    {
      Dictionary<IModel, int> ids = new Dictionary<IModel, int>();
      XmlDocument document = new XmlDocument();
      document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
      XmlElement diagram = document.CreateElement("Diagram");
      document.AppendChild(diagram);
      AssignIds(root, ids);
      Write(document, diagram, root, ids);
      document.Save(fileName);
    }

    // The root view model stored in the file; null when the file holds none.
    public static IRootModel Load(string fileName)
    {
      XmlDocument document = new XmlDocument();
      document.Load(fileName);
      // Only the first Model element under the document element is read.
      XmlElement element = document.DocumentElement == null ? null : document.DocumentElement["Model"];
      if (element == null)
        return null;
      Dictionary<string, IModel> byId = new Dictionary<string, IModel>();
      List<KeyValuePair<DomainLinkVwModel, XmlElement>> links = new List<KeyValuePair<DomainLinkVwModel, XmlElement>>();
      Model root = Read(element, byId, links);
      // Connector ends are resolved only after the whole tree is read, because an end may appear
      // later in the file. An id that is not found leaves that end unset.
      foreach (KeyValuePair<DomainLinkVwModel, XmlElement> link in links)
      {
        IModel end;
        if (byId.TryGetValue(link.Value.GetAttribute("in"), out end))
          link.Key.InModel = end;
        if (byId.TryGetValue(link.Value.GetAttribute("out"), out end))
          link.Key.OutModel = end;
      }
      // Called only after the connector ends are set.
      root.OnDeserialize();
      root.OnDeserialized();
      return root as IRootModel;
    }

    // Every model gets its id before anything is written, so a connector can name shapes written
    // after it.
    private static void AssignIds(IModel model, Dictionary<IModel, int> ids)
    {
      if (Array.IndexOf(knownTypes, model.GetType()) < 0)
        return;
      // The count is taken before the insert: root 1, its first child 2, that child's first child
      // 3.
      ids[model] = ids.Count + 1;
      foreach (IModel child in model.Children)
        AssignIds(child, ids);
    }

    private static void Write(XmlDocument document, XmlElement parent, IModel model, Dictionary<IModel, int> ids)
    {
      if (!ids.ContainsKey(model))
        return;
      XmlElement element = document.CreateElement("Model");
      parent.AppendChild(element);
      element.SetAttribute("type", model.GetType().FullName);
      // Numbers use the invariant culture so the file reads the same under any locale.
      element.SetAttribute("id", ids[model].ToString(CultureInfo.InvariantCulture));
      element.SetAttribute("x", Px(model.Location.X));
      element.SetAttribute("y", Px(model.Location.Y));
      element.SetAttribute("width", Px(model.Size.Width));
      element.SetAttribute("height", Px(model.Size.Height));
      IOidHolder holder = model as IOidHolder;
      if (holder != null && holder.Oid != null)
      {
        element.SetAttribute("oidType", holder.Oid.TypeName);
        // The Guid as a text node, where ModelDiagram.CheckViewFileContainsObject finds it in a closed diagram.
        element.AppendChild(document.CreateElement("oidPath")).InnerText = holder.Oid.Path;
      }
      ICollapsableModel collapsable = model as ICollapsableModel;
      if (collapsable != null && collapsable.IsCollapsed)
        element.SetAttribute("collapsed", "true");
      NoteVwModel note = model as NoteVwModel;
      if (note != null)
      {
        SetText(element, "text", note.Text);
        SetText(element, "hyperlink", note.Hyperlink);
        SetText(element, "hyperlinkText", note.HyperlinkText);
        SetText(element, "relativePath", note.RelativePath);
        // Stored as a signed ARGB int; opaque white is -1.
        element.SetAttribute("color", note.BackgroundColor.ToArgb().ToString(CultureInfo.InvariantCulture));
      }
      ILinkModel link = model as ILinkModel;
      if (link != null)
      {
        if (link.InModel != null && ids.ContainsKey(link.InModel))
          element.SetAttribute("in", ids[link.InModel].ToString(CultureInfo.InvariantCulture));
        if (link.OutModel != null && ids.ContainsKey(link.OutModel))
          element.SetAttribute("out", ids[link.OutModel].ToString(CultureInfo.InvariantCulture));
      }
      foreach (IModel child in model.Children)
        Write(document, element, child, ids);
    }

    private static Model Read(XmlElement element, Dictionary<string, IModel> byId, List<KeyValuePair<DomainLinkVwModel, XmlElement>> links)
    {
      // Types are matched by full name. An element whose type is not listed is skipped along with
      // its subtree.
      Type type = Array.Find(knownTypes, t => t.FullName == element.GetAttribute("type"));
      if (type == null)
        return null;
      Model model = (Model)Activator.CreateInstance(type);
      // When ids repeat, the later element wins.
      byId[element.GetAttribute("id")] = model;
      // A missing or unparsable number reads as 0.
      model.Location = new PointD(new Dimension(Float(element, "x"), MeasurementUnits.PixelUnit), new Dimension(Float(element, "y"), MeasurementUnits.PixelUnit));
      model.Size = new SizeD(new Dimension(Float(element, "width"), MeasurementUnits.PixelUnit), new Dimension(Float(element, "height"), MeasurementUnits.PixelUnit));
      IOidHolder holder = model as IOidHolder;
      // oidType is read only when an oidPath element exists.
      if (holder != null && element["oidPath"] != null)
        holder.Oid = new SchemaModelOID { TypeName = element.GetAttribute("oidType"), Path = element["oidPath"].InnerText };
      ICollapsableModel collapsable = model as ICollapsableModel;
      if (collapsable != null)
        collapsable.IsCollapsed = element.GetAttribute("collapsed") == "true";
      NoteVwModel note = model as NoteVwModel;
      if (note != null)
      {
        note.Text = GetText(element, "text");
        note.Hyperlink = GetText(element, "hyperlink");
        note.HyperlinkText = GetText(element, "hyperlinkText");
        note.RelativePath = GetText(element, "relativePath");
        if (element.HasAttribute("color"))
          note.BackgroundColor = Color.FromArgb(int.Parse(element.GetAttribute("color"), CultureInfo.InvariantCulture));
      }
      DomainLinkVwModel link = model as DomainLinkVwModel;
      if (link != null)
        links.Add(new KeyValuePair<DomainLinkVwModel, XmlElement>(link, element));
      foreach (XmlNode node in element.ChildNodes)
      {
        XmlElement childElement = node as XmlElement;
        if (childElement == null || childElement.Name != "Model")
          continue;
        Model child = Read(childElement, byId, links);
        if (child != null)
          model.Children.Add(child);
      }
      return model;
    }

    private static string Px(Dimension d)
    {
      return d.ConvertToUnit(MeasurementUnits.PixelUnit).Value.ToString(CultureInfo.InvariantCulture);
    }

    private static float Float(XmlElement element, string name)
    {
      float value;
      return float.TryParse(element.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    private static void SetText(XmlElement element, string name, string value)
    {
      // Null texts are not written, so GetText gives null back for them instead of an empty
      // string.
      if (value != null)
        element.SetAttribute(name, value);
    }

    private static string GetText(XmlElement element, string name)
    {
      return element.HasAttribute(name) ? element.GetAttribute(name) : null;
    }
  }
}
