using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  // Win32 constants and structures the shell passes to UnsafeNativeMethods and reads from messages.
  public sealed class NativeMethods
  {
    /// <summary>
    /// Holds only constants and nested types, so it is never instantiated.
    /// </summary>
    private NativeMethods() { }

    public const int WM_SETFOCUS = 0x0007, WM_SYSCOLORCHANGE = 0x0015, WM_GETMINMAXINFO = 0x0024,
      WM_KEYDOWN = 0x0100, WM_SYSCOMMAND = 0x0112, WM_MOUSEACTIVATE = 0x0021, WM_CLOSE = 0x0010,
      WM_ACTIVATEAPP = 0x001C, WM_SHOWWINDOW = 0x0018;
    public const int SC_CONTEXTHELP = 0xF180;
    public const int S_OK = 0;
    public const int SW_HIDE = 0, SW_PARENTCLOSING = 1;
    public const int VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12;
    public const int AC_SRC_OVER = 0, AC_SRC_ALPHA = 1, ULW_ALPHA = 2;
    public const int BS_PATTERN = 3, PATINVERT = 0x005A0049;
    public const int DCX_CACHE = 0x2, DCX_LOCKWINDOWUPDATE = 0x400;
    public const uint TOKEN_QUERY = 0x0008;
    /// <summary>
    /// Zero as insert-after is what makes SetWindowPos bring a control to the front.
    /// </summary>
    public static readonly IntPtr HWND_TOP = IntPtr.Zero;

    /// <summary>
    /// Field order mirrors the Win32 MSG. The cursor point is split into two ints so the layout
    /// needs no separate struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Message
    {
      public IntPtr hwnd;
      public int message;
      public IntPtr wParam;
      public IntPtr lParam;
      public int time;
      public int pt_x;
      public int pt_y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
      public int left, top, right, bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
      public int x, y;
      public POINT(int x, int y) { this.x = x; this.y = y; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
      public int cx, cy;
      public SIZE(int cx, int cy) { this.cx = cx; this.cy = cy; }
    }

    /// <summary>
    /// Pack = 1 keeps the four bytes contiguous with no padding, as the Win32 BLENDFUNCTION is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BLENDFUNCTION
    {
      public byte BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LOGBRUSH
    {
      public int lbStyle;
      public int lbColor;
      public int lbHatch;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PAINTSTRUCT
    {
      public IntPtr hdc;
      /// <summary>
      /// A bool field marshals as a 4-byte Win32 BOOL by default, which keeps the following RECT at
      /// its native offset.
      /// </summary>
      public bool fErase;
      public RECT rcPaint;
      public bool fRestore, fIncUpdate;
      /// <summary>
      /// Exactly 32 reserved bytes, matching the native struct size.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
      public byte[] rgbReserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
      public int length, flags, showCmd;
      public POINT ptMinPosition, ptMaxPosition;
      public RECT rcNormalPosition;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPOS
    {
      public IntPtr hwnd, hwndInsertAfter;
      public int x, y, cx, cy, flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
      /// <summary>
      /// System.Drawing.Point is two ints, the same layout as POINT.
      /// </summary>
      public Point ptReserved, ptMaxSize, ptMaxPosition, ptMinTrackSize, ptMaxTrackSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MEMORYSTATUS
    {
      public uint dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MEMORYSTATUSEX
    {
      public uint dwLength, dwMemoryLoad;
      public ulong ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMINFO
    {
      public ushort wProcessorArchitecture, wReserved;
      public uint dwPageSize;
      public IntPtr lpMinimumApplicationAddress, lpMaximumApplicationAddress, dwActiveProcessorMask;
      public uint dwNumberOfProcessors, dwProcessorType, dwAllocationGranularity;
      public ushort wProcessorLevel, wProcessorRevision;
    }

    public enum TOKEN_INFORMATION_CLASS
    {
      /// <summary>
      /// Must keep the Win32 numeric value, since it is passed through as is.
      /// </summary>
      TokenElevationType = 18
    }

    public enum TOKEN_ELEVATION_TYPE
    {
      /// <summary>
      /// Win32 numbers these from 1, and the following members continue at 2 and 3.
      /// </summary>
      TokenElevationTypeDefault = 1,
      TokenElevationTypeFull,
      TokenElevationTypeLimited
    }

    /// <summary>
    /// Field order must match the Win32 structure. Strings marshal as UTF-16 pointers. lpstrFile
    /// stays an IntPtr because the chosen names are written into the caller's buffer. The hook
    /// delegate marshals as a function pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OPENFILENAME
    {
      public int lStructSize;
      public IntPtr hwndOwner;
      public IntPtr hInstance;
      public string lpstrFilter;
      public IntPtr lpstrCustomFilter;
      public int nMaxCustFilter;
      public int nFilterIndex;
      public IntPtr lpstrFile;
      public int nMaxFile;
      public IntPtr lpstrFileTitle;
      public int nMaxFileTitle;
      public string lpstrInitialDir;
      public string lpstrTitle;
      public int Flags;
      public short nFileOffset;
      public short nFileExtension;
      public string lpstrDefExt;
      public IntPtr lCustData;
      public UnsafeNativeMethods.OFNHookProcDelegate lpfnHook;
      public string lpTemplateName;
      public IntPtr pvReserved;
      public int dwReserved;
      public int FlagsEx;
    }

    /// <summary>
    /// NMHDR is flattened into the three hdr_ fields, followed by the OFNOTIFY members.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OFNOTIFY
    {
      public IntPtr hdr_hwndFrom;
      public IntPtr hdr_idFrom;
      public int hdr_code;
      public IntPtr lpOFN;
      public IntPtr pszFile;
    }
  }
}
