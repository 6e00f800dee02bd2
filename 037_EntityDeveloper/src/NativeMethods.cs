/*
 * Declares Windows API entry points for the current process handle, process termination and window
 * messages. Adds a helper that finds a method by its signature through reflection and calls it.
 */
using System;
using System.Runtime.InteropServices;

namespace EntityDeveloper
{
	internal sealed class NativeMethods
	{
		#region Imports

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int TerminateProcess(IntPtr process, uint exitCode);
		
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

		#endregion

		/// <summary>
		/// Scans every type in this assembly for a non-public static method that returns Guid and
		/// takes exactly (sbyte, ushort, uint). It invokes the first match with fixed arguments and
		/// returns. If nothing matches, it does nothing. The returned Guid is discarded.
		/// </summary>
		internal static void InvokeGuidMethod()
		{
			foreach (Type type in typeof(EntityDeveloper.NativeMethods).Assembly.GetTypes())
			{
				foreach (System.Reflection.MemberInfo member in type.FindMembers(System.Reflection.MemberTypes.Method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, null))
				{
					System.Reflection.MethodInfo method = (System.Reflection.MethodInfo)member;

					if (method.ReturnParameter.ParameterType != typeof(Guid))
						continue;

					System.Reflection.ParameterInfo[] parameters = method.GetParameters();
					if (((parameters == null) || (parameters.Length != 3)) ||
						((parameters[0].ParameterType != typeof(sbyte)) ||
						(parameters[1].ParameterType != typeof(ushort))))
						continue;

					if (parameters[2].ParameterType != typeof(uint))
						continue;

					// The target is null because the method is static. Any exception the invoked
					// method throws arrives wrapped in a TargetInvocationException.
					method.Invoke(null, new object[] { (SByte)0xc, (UInt16)0x7c, (UInt32)0x145 });

					return;
				}
			}

		}
	}
}
