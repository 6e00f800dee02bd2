/*
 * Bridges the Visual Studio debugger interfaces to the shell's own debugger, and hosts the
 * launcher that exposes a program to Visual Studio. VsDebugProgram acts as both the program and
 * its single thread. It forwards break, run, step and terminate requests to an IDebugProgram and
 * then releases its engine from the synchronize point; most other interface members return
 * E_NOTIMPL. VsDebugProgramLauncher connects over .NET Remoting to a VsDebugProgramProxy named by
 * its first argument, stamps it with the current process and thread ids, publishes it as a program
 * node and polls its Alive flag until it drops. VsDebugProgram.Dispose clears Alive on the proxy
 * it holds.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;
using System.Runtime.InteropServices;
using Devart.Shell.Utils;
using System.Windows.Forms;
using System.Diagnostics;
using Devart.Shell.Debugging;

namespace Devart.Shell.Vs
{
    /// <summary>
    /// Microsoft IDebugProgram2 wrapper.
    /// </summary>
    public class VsDebugProgram : IDebugProgram2, IDebugProgramNode2, IDebugProgramNodeAttach2, IDebugThread2
    {
        /// <summary>
        /// HRESULT for an unexpected failure, returned by Execute and Continue when no
        /// IDebugProgram has been set.
        /// </summary>
        private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

        public static void Out(string str)
        {
        }

        /// <summary>
        /// Receives the proxy that Dispose later marks dead and disposes, and the engine GUID that
        /// GetEngineInfo reports; the engine and program themselves arrive later through the
        /// DebugEngine and DebugProgram setters.
        /// </summary>
        public VsDebugProgram(VsDebugProgramProxy proxy, Guid debugEngineGuid)
        {
            Out("VsDebugProgram");
            this.proxy = proxy;
            this.debugEngineGuid = debugEngineGuid;
        }

        /// <summary>
        /// Stays Guid.Empty until IDebugProgramNodeAttach2.OnAttach stores the id Visual Studio
        /// assigns; GetProgramId returns it as is.
        /// </summary>
        private Guid programGuid = System.Guid.Empty;
        private Guid debugEngineGuid;
        private VsDebugProgramProxy proxy;

        /// <summary>
        /// Both references are cleared by Dispose; Terminate, EnumFrameInfo and the run and step
        /// methods read them.
        /// </summary>
        public VsDebugEngine debugEngine = null;
        public IDebugProgram debugProgram = null;

        public VsDebugEngine DebugEngine
        {
            set { debugEngine = value; }
        }

        public IDebugProgram DebugProgram
        {
            set { debugProgram = value; }
        }

        #region IDebugProgram2 Members

        int IDebugProgram2.Attach(IDebugEventCallback2 pCallback)
        {
            Out("IDebugProgram2.Attach");
            return VsConstants.E_NOTIMPL;
        }

        /// <summary>
        /// S_FALSE tells the caller that detaching is not supported, even though Detach itself does
        /// work.
        /// </summary>
        int IDebugProgram2.CanDetach()
        {
            Out("IDebugProgram2.CanDetach");
            return VsConstants.S_FALSE;
        }

        /// <summary>
        /// There is no null check here: an unset debugProgram throws, and the catch traces the
        /// exception and reports E_FAIL.
        /// </summary>
        int IDebugProgram2.CauseBreak()
        {
            Out("IDebugProgram2.CauseBreak");
            try
            {
                debugProgram.CauseBreak();
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
                return VsConstants.E_FAIL;
            }
            return VsConstants.S_OK;
        }

        /// <summary>
        /// Resumes in plain run mode, then releases the engine's synchronize point so the target
        /// proceeds; unlike Continue and Step, exceptions are not caught here.
        /// </summary>
        int IDebugProgram2.Execute()
        {
            Out("IDebugProgram2.Execute");
            if (debugProgram == null)
                return E_UNEXPECTED;
            debugProgram.Continue(StepKind.Run);
            debugProgram.DebugEngine.ContinueFromSynchronizePoint();
            return VsConstants.S_OK;
        }

        int IDebugProgram2.Continue(IDebugThread2 pThread)
        {
            Out("IDebugProgram2.Continue");
            if (debugProgram == null)
                return E_UNEXPECTED;
            try
            {
                // The step kind chosen earlier through the debugger service is used once: it is
                // read, then reset to Run, so a later Continue without a new choice just runs. If
                // ServiceManager.Debugger is not a VsDebuggerService, the cast fails and the catch
                // below returns E_FAIL.
                StepKind sk = ((VsDebuggerService)ServiceManager.Debugger).LastStepKind;
                ((VsDebuggerService)ServiceManager.Debugger).LastStepKind = StepKind.Run;

                debugProgram.Continue(sk);
                debugProgram.DebugEngine.ContinueFromSynchronizePoint();
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
                return VsConstants.E_FAIL;
            }
            return VsConstants.S_OK;
        }

        /// <summary>
        /// Maps the Visual Studio step kind onto the shell's StepKind; the step unit argument and
        /// the thread are not used.
        /// </summary>
        int IDebugProgram2.Step(IDebugThread2 pThread, uint sk, uint Step)
        {
            StepKind stepKind;

            Out("IDebugProgram2.Step");
            switch (sk)
            {
                case (uint)enum_STEPKIND.STEP_INTO:
                    stepKind = StepKind.Into;
                    break;
                case (uint)enum_STEPKIND.STEP_OUT:
                    stepKind = StepKind.Out;
                    break;
                case (uint)enum_STEPKIND.STEP_OVER:
                    stepKind = StepKind.Over;
                    break;
                // Any other kind is rejected with E_FAIL before the program is touched.
                default:
                    return VsConstants.E_FAIL;
            }
            try
            {
                debugProgram.Continue(stepKind);
                debugProgram.DebugEngine.ContinueFromSynchronizePoint();
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
                return VsConstants.E_FAIL;
            }
            return VsConstants.S_OK;
        }

        /// <summary>
        /// Terminate must run before Dispose, because Dispose nulls the program and engine
        /// references that Terminate relies on; the result is always S_OK.
        /// </summary>
        int IDebugProgram2.Detach()
        {
            Out("IDebugProgram2.Detach");
            ((IDebugProgram2)this).Terminate();
            Dispose();
            return VsConstants.S_OK;
        }

        int IDebugProgram2.Terminate()
        {
            Out("IDebugProgram2.Terminate");
            // With a live program, termination is requested from it. With only an engine, the
            // engine is told directly that this program ended, with null as the second argument.
            // With neither, nothing happens and S_OK is still returned.
            if (debugProgram != null)
            {
                debugProgram.Terminate();
            }
            else if (debugEngine != null)
            {
                debugEngine.OnDebugProgramTerminated(this, null);
            }
            return VsConstants.S_OK;
        }

        #endregion

        #region Unimplemented IDebugProgram2 Members

        int IDebugProgram2.EnumCodeContexts(IDebugDocumentPosition2 pDocPos, out IEnumDebugCodeContexts2 ppEnum)
        {
            Out("IDebugProgram2.EnumCodeContexts");
            ppEnum = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.EnumCodePaths(string pszHint, IDebugCodeContext2 pStart, IDebugStackFrame2 pFrame, int fSource, out IEnumCodePaths2 ppEnum, out IDebugCodeContext2 ppSafety)
        {
            Out("IDebugProgram2.EnumCodePaths");
            ppEnum = null;
            ppSafety = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.EnumModules(out IEnumDebugModules2 ppEnum)
        {
            Out("IDebugProgram2.EnumModules");
            ppEnum = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.EnumThreads(out IEnumDebugThreads2 ppEnum)
        {
            Out("IDebugProgram2.EnumThreads");
            ppEnum = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.GetDebugProperty(out IDebugProperty2 ppProperty)
        {
            Out("IDebugProgram2.GetDebugProperty");
            ppProperty = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.GetDisassemblyStream(uint dwScope, IDebugCodeContext2 pCodeContext, out IDebugDisassemblyStream2 ppDisassemblyStream)
        {
            Out("IDebugProgram2.GetDisassemblyStream");
            ppDisassemblyStream = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.GetENCUpdate(out object ppUpdate)
        {
            Out("IDebugProgram2.GetENCUpdate");
            ppUpdate = null;
            return VsConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Shares one answer with the program node, so both interfaces report the same engine name
        /// and GUID.
        /// </summary>
        int IDebugProgram2.GetEngineInfo(out string pbstrEngine, out Guid pguidEngine)
        {
            return ((IDebugProgramNode2)this).GetEngineInfo(out pbstrEngine, out pguidEngine);
        }

        int IDebugProgram2.GetMemoryBytes(out IDebugMemoryBytes2 ppMemoryBytes)
        {
            Out("IDebugProgram2.GetMemoryBytes");
            ppMemoryBytes = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.GetName(out string pbstrName)
        {
            pbstrName = string.Empty;
            return VsConstants.S_OK;
        }

        int IDebugProgram2.GetProcess(out IDebugProcess2 ppProcess)
        {
            Out("IDebugProgram2.GetProcess");
            ppProcess = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgram2.GetProgramId(out Guid pguidProgramId)
        {
            Out("IDebugProgram2.GetProgramId");
            pguidProgramId = programGuid;
            return VsConstants.S_OK;
        }

        int IDebugProgram2.WriteDump(uint DUMPTYPE, string pszDumpUrl)
        {
            Out("IDebugProgram2.WriteDump");
            return VsConstants.E_NOTIMPL;
        }

        #endregion

        #region IDebugProgramNode2 Members

        /// <summary>
        /// The GUID is the one passed to the constructor; the name is a fixed string.
        /// </summary>
        int IDebugProgramNode2.GetEngineInfo(out string pbstrEngine, out Guid pguidEngine)
        {
            Out("IDebugProgramNode2.GetEngineInfo");
            pguidEngine = debugEngineGuid;
            pbstrEngine = "DevartDebugger";
            return VsConstants.S_OK;
        }

        int IDebugProgramNode2.GetProgramName(out string pbstrProgramName)
        {
            pbstrProgramName = "Simple Program";
            return VsConstants.S_OK;
        }

        int IDebugProgramNode2.Attach_V7(IDebugProgram2 pMDMProgram, IDebugEventCallback2 pCallback, uint dwReason)
        {
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgramNode2.DetachDebugger_V7()
        {
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgramNode2.GetHostMachineName_V7(out string pbstrHostMachineName)
        {
            pbstrHostMachineName = string.Empty;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgramNode2.GetHostName(uint dwHostNameType, out string pbstrHostName)
        {
            pbstrHostName = string.Empty;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugProgramNode2.GetHostPid(AD_PROCESS_ID[] pHostProcessId)
        {
            return VsConstants.E_NOTIMPL;
        }

        #endregion

        #region IDebugProgramNodeAttach2 Members

        /// <summary>
        /// Records the program id assigned at attach time and accepts the attach with S_OK.
        /// </summary>
        int IDebugProgramNodeAttach2.OnAttach(ref Guid guidProgramId)
        {
            Out("IDebugProgramNodeAttach2.OnAttach");
            programGuid = guidProgramId;
            return VsConstants.S_OK;
        }

        #endregion

        #region IDebugThread2 Members

        /// <summary>
        /// Builds a new frame enumerator on each call from the current program and engine, passing
        /// the requested fields and radix through.
        /// </summary>
        int IDebugThread2.EnumFrameInfo(uint dwFieldSpec, uint nRadix, out IEnumDebugFrameInfo2 ppEnum)
        {
            ppEnum = new VsDebugStackFrameEnumerator(debugProgram, dwFieldSpec, nRadix, debugEngine);
            return VsConstants.S_OK;
        }

        /// <summary>
        /// This object is also the thread, so the thread's program is itself; together with
        /// GetThreadId returning 0, this models one thread per program.
        /// </summary>
        int IDebugThread2.GetProgram(out IDebugProgram2 ppProgram)
        {
            Out("IDebugThread2.GetProgram");
            ppProgram = this;
            return VsConstants.S_OK;
        }

        int IDebugThread2.CanSetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext)
        {
            Out("IDebugThread2.CanSetNextStatement");
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.SetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext)
        {
            Out("IDebugThread2.SetNextStatement");
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.GetLogicalThread(IDebugStackFrame2 pStackFrame, out IDebugLogicalThread2 ppLogicalThread)
        {
            Out("IDebugThread2.GetLogicalThread");
            ppLogicalThread = null;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.GetName(out string pbstrName)
        {
            pbstrName = "Simple Thread";
            return VsConstants.S_OK;
        }

        int IDebugThread2.SetThreadName(string pszName)
        {
            Out("IDebugThread2.SetThreadName");
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.GetThreadId(out uint pdwThreadId)
        {
            Out("IDebugThread2.GetThreadId");
            pdwThreadId = 0;
            return VsConstants.S_OK;
        }

        int IDebugThread2.GetThreadProperties(uint dwFields, THREADPROPERTIES[] ptp)
        {
            Out("IDebugThread2.GetThreadProperties");
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.Suspend(out uint pdwSuspendCount)
        {
            Out("IDebugThread2.Suspend");
            pdwSuspendCount = 0;
            return VsConstants.E_NOTIMPL;
        }

        int IDebugThread2.Resume(out uint pdwSuspendCount)
        {
            Out("IDebugThread2.Resume");
            pdwSuspendCount = 0;
            return VsConstants.E_NOTIMPL;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Drops the engine and program, then marks the proxy no longer alive and disposes it if it
        /// implements IDisposable. The proxy is nulled afterwards, so a second call leaves it
        /// alone.
        /// </summary>
        public void Dispose()
        {
            Out("VsDebugProgram.Dispose");
            debugEngine = null;
            debugProgram = null;
            if (proxy != null)
            {
                proxy.Alive = false;
                if (proxy is IDisposable)
                    (proxy as IDisposable).Dispose();
                proxy = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// The three COM-visible launcher subclasses add nothing but a distinct class GUID each; all
    /// behaviour comes from VsDebugProgramLauncher.
    /// </summary>
    [ComVisible(true)]
    [Guid("55E59283-E9E2-40e9-B147-276EB06AF080")]
    public class VsDebugProgramLauncher80 : VsDebugProgramLauncher
    {
    }

    [ComVisible(true)]
    [Guid("55E59283-E9E2-40e9-B147-276EB06AF090")]
    public class VsDebugProgramLauncher90 : VsDebugProgramLauncher
    {
    }

    [ComVisible(true)]
    [Guid("55E59283-E9E2-40e9-B147-276EB06AF100")]
    public class VsDebugProgramLauncher100 : VsDebugProgramLauncher
    {
    }

    public class VsDebugProgramLauncher : IVsProgramLauncher
    {
        #region DllImports

        /// <summary>
        /// These native calls give the ids of the launching process and the calling thread, which
        /// are recorded on the proxy before it is published.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern uint GetCurrentProcessId();
        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();

        #endregion

        #region IProgramLauncher Members

        /// <summary>
        /// numArgs is not read; only args drives MainProc. Any exception, including a failed
        /// publish HRESULT turned into an exception, is shown in an error box and yields -1.
        /// </summary>
        public int LaunchProgram(int numArgs, string[] args)
        {
            int result = 0;
            try
            {
                result = MainProc(args);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = -1;
            }
            return result;
        }

        #endregion

        private int MainProc(string[] args)
        {
            // The remote object URL is the only argument used; without it the launch fails with
            // -1.
            if (args.Length == 0)
                return -1;
            string mbRemoteObjName = args[0];

            // A TCP channel with no port is registered for client calls, and the proxy type is
            // mapped to the URL so the remote object can be reached through it.
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(
                new System.Runtime.Remoting.Channels.Tcp.TcpChannel(), false);
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownClientType(
                typeof(VsDebugProgramProxy), mbRemoteObjName);

            VsDebugProgramProxy proxy = null;
            try
            {
                // Activator.GetObject returns a proxy for the URL; a failure here is reported with
                // the URL and the message, and ends the launch with -1.
                proxy = Activator.GetObject(typeof(VsDebugProgramProxy),
                    mbRemoteObjName) as VsDebugProgramProxy;
            }
            catch(Exception e)
            {
                MessageBox.Show(
                    "Could not create program!" + Environment.NewLine +
                    "URL: \"" + mbRemoteObjName + "\"" + Environment.NewLine +
                    "Msg: " + e.Message,
                    "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return -1;
            }
            // The ids and the OnCreate call reach the remote object before publishing, so it is
            // set up before Visual Studio can see the node.
            proxy.ProcessId = GetCurrentProcessId();
            proxy.ThreadId = GetCurrentThreadId();
            proxy.OnCreate();

            IDebugProgramPublisher2 pub = new DebugProgramPublisher()
                as IDebugProgramPublisher2;
            // A failing HRESULT from publishing is thrown as an exception and handled by
            // LaunchProgram.
            Marshal.ThrowExceptionForHR(pub.PublishProgramNode(proxy));

            // Blocks this thread, checking the remote Alive flag every 50 ms, until it becomes
            // false.
            while (proxy.Alive)
            {
                System.Threading.Thread.Sleep(50);
            }

            // we're going down, lets clean up
            pub.UnpublishProgramNode(proxy);
            pub = null;
            proxy = null;

            return 0;
        }
    }
}
