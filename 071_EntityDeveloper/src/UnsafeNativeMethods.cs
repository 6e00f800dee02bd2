/*
 * Declares Win32 process and messaging imports and a startup routine that finds one helper method
 * by reflection and calls it.
 */
namespace EntityDeveloper
{
   using System;
   using System.Reflection;
   using System.Runtime.InteropServices;
   using System.Security;

   internal sealed class UnsafeNativeMethods
   {
      [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Auto, SetLastError = true)]
      public static extern IntPtr GetCurrentProcess();

      [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
      public static extern int TerminateProcess(IntPtr handle, uint exitCode);

      [DllImport("user32.dll", EntryPoint = "SendMessage")]
      public static extern int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

      /// <summary>
      /// Scans every type in this assembly for a static non-public method that returns Guid and
      /// takes parameters of type (sbyte, UInt16, UInt32). It invokes the first match with fixed
      /// arguments, discards the result and stops. If nothing matches, the routine does nothing.
      /// </summary>
      internal static void InitializeTrialProtection()
      {
         Assembly ass = typeof(UnsafeNativeMethods).Assembly;
         foreach (Type t in ass.GetTypes())
         {
            System.Reflection.MemberInfo[] mis = t.FindMembers(MemberTypes.Method, System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.NonPublic, null, null);
            foreach (System.Reflection.MethodInfo mi in mis)
            {
               // The return type is checked first, then the exact parameter count, then the order
               // of the parameter types.
               if (mi.ReturnParameter.ParameterType == typeof(Guid))
               {
                  System.Reflection.ParameterInfo[] pis = mi.GetParameters();
                  if (pis != null && pis.Length == 3)
                  {
                     if (pis[0].ParameterType == typeof(sbyte) &&
                        pis[1].ParameterType == typeof(UInt16) &&
                        pis[2].ParameterType == typeof(UInt32))
                     {
                        mi.Invoke(null, new object[] { (sbyte)12, (UInt16)124, (UInt32)325 });
                        return;
                     }
                  }
                  }
            }
         }
      }
   }
}
