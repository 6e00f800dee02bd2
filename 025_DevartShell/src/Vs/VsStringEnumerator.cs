/*
 * Implements the IVsEnumBSTR enumerator over an ArrayList of strings with one cursor, current,
 * starting at 0. A clone shares the list but starts its own cursor at the beginning, not at this
 * cursor's position.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.Shell.Vs
{
  public class VsStringEnumerator : IVsEnumBSTR
  {
    private ArrayList list;
    private int current;

    public VsStringEnumerator( ArrayList list )
    {
      this.list = list;
    }

    public int Clone( out IVsEnumBSTR ppEnum )
    {
      ppEnum = new VsStringEnumerator( list );
      return VSConstants.S_OK;
    }

    public int GetCount( out uint pceltCount )
    {
      pceltCount = ( uint )( list.Count );
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Returns E_FAIL when already at the end and S_FALSE when fewer than celt were copied, so
    /// three left with celt 5 gives 3 fetched and S_FALSE. Otherwise it returns S_OK.
    /// </summary>
    public int Next( uint celt, string[] rgelt, out uint pceltFetched )
    {
      pceltFetched = 0;
      if ( current >= list.Count )
        return VSConstants.E_FAIL;

      for ( int i = 0; ( i < ( int )( celt ) ) && ( current < list.Count ); i++ )
      {
        rgelt[ i ] = ( string )( list[ current ] );
        pceltFetched++;
        current++;
      }

      if ( pceltFetched != celt )
        return VSConstants.S_FALSE;
      return VSConstants.S_OK;
    }

    public int Reset()
    {
      current = 0;
      return VSConstants.S_OK;
    }

    public int Skip( uint celt )
    {
      if ( current >= list.Count )
        return VSConstants.E_FAIL;

      // current can pass Count here, and Next and Skip then return E_FAIL until Reset.
      current += ( int )( celt );
      if ( current >= list.Count )
        return VSConstants.S_FALSE;
      return VSConstants.S_OK;
    }    
  }
}
