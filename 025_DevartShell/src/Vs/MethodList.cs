/*
 * Exposes an ICodeCompletionProvider as the package framework's method-tip list, naming items
 * through IDeclaration and reading parameters through IListMember. Descriptions and type strings
 * are always empty.
 */
using Microsoft.VisualStudio.Package;
using VelneNo.Syntax.CodeCompletion;
using Devart.Shell.Repository;

namespace Devart.Shell.Vs
{
  public class MethodList : Methods
  {
    private ICodeCompletionProvider provider;

    public MethodList( ICodeCompletionProvider provider )
      : base()
    {
      this.provider = provider;
    }

    internal string MethodName
    {
      get
      {
        // Reads the first item, so the provider must be non-null and non-empty; GetMethodTip
        // checks the count before using it.
        return ( provider[ 0 ] as IDeclaration ).Name;
      }
    }

    public override int GetCount()
    {
      if ( provider == null )
        return 0;
      return provider.Count;
    }

    public override string GetDescription( int index )
    {
      return string.Empty;
    }

    public override string GetName( int index )
    {
      return ( provider[ index ] as IDeclaration ).GetInfoText( "%r %n" );
    }

    public override int GetParameterCount( int index )
    {
      IListMember member = provider[ index ] as IListMember;
      // A non-empty DataType hides the first Parameters entry. With DataType set and three
      // entries, two parameters are reported and parameter 0 reads Parameters[1].
      if ( !string.IsNullOrEmpty( member.DataType ) )
        return member.Parameters.Count - 1;
      return member.Parameters.Count;
    }

    public override void GetParameterInfo( int index, int parameter, out string name, out string display, 
      out string description )
    {
      IListMember member = provider[ index ] as IListMember;
      if ( !string.IsNullOrEmpty( member.DataType ) )
        parameter++;

      IParameterMember param = member.Parameters[ parameter ];
      name = param.Name;
      // Shown as the name and then the type, with the qualifier in front when present.
      display = param.Name + " " + param.DataType;
      if ( !string.IsNullOrEmpty( param.Qualifier ) )
        display = param.Qualifier + " " + display;
      description = param.Description;
    }

    public override string GetType( int index )
    {
      return string.Empty;
    }
  }
}
