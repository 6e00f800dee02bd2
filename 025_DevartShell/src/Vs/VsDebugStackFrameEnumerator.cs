/*
 * Lists the call stack of a shell debug program to Visual Studio as FRAMEINFO records, one
 * VsDebugStackFrame wrapper per frame, created and disposed by the enumerator.
 */
using System;
using System.Collections;
using Devart.Shell.Interfaces;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace Devart.Shell.Vs
{
    public class VsDebugStackFrameEnumerator : IEnumDebugFrameInfo2, IDisposable
    {
        private VsDebugEngine debugEngine;
        private IDebugProgram program;
        private int currentFrame;
        private uint fields;
        private uint radix;
        private ArrayList frames;

        /// <summary>
        /// The frames are captured once here; CallStack entries that are not IStackFrame are
        /// skipped, so positions in frames may not match CallStack indices.
        /// </summary>
        public VsDebugStackFrameEnumerator( IDebugProgram program, uint fields, uint radix, VsDebugEngine de )
        {
            this.debugEngine = de;
            this.program = program;
            this.fields = fields;
            this.radix = radix;
            frames = new ArrayList();
            for( int i = 0; i < program.CallStack.Count; i++ )
            {
                IStackFrame frame = program.CallStack[i] as IStackFrame;
                if( frame != null )
                {
                    frames.Add( new VsDebugStackFrame( frame, debugEngine ) );
                }
            }
        }

        /// <summary>
        /// Builds new wrappers from the program's current call stack and starts at the first frame.
        /// </summary>
        public int Clone( out IEnumDebugFrameInfo2 ppEnum )
        {
            ppEnum = new VsDebugStackFrameEnumerator( program, fields, radix, debugEngine );
            return VSConstants.S_OK;
        }

        public int GetCount( out uint pcelt )
        {
            pcelt = (uint)frames.Count;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Stops when celt records are filled, rgelt is full or the frames run out. Example: five
        /// frames read with celt 3 give 3 and S_OK, then 2 and S_FALSE, then E_FAIL with
        /// pceltFetched left untouched. The language reported is the engine's name.
        /// </summary>
        public int Next( uint celt, FRAMEINFO[] rgelt, ref uint pceltFetched )
        {
            if( currentFrame >= frames.Count )
                return VSConstants.E_FAIL;

            pceltFetched = 0;
            uint i = 0;
            while( i < celt )
            {
                if( rgelt.Length <= i || currentFrame >= frames.Count )
                    break;
                rgelt[i].m_dwValidFields = (uint)( enum_FRAMEINFO_FIELDS.FIF_FRAME |
                    enum_FRAMEINFO_FIELDS.FIF_LANGUAGE | enum_FRAMEINFO_FIELDS.FIF_FUNCNAME );
                rgelt[i].m_bstrLanguage = program.DebugEngine.Name;
                rgelt[i].m_bstrFuncName = ( frames[currentFrame] as VsDebugStackFrame ).StackFrame.Name;
                rgelt[i].m_fHasDebugInfo = 1;
                rgelt[i].m_pFrame = frames[currentFrame] as IDebugStackFrame2;
                i++;
                currentFrame++;
            }

            pceltFetched = i;
            if( pceltFetched != celt )
                return VSConstants.S_FALSE;

            return VSConstants.S_OK;
        }

        public int Reset()
        {
            currentFrame = 0;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Unlike Next, returns S_FALSE when the skip reaches or passes the end.
        /// </summary>
        public int Skip( uint celt )
        {
            if( currentFrame >= frames.Count )
                return VSConstants.E_FAIL;

            currentFrame += (int)celt;

            if( currentFrame >= frames.Count )
                return VSConstants.S_FALSE;

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Disposes each wrapper this enumerator created.
        /// </summary>
        public void Dispose()
        {
            debugEngine = null;
            program = null;
            if( frames != null )
            {
                for( int i = 0; i < frames.Count; i++ )
                {
                    (frames[i] as IDisposable).Dispose();
                }
                frames.Clear();
                frames = null;
            }
        }
    }
}
