/*
 * Wraps two ActiveX controls as Windows Forms controls by deriving from AxHost, one driven through
 * a tree view interface and the other through an index view interface. Each wrapper keeps a typed
 * reference to the hosted COM object in ocx, which AttachInterfaces assigns. Nearly every property
 * and method forwards to ocx after checking it is set, and throws InvalidActiveXStateException
 * when it is not. ForeColor and Font instead keep a managed copy in the base class and also push
 * changes to the COM object, converting between .NET and OLE colour and font types. Events arrive
 * through a connection point that CreateSink opens with a multicaster sink and DetachSink closes;
 * internal RaiseOn methods fire the public events, and small classes carry each event's values.
 */
namespace AxMSHelpControls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	

	/// <summary>
	/// Keep this identifier equal to the string passed to the base constructor below, because that
	/// constructor string is what AxHost uses to create the COM object.
	/// </summary>
	[System.Windows.Forms.AxHost.ClsidAttribute("{314111b8-a502-11d2-bbca-00c04f8ec294}")]
	[System.ComponentModel.DesignTimeVisible(true)]
	public class AxHxTocCtrl : System.Windows.Forms.AxHost
	{
		/// <summary>
		/// Typed view of the hosted COM object, null until AttachInterfaces casts GetOcx to
		/// IHxTreeView. Because that cast's failure is swallowed, a wrong interface leaves this
		/// null, and every guarded member then throws InvalidActiveXStateException instead of a
		/// cast error.
		/// </summary>
		private MSHelpControls.IHxTreeView ocx;
		/// <summary>
		/// Sink object registered with the connection point in CreateSink; it is constructed with a
		/// reference to this wrapper and held here for as long as the connection lasts.
		/// </summary>
		private AxHxTocCtrlEventMulticaster eventMulticaster;
		/// <summary>
		/// Registration returned when the sink is advised; DetachSink calls Disconnect on it to
		/// stop event delivery from the COM object.
		/// </summary>
		private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
		
		
		/// <summary>
		/// Only hands the CLSID string to AxHost; ocx, the sink and the cookie are filled later by
		/// the overridden lifecycle methods, so members used straight after construction can still
		/// find ocx null.
		/// </summary>
		public AxHxTocCtrl() : 
				base("314111b8-a502-11d2-bbca-00c04f8ec294")
		{
		}
		
		/// <summary>
		/// Browsable(false) keeps this out of the property grid and Hidden serialization keeps the
		/// designer from writing it to generated code, so the value is only ever set from code
		/// while the control is attached.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4096)]
		public virtual MSHelpServices.IHxHierarchy Hierarchy
		{
			get
			{
                // The null check guards use before the COM object is attached; the exception names
                // the member and whether it was a get or a set, and the same pattern repeats in
                // every forwarding member below.
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Hierarchy", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.Hierarchy;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Hierarchy", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.Hierarchy = value;
			}
		}
		
		/// <summary>
		/// Exposed as a plain int and passed to the COM object unchanged; nothing on this side
		/// converts or validates it.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4100)]
		public virtual int ImageList
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ImageList", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.ImageList;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ImageList", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.ImageList = value;
			}
		}
		
		/// <summary>
		/// Bindable(Yes) marks this for Windows Forms data binding, but the value lives only in the
		/// COM object, so a binding that reads it before attachment gets the exception.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4097)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual bool HideSelection
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HideSelection", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.HideSelection;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HideSelection", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.HideSelection = value;
			}
		}
		
		/// <summary>
		/// Enum values cross to the COM object as they are, with no mapping between managed and COM
		/// constants.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4098)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual MSHelpControls.HxTreeLineStyleConstant LineStyle
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LineStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.LineStyle;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LineStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.LineStyle = value;
			}
		}
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4099)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual MSHelpControls.HxTreeStyleConstant TreeStyle
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TreeStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.TreeStyle;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TreeStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.TreeStyle = value;
			}
		}
		
		/// <summary>
		/// Unlike ForeColor, this override reads and writes only the value held by the base class
		/// and never touches ocx.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-501)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

        /// <summary>
        /// Colour crosses to COM in OLE form, declared as UInt32 by ComAliasName. For example
        /// Color.Red (R 255, G 0, B 0) becomes OLE colour 0x000000FF, because OLE colours keep red
        /// in the low byte.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.DispId(-513)]
        [System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        [System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                // Reads the live value from the COM object only when it is attached and PropsValid
                // reports its properties usable; otherwise it returns the base class copy rather
                // than throwing.
                if ((ocx != null) && PropsValid())
                {
                    return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.ForeColor);
                }
                else
                {
                    return base.ForeColor;
                }
            }
            set
            {
                // The base copy is written first so the value survives even when ocx is null; that
                // copy is what the getter returns until the control is attached.
                base.ForeColor = value;
                if ((ocx != null))
                {
                    // When ocx is null the new colour is kept only in the base class copy.
                    ocx.ForeColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
                }
            }
        }

		/// <summary>
		/// Unlike ForeColor and Font there is no cached fallback: reading or writing before
		/// attachment throws.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-504)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual MSHelpControls.HxBorderStyle BorderStyle
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.BorderStyle;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.BorderStyle = value;
			}
		}
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-520)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual MSHelpControls.HxAppearanceConstant Appearance
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Appearance", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.Appearance;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Appearance", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.Appearance = value;
			}
		}
		
		/// <summary>
		/// The pointer constant passes through unchanged; as with the other enum properties, no
		/// managed copy is kept.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-521)]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public virtual MSHelpControls.HxMousePointerConstant MousePointer
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MousePointer", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.MousePointer;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MousePointer", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.MousePointer = value;
			}
		}
		
		/// <summary>
		/// Fonts cross to COM as font objects: the getter converts with GetFontFromIFont, and the
		/// setter converts with GetIFontFromFont and casts the result to stdole.StdFont, the type
		/// the ocx property takes.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-512)]
		[System.Runtime.InteropServices.ComAliasName("stdole.StdFont")]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
		public override System.Drawing.Font Font
		{
			get
			{
                // Same fallback as ForeColor: the base font is returned when ocx is null or
                // PropsValid is false.
                if ((ocx != null) && PropsValid())
                {
                    return System.Windows.Forms.AxHost.GetFontFromIFont(ocx.Font);
                }
                else
                {
                    return base.Font;
                }
			}
			set
            {
                // The managed font is stored first, then converted and sent only if the COM object
                // is attached.
                base.Font = value;
                if ((ocx != null))
                {
                    ocx.Font = ((stdole.StdFont)(System.Windows.Forms.AxHost.GetIFontFromFont(value)));
                }
			}
		}
		
		/// <summary>
		/// Read-only here because no setter is declared; the int comes back from ocx unchanged.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4102)]
		public virtual int Selection
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Selection", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.Selection;
			}
		}
		
		/// <summary>
		/// A 16-bit value passed through without range checks; the index wrapper has a property of
		/// the same name that works the same way.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4103)]
		public virtual short LangId
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LangId", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.LangId;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LangId", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.LangId = value;
			}
		}
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(4104)]
		public virtual MSHelpControls.HxFontSourceConstant FontSource
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FontSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.FontSource;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FontSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.FontSource = value;
			}
		}

        /// <summary>
        /// Fired only through RaiseOnNodeRightClick, which does nothing while no handler is
        /// subscribed.
        /// </summary>
        public event IHxTreeViewEvents_NodeRightClickEventHandler NodeRightClick;

        public event IHxTreeViewEvents_NodeClickEventHandler NodeClick;

		/// <summary>
		/// Forwards the string unchanged to the COM object; null or empty values are not screened
		/// here, so the control alone decides how to treat them.
		/// </summary>
		public virtual void Synchronize(string bstrURL)
		{
            if (ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Synchronize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			ocx.Synchronize(bstrURL);
		}
		
		/// <summary>
		/// Calls the COM object's own Refresh, which is separate from the Refresh this wrapper
		/// inherits from Control; it throws if the control is not attached.
		/// </summary>
		public virtual void CtlRefresh()
		{
            if (ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlRefresh", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			ocx.Refresh();
		}
		
		/// <summary>
		/// Relies on AttachInterfaces having set ocx, since ocx is the source the connection point
		/// is looked up on. It builds a new multicaster for this wrapper and advises it for
		/// IHxTreeViewEvents; if either step throws, the exception is swallowed and the control
		/// runs without events.
		/// </summary>
		protected override void CreateSink()
		{
			try
			{
				this.eventMulticaster = new AxHxTocCtrlEventMulticaster(this);
				this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(MSHelpControls.IHxTreeViewEvents));
			}
			catch (System.Exception )
			{
			}
		}
		
		/// <summary>
		/// Disconnect ends event delivery. Any exception is caught, including the one from a cookie
		/// that was never created because CreateSink failed, so teardown of the host continues.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				this.cookie.Disconnect();
			}
			catch (System.Exception )
			{
			}
		}
		
		/// <summary>
		/// GetOcx returns the hosted COM object and the cast selects the tree view interface; on
		/// failure ocx stays null and every guarded member throws afterwards.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				this.ocx = ((MSHelpControls.IHxTreeView)(this.GetOcx()));
			}
			catch (System.Exception )
			{
			}
		}

        /// <summary>
        /// Internal, so only code in this assembly can fire the public event. The null check skips
        /// the call when nothing is subscribed, and the sender and event object are passed on
        /// unchanged.
        /// </summary>
        internal void RaiseOnNodeRightClick(object sender, IHxTreeViewEvents_NodeRightClickEvent e)
        {
            if ((this.NodeRightClick != null))
            {
                this.NodeRightClick(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as RaiseOnNodeRightClick, for NodeClick.
        /// </summary>
        internal void RaiseOnNodeClick(object sender, IHxTreeViewEvents_NodeClickEvent e)
        {
            if ((this.NodeClick != null))
            {
                this.NodeClick(sender, e);
            }
        }
    }

    /// <summary>
    /// Holds the three values of a right-click notification in public fields set once by the
    /// constructor; handlers of NodeRightClick receive it as their second argument.
    /// </summary>
    public class IHxTreeViewEvents_NodeRightClickEvent
    {

        public int hNode;

        public int x;

        public int y;

        /// <summary>
        /// Stores hNode, x and y exactly as given, with no validation.
        /// </summary>
        public IHxTreeViewEvents_NodeRightClickEvent(int hNode, int x, int y)
        {
            this.hNode = hNode;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Carries the single value of a click notification, delivered as the second argument of
    /// NodeClick.
    /// </summary>
    public class IHxTreeViewEvents_NodeClickEvent
    {

        public int hNode;

        public IHxTreeViewEvents_NodeClickEvent(int hNode)
        {
            this.hNode = hNode;
        }
    }

	/// <summary>
	/// Built the same way as the tree wrapper but around another CLSID and IHxIndexView; here too
	/// the ClsidAttribute and the constructor string must name the same class.
	/// </summary>
	[System.Windows.Forms.AxHost.ClsidAttribute("{314111c6-a502-11d2-bbca-00c04f8ec294}")]
	[System.ComponentModel.DesignTimeVisible(true)]
	public class AxHxIndexCtrl : System.Windows.Forms.AxHost
	{
		/// <summary>
		/// Null until AttachInterfaces casts GetOcx to IHxIndexView; every guarded member throws
		/// while it is null.
		/// </summary>
		private MSHelpControls.IHxIndexView ocx;
		private AxHxIndexCtrlEventMulticaster eventMulticaster;
		private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
		
		
		/// <summary>
		/// As with the tree wrapper, only the CLSID string is handed to AxHost here; everything
		/// else is filled in later.
		/// </summary>
		public AxHxIndexCtrl() : 
				base("314111c6-a502-11d2-bbca-00c04f8ec294")
		{
		}
		
		/// <summary>
		/// Hidden from the property grid and from designer serialization, like Hierarchy on the
		/// tree wrapper, so it is only set from code on an attached control.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16384)]
        public virtual MSHelpServices.IHxIndex IndexData
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IndexData", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.IndexData;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IndexData", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.IndexData = value;
			}
		}
		
		/// <summary>
		/// Unlike the tree wrapper this selection can be read and written. The COM interface
		/// exposes it as method calls, so the getter calls Selection() and the setter calls
		/// Selection(value) rather than using property syntax.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16385)]
		public virtual int Selection
		{
            get
            {
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Selection", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Selection();
            }
            set
            {
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Selection", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Selection(value);
            }
		}

		/// <summary>
		/// Carries no Bindable attribute, unlike the tree wrapper's BackColor, and like it only
		/// reads and writes the base class value.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-501)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
		
        /// <summary>
        /// Same cached pattern as the tree wrapper. For example Color.FromArgb(0, 128, 255) becomes
        /// OLE colour 0x00FF8000, with blue in the third byte and red in the low byte.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.DispId(-513)]
        [System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                // Falls back to the base copy when ocx is null or PropsValid is false, so reading
                // before attachment does not throw.
                if ((ocx != null) && PropsValid())
                {
                     return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.ForeColor);
                }
                else
                {
                    return base.ForeColor;
                }
            }
            set
            {
                // Stored in the base class first, then converted to OLE form and sent only if
                // attached.
                base.ForeColor = value;
                if ((ocx != null))
                {
                    ocx.ForeColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
                }
            }
        }

        /// <summary>
        /// Guarded like the tree wrapper's BorderStyle: no cached value, so use before attachment
        /// throws.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.DispId(-504)]
        public virtual MSHelpControls.HxBorderStyle BorderStyle
        {
            get
            {
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BorderStyle;
            }
            set
            {
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BorderStyle", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BorderStyle = value;
            }
        }
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-520)]
        public virtual MSHelpControls.HxAppearanceConstant Appearance
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Appearance", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.Appearance;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Appearance", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.Appearance = value;
			}
		}
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-521)]
        public virtual MSHelpControls.HxMousePointerConstant MousePointer
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MousePointer", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.MousePointer;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MousePointer", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.MousePointer = value;
			}
		}
		
		/// <summary>
		/// Same conversion as the tree wrapper's Font: the getter uses GetFontFromIFont, and the
		/// setter uses GetIFontFromFont cast to stdole.StdFont.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(-512)]
		[System.Runtime.InteropServices.ComAliasName("stdole.StdFont")]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes)]
        public override System.Drawing.Font Font
		{
			get
			{
                if ((ocx != null) && PropsValid())
                {
					return System.Windows.Forms.AxHost.GetFontFromIFont(ocx.Font);
                }
                else
                {
                    return base.Font;
                }
			}
			set
            {
                base.Font = value;
                if ((ocx != null))
                {
                    ocx.Font = ((stdole.StdFont)(System.Windows.Forms.AxHost.GetIFontFromFont(value)));
                }
			}
		}
		
		/// <summary>
		/// Unlike ForeColor, the four highlight colours keep no managed copy. Each read converts
		/// the OLE colour from COM with GetColorFromOleColor and each write converts back, so both
		/// directions throw when ocx is null.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16388)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color HighlightForeColor
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HighlightForeColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.HighlightForeColor);
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HighlightForeColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.HighlightForeColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}
		
		/// <summary>
		/// Converted like HighlightForeColor; for example Color.White (255, 255, 255) is sent as
		/// 0x00FFFFFF.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16389)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color HighlightBackColor
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HighlightBackColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.HighlightBackColor);
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HighlightBackColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.HighlightBackColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}
		
		/// <summary>
		/// The Focus variants have their own dispatch ids and are stored in the COM object apart
		/// from the plain highlight colours, so setting one pair leaves the other unchanged.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16390)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color FocusHighlightForeColor
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusHighlightForeColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.FocusHighlightForeColor);
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusHighlightForeColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.FocusHighlightForeColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}
		
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16391)]
		[System.Runtime.InteropServices.ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color FocusHighlightBackColor
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusHighlightBackColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.FocusHighlightBackColor);
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusHighlightBackColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.FocusHighlightBackColor = System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}
		
		/// <summary>
		/// A 16-bit value forwarded without range checks, like the tree wrapper's LangId.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16392)]
		public virtual short LangId
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LangId", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.LangId;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LangId", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.LangId = value;
			}
		}
		
		/// <summary>
		/// The constant passes through unchanged; there is no fallback when ocx is null.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.Runtime.InteropServices.DispId(16393)]
        public virtual MSHelpControls.HxFontSourceConstant FontSource
		{
			get
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FontSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				return ocx.FontSource;
			}
			set
			{
                if (ocx == null)
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FontSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				ocx.FontSource = value;
			}
		}

        /// <summary>
        /// Fired only through RaiseOnItemSelect; with no subscribers nothing happens.
        /// </summary>
        public event IHxIndexViewEvents_ItemSelectEventHandler ItemSelect;

        public event IHxIndexViewEvents_ItemClickEventHandler ItemClick;

		/// <summary>
		/// Calls the COM object's Refresh rather than the Refresh inherited from Control.
		/// </summary>
		public virtual void CtlRefresh()
		{
            if (ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlRefresh", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			ocx.Refresh();
		}
		
		/// <summary>
		/// Passes iItem unchanged to the COM object; no bounds check is made here, so the control
		/// alone decides how to treat out-of-range values.
		/// </summary>
		public virtual void ClickItem(int iItem)
		{
            if (ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ClickItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			ocx.ClickItem(iItem);
		}
		
		/// <summary>
		/// Same forwarding as ClickItem, but calls SelectItem on the COM object.
		/// </summary>
		public virtual void SelectItem(int iItem)
		{
            if (ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SelectItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			ocx.SelectItem(iItem);
		}
		
		/// <summary>
		/// Needs ocx set by AttachInterfaces, since ocx is the source the connection point is
		/// looked up on. It advises a new multicaster for IHxIndexViewEvents, and any failure is
		/// swallowed, leaving the control without events.
		/// </summary>
		protected override void CreateSink()
		{
			try
			{
				this.eventMulticaster = new AxHxIndexCtrlEventMulticaster(this);
				this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(MSHelpControls.IHxIndexViewEvents));
			}
			catch (System.Exception )
			{
			}
		}
		
		/// <summary>
		/// Disconnect stops event delivery; exceptions are caught, including when no cookie exists
		/// because CreateSink failed.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				this.cookie.Disconnect();
			}
			catch (System.Exception )
			{
			}
		}
		
		/// <summary>
		/// Casts the hosted object to the index view interface; if that throws, ocx stays null and
		/// guarded members report InvalidActiveXStateException.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				this.ocx = ((MSHelpControls.IHxIndexView)(this.GetOcx()));
			}
			catch (System.Exception )
			{
			}
		}

        /// <summary>
        /// Internal, so only code in this assembly can fire ItemSelect; the call is skipped when no
        /// handler is subscribed.
        /// </summary>
        internal void RaiseOnItemSelect(object sender, IHxIndexViewEvents_ItemSelectEvent e)
        {
            if ((this.ItemSelect != null))
            {
                this.ItemSelect(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as RaiseOnItemSelect, for ItemClick.
        /// </summary>
        internal void RaiseOnItemClick(object sender, IHxIndexViewEvents_ItemClickEvent e)
        {
            if ((this.ItemClick != null))
            {
                this.ItemClick(sender, e);
            }
        }
    }

    /// <summary>
    /// Holds the iItem value of a select notification, set once by the constructor and passed to
    /// ItemSelect handlers.
    /// </summary>
    public class IHxIndexViewEvents_ItemSelectEvent
    {

        public int iItem;

        public IHxIndexViewEvents_ItemSelectEvent(int iItem)
        {
            this.iItem = iItem;
        }
    }

    /// <summary>
    /// Holds the iItem value of a click notification, passed to ItemClick handlers as their second
    /// argument.
    /// </summary>
    public class IHxIndexViewEvents_ItemClickEvent
    {

        public int iItem;

        public IHxIndexViewEvents_ItemClickEvent(int iItem)
        {
            this.iItem = iItem;
        }
    }
}
