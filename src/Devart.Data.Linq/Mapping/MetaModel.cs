using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Devart.Data.Linq.Mapping
{
  public enum AutoSync { Default, Always, Never, OnInsert, OnUpdate }

  // A mapped table: its name and the mapped members of its entity class.
  public class MetaTable
  {
    private readonly List<MetaDataMember> members = new List<MetaDataMember>();

    public MetaTable(string tableName, Type rowType)
    {
      TableName = tableName;
      RowType = rowType;
    }

    public string TableName { get; private set; }
    public Type RowType { get; private set; }
    /// <summary>
    /// This is the live list, so members added to it belong to the table.
    /// </summary>
    public IList<MetaDataMember> DataMembers { get { return members; } }
  }

  // A mapped member: a column or an association end.
  public class MetaDataMember
  {
    internal MetaDataMember(MetaTable table, PropertyInfo member, ColumnAttribute column)
    {
      Table = table;
      Member = member;
      Type = member.PropertyType;
      // A null or empty column name falls back to the member's name.
      MappedName = string.IsNullOrEmpty(column.Name) ? member.Name : column.Name;
      DbType = column.DbType;
      IsPrimaryKey = column.IsPrimaryKey;
      IsDbGenerated = column.IsDbGenerated;
      // A primary key is never nullable, whatever CanBeNull says.
      CanBeNull = column.CanBeNull && !column.IsPrimaryKey;
      // Database-generated values are read back only on insert, and other columns never.
      AutoSync = column.IsDbGenerated ? AutoSync.OnInsert : AutoSync.Never;
    }

    internal MetaDataMember(MetaTable table, PropertyInfo member, AssociationAttribute association)
    {
      Table = table;
      Member = member;
      Type = member.PropertyType;
      // Association ends map no column, so DbType stays null and the key and generation flags stay
      // false.
      MappedName = member.Name;
      IsAssociation = true;
      Association = new MetaAssociation(this, association);
    }

    public MetaTable Table { get; private set; }
    public MemberInfo Member { get; private set; }
    public string Name { get { return Member.Name; } }
    public Type Type { get; private set; }
    public string MappedName { get; private set; }
    public string DbType { get; private set; }
    public bool IsPrimaryKey { get; private set; }
    public bool IsDbGenerated { get; private set; }
    public bool CanBeNull { get; private set; }
    public bool HasKeyGenerator { get; set; }
    public AutoSync AutoSync { get; private set; }
    public bool IsAssociation { get; private set; }
    public MetaAssociation Association { get; private set; }
  }

  // An association from a member of one class to another class, by the key members of both ends.
  public class MetaAssociation
  {
    internal MetaAssociation(MetaDataMember thisMember, AssociationAttribute attribute)
    {
      ThisMember = thisMember;
      ThisKeyNames = Split(attribute.ThisKey);
      OtherKeyNames = Split(attribute.OtherKey);
      IsForeignKey = attribute.IsForeignKey;
      Name = attribute.Name;
    }

    public string Name { get; private set; }
    public MetaDataMember ThisMember { get; private set; }
    public IList<string> ThisKeyNames { get; private set; }
    public IList<string> OtherKeyNames { get; private set; }
    public bool IsForeignKey { get; private set; }

    public Type OtherType
    {
      get
      {
        Type type = ThisMember.Type;
        // For a generic member type, its first type argument is taken, so List<Order> gives Order.
        // Any other generic type is unwrapped the same way, and a non-generic type is returned as
        // it is.
        Type element = type.IsGenericType ? type.GetGenericArguments()[0] : null;
        return element ?? type;
      }
    }

    private static IList<string> Split(string keys)
    {
      // "A, B" gives A and B, and null or empty gives an empty list. Empty segments are kept as
      // empty names.
      return string.IsNullOrEmpty(keys) ? new List<string>() : keys.Split(',').Select(k => k.Trim()).ToList();
    }
  }
}
