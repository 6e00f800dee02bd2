/*
 * Implements the debug program provider interface with members that do nothing and return 0, the
 * success HRESULT, so every request appears to succeed.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{
    public class VsDebugProgramProvider : IDebugProgramProvider2
    {
        public VsDebugProgramProvider()
        {
        }

        public int WatchForProviderEvents(
            uint Flags,
            IDebugDefaultPort2 pPort,
            AD_PROCESS_ID ProcessId,
            CONST_GUID_ARRAY EngineFilter,
            ref Guid guidLaunchingEngine,
            IDebugPortNotify2 pEventCallback)
        {
            return 0;
        }

        public int GetProviderProcessData(
            uint Flags,
            IDebugDefaultPort2 pPort,
            AD_PROCESS_ID ProcessId,
            CONST_GUID_ARRAY EngineFilter,
            PROVIDER_PROCESS_DATA[] pProcess)
        {
            return 0;
        }

        public int GetProviderProgramNode(uint Flags, IDebugDefaultPort2 pPort, AD_PROCESS_ID ProcessId, ref Guid guidEngine, ulong programId, out IDebugProgramNode2 ppProgramNode)
        {
            // No program node is ever handed out; callers get null together with a success code.
            ppProgramNode = null;
            return 0;
        }

        public int SetLocale(ushort wLangID)
        {
            return 0;
        }
    }
}
