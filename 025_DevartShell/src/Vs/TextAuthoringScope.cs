/*
 * Carries out one parse request inside its constructor, with both the text buffer and the attached
 * ISource locked. The request's reason selects the work: a full parse for Check, a completion list
 * for member list, complete word and member select, brace matching, or a method tip. Outlining
 * regions follow when the sink wants hidden regions. GetDeclarations and GetMethods then only
 * return what the constructor built, and Goto always returns an empty string. Bracket and comma
 * searches go through FindSymbol, which reads the buffer one character at a time through
 * IVsTextStream; exceptions are reported through ServiceManager.HandleException and the buffer is
 * unlocked in every case.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell.TextEditor;
using Devart.Shell.Repository;
using Devart.Shell.LanguageService;
using Microsoft.VisualStudio.Shell.Interop;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using TextSpan = Devart.Shell.TextEditor.TextSpan;
using Constants = Devart.Shell.Repository.Constants;

namespace Devart.Shell.Vs
{
  public class TextAuthoringScope : AuthoringScope
  {
    private ISource source;
    /// <summary>
    /// Starts as an empty list, so GetMethods never returns null; it is replaced only when
    /// GetMethodTip finds items.
    /// </summary>
    private MethodList methods = new MethodList( null );
    private DeclarationList declarations;
    private IVsTextLines textLines;
    private ParseRequest request;    

    public TextAuthoringScope( ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls )
      :base()
    {
      // Starts as an empty list, but GetDeclarationList replaces it with null when there is
      // nothing to show.
      declarations = new DeclarationList( null, ls );
      req.View.GetBuffer( out textLines );
      textLines.LockBufferEx( 0 );
      try
      {
        this.source = VsHelper.GetUserData( textLines, Constants.GuidSource ) as ISource;
        // Without an attached source the work is skipped, and the finally block still unlocks the
        // buffer.
        if ( source == null )
          return;

        this.request = req;
        // Locking the source serializes this work with GetDataTipText and any other code that
        // locks the same object.
        lock ( source )
        {
          switch ( req.Reason )
          {
            case ParseReason.Check:
              source.Parse();
              break;
            case ParseReason.DisplayMemberList:
            case ParseReason.CompleteWord:
            case ParseReason.MemberSelect:
              declarations = GetDeclarationList( req, ls );
              break;
            case ParseReason.HighlightBraces:
            case ParseReason.MatchBraces:
              GetMatchBraces( req );
              break;
            case ParseReason.MethodTip:
              GetMethodTip( req, ls );
              break;
          }

          if ( ( req.Sink != null ) && req.Sink.HiddenRegions )
          {
            EditorLangPreferences langPrefs = ( EditorLangPreferences )VsHelper.GetUserData( textLines, 
              Constants.GuidLangProperties );
            if ( langPrefs.ProcessRegions )
            {
              // Walks the whole outline tree from its root, then sets ProcessHiddenRegions so the
              // sink applies the regions that were added.
              CheckNodeForOutlining( (source as IOutline).Root, req.Sink );
              req.Sink.ProcessHiddenRegions = true; 
            }
          }
        }
      }
      catch ( Exception e )
      {
        ServiceManager.HandleException( this, e );
      }
      finally
      {
        textLines.UnlockBufferEx( 0 );
      }
    }

    /// <summary>
    /// Gives no tip and an empty span for buffers without a source and sources without a moniker.
    /// </summary>
    public override string GetDataTipText( int line, int col, out Microsoft.VisualStudio.TextManager.Interop.TextSpan span )
    {
      // With no source, the scope itself is locked, since lock needs a non-null object.
      lock ( ( object )source ?? this )
      {
        if ( source != null && !string.IsNullOrEmpty( source.Moniker ) )
        {
          TextSpan sp;
          string text = source.GetTipText( new System.Drawing.Point( col, line ), out sp );
          span = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
          // A null span from the source still returns the tip text, with an all-zero span.
          if ( sp != null )
          {
            span.iStartLine = sp.Top;
            span.iStartIndex = sp.Left;
            span.iEndLine = sp.Bottom;
            span.iEndIndex = sp.Right;
          }
          return text;
        }
        else
        {
          span = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
          return String.Empty;
        }
      }
    }

    public override Declarations GetDeclarations( IVsTextView view, int line, int col, TokenInfo info, ParseReason reason )
    {
      return declarations;
    }

    public override Methods GetMethods( int line, int col, string name )
    {
      return methods;
    }

    public override string Goto( Microsoft.VisualStudio.VSConstants.VSStd97CmdID cmd, 
      IVsTextView textView, int line, int col, out Microsoft.VisualStudio.TextManager.Interop.TextSpan span )
    {
      span = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
      return string.Empty;
    }

    /// <summary>
    /// Adds a collapsible, expanded, client-controlled region for each node with the Outlined
    /// option. It recurses into children whether or not the parent was outlined. The banner is the
    /// Outline_Text attribute value, or '...' when that attribute is missing.
    /// </summary>
    private void CheckNodeForOutlining( IOutlineNode node, AuthoringSink sink )
    {
      ISyntaxNode synNode = node as ISyntaxNode;
      if ( ( synNode.Options & NodeOptions.Outlined ) != 0 )
      {
        NewHiddenRegion reg = new NewHiddenRegion();
        ISyntaxAttribute attr = synNode.FindAttribute( "Outline_Text" );
        reg.pszBanner = ( attr != null ) ? attr.Value.ToString() : "...";
        reg.iType = ( int )Microsoft.VisualStudio.TextManager.Interop.HIDDEN_REGION_TYPE.hrtCollapsible;
        reg.dwBehavior = ( uint )Microsoft.VisualStudio.TextManager.Interop.HIDDEN_REGION_BEHAVIOR.hrbClientControlled;
        reg.dwState = ( uint )Microsoft.VisualStudio.TextManager.Interop.HIDDEN_REGION_STATE.hrsExpanded;
        reg.dwClient = 0;
        // The region starts at the Declaration_Scope attribute's position (X is the column, Y the
        // line) when present, else at the node's span start. It always ends at the node's span
        // end.
        attr = synNode.FindAttribute( "Declaration_Scope" );
        if ( attr != null )
        {
          reg.tsHiddenText.iStartIndex = attr.Position.X;
          reg.tsHiddenText.iStartLine = attr.Position.Y;
        }
        else
        {
          reg.tsHiddenText.iStartIndex = node.TextSpan.Left;
          reg.tsHiddenText.iStartLine = node.TextSpan.Top;
        }
        reg.tsHiddenText.iEndIndex = node.TextSpan.Right;
        reg.tsHiddenText.iEndLine = node.TextSpan.Bottom;
        sink.AddHiddenRegion( reg );
      }
      if ( node.HasChildren )
      {
        foreach ( IOutlineNode childNode in node.Nodes )
          CheckNodeForOutlining( childNode, sink );
      }
    }

    /// <summary>
    /// Parses first, then runs completion at Point(column, line), as CompleteWord or, for member
    /// list and member select, as ListMembers. Returns null unless the result is to be shown and
    /// has items. In that case the service's ImageList becomes the provider's images, so glyph
    /// indexes refer to them.
    /// </summary>
    private DeclarationList GetDeclarationList( ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls )
    {
      DeclarationList declarations = null;
      var pos = new System.Drawing.Point( req.Col, req.Line );

      source.Parse();
      CodeCompletionArgs args = new CodeCompletionArgs();
      args.CompletionType = ( req.Reason == ParseReason.CompleteWord ) ? CodeCompletionType.CompleteWord : CodeCompletionType.ListMembers;

      ( source.Lexer as ISyntaxParser ).CodeCompletion( req.Text, null, pos, args );

      if ( args.NeedShow && ( args.Provider != null ) && ( args.Provider.Count != 0 ) )
      {
        declarations = new DeclarationList( args.Provider, ls );
        ( ls as BaseLanguageService ).ImageList = args.Provider.Images;
      }

      return declarations;
    }

    /// <summary>
    /// Searches back from the character before the caret for an opening bracket of the kind of the
    /// first bracket met, then searches forward for its partner of the same kind. Each search reads
    /// at most 1000 characters.
    /// </summary>
    private void GetMatchBraces( ParseRequest req )
    {
      int tarIndex = -1;
      // The two arrays are index-aligned, so a kind index found in one names its partner in the
      // other: 0 is round, 1 curly, 2 square.
      var separates = new char[] { '(', '{', '[' };
      var matches = new char[] { ')', '}', ']' };

      Microsoft.VisualStudio.TextManager.Interop.TextSpan sp1 = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
      Microsoft.VisualStudio.TextManager.Interop.TextSpan sp2 = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();

      sp1.iStartLine = req.Line;
      sp1.iStartIndex = req.Col - 1;

      // For 'f(a[1])' with the caret after ']', the backward scan meets ']' first, which sets
      // tarIndex to 1, and stops on '[' at column 3. The forward scan from there finds ']' at
      // column 5.
      if ( FindSymbol( ref sp1.iStartLine, ref sp1.iStartIndex, separates, matches, 0, 1000, true, ref tarIndex ) )
      {
        sp2.iStartLine = sp1.iStartLine;
        sp2.iStartIndex = sp1.iStartIndex;

        if ( FindSymbol( ref sp2.iStartLine, ref sp2.iStartIndex, matches, separates, 0, 1000, false, ref tarIndex ) )
        {
          sp1.iEndLine = sp1.iStartLine;
          sp2.iEndLine = sp2.iStartLine;
          // Each highlighted span covers one character: (3,4) and (5,6) in the example above.
          sp1.iEndIndex = sp1.iStartIndex + 1;
          sp2.iEndIndex = sp2.iStartIndex + 1;
          req.Sink.MatchPair( sp1, sp2, 0 );
        }
      }
    }

    /// <summary>
    /// Runs ParameterInfo completion at the caret. With items, it installs a MethodList and the
    /// provider's images, then reports the call's extent. That extent is the '(' found backward
    /// from the character before the caret, the ')' found forward from it, and each ',' in between
    /// as a parameter boundary. The start span, the end span and each comma span are single
    /// positions; the name span runs from the '(' to the ')'.
    /// </summary>
    private void GetMethodTip( ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls )
    {
      var pos = new System.Drawing.Point( req.Col, req.Line );

      CodeCompletionArgs args = new CodeCompletionArgs();
      args.CompletionType = CodeCompletionType.ParameterInfo;
      ( source.Lexer as ISyntaxParser ).CodeCompletion( req.Text, null, pos, args );

      if ( args.NeedShow && ( args.Provider != null ) && ( args.Provider.Count != 0 ) )
      {
        methods = new MethodList( args.Provider );
        ( ls as BaseLanguageService ).ImageList = args.Provider.Images;

        int tarIndex = 0;
        Microsoft.VisualStudio.TextManager.Interop.TextSpan sp1 = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
        Microsoft.VisualStudio.TextManager.Interop.TextSpan sp2 = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
        Microsoft.VisualStudio.TextManager.Interop.TextSpan sp = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
        Microsoft.VisualStudio.TextManager.Interop.TextSpan sp3 = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();

        sp1.iStartLine = req.Line;
        sp1.iStartIndex = req.Col - 1;
        // tarIndex is 0 and the arrays hold one kind, so only round brackets count and nested
        // pairs before the caret are passed over.
        if ( FindSymbol( ref sp1.iStartLine, ref sp1.iStartIndex, new char[] { '(' }, new char[] { ')' }, 0, 1000, true, ref tarIndex ) )
        {
          sp1.iEndLine = sp1.iStartLine;
          sp1.iEndIndex = sp1.iStartIndex;

          sp2.iStartLine = sp1.iStartLine;
          sp2.iStartIndex = sp1.iStartIndex;

          // Its result is not checked: without a ')' within 1000 characters, sp2 is wherever the
          // scan stopped.
          FindSymbol( ref sp2.iStartLine, ref sp2.iStartIndex, new char[] { ')' }, new char[] { '(' }, 0, 1000, false, ref tarIndex );
          sp2.iEndLine = sp2.iStartLine;
          sp2.iEndIndex = sp2.iStartIndex;

          sp.iStartLine = sp1.iStartLine;
          sp.iStartIndex = sp1.iStartIndex;
          sp.iEndLine = sp2.iEndLine;
          sp.iEndIndex = sp2.iEndIndex;

          req.Sink.StartName( sp, methods.MethodName );
          req.Sink.StartParameters( sp1 );

          sp3.iStartLine = sp1.iStartLine;
          sp3.iStartIndex = sp1.iStartIndex;
          // Each pass starts one past the last comma found. The loop ends when no comma is found
          // or when the comma found lies beyond the ')'.
          while ( FindSymbol( ref sp3.iStartLine, ref sp3.iStartIndex, new char[] { ',' }, null, 0, 1000, false, ref tarIndex ) )
          {
            if ( ( sp3.iStartLine > sp2.iEndLine ) || ( sp3.iStartLine == sp2.iEndLine && sp3.iStartIndex > sp2.iEndIndex ) )
              break;

            sp3.iEndLine = sp3.iStartLine;
            sp3.iEndIndex = sp3.iStartIndex;
            req.Sink.NextParameter( sp3 );
            sp3.iStartIndex++;
          }

          req.Sink.EndParameters( sp2 );
        }
      }
    }

    /// <summary>
    /// Steps through the stream one character at a time, for at most maxSymbols characters. A
    /// targetSymbolIndex of -1 is filled with the first symbol or matchSymbol met. Each matchSymbol
    /// of the same kind but one at the start adds one skip, so nested pairs are passed over. On
    /// return, line and col hold the position where the scan stopped, even when nothing was found.
    /// </summary>
    private bool FindSymbol( ref int line, ref int col, char[] symbols, char[] matchSymbols, int skips, 
      int maxSymbols, bool searchBackward, ref int targetSymbolIndex )
    {
      IVsTextStream textStream = textLines as IVsTextStream;
      if ( textStream == null )
        return false;

      int position;
      int increment = searchBackward ? -1 : 1;

      int length;

      bool res = false;
      // Receives one character per GetStream call, which is read back as a UTF-16 code unit.
      IntPtr buffer = Marshal.AllocHGlobal( sizeof( int ) );

      // If the stream cannot be locked, nothing is read and false is returned with line and col
      // unchanged.
      if ( textStream.LockBuffer() >= 0 )
      {
        try
        {
          Marshal.ThrowExceptionForHR( textStream.GetPositionOfLineIndex( line, col, out position ) );
          Marshal.ThrowExceptionForHR( textStream.GetSize( out length ) );

          bool first = true;
          while ( ( position >= 0 ) && ( position < length ) )
          {
            if ( textStream.GetStream( position, 1, buffer ) < 0 )
              break;

            int index;
            char ch = ( char )Marshal.ReadInt16( buffer );

            if ( GetSymbolIndex( ch, symbols, out index ) )
            {
              if ( targetSymbolIndex == -1 )
                targetSymbolIndex = index;
              if ( targetSymbolIndex == index )
              {
                if ( skips > 0 )
                {
                  skips--;
                }
                else
                {
                  res = true;
                  break;
                }
              }
            }
            else if ( GetSymbolIndex( ch, matchSymbols, out index ) )
            {
              if ( targetSymbolIndex == -1 )
                targetSymbolIndex = index;
              if ( targetSymbolIndex == index )
              {
                // The character at the start position is the bracket being matched, so first keeps
                // it from counting as a nested one.
                if ( !first )
                  skips++;
              }
            }

            // A maxSymbols of 0 or less means no limit. The limit is checked after the match test,
            // so the 1000th character is still compared.
            if ( maxSymbols > 0 )
            {
              if ( --maxSymbols == 0 )
                break;
            }
            first = false;
            position += increment;
          }

          // Failing HRESULTs throw and are swallowed by the empty catch, leaving res as it was.
          Marshal.ThrowExceptionForHR( textStream.GetLineIndexOfPosition( position, out line, out col ) );

        }
        catch
        {
        }
        finally
        {
          textStream.UnlockBuffer();
          Marshal.FreeHGlobal( buffer );
        }
      }

      return res;
    }

    /// <summary>
    /// A null array never matches, and on a miss index is -1.
    /// </summary>
    private bool GetSymbolIndex( char symbol, char[] array, out int index )
    {
      if ( array != null )
      {
        for ( index = 0; index < array.Length; index++ )
        {
          if ( symbol == array[ index ] )
            return true;
        }
      }
      index = -1;
      return false;
    }
  }
}
