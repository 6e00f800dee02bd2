using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.EditorDialogs
{
  // Nodes of the class tree of CustomDiagramFrame (the Create Model wizard's diagram page): a
  // model node or one node per schema (groups), each holding class nodes. The state image indexes
  // follow the frame's image list: 0 database, 1 layout, 2 class.

  // A node that stands for one model object.
  internal interface IViewModelDataSource
  {
    ModelObjectBase ModelObject { get; }
  }

  // A node that groups model objects; a checked group means all of them.
  internal interface IVirtualTreeGroupObjects
  {
    IList Objects { get; }
  }

  internal class ViewRootModelDataSource : VirtualTreeListData, IVirtualTreeGroupObjects
  {
    private readonly ContextModel model;

    public ViewRootModelDataSource(ContextModel model, VirtualTreeListData parentNode)
      : base(parentNode)
    {
      this.model = model;
    }

    public override string Text
    {
      get { return model.Name; }
    }

    public override int ImageIndex
    {
      get { return 0; }
    }

    public IList Objects
    {
      get { return model.Classes.ToList(); }
    }

    protected override List<VirtualTreeListData> GetGetChildNodesInternal()
    {
      return ViewClassDataSource.CreateNodes(model.Classes, this);
    }
  }

  internal class ViewModelSchemaDataSource : VirtualTreeListData, IVirtualTreeGroupObjects
  {
    private readonly string name;
    private readonly List<Class> classes;

    public ViewModelSchemaDataSource(string name, List<Class> classes, VirtualTreeListData parentNode)
      : base(parentNode)
    {
      this.name = name;
      this.classes = classes;
    }

    public override string Text
    {
      get { return name; }
    }

    public override int ImageIndex
    {
      get { return 1; }
    }

    public IList Objects
    {
      get { return classes; }
    }

    protected override List<VirtualTreeListData> GetGetChildNodesInternal()
    {
      return ViewClassDataSource.CreateNodes(classes, this);
    }
  }

  internal class ViewClassDataSource : VirtualTreeListData, IViewModelDataSource
  {
    private readonly Class cls;

    public ViewClassDataSource(Class cls, VirtualTreeListData parentNode)
      : base(parentNode)
    {
      this.cls = cls;
    }

    internal static List<VirtualTreeListData> CreateNodes(IEnumerable<Class> classes, VirtualTreeListData parentNode)
    {
      List<VirtualTreeListData> result = classes.Select(c => (VirtualTreeListData)new ViewClassDataSource(c, parentNode)).ToList();
      result.Sort((p1, p2) => string.Compare(p1.Text, p2.Text, System.StringComparison.CurrentCulture));
      return result;
    }

    public override string Text
    {
      get { return cls.Name; }
    }

    public override int ImageIndex
    {
      get { return 2; }
    }

    public override bool HasChildren
    {
      get { return false; }
    }

    public ModelObjectBase ModelObject
    {
      get { return cls; }
    }

    protected override List<VirtualTreeListData> GetGetChildNodesInternal()
    {
      return new List<VirtualTreeListData>();
    }
  }
}
