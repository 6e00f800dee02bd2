/*
 * Bridges the shell's own debugger to the Visual Studio debugging interface IDebugEngine2. Attach
 * takes the shared VsDebugProgram from the debugger service and the IDE's event callback from the
 * caller, picks an IDebugEngine for the current debug target and launches it suspended. From then
 * on, events raised by that engine are turned into Visual Studio debug events through SendEvent,
 * and termination tears the state down in a fixed order. The three empty COM-visible subclasses
 * differ only by their Guid attribute, which GetEngineId reports.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.Shell.Interfaces;
using Devart.Shell.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace Devart.Shell.Vs
{
    [ComVisible( true )]
    [Guid( "5EEC1FEB-5211-43d3-9C02-6FAFFE170CDB" )]
    public class VsDebugEngine80 : VsDebugEngine
    {
    }

    [ComVisible( true )]
    [Guid( "5EEC1FEB-5211-43d3-9C03-6FAFFE170CDB" )]
    public class VsDebugEngine90 : VsDebugEngine
    {
    }

    [ComVisible( true )]
    [Guid( "5EEC1FEB-5211-43d3-9C04-6FAFFE170CDB" )]
    public class VsDebugEngine100 : VsDebugEngine
    {
    }

    public class VsDebugEngine: IDebugEngine2
    {
        /// <summary>
        /// The shell-side engine whose events drive this object; assign it only through the
        /// DebugEngine property so that handlers are hooked and unhooked together with it.
        /// </summary>
        private IDebugEngine debugEngine;
        /// <summary>
        /// Program shared with the debugger service; set in Attach, disposed and cleared when the
        /// program terminates, and checked for null by CauseBreak and ContinueFromSynchronousEvent.
        /// </summary>
        private VsDebugProgram debugProgram;
        /// <summary>
        /// Callback supplied by the IDE in Attach; kept until termination has sent ProgramDestroy.
        /// </summary>
        private IDebugEventCallback2 debugEventCallback;

        public VsDebugEngine()
        {
            VsDebugEngine.Out( "VsDebugEngine" );
        }

        public static void Out( string str )
        {
        }

        public VsDebugProgram DebugProgram
        {
            get { return debugProgram; }
        }

        public IDebugEventCallback2 DebugEventCallback
        {
            get { return debugEventCallback; }
        }

        public IDebugEngine DebugEngine
        {
            get
            {
                return debugEngine;
            }
            // Unsubscribes all six handlers from the old engine before subscribing them on the new
            // one, so an engine that is replaced or set to null stops calling into this object.
            // Assigning the instance already held does nothing, which keeps handlers from being
            // attached twice.
            set
            {
                if( DebugEngine != value )
                {
                    if( debugEngine != null )
                    {
                        debugEngine.ProgramLaunched -= new EventHandler<DebugProgramEventArgs>( OnDebugProgramLaunched );
                        debugEngine.ProgramBreak -= new EventHandler<DebugProgramEventArgs>( OnDebugProgramBreak );
                        debugEngine.ProgramTerminated -= new EventHandler<DebugProgramEventArgs>( OnDebugProgramTerminated );
                        debugEngine.EngineError -= new EventHandler<DebugErrorEventArgs>( OnDebugEngineError );
                        debugEngine.InterpreterError -= new EventHandler<DebugErrorEventArgs>( OnInterpreterError );
                        debugEngine.UnhandledException -= new EventHandler<DebugErrorEventArgs>( OnUnhandledExeptionOccured );
                    }

                    debugEngine = value;
                    if( debugEngine != null )
                    {
                        debugEngine.ProgramLaunched += new EventHandler<DebugProgramEventArgs>( OnDebugProgramLaunched );
                        debugEngine.ProgramBreak += new EventHandler<DebugProgramEventArgs>( OnDebugProgramBreak );
                        debugEngine.ProgramTerminated += new EventHandler<DebugProgramEventArgs>( OnDebugProgramTerminated );
                        debugEngine.EngineError += new EventHandler<DebugErrorEventArgs>( OnDebugEngineError );
                        debugEngine.InterpreterError += new EventHandler<DebugErrorEventArgs>( OnInterpreterError );
                        debugEngine.UnhandledException += new EventHandler<DebugErrorEventArgs>( OnUnhandledExeptionOccured );
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the event and its arguments in a VsDebugEvent and returns the HRESULT from Send.
        /// If building the event throws, the exception is traced and E_FAIL is returned without
        /// sending anything; the event handlers below ignore this result.
        /// </summary>
        public int SendEvent( DebugEvent debugEvent, params object[] args )
        {
            VsDebugEvent evt = null;
            try
            {
                evt = new VsDebugEvent( this, debugEvent, args );
            }
            catch( Exception e )
            {
                Tracer.WriteException( e );
                return VSConstants.E_FAIL;
            }
            return evt.Send();
        }

        /// <summary>
        /// Binds the launched program to the shared VsDebugProgram first, then announces engine
        /// creation, program creation, load completion and the entry point in that order.
        /// </summary>
        public void OnDebugProgramLaunched( object sender, DebugProgramEventArgs e )
        {
            debugProgram.DebugProgram = e.DebugProgram;
            SendEvent( DebugEvent.EngineCreate );
            SendEvent( DebugEvent.ProgramCreate );
            SendEvent( DebugEvent.LoadComplete );
            SendEvent( DebugEvent.EntryPoint );
        }

        public void OnDebugProgramBreak( object sender, DebugProgramEventArgs e )
        {
            SendEvent( DebugEvent.Break );
        }

        /// <summary>
        /// Also used by Attach when launching fails, with null event args. Disposes the program,
        /// then detaches from the engine so no further events arrive, and only then sends
        /// ProgramDestroy; VsDebugEvent receives this engine, whose DebugEventCallback property
        /// still returns the callback at that point, and the callback is cleared afterwards.
        /// </summary>
        public void OnDebugProgramTerminated( object sender, DebugProgramEventArgs e )
        {
            if( debugProgram != null )
            {
                debugProgram.Dispose();
                debugProgram = null;
            }
            DebugEngine = null;
            SendEvent( DebugEvent.ProgramDestroy );
            debugEventCallback = null;
        }

        public void OnDebugEngineError( object sender, DebugErrorEventArgs e )
        {
        }

        public void OnInterpreterError( object sender, DebugErrorEventArgs e )
        {
        }

        public void OnUnhandledExeptionOccured( object sender, DebugErrorEventArgs e )
        {
        }

        #region IDebugEngine2 Members

        /// <summary>
        /// Order matters: the program and callback are stored before the engine is assigned, and
        /// the engine is assigned, which hooks its events, before LaunchSuspended, so events raised
        /// during the launch find both in place. A launch failure is shown to the user and unwound
        /// through OnDebugProgramTerminated, yet Attach still returns S_OK.
        /// </summary>
        public int Attach( IDebugProgram2[] rgpPrograms, IDebugProgramNode2[] rgpProgramNodes, uint celtPrograms,
                           IDebugEventCallback2 pCallback, uint dwReason )
        {
            Out( "IDebugEngine2.Attach" );

            VsDebuggerService vsDebugger = (VsDebuggerService)ServiceManager.Debugger;
            debugProgram = vsDebugger.DebugProgram;
            debugProgram.DebugEngine = this;
            debugEventCallback = pCallback;
            try
            {
                DebugEngine = vsDebugger.GetDebugEngine( vsDebugger.DebugTarget.DebugEngine );
                DebugEngine.LaunchSuspended( vsDebugger.DebugTarget );
            }
            catch( Exception ex )
            {
                ServiceManager.Messages.ShowError( null, ex );
                OnDebugProgramTerminated( this, null );
                return VSConstants.S_OK;
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// This and ContinueFromSynchronousEvent delegate to the shared program and return
        /// E_UNEXPECTED when none is attached, that is before Attach or after termination.
        /// </summary>
        public int CauseBreak()
        {
            Out( "IDebugEngine2.CauseBreak" );
            if( debugProgram == null )
                return VSConstants.E_UNEXPECTED;
            return ( debugProgram as IDebugProgram2 ).CauseBreak();
        }

        public int ContinueFromSynchronousEvent( IDebugEvent2 pEvent )
        {
            Out( "IDebugEngine2.ContinueFromSynchronousEvent" );
            if( debugProgram == null )
                return VSConstants.E_UNEXPECTED;
            // Continue is called with a null thread, whichever event pEvent is.
            return ( debugProgram as IDebugProgram2 ).Continue( null );
        }

        /// <summary>
        /// On failure the exception is traced, ppPendingBP stays null and E_FAIL is returned.
        /// </summary>
        public int CreatePendingBreakpoint( IDebugBreakpointRequest2 pBPRequest, out IDebugPendingBreakpoint2 ppPendingBP )
        {
            Out( "IDebugEngine2.CreatePendingBreakpoint" );
            ppPendingBP = null;
            try
            {
                ppPendingBP = new VsDebugPendingBreakpoint( this, pBPRequest );
            }
            catch( Exception ex )
            {
                Tracer.WriteException( ex );
                return VSConstants.E_FAIL;
            }
            return VSConstants.S_OK;
        }

        public int DestroyProgram( IDebugProgram2 pProgram )
        {
            Out( "IDebugEngine2.DestroyProgram" );
            return VSConstants.E_NOTIMPL;
        }

        public int EnumPrograms( out IEnumDebugPrograms2 ppEnum )
        {
            Out( "IDebugEngine2.EnumPrograms" );
            ppEnum = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetEngineId( out Guid pguidEngine )
        {
            Out( "IDebugEngine2.GetEngineId" );
            // GetType() returns the runtime class, so a VsDebugEngine80, VsDebugEngine90 or
            // VsDebugEngine100 instance reports the Guid declared on that subclass.
            pguidEngine = GetType().GUID;
            return VSConstants.S_OK;
        }

        public int RemoveAllSetExceptions( ref Guid guidType )
        {
            Out( "IDebugEngine2.RemoveAllSetExceptions" );
            return VSConstants.E_NOTIMPL;
        }

        public int RemoveSetException( EXCEPTION_INFO[] pException )
        {
            Out( "IDebugEngine2.RemoveSetException" );
            return VSConstants.E_NOTIMPL;
        }

        public int SetException( EXCEPTION_INFO[] pException )
        {
            Out( "IDebugEngine2.SetException" );
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Locale, metric and registry-root settings are accepted with S_OK but not stored.
        /// </summary>
        public int SetLocale( ushort wLangID )
        {
            Out( "IDebugEngine2.SetLocale" );
            return VSConstants.S_OK;
        }

        public int SetMetric( string pszMetric, object varValue )
        {
            Out( "IDebugEngine2.SetMetric" );
            return VSConstants.S_OK;
        }

        public int SetRegistryRoot( string pszRegistryRoot )
        {
            Out( "IDebugEngine2.SetRegistryRoot" );
            return VSConstants.S_OK;
        }

        #endregion
    }
}
