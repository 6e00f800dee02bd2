/*
 * Adapts an ICodeCompletionProvider to the package framework's completion list, reading each item
 * as an IListMember. A null provider acts as an empty list. Indexes outside 0 to count-1 give an
 * empty string or glyph -1. Commits follow two Text options read from ServiceManager.Options.
 */
using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VelneNo.Syntax.CodeCompletion;
using Devart.Shell.Repository;

namespace Devart.Shell.Vs
{
  public class DeclarationList : Declarations
  {
    private ICodeCompletionProvider provider;
    private bool isCommiting = false;
    private Microsoft.VisualStudio.Package.LanguageService ls;

    public DeclarationList( ICodeCompletionProvider provider, Microsoft.VisualStudio.Package.LanguageService ls )
      : base()
    {
      this.provider = provider;
      this.ls = ls;
    }

    public override int GetCount()
    {
      if ( provider == null )
        return 0;
      return provider.Count;
    }

    public override string GetDescription( int index )
    {
      if ( ( index < 0 ) || ( index >= GetCount() ) )
        return string.Empty;

      return ( provider[ index ] as IListMember ).Description;
    }

    public override string GetDisplayText( int index )
    {
      if ( ( index < 0 ) || ( index >= GetCount() ) )
        return string.Empty;
      return ( provider[ index ] as IListMember ).DisplayText;
    }

    public override int GetGlyph( int index )
    {
      if ( ( index < 0 ) || ( index >= GetCount() ) )
        return -1;
      return ( provider[ index ] as IListMember ).ImageIndex;
    }

    /// <summary>
    /// A space commits nothing while CommittedBySpace is off: the completor is dismissed and the
    /// typed text is kept. An Enter commit that leaves the text unchanged gets a newline appended
    /// when BreakAfterCommit is on, so the line is broken as well.
    /// </summary>
    public override string OnCommit( IVsTextView textView, string textSoFar, char commitCharacter, int index, 
      ref TextSpan initialExtent )
    {
      isCommiting = true;
      string res = "";

      try
      {
        if ( ( commitCharacter == ' ' ) &&
          !( bool )ServiceManager.Options.GetValue( "Text", "CommittedBySpace" ) )
        {
          ls.GetSource( textView ).DismissCompletor();
          res = textSoFar;
        }
        else
        {
          res = base.OnCommit( textView, textSoFar, commitCharacter, index, ref initialExtent );
          if ( ( commitCharacter == '\r' ) && ( textSoFar == res ) &&
            ( bool )ServiceManager.Options.GetValue( "Text", "BreakAfterCommit" ) )
          {
            res += Environment.NewLine;
          }
        }
      }
      finally
      {
        // Cleared in finally, so isCommiting is true only while a commit is running, even if the
        // base commit throws.
        isCommiting = false;
      }

      return res;
    }
  }
}
