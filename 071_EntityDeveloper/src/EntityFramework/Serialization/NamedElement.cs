/*
 * Data holders for serialization: a named element with source and target strings, an association
 * description with two ends, a fixed five-string tuple, and a storage entity description. The only
 * logic is SwapEnds, which reorients an association.
 */
using System.Collections.Generic;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework.Serialization
{
  class NamedElement
  {
    private string _name;
    private string _source;
    private string _target;

    /// <summary>
    /// The strings start empty rather than null.
    /// </summary>
    public NamedElement()
    {
      Name = string.Empty;
      Source = string.Empty;
      Target = string.Empty;
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public string Source
    {
      get { return _source; }
      set { _source = value; }
    }

    public string Target
    {
      get { return _target; }
      set { _target = value; }
    }

    public override string ToString()
    {
      return Name;
    }
  }

  class AssociationDescriptor
  {
    public string Description;
    public string Identifier;
    public string EndName;
    public string EndType;
    public string EndRole;
    public Multiplicity EndMultiplicity;
    public List<string> EndKeyNames;

    public string OtherEndName;
    public string OtherEndType;
    public string OtherEndRole;
    public Multiplicity OtherEndMultiplicity;
    public List<string> OtherEndKeyNames;

    public EntityAssociation Association;
    public Documentation Notes;
    public bool IsIdentifying;
    public ChangeAction OnDeleteAction;

    public Dictionary<string, string> Annotations;

    /// <summary>
    /// Description, the end names, types, roles and both key-name lists stay null until assigned.
    /// </summary>
    public AssociationDescriptor()
    {
      IsIdentifying = false;
      OnDeleteAction = ChangeAction.None;
      Identifier = string.Empty;
      Annotations = new Dictionary<string, string>();
    }

    /// <summary>
    /// Acts only when End is ZeroOrOne and the other end is not. It then swaps names, types, roles
    /// and key names and moves ZeroOrOne to the other end, so ZeroOrOne and Many become Many and
    /// ZeroOrOne. A second call then does nothing. Identifier, Description, IsIdentifying,
    /// OnDeleteAction and Annotations are left as they are.
    /// </summary>
    public void SwapEnds()
    {
      if (EndMultiplicity == Multiplicity.ZeroOrOne && OtherEndMultiplicity != Multiplicity.ZeroOrOne)
      {
        this.EndMultiplicity = this.OtherEndMultiplicity;

        this.OtherEndMultiplicity = Multiplicity.ZeroOrOne;

        object temp = this.EndName;
        this.EndName = this.OtherEndName;
        this.OtherEndName = (string)temp;

        temp = this.EndType;
        this.EndType = this.OtherEndType;
        this.OtherEndType = (string)temp;

        temp = this.EndRole;
        this.EndRole = this.OtherEndRole;
        this.OtherEndRole = (string)temp;

        temp = EndKeyNames;
        EndKeyNames = this.OtherEndKeyNames;
        this.OtherEndKeyNames = (List<string>)temp;
      }
    }
  }

  /// <summary>
  /// Holds five strings that are set once in the constructor and exposed only through getters.
  /// </summary>
  class TextQuintet
  {
    private string _first;
    private string _second;
    private string _third;
    private string _fourth;
    private string _fifth;

    public TextQuintet(string first, string second, string third, string fourth, string fifth)
    {
      _first = first;
      _second = second;
      _third = third;
      _fourth = fourth;
      _fifth = fifth;
    }

    public string First
    {
      get { return _first; }
    }

    public string Second
    {
      get { return _second; }
    }

    public string Third
    {
      get { return _third; }
    }

    public string Fourth
    {
      get { return _fourth; }
    }

    public string Fifth
    {
      get { return _fifth; }
    }
  }

  class StorageEntityDescriptor : NamedElement
  {
    public string TableName;
    public StorageEntityType Kind;
    public string SchemaName;
    public string Alias;

    /// <summary>
    /// Kind is not set here, so it keeps value 0, which is Table.
    /// </summary>
    public StorageEntityDescriptor()
    {
      Alias = string.Empty;
      TableName = string.Empty;
      SchemaName = string.Empty;
    }
  }
}
