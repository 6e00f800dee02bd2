/*
 * Declares Win32 imports for the current process handle, process termination and window messages.
 * It also defines a trial startup routine that scans every type in its own assembly for a static
 * non-public method that returns Guid and takes sbyte, ushort and uint parameters.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace EntityDeveloper {
	internal sealed class UnsafeNativeMethods {
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr GetCurrentProcess();
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int TerminateProcess(IntPtr handle, uint exitCode);
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
		
		#region TRIAL

		internal static void InitializeTrialProtection() {
			// Get our assembly.
			foreach (Type t in typeof(UnsafeNativeMethods).Assembly.GetTypes()) {
				foreach (MemberInfo member in t.FindMembers(MemberTypes.Method, BindingFlags.Static | BindingFlags.NonPublic, null, null)) {
					MethodInfo method = (MethodInfo)member;
					if (method.ReturnParameter.ParameterType == typeof(Guid)) {
						ParameterInfo[] pars = method.GetParameters();
						if (pars != null && pars.Length == 3 && pars[0].ParameterType == typeof(sbyte) && pars[1].ParameterType == typeof(ushort) && pars[2].ParameterType == typeof(uint)) {
							// Only the first matching method is invoked, after which the scan
							// stops; if no method matches, the routine does nothing.
							method.Invoke(null, new object[] { (sbyte)12, (ushort)124, (uint)325 });
							return;
						}
					}
				}
			}
		}

		#endregion
	}
}
