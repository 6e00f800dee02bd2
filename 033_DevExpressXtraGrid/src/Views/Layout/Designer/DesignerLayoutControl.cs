/*
 * A layout control that holds a LayoutView and its customizer, can be paused by a counter, and
 * accepts mouse events passed in from outside. LockCustomizationDragging raises the counter and
 * UnlockCustomizationDragging lowers it. While the counter is not zero,
 * CalcIsActiveAndCanProcessEvent returns false, so lock and unlock calls must come in matched
 * pairs. For dragging, the control creates a designer drag-drop helper. That helper creates a
 * designer visualizer, which in turn creates a frame window that may always be shown.
 */
namespace DevExpress.XtraGrid.Views.Layout.Designer{
	using System.ComponentModel;
	using System.Windows.Forms;

    using DevExpress.XtraLayout;
	using DevExpress.XtraLayout.Customization;
	using DevExpress.XtraLayout.Handlers;

    using DevExpress.Utils;
    using DevExpress.Utils.Controls;
	using DevExpress.XtraTab;
    
    using DevExpress.Utils.Paint;

    using DevExpress.XtraEditors.Drawing;

    [ToolboxItem(false),DesignTimeVisible(false),System.Runtime.InteropServices.ComVisible(false)]
    public class DesignerLayoutControl : LayoutControl
    {
        private LayoutView viewCore = null;
        private LayoutViewCustomizer customizerCore = null;
        /// <summary>
        /// Lock depth. Any value other than zero blocks event processing, and that includes a
        /// negative value left by an unlock that had no matching lock.
        /// </summary>
        private int lockCustomizationCounter = 0;

        /// <summary>
        /// Keeps the view and customizer for the protected properties; Dispose clears both when
        /// disposing.
        /// </summary>
        public DesignerLayoutControl(LayoutViewCustomizer customizer, LayoutView view) : base(false, true)
        {
            viewCore = view;
            customizerCore = customizer;
        }

        protected LayoutView View
        { get { return viewCore; } }

        protected LayoutViewCustomizer Customizer
        { get { return customizerCore; } }

        protected override LayoutControlImplementor CreateILayoutControlImplementorCore() {
            return new DesignerLayoutControlImplementor(this);
        }

        /// <summary>
        /// Returning null means this control builds no user customization form of its own.
        /// </summary>
        public override UserCustomizationForm CreateCustomizationForm() { return null; }

        protected override void Dispose(bool disposing)
		{
			// The references are dropped only on explicit disposal, and before the base cleanup
			// runs.
			if(disposing) {
                viewCore = null;
                customizerCore = null;
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Example: after two lock calls and one unlock the counter is 1, so this returns false
        /// even while the control is enabled and visible.
        /// </summary>
        protected override bool CalcIsActiveAndCanProcessEvent() {
            return this.Enabled && this.Visible && lockCustomizationCounter == 0;
        }

        /// <summary>
        /// Dragging itself is always allowed; pausing is handled only by the lock counter in
        /// CalcIsActiveAndCanProcessEvent.
        /// </summary>
        protected override bool CalcAllowProcessDragging()  { return true; }
        protected override LayoutControlDragDropHelper CreateDragDropHelper() { return new DesignerLayoutControlDragDropHelper(this); }

        public void LockCustomizationDragging()
        {
            lockCustomizationCounter++;
        }

        public void UnlockCustomizationDragging()
        {
            lockCustomizationCounter--;
        }

        /// <summary>
        /// Routes forwarded events to the control's own mouse handlers; any EventType other than
        /// down, up or move is ignored.
        /// </summary>
        internal void ProcessMouseEvent(EventType eventType, MouseEventArgs ea)
        {
            switch (eventType)
            {
                case EventType.MouseDown: 
                    OnMouseDown(ea);
                    break;
                case EventType.MouseUp: 
                    OnMouseUp(ea); 
                    break;
                case EventType.MouseMove: 
                    OnMouseMove(ea); 
                    break;
            }
        }
    }

    public class DesignerLayoutControlDragDropHelper : LayoutControlDragDropHelper
    {
        public DesignerLayoutControlDragDropHelper(DevExpress.XtraLayout.ILayoutControl owner) : base(owner) { }

        protected override DevExpress.XtraLayout.Dragging.DraggingVisualizer CreateDraggingVisualizer() {
            return new DesignerLayoutControlDraggingVisualizer(this.Owner);
        }
    }

    public class DesignerLayoutControlDraggingVisualizer : DevExpress.XtraLayout.Dragging.DraggingVisualizer
    {
        public DesignerLayoutControlDraggingVisualizer(DevExpress.XtraLayout.ILayoutControl owner) : base(owner) { }

        protected override DevExpress.XtraLayout.Dragging.DragFrameWindow CreateDragFrameWindow() {
            return new DesignerLayoutControlDragFrameWindow(this.Owner);
        }
    }

    public class DesignerLayoutControlDragFrameWindow : DevExpress.XtraLayout.Dragging.DragFrameWindow
    {
        public DesignerLayoutControlDragFrameWindow(DevExpress.XtraLayout.ILayoutControl owner) : base(owner) { }
        /// <summary>
        /// Lets the drag frame window show with no further condition.
        /// </summary>
        protected override bool CalcAllowShowWindow() { return true; }
    }
}
