/*
 * Base editor language service for Visual Studio's managed package framework, subclassed through
 * OnSourceChanged. The constructor sites the service and starts a thread that hands OnIdle(true)
 * to ServiceManager.SyncInvoke every 200 ms; Dispose aborts and joins that thread. Each buffer
 * gets a TextSource and each parse request a TextAuthoringScope, whose completion work may replace
 * the ImageList used for glyphs. Help keywords, language IDs, debugger proximity expressions and
 * breakpoint checks all start from the ISource attached to the buffer under Constants.GuidSource.
 * The last two also rescan raw line text with the buffer's scanner.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using Devart.Shell.LanguageService;
using Devart.Shell.Repository;
using Devart.Shell.Controls;
using Constants = Devart.Shell.Repository.Constants;

namespace Devart.Shell.Vs
{
  public abstract class BaseLanguageService : Microsoft.VisualStudio.Package.LanguageService
  {
    private Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider;
    private ImageList imageList;
    private Thread idleThread;

    private delegate void IdleProc( bool periodic );

    public BaseLanguageService( Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider )
      : base()
    {
      this.serviceProvider = serviceProvider;
      this.SetSite( serviceProvider );
      idleThread = new Thread( BackgroundWorker );
      idleThread.Start();
    }

    public override void Dispose()
    {
      // Clearing the field after Join makes a second Dispose skip the teardown. Join waits for the
      // worker to end before the base class is disposed.
      if ( idleThread != null )
      {
        idleThread.Abort();
        idleThread.Join();
        idleThread = null;
      }
      base.Dispose();
    }

    public abstract void OnSourceChanged( ISource oldSource, ISource newSource );

    /// <summary>
    /// Reading while unset loads the shared list from ServiceManager.Images, and setting null
    /// brings that list back on the next read. Completion work in TextAuthoringScope assigns the
    /// provider's own images here.
    /// </summary>
    public ImageList ImageList
    {
      get
      {
        if ( imageList == null )
          imageList = ServiceManager.Images.ImageList;

        return imageList;
      }

      set
      {
        imageList = value;
      }
    }    

    public override ImageList GetImageList()
    {
      if ( ImageList != null )
        return ImageList;
      return base.GetImageList();
    }

    public override string Name
    {
      get 
      { 
        return string.Empty; 
      }
    }

    /// <summary>
    /// Builds new preferences on every call, and the values set after Init override whatever Init
    /// loaded. They give a 500 ms code-sense delay, a 1000 ms region time limit and two-column
    /// indentation with spaces.
    /// </summary>
    public override LanguagePreferences GetLanguagePreferences()
    {
      LanguagePreferences prefs = new LanguagePreferences( this.Site, this.GetType().GUID, this.Name );
      prefs.Init();

      prefs.EnableCodeSense = true;
      prefs.EnableQuickInfo = true;
      prefs.AutoOutlining = true;
      prefs.CodeSenseDelay = 500;
      prefs.EnableFormatSelection = true;
      prefs.EnableMatchBraces = true;
      prefs.EnableMatchBracesAtCaret = true;
      prefs.EnableShowMatchingBrace = true;
      prefs.MaxRegionTime = 1000;
      prefs.ParameterInformation = true;
      prefs.EnableAsyncCompletion = true;
      prefs.TabSize = 2;
      prefs.InsertTabs = false;
      return prefs;
    }

    /// <summary>
    /// Returns null, and so no navigation bar, when the view's source is not a TextSource or when
    /// the buffer's editor preferences have ShowNavigationBar off.
    /// </summary>
    public override TypeAndMemberDropdownBars CreateDropDownHelper( IVsTextView forView )
    {
      TextSource source = GetSource( forView ) as TextSource;
      if ( source == null )
        return null;

      EditorLangPreferences langPrefs = ( EditorLangPreferences )VsHelper.GetUserData( source.GetTextLines(), 
        Constants.GuidLangProperties );
      if ( !langPrefs.ShowNavigationBar )
        return null;

      return new DropDownHelper( forView, this );
    }

    public override Source CreateSource( IVsTextLines buffer )
    {
      return new TextSource( this, buffer, GetColorizer( buffer ) );
    }

    public override AuthoringScope ParseSource( ParseRequest req )
    {
      return new TextAuthoringScope( req, this );
    }    

    public override void UpdateLanguageContext( LanguageContextHint hint, IVsTextLines buffer, TextSpan[] ptsSelection, 
      IVsUserContext context )
    {
      IHelpContextProvider provider = VsHelper.GetUserData( buffer, Constants.GuidSource ) as IHelpContextProvider;
      if ( provider != null )
      {
        // The old keywords are removed before the update, so keywords from the previous help
        // context do not stay in the user context; keywords with usage Pyorities are re-added as
        // F1 lookup keywords, all others as plain lookup keywords.
        foreach ( Repository.HelpKeyword keyword in provider.HelpContext.Keywords )
          context.RemoveAttribute( "keyword", keyword.Value );

        provider.HelpContext.IsDirty = true;
        provider.HelpContext.Update();

        foreach ( Repository.HelpKeyword keyword in provider.HelpContext.Keywords )
        {
          VSUSERCONTEXTATTRIBUTEUSAGE usage;
          if ( keyword.Usage == Repository.HelpKeywordUsage.Pyorities )
            usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1;
          else
            usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Lookup;

          context.AddAttribute( usage, "keyword", keyword.Value );
        }
      }
    }

    /// <summary>
    /// SyncInvoke is read once, so if it is null at start the loop never runs. COM exceptions,
    /// thrown directly or wrapped as the inner exception, are ignored and polling goes on. Any
    /// other exception is passed to ServiceManager.HandleException and ends the loop.
    /// </summary>
    public void BackgroundWorker()
    {
      IdleProc proc = OnIdle;
      object[] obj = new object[] { true };

      ISynchronizeInvokeEx invoke = ServiceManager.SyncInvoke;
      while ( invoke != null )
      {
        Thread.Sleep( 200 );
        try
        {
          if ( !invoke.IsDisposed )
            invoke.Invoke( proc, obj );
        }
        catch ( COMException )
        {
        }
        catch ( System.Exception e )
        {
          if ( e.InnerException is COMException )
            continue;
          ServiceManager.HandleException( this, e );
          break;
        }
      }
    }

    public override void OnIdle( bool periodic )
    {
      Source source = GetSource( this.LastActiveTextView );
      // A LastParseTime of 0x7fffffff, int.MaxValue, is reset to 0 before the base idle handling
      // runs.
      if ( ( source != null ) && ( source.LastParseTime == 0x7fffffff ) )
        source.LastParseTime = 0;

      base.OnIdle( periodic );
    }

    /// <summary>
    /// The position is passed as Point(column, line). A null buffer gives E_INVALIDARG; a missing
    /// source or a Guid.Empty answer gives E_FAIL. Every failure leaves Guid.Empty in the out
    /// value.
    /// </summary>
    public override int GetLanguageID( IVsTextBuffer pBuffer, int iLine, int iCol, out Guid pguidLanguageID )
    {
      pguidLanguageID = Guid.Empty;
      if ( pBuffer == null )
        return VSConstants.E_INVALIDARG;

      ISource source = VsHelper.GetUserData( pBuffer, Constants.GuidSource ) as ISource;
      if ( source == null )
        return VSConstants.E_FAIL;

      pguidLanguageID = source.GetLanguageId( new System.Drawing.Point( iCol, iLine ) );
      if ( pguidLanguageID == Guid.Empty )
        return VSConstants.E_FAIL;

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Collects the text of every identifier token on cLines lines starting at iLine, in order and
    /// with repeats. A cLines of 0 gives an empty enumerator.
    /// </summary>
    public override int GetProximityExpressions( IVsTextBuffer pBuffer, int iLine, int col, int cLines, 
      out IVsEnumBSTR ppEnum )
    {
      ppEnum = null;

      if ( pBuffer == null )
        return VSConstants.E_INVALIDARG;

      ISource source = VsHelper.GetUserData( pBuffer, Constants.GuidSource ) as ISource;
      if ( source == null )
        return VSConstants.E_FAIL;

      System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

      // iState is not reset between lines, so the scanner state at the end of one line carries
      // into the next.
      int iState = 0;
      IScanner scanner = GetScanner( pBuffer as IVsTextLines );
      for ( int nLine = 0; nLine < cLines; nLine++ )
      {
        int length = 0;
        pBuffer.GetLengthOfLine( iLine + nLine, out length );
        string text;
        ( pBuffer as IVsTextLines ).GetLineText( iLine + nLine, 0, iLine + nLine, length, out text );

        scanner.SetSource( text, 0, iLine );

        TokenInfo tokenInfo = new TokenInfo();
        for ( ; scanner.ScanTokenAndProvideInfoAboutIt( tokenInfo, ref iState ); )
        {
          if ( tokenInfo.Type == TokenType.Identifier )
          {
            ( pBuffer as IVsTextLines ).GetLineText( iLine + nLine, tokenInfo.StartIndex, iLine + nLine, 
              tokenInfo.EndIndex + 1, out text );
            arrayList.Add( text );
          }
        }
      }

      ppEnum = new VsStringEnumerator( arrayList );

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Returns E_FAIL unless the buffer has an ISource and the user data stored under
    /// typeof(IDocument).GUID is an IDebugDocument. The source may move the position held in span
    /// or reject it; a rejection returns 1, the value of S_FALSE.
    /// </summary>
    public override int ValidateBreakpointLocation( IVsTextBuffer pBuffer, int iLine, int iCol, TextSpan[] pCodeSpan )
    {
      if ( pBuffer == null )
        return VSConstants.E_INVALIDARG;

      ISource source = VsHelper.GetUserData( pBuffer, Constants.GuidSource ) as ISource;
      if ( source == null )
        return VSConstants.E_FAIL;

      if ( !( VsHelper.GetUserData( pBuffer, typeof( IDocument ).GUID ) is IDebugDocument ) )
        return VSConstants.E_FAIL;

      Devart.Shell.TextEditor.TextSpan span = new Devart.Shell.TextEditor.TextSpan( iCol, iLine, 0, 0 );
      if ( !source.ValidateBreakpoint( ref span ) )
        return 1;

      // From here on, the line the source chose is scanned, not the line originally asked for.
      iLine = span.Top;
      int length;
      pBuffer.GetLengthOfLine( iLine, out length );
      string text;
      ( pBuffer as IVsTextLines ).GetLineText( iLine, 0, iLine, length, out text );

      // Stays true only while no token other than a comment or whitespace has been read; a line
      // holding nothing else returns E_FAIL.
      bool isMeaningfulToken = true;

      IScanner scanner = GetScanner( pBuffer as IVsTextLines );
      scanner.SetSource( text, 0, iLine );

      int iState = 0;
      int startIndex = -1;
      int endIndex = 0;
      TokenInfo tokenInfo = new TokenInfo();
      while ( scanner.ScanTokenAndProvideInfoAboutIt( tokenInfo, ref iState ) )
      {
        if ( tokenInfo.Type != TokenType.Comment && tokenInfo.Type != TokenType.WhiteSpace )
        {
          isMeaningfulToken = false;
          // startIndex keeps the first significant token's start and endIndex one past the last
          // one's end. For 'x = 1; // c', scanned as x, =, 1, ; and a comment, they end as 0 and
          // 6.
          endIndex = tokenInfo.EndIndex + 1;
          if ( startIndex == -1 )
            startIndex = tokenInfo.StartIndex;
        }
      }

      if ( isMeaningfulToken )
        return VSConstants.E_FAIL;

      // Equal left and right columns make the breakpoint cover the significant part of the scanned
      // line; otherwise the span from the source is passed through unchanged.
      if ( span.Left == span.Right )
      {
        pCodeSpan[ 0 ].iStartIndex = startIndex;
        pCodeSpan[ 0 ].iEndIndex = endIndex;
        pCodeSpan[ 0 ].iEndLine = pCodeSpan[ 0 ].iStartLine = iLine;
      }
      else
      {
        pCodeSpan[ 0 ].iStartLine = span.Top;
        pCodeSpan[ 0 ].iStartIndex = span.Left;
        pCodeSpan[ 0 ].iEndLine = span.Bottom;
        pCodeSpan[ 0 ].iEndIndex = span.Right;
      }

      return VSConstants.S_OK;
    }
  }
}
