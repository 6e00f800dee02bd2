/*
 * Releases COM objects through their runtime wrapper, and disposes any other object that
 * implements IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Vs
{
	public static class ComUtils
	{
		public static void ReleaseObject(object o)
		{
			if(Marshal.IsComObject(o))
				Marshal.ReleaseComObject(o);
			else
			{
				IDisposable disp = o as IDisposable;
				if(disp != null)
					disp.Dispose();
			}
		}
	}
}
