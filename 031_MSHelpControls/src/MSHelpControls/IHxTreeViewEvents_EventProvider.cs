/*
 * Connects the tree view's COM events to .NET handlers for NodeClick and NodeRightClick. Init
 * finds the connection point lazily on the first add. Each handler is wrapped in its own sink
 * helper, advised with its own cookie and stored in one list shared by both events. A remove
 * unadvises the first helper whose delegate equals the handler, and when that helper was the only
 * one it clears the connection point and list. Dispose, also called from the finalizer, unadvises
 * everything listed, and every path locks on the instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace MSHelpControls
{
    /// <summary>
    /// Both events feed one connection point and one list; a helper carries only the delegate of
    /// the event it was added through.
    /// </summary>
    internal sealed class IHxTreeViewEvents_EventProvider : IDisposable, IHxTreeViewEvents_Event
    {
        // Fields
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Stays null until an add runs Init and returns to null when the only remaining helper is
        /// removed, which is the signal add checks before calling Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Assigned by the constructor and used only by Init to look up the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        // Events
        public event IHxTreeViewEvents_NodeClickEventHandler NodeClick {
            add {
                object obj1 = this;
                lock (obj1) {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    // A new helper per add: registering one delegate twice yields two cookies, and
                    // two removes are needed to drop both.
                    IHxTreeViewEvents_SinkHelper helper1 = new IHxTreeViewEvents_SinkHelper();
                    int cookie = 0;
                    // An exception from Advise leaves the helper unstored, so every listed helper
                    // has a cookie.
                    this.m_ConnectionPoint.Advise(helper1, out cookie);
                    helper1.m_dwCookie = cookie;
                    helper1.m_NodeClickDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper1);
                }
            }

            remove {
                object obj1 = this;
                lock (obj1) {
                    // With a null list the count is zero and the method returns before touching
                    // the connection point.
                    int helperCount = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 >= helperCount)) {
                        return;
                    }
                    // Stops at the first helper whose NodeClick delegate equals value. For two
                    // helpers with a match at index 0: the helper is removed and unadvised, 2 > 1
                    // keeps both fields, and the loop breaks. With no match, index reaches
                    // helperCount and the loop ends.
                    while (true) {
                        IHxTreeViewEvents_SinkHelper helper1 = ((IHxTreeViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Helpers from NodeRightClick have no NodeClick delegate set here and fail
                        // this test.
                        if (((helper1.m_NodeClickDelegate != null) 
                                    && helper1.m_NodeClickDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                            // helperCount counts helpers before RemoveAt, so this is true when the list
                            // held one. Clearing both fields makes the next add run Init.
                            if ((helperCount <= 1)) {
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                        }
                        else {
                            index++;
                            if ((index < helperCount)) {
                                continue;
                            }
                        }
                        break;
                    }
                }
            }
        }

        public event IHxTreeViewEvents_NodeRightClickEventHandler NodeRightClick {
            add {
                object obj1 = this;
                lock (obj1) {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    // Mirrors NodeClick, and the helper goes into the same list, so both events
                    // decide together when the fields are cleared.
                    IHxTreeViewEvents_SinkHelper helper1 = new IHxTreeViewEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper1, out cookie);
                    helper1.m_dwCookie = cookie;
                    helper1.m_NodeRightClickDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper1);
                }
            }

            remove {
                object obj1 = this;
                lock (obj1) {
                    int helperCount = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 >= helperCount)) {
                        return;
                    }
                    while (true) {
                        IHxTreeViewEvents_SinkHelper helper1 = ((IHxTreeViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper1.m_NodeRightClickDelegate != null) 
                                    && helper1.m_NodeRightClickDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                            // helperCount is the pre-removal count, so the reset happens only when
                            // this was the list's only helper.
                            if ((helperCount <= 1)) {
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                        }
                        else {
                            index++;
                            if ((index < helperCount)) {
                                continue;
                            }
                        }
                        break;
                    }
                }
            }
        }

        // Constructors
        public IHxTreeViewEvents_EventProvider(object obj1) {
            // An object without IConnectionPointContainer makes this cast throw; the lookup itself
            // waits for the first add.
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(obj1));
        }

        // Methods
        public void Dispose() {
            object obj1 = this;
            lock (obj1) {
                try {
                    // No add since construction or since the last reset leaves nothing to release.
                    if ((this.m_ConnectionPoint == null)) {
                        return;
                    }
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 >= helperCount)) {
                        return;
                    }
                    // Each listed cookie is unadvised, while the list and connection point are
                    // kept.
                    do {
                        IHxTreeViewEvents_SinkHelper helper1 = ((IHxTreeViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                        index++;
                    }
                    while ((index < helperCount));
                }
                catch (Exception) {
                    return;
                }
            }
            // Runs only after the loop ends without an exception, keeping the finalizer from
            // calling Dispose again.
            GC.SuppressFinalize(this);
        }

        ~IHxTreeViewEvents_EventProvider() {
            // Lets helpers still advised be released when no one called Dispose.
            this.Dispose();
        }

        private void Init() {
            IConnectionPoint point1 = null;
            // Sixteen bytes, as the Guid byte-array constructor needs; this is the interface asked
            // of the container, and only its first byte differs from the index view provider's.
            Guid guid = new Guid(new byte[] { 0xbb, 0x11, 0x41, 0x31, 2, 0xa5, 210, 0x11, 0xbb, 0xca, 0, 0xc0, 0x4f, 0x8e, 0xc2, 0x94 });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out point1);
            this.m_ConnectionPoint = point1;
            // Each Init starts an empty list, dropping nothing from before a reset because the
            // list was already cleared.
            this.m_aEventSinkHelpers = new ArrayList();
        }
    }
}
