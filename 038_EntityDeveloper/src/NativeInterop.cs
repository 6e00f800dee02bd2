using System;
using System.Runtime.InteropServices;

namespace EntityDeveloper
{
  /// <summary>
  /// Declares native process functions and invokes a reflected helper method.
  /// </summary>
  public sealed class NativeInterop
  {
    // Gets a pseudo handle for the current process.
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern IntPtr GetCurrentProcess();

    // Terminates the specified process and all of its threads
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern int TerminateProcess(IntPtr hProc, uint ExitCode);

    /// <summary>
    /// Raw user32 SendMessage import; its parameters are 32-bit values.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int SendMessage(System.IntPtr hWnd, int uMsg, uint wParam, uint lParam);
    
    /// <summary>
    /// Invokes the first static non-public method of this assembly that returns a Guid
    /// and takes sbyte, ushort and uint parameters.
    /// </summary>
    public static void InvokeGuidMethod()
    {
      // Scans every type in this assembly and stops after the first match. Types are visited in
      // reflection order, so which method counts as first is not fixed.
      foreach (Type type in typeof(NativeInterop).Assembly.GetTypes())
      {
        // Getting method, which contains a Guid type as return type.
        System.Reflection.MemberInfo[] methods = type.FindMembers(System.Reflection.MemberTypes.Method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null, null);
        foreach (System.Reflection.MethodInfo method in methods)
        {
          // Filters first by a Guid return type, then by exact parameter count and types.
          if (method.ReturnParameter.ParameterType == typeof(Guid))
          {
            System.Reflection.ParameterInfo[] parameterInfos = method.GetParameters();
            // Only methods with exactly three parameters qualify.
            if (parameterInfos == null || parameterInfos.Length != 3)
              continue;

            // Checking parameters types.
            if (parameterInfos[0].ParameterType == typeof(sbyte) && parameterInfos[1].ParameterType == typeof(ushort) && parameterInfos[2].ParameterType == typeof(uint))
            {
              // Invoking method
              method.Invoke(null, new object[] { (sbyte)12, (ushort)124, (uint)325 });
              // Return right after the first invocation, so at most one method is ever called.
              return;
            }
          }
        }
      }
    }
  }
}
