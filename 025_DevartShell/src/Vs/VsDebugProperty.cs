/*
 * Presents string results of expression evaluation on a shell stack frame to the Visual Studio
 * debugger as properties, expressions and an expression context.
 * VsDebugExpressionContext.ParseText evaluates the text on the frame at once and keeps the
 * resulting string in a VsDebugExpression; evaluating that expression, synchronously or on a
 * background thread, wraps the stored string in a VsDebugProperty. Properties form a tree through
 * AddProperty and are listed to the IDE by VsDebugPropertyEnumerator, which copies only the fields
 * that are both stored and requested. Editing a property writes through the frame and re-reads the
 * value.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Devart.Shell.Interfaces;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace Devart.Shell.Vs
{
    /// <summary>
    /// Cursor over a list of DEBUG_PROPERTY_INFO items; flags, fixed at construction, limits which
    /// fields callers may receive.
    /// </summary>
    public class VsDebugPropertyEnumerator : IEnumDebugPropertyInfo2, IDisposable
    {
        private ArrayList properties;
        private int current;
        private uint flags;

        public VsDebugPropertyEnumerator( ArrayList array, uint flags )
        {
            properties = array;
            this.flags = flags;
        }

        /// <summary>
        /// The clone shares the same list but starts at the first item, not at this enumerator's
        /// current position.
        /// </summary>
        public int Clone( out IEnumDebugPropertyInfo2 ppEnum )
        {
            ppEnum = new VsDebugPropertyEnumerator( properties, flags );
            return VSConstants.S_OK;
        }

        public int GetCount( out uint pceltCount )
        {
            pceltCount = (uint)properties.Count;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// A field is copied only if it is set in both the stored item's dwFields and the requested
        /// flags. Example: an item holding FULLNAME, NAME, VALUE and PROP read with flags
        /// NAME|VALUE comes back with only bstrName and bstrValue. With three items and celt 2, the
        /// first call returns 2 and S_OK, the second 1 and S_FALSE, the third E_FAIL. rgelt needs
        /// room for celt items.
        /// </summary>
        public int Next( uint celt, DEBUG_PROPERTY_INFO[] rgelt, out uint pceltFetched )
        {
            pceltFetched = 0;
            if( current >= properties.Count )
                return VSConstants.E_FAIL;

            while( pceltFetched < celt && current < properties.Count )
            {
                DEBUG_PROPERTY_INFO debugProperty = new DEBUG_PROPERTY_INFO();
                DEBUG_PROPERTY_INFO inputProperty = (DEBUG_PROPERTY_INFO)properties[current];
                debugProperty.dwFields = 0;
                if( ( inputProperty.dwFields & flags & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME ) != 0 )
                {
                    debugProperty.dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME;
                    debugProperty.bstrFullName = inputProperty.bstrFullName;
                }
                if( ( inputProperty.dwFields & flags & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE ) != 0 )
                {
                    debugProperty.dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE;
                    debugProperty.bstrValue = inputProperty.bstrValue;
                }
                if( ( inputProperty.dwFields & flags & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE ) != 0 )
                {
                    debugProperty.dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE;
                    debugProperty.bstrType = inputProperty.bstrType;
                }
                if( ( inputProperty.dwFields & flags & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME ) != 0 )
                {
                    debugProperty.dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME;
                    debugProperty.bstrName = inputProperty.bstrName;
                }
                if( ( inputProperty.dwFields & flags & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP ) != 0 )
                {
                    debugProperty.dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
                    debugProperty.pProperty = inputProperty.pProperty;
                }
                rgelt[pceltFetched] = debugProperty;
                pceltFetched++;
                current++;
            }

            if( pceltFetched != celt )
                return VSConstants.S_FALSE;

            return VSConstants.S_OK;
        }

        public int Reset()
        {
            current = 0;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns E_FAIL only if already at the end; skipping beyond the end still returns S_OK,
        /// after which Next returns E_FAIL.
        /// </summary>
        public int Skip( uint celt )
        {
            if( current >= properties.Count )
                return VSConstants.E_FAIL;

            current += (int)celt;
            return VSConstants.S_OK;
        }

        public void Dispose()
        {
            properties = null;
        }
    }

    /// <summary>
    /// A node holding an expression's text in code, used as both name and full name, and its
    /// displayed value string in parsed; the parent is null for a root such as one built by
    /// EvaluateSync.
    /// </summary>
    public class VsDebugProperty : IDebugProperty2, IDisposable
    {
        private IStackFrame stackFrame;
        private string code;
        private string parsed;
        private ArrayList nestedProperties;
        private VsDebugProperty parentProperty;

        public VsDebugProperty( IStackFrame frame, string code, string parsed, VsDebugProperty parent )
        {
            stackFrame = frame;
            this.code = code;
            this.parsed = parsed;
            this.parentProperty = parent;
        }

        /// <summary>
        /// Children are created lazily and get this node as parent and the same frame. Each child's
        /// info marks FULLNAME, NAME, VALUE and PROP as set, so an enumerator returns whichever of
        /// these the caller asks for.
        /// </summary>
        public void AddProperty( string code, string parsed )
        {
            if( nestedProperties == null )
                nestedProperties = new ArrayList();

            DEBUG_PROPERTY_INFO property = new DEBUG_PROPERTY_INFO();

            property.pProperty = new VsDebugProperty( stackFrame, code, parsed, this );
            property.bstrFullName = code;
            property.bstrName = code;
            property.bstrValue = parsed;
            property.dwFields = (uint)( enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME |
                enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE |
                enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP );

            nestedProperties.Add( property );
        }

        /// <summary>
        /// Without any AddProperty call this returns E_NOTIMPL and a null enumerator. Only dwFields
        /// is used, as the enumerator's field mask; radix, filters and timeout are ignored.
        /// </summary>
        public int EnumChildren( uint dwFields, uint dwRadix, ref Guid guidFilter, ulong dwAttribFilter,
            string pszNameFilter, uint dwTimeout, out IEnumDebugPropertyInfo2 ppEnum )
        {
            ppEnum = null;
            if( nestedProperties == null )
                return VSConstants.E_NOTIMPL;

            ppEnum = new VsDebugPropertyEnumerator( nestedProperties, dwFields );
            return VSConstants.S_OK;
        }

        public int GetDerivedMostProperty( out IDebugProperty2 ppDerivedMost )
        {
            ppDerivedMost = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetExtendedInfo( ref Guid guidExtendedInfo, out object pExtendedInfo )
        {
            pExtendedInfo = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetMemoryBytes( out IDebugMemoryBytes2 ppMemoryBytes )
        {
            ppMemoryBytes = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetMemoryContext( out IDebugMemoryContext2 ppMemory )
        {
            ppMemory = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetParent( out IDebugProperty2 ppParent )
        {
            ppParent = parentProperty;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Fills only the first slot of pPropertyInfo. dwFields is reset and then gets one bit per
        /// requested field among FULLNAME, NAME, VALUE and PROP; other requested fields are left
        /// out of the mask. PROP returns this object itself.
        /// </summary>
        public int GetPropertyInfo( uint dwFields, uint dwRadix, uint dwTimeout, IDebugReference2[] rgpArgs,
            uint dwArgCount, DEBUG_PROPERTY_INFO[] pPropertyInfo )
        {
            pPropertyInfo[0].dwFields = 0;
            if( ( dwFields & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME ) != 0 )
            {
                pPropertyInfo[0].bstrFullName = code;
                pPropertyInfo[0].dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME;
            }
            if( ( dwFields & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME ) != 0 )
            {
                pPropertyInfo[0].bstrName = code;
                pPropertyInfo[0].dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME;
            }
            if( ( dwFields & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE ) != 0 )
            {
                pPropertyInfo[0].bstrValue = parsed;
                pPropertyInfo[0].dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE;
            }
            if( ( dwFields & (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP ) != 0 )
            {
                pPropertyInfo[0].pProperty = this;
                pPropertyInfo[0].dwFields |= (uint)enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
            }
            return VSConstants.S_OK;
        }

        public int GetReference( out IDebugReference2 ppReference )
        {
            ppReference = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetSize( out uint pdwSize )
        {
            pdwSize = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int SetValueAsReference( IDebugReference2[] rgpArgs, uint dwArgCount, IDebugReference2 pValue, uint dwTimeout )
        {
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// The new text is handed to the frame as is; on success parsed is re-read by evaluating
        /// code, so the shown value is the frame's result, not pszValue. If the frame refuses,
        /// parsed is unchanged. Radix and timeout are ignored.
        /// </summary>
        public int SetValueAsString( string pszValue, uint dwRadix, uint dwTimeout )
        {
            if( !stackFrame.ModifyVariable( code, pszValue ) )
                return VsDebugConstants.E_SETVALUE_VALUE_CANNOT_BE_SET;
            parsed = stackFrame.EvaluateExpression( code );
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Clears the frame and children but keeps the parent link.
        /// </summary>
        public void Dispose()
        {
            stackFrame = null;
            nestedProperties = null;
        }
    }

    /// <summary>
    /// Holds the expression text in code and, in expression, the value string that ParseText
    /// already computed.
    /// </summary>
    public class VsDebugExpression : IDebugExpression2, IDisposable
    {
        private VsDebugEngine debugEngine;
        private IStackFrame stackFrame;
        private System.Threading.Thread thread;
        private string code = String.Empty;
        private string expression = String.Empty;

        public VsDebugExpression( IStackFrame frame, string code, string exp, VsDebugEngine de )
        {
            stackFrame = frame;
            this.code = code;
            expression = exp;
            debugEngine = de;
        }

        /// <summary>
        /// Runs on the thread started by EvaluateAsync. It clears thread before sending, so a new
        /// EvaluateAsync is accepted once completion is reported; the result goes out through the
        /// engine's SendEvent, not through any callback passed to EvaluateAsync.
        /// </summary>
        private void BackgroungEvaluation()
        {
            IDebugProperty2 property = null;
            EvaluateSync( 0, uint.MaxValue, null, out property );
            thread = null;
            debugEngine.SendEvent( DebugEvent.ExpressionEvaluationComplete, new object[] { this, property } );
        }

        /// <summary>
        /// Returns E_FAIL when no background evaluation is recorded; otherwise any exception from
        /// Thread.Abort is traced and S_OK is still returned.
        /// </summary>
        public int Abort()
        {
            if( thread == null )
                return VSConstants.E_FAIL;
            try
            {
                thread.Abort();
            }
            catch( Exception ex )
            {
                Devart.Shell.Utils.Tracer.WriteException( ex );
            }
            thread = null;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Only one background evaluation at a time: a second call while thread is set returns
        /// E_FAIL. dwFlags and pExprCallback are not used.
        /// </summary>
        public int EvaluateAsync( uint dwFlags, IDebugEventCallback2 pExprCallback )
        {
            if( thread != null )
                return VSConstants.E_FAIL;
            thread = new System.Threading.Thread( new System.Threading.ThreadStart( BackgroungEvaluation ) );
            thread.Start();
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Does not evaluate again: each call wraps the stored value string in a new root
        /// VsDebugProperty, so repeated calls report the value from parse time.
        /// </summary>
        public int EvaluateSync( uint dwFlags, uint dwTimeout, IDebugEventCallback2 pExprCallback, out IDebugProperty2 ppResult )
        {
            ppResult = new VsDebugProperty( stackFrame, code, expression, null );
            return VSConstants.S_OK;
        }

        public void Dispose()
        {
            debugEngine = null;
            stackFrame = null;
        }
    }

    public class VsDebugExpressionContext : IDebugExpressionContext2, IDisposable
    {
        private VsDebugEngine debugEngine;
        private IStackFrame stackFrame;

        public VsDebugExpressionContext( IStackFrame frame, VsDebugEngine de )
        {
            debugEngine = de;
            stackFrame = frame;
        }

        public int GetName( out string pbstrName )
        {
            pbstrName = String.Empty;
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Evaluates pszCode on the frame immediately. A DebugException or MessageException is
        /// reported through pbstrError with pichError set to 1 and a null ppExpr, but the method
        /// still returns S_OK, so callers must check ppExpr; other exceptions propagate.
        /// </summary>
        public int ParseText( string pszCode, uint dwFlags, uint nRadix, out IDebugExpression2 ppExpr,
            out string pbstrError, out uint pichError )
        {
            ppExpr = null;
            pbstrError = String.Empty;
            pichError = 0;
            try
            {
                string value = stackFrame.EvaluateExpression( pszCode );
                ppExpr = new VsDebugExpression( stackFrame, pszCode, value, debugEngine );
            }
            catch( DebugException ex )
            {
                pbstrError = ex.Message;
                pichError = 1;
            }
            catch( MessageException ex )
            {
                pbstrError = ex.Message;
                pichError = 1;
            }
            return VSConstants.S_OK;
        }

        public void Dispose()
        {
            debugEngine = null;
            stackFrame = null;
        }
    }
}
