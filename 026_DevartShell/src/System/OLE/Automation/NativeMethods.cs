  /*
   * Declares managed layouts of the OLE Automation VARIANT, SAFEARRAYBOUND and SAFEARRAY
   * structures, each with an all-zero Empty value, plus oleaut32.dll entry points for initializing
   * and clearing variants and for creating, locking, accessing and destroying safe arrays.
   * Sequential layout keeps field order as in the native structures. Most functions return an
   * HRESULT as int, and those that hand back a pointer take a one-element IntPtr array to receive
   * it.
   */
  using System;
  using System.Runtime.InteropServices;
  
  namespace System.OLE.Automation
  {
    /// <summary>
    /// vt and three reserved shorts fill 8 bytes, then two ints hold the 8-byte value area: 16
    /// bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VARIANT
    {
      public ushort vt;
      public short reserved0;
      public short reserved1;
      public short reserved2;
      public int variant;
      public int hivariant;
      /// <summary>
      /// The static constructor sets every field to zero, the same as the default struct value.
      /// </summary>
      public static VARIANT Empty;

      /// <summary>
      /// Takes the variant's address as an int.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "VariantInit")]
      public static extern void VariantInit(int pVariant);

      [DllImport("oleaut32.dll", EntryPoint = "VariantClear")]
      public static extern int VariantClear(int pVariant);

      static VARIANT()
      {
        VARIANT.Empty.vt = 0;
        VARIANT.Empty.reserved0 = 0;
        VARIANT.Empty.reserved1 = 0;
        VARIANT.Empty.reserved2 = 0;
        VARIANT.Empty.variant = 0;
        VARIANT.Empty.hivariant = 0;
      }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SAFEARRAYBOUND
    {
      /// <summary>
      /// With cElements 5 and lLbound 1, the dimension covers indexes 1 through 5.
      /// </summary>
      public int cElements;
      public int lLbound;
      public static SAFEARRAYBOUND Empty;

      static SAFEARRAYBOUND()
      {
        SAFEARRAYBOUND.Empty.cElements = 0;
        SAFEARRAYBOUND.Empty.lLbound = 0;
      }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SAFEARRAY
    {
      public short cDims;
      public short fFeatures;
      public int cbElements;
      public int cLocks;
      /// <summary>
      /// Points at the element data, which callers reach through SafeArrayAccessData.
      /// </summary>
      public IntPtr pvData;
      public IntPtr rgsabound;
      public static SAFEARRAY Empty;

      /// <summary>
      /// Returns the new array's pointer, or IntPtr.Zero on failure; the array is released with
      /// SafeArrayDestroy.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayCreate")]
      public static extern IntPtr SafeArrayCreate(uint VariantType, int cDims, IntPtr psaBound);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayDestroy")]
      public static extern int SafeArrayDestroy(IntPtr pSafeArray);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayAllocData")]
      public static extern int SafeArrayAllocData(IntPtr pSafeArray);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayDestroyData")]
      public static extern int SafeArrayDestroyData(IntPtr pSafeArray);

      /// <summary>
      /// Pass new IntPtr[1]: the blittable array is marshaled as a pointer to its first element, so
      /// the callee writes the result into element 0.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayCopy")]
      public static extern int SafeArrayCopy(IntPtr pSafeArray, IntPtr[] ppsaOut);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayCopyData")]
      public static extern int SafeArrayCopyData(IntPtr psaSource, IntPtr psaTarget);

      /// <summary>
      /// Each successful access must be matched by SafeArrayUnaccessData, and the array stays
      /// locked until then.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayAccessData")]
      public static extern int SafeArrayAccessData(IntPtr pSafeArray, IntPtr[] ppvData);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayUnaccessData")]
      public static extern int SafeArrayUnaccessData(IntPtr pSafeArray);

      /// <summary>
      /// rgIndices points to one int index per dimension.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayPtrOfIndex")]
      public static extern int SafeArrayPtrOfIndex(IntPtr pSafeArray, IntPtr rgIndices, IntPtr[] ppvData);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayPutElement")]
      public static extern int SafeArrayPutElement(IntPtr pSafeArray, IntPtr rgIndices, IntPtr pv);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayAllocDescriptor")]
      public static extern int SafeArrayAllocDescriptor(int cDims, IntPtr[] ppsaOut);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayAllocDescriptorEx")]
      public static extern int SafeArrayAllocDescriptorEx(short VariantType, int cDims, IntPtr[] ppsaOut);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayDestroyDescriptor")]
      public static extern int SafeArrayDestroyDescriptor(IntPtr pSafeArray);

      /// <summary>
      /// Raises cLocks; destroying the array fails while any lock is held, so every lock needs a
      /// matching SafeArrayUnlock.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayLock")]
      public static extern int SafeArrayLock(IntPtr pSafeArray);

      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayUnlock")]
      public static extern int SafeArrayUnlock(IntPtr pSafeArray);

      /// <summary>
      /// Returns the element size in bytes directly rather than an HRESULT.
      /// </summary>
      [DllImport("oleaut32.dll", EntryPoint = "SafeArrayGetElemsize")]
      public static extern int SafeArrayGetElemsize(IntPtr pSafeArray);

      static SAFEARRAY()
      {
        SAFEARRAY.Empty.cDims = 0;
        SAFEARRAY.Empty.fFeatures = 0;
        SAFEARRAY.Empty.cbElements = 0;
        SAFEARRAY.Empty.cLocks = 0;
        SAFEARRAY.Empty.pvData = IntPtr.Zero;
        SAFEARRAY.Empty.rgsabound = IntPtr.Zero;
      }
    }
  }
