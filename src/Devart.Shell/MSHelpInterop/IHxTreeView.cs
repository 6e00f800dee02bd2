using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MSHelpServices;
using stdole;

namespace MSHelpControls
{
  // Dual interface of the help contents (TOC) control, as AxHxTocCtrl calls it; the dispatch ids
  // are those AxHxTocCtrl carries. The IID follows the family of the other help control ids.
  [ComImport]
  [Guid("314111B9-A502-11D2-BBCA-00C04F8EC294")]
  [TypeLibType(4288)]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IHxTreeView
  {
    /// <summary>
    /// For a dual interface the vtable follows declaration order, so members must not be reordered
    /// or removed. Ids 4096 and up are the control's own; the negative ids are the standard OLE
    /// stock DISPIDs.
    /// </summary>
    [DispId(4096)]
    IHxHierarchy Hierarchy
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4096)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4096)]
      [param: In, MarshalAs(UnmanagedType.Interface)]
      set;
    }

    [DispId(4097)]
    bool HideSelection
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4097)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4097)] [param: In] set;
    }

    [DispId(4098)]
    HxTreeLineStyleConstant LineStyle
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4098)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4098)] [param: In] set;
    }

    [DispId(4099)]
    HxTreeStyleConstant TreeStyle
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4099)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4099)] [param: In] set;
    }

    [DispId(4100)]
    int ImageList
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4100)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4100)] [param: In] set;
    }

    /// <summary>
    /// OLE_COLOR travels as a raw uint, not a System.Drawing.Color, so callers convert it
    /// themselves, for example with ColorTranslator.
    /// </summary>
    [DispId(-501)]
    [ComAliasName("stdole.OLE_COLOR")]
    uint BackColor
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-501)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-501)] [param: In] set;
    }

    [DispId(-513)]
    [ComAliasName("stdole.OLE_COLOR")]
    uint ForeColor
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-513)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-513)] [param: In] set;
    }

    [DispId(-504)]
    HxBorderStyle BorderStyle
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-504)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-504)] [param: In] set;
    }

    [DispId(-520)]
    HxAppearanceConstant Appearance
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-520)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-520)] [param: In] set;
    }

    [DispId(-521)]
    HxMousePointerConstant MousePointer
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-521)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-521)] [param: In] set;
    }

    /// <summary>
    /// The URL is marshalled as a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4101)]
    void Synchronize([In, MarshalAs(UnmanagedType.BStr)] string bstrURL);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-550)]
    void Refresh();

    /// <summary>
    /// The font is an OLE StdFont object, not a System.Drawing.Font.
    /// </summary>
    [DispId(-512)]
    StdFont Font
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-512)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-512)]
      [param: In, MarshalAs(UnmanagedType.Interface)]
      set;
    }

    /// <summary>
    /// Read-only, since no setter is declared.
    /// </summary>
    [DispId(4102)]
    int Selection
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4102)] get;
    }

    /// <summary>
    /// A 16-bit value. Widening it would change the signature the control expects.
    /// </summary>
    [DispId(4103)]
    short LangId
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4103)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4103)] [param: In] set;
    }

    [DispId(4104)]
    HxFontSourceConstant FontSource
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4104)] get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4104)] [param: In] set;
    }
  }
}
