/*
 * Declares P/Invoke signatures for GetCurrentProcess and TerminateProcess in kernel32 and
 * SendMessage in user32. InitializeTrialProtection uses reflection to find one method of a fixed
 * signature in this assembly and invokes it once.
 */
#define NOCALLTRACE

#region

using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

#endregion

namespace EntityDeveloper
{
    internal sealed class UnsafeNativeMethods
    {
        /// <summary>
        /// SetLastError lets callers read the Win32 error code through Marshal.GetLastWin32Error
        /// after the call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError=true, CharSet = CharSet.Auto)]
        public static extern int TerminateProcess(IntPtr handle, uint exitCode);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        /// <summary>
        /// Scans every type in this assembly for a non-public static method that returns Guid and
        /// takes exactly (SByte, UInt16, UInt32) parameters. It invokes the first match with fixed
        /// arguments, ignores the result and returns. If no method matches, nothing is called.
        /// </summary>
        internal static void InitializeTrialProtection()
        {
            foreach (Type type in typeof(UnsafeNativeMethods).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.FindMembers(MemberTypes.Method, BindingFlags.NonPublic | BindingFlags.Static, null, null))
                {
                    if (method.ReturnParameter.ParameterType == typeof(Guid))
                    {
                        ParameterInfo[] parameters = method.GetParameters();
                        if (parameters != null && parameters.Length == 3 && parameters[0].ParameterType == typeof(SByte) && parameters[1].ParameterType == typeof(UInt16) && parameters[2].ParameterType == typeof(UInt32))
                        {
                            method.Invoke(null, new object[] { (SByte)12, (UInt16)124, (uint)325 });
                            return;
                        }
                    }
                }
            }
        }
    }
}
