/*
 * Declares the managed side of COM interop with the assembly cache: enums and a struct mirror
 * native flag values and records, and the imported interfaces let callers install, query and
 * uninstall assemblies, step through assembly names and read install references. Every interface
 * method keeps PreserveSig, so each one returns its HRESULT as an int that the caller must check;
 * a failure code raises no exception. Methods sit in vtable order after IUnknown's three, so
 * adding, removing or reordering one shifts every call that follows it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using EntityDeveloper;
using System.Runtime.InteropServices.ComTypes;

namespace CrGacUtil
{
    [Flags]
    internal enum AssemblyCacheFlags
    {
        GAC = 2
    }

    /// <summary>
    /// Filled through the out parameter of UninstallAssembly; Unknown is zero, so it is also the
    /// enum's default value.
    /// </summary>
    public enum AssemblyCacheUninstallDisposition
    {
        Unknown = 0,
        Uninstalled = 1,
        StillInUse = 2,
        AlreadyUninstalled = 3,
        DeletePending = 4,
        HasInstallReference = 5,
        ReferenceNotFound = 6
    }

    public enum AssemblyCommitFlags
    {
        Default = 1,
        Force = 2
    }

    /// <summary>
    /// A struct is laid out sequentially by default, so field order and types must match the native
    /// record that QueryAssemblyInfo fills through its ref parameter; changing one field shifts all
    /// later ones.
    /// </summary>
    internal struct AssemblyInfo
    {
        public int cbAssemblyInfo;
        public int assemblyFlags;
        public long assemblySizeInKB;
        /// <summary>
        /// Marshalled as a pointer to a null-terminated UTF-16 string, not as an inline character
        /// array.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string currentAssemblyPath;
        public int cchBuf;
    }

    /// <summary>
    /// ALL ORs 0x01, 0x02, 0x04, 0x20 and 0x80 into 0xA7, leaving bits 0x08, 0x10 and 0x40 clear.
    /// </summary>
    [Flags]
    internal enum AssemblyNameDisplayFlags
    {
        VERSION = 0x01,
        CULTURE = 0x02,
        PUBLIC_KEY_TOKEN = 0x04,
        PROCESSORARCHITECTURE = 0x20,
        RETARGETABLE = 0x80,
        ALL = VERSION | CULTURE | PUBLIC_KEY_TOKEN | PROCESSORARCHITECTURE | RETARGETABLE
    }

    internal enum CreateAssemblyNameObjectFlags
    {
        CANOF_DEFAULT = 0,
        CANOF_PARSE_DISPLAY_NAME = 1
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
    internal interface IAssemblyCache
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int UninstallAssembly(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, InstallReference refData, out AssemblyCacheUninstallDisposition disposition);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int QueryAssemblyInfo(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, ref AssemblyInfo assemblyInfo);

        /// <summary>
        /// The two Reserved overloads only hold vtable slots, which places InstallAssembly fifth
        /// among the declared methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reserved(int flags, IntPtr pvReserved, out object ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reserved(out object ppAsmScavenger);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int InstallAssembly(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyFilePath, InstallReference refData);
    }

    [ComImport]
    [Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IAssemblyEnum
    {
        /// <summary>
        /// Each call yields one name through the out parameter, and the outcome is reported only in
        /// the returned int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, int flags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IAssemblyEnum ppEnum);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    internal interface IAssemblyName
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetProperty(int PropertyId, IntPtr pvProperty, int cbProperty);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetProperty(int PropertyId, IntPtr pvProperty, ref int pcbProperty);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Finalize();

        /// <summary>
        /// The length is passed by ref so the callee can write a character count back beside the
        /// text it puts in the StringBuilder.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayName(StringBuilder pDisplayName, ref int pccDisplayName, int displayFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reserved(ref Guid guid, object obj1, object obj2, string string1, long llFlags, IntPtr pvReserved, int cbReserved, out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetName(ref int pccBuffer, StringBuilder pwzName);

        /// <summary>
        /// The version arrives as two 32-bit ints rather than one value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetVersion(out int versionHi, out int versionLow);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsEqual(IAssemblyName pAsmName, int cmpFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IAssemblyName pAsmName);
    }

    [ComImport]
    [Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInstallReferenceEnum
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem, int flags, IntPtr pvReserced);
    }

    [ComImport]
    [Guid("582dac66-e678-449f-aba6-6faaec8a9394")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInstallReferenceItem
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetReference(out IntPtr pRefData, int flags, IntPtr pvReserced);
    }
}
