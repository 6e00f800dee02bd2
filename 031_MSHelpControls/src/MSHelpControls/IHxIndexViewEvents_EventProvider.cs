/*
 * Bridges the tree view's COM connection point to .NET events. The first handler added asks the
 * wrapped container for the connection point through Init. Each added handler then gets its own
 * sink helper, which is advised separately and kept in a shared list with its cookie. Removing a
 * handler finds its helper by delegate equality and unadvises that cookie; when that helper was
 * the only one, both fields are cleared so the next add runs Init again. Dispose and the finalizer
 * unadvise every listed helper, and all paths lock on the instance so they cannot interleave.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace MSHelpControls
{
    /// <summary>
    /// Implements ItemClick and ItemSelect over one connection point and one helper list; each
    /// helper sets only the delegate field of the event it was added for.
    /// </summary>
    internal sealed class IHxIndexViewEvents_EventProvider : IHxIndexViewEvents_Event, IDisposable
    {
        // Fields
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add runs Init, and nulled together with the helper list when the
        /// only remaining helper is removed; add tests it to decide whether Init is needed.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Set once by the constructor and read only by Init, which asks it for the connection
        /// point again after every reset.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        // Events
        public event IHxIndexViewEvents_ItemClickEventHandler ItemClick {
            add {
                object obj1 = this;
                lock (obj1) {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    // Every add advises a new helper, so adding the same delegate twice gives two
                    // helpers with two cookies, and each remove takes out one of them.
                    IHxIndexViewEvents_SinkHelper helper1 = new IHxIndexViewEvents_SinkHelper();
                    int cookie = 0;
                    // If Advise throws, the helper is never stored or added to the list, so the
                    // list holds only helpers that received a cookie.
                    this.m_ConnectionPoint.Advise(helper1, out cookie);
                    helper1.m_dwCookie = cookie;
                    helper1.m_ItemClickDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper1);
                }
            }

            remove {
                object obj1 = this;
                lock (obj1) {
                    // A null list means no handler was added or the last one was removed, so the
                    // count is zero and the call returns without using the connection point.
                    int helperCount = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 >= helperCount)) {
                        return;
                    }
                    // Scans from index 0 and stops at the first match. With three helpers and a
                    // match at index 1: index 0 fails, index becomes 1 and 1 < 3 continues; index
                    // 1 is removed and unadvised, 3 > 1 keeps the fields, and the loop breaks. An
                    // unknown value ends the scan with no change.
                    while (true) {
                        IHxIndexViewEvents_SinkHelper helper1 = ((IHxIndexViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // The null test skips helpers added through ItemSelect, whose ItemClick
                        // field is not set here.
                        if (((helper1.m_ItemClickDelegate != null) 
                                    && helper1.m_ItemClickDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                            // helperCount is the count taken before RemoveAt, so this holds when the last
                            // helper goes. Both fields are reset so the next add calls Init again.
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

        public event IHxIndexViewEvents_ItemSelectEventHandler ItemSelect {
            add {
                object obj1 = this;
                lock (obj1) {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    // Same steps as ItemClick, and the helper joins the same list, so handlers of
                    // both events count toward when the fields are reset.
                    IHxIndexViewEvents_SinkHelper helper1 = new IHxIndexViewEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper1, out cookie);
                    helper1.m_dwCookie = cookie;
                    helper1.m_ItemSelectDelegate = value;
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
                        IHxIndexViewEvents_SinkHelper helper1 = ((IHxIndexViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper1.m_ItemSelectDelegate != null) 
                                    && helper1.m_ItemSelectDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                            // Uses the count from before removal, so the fields are cleared when
                            // this helper was the only one, whichever event the remaining ones
                            // served.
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
        public IHxIndexViewEvents_EventProvider(object obj1) {
            // The cast throws if the object does not implement IConnectionPointContainer; no
            // connection point is looked up until a handler is added.
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(obj1));
        }

        // Methods
        public void Dispose() {
            object obj1 = this;
            lock (obj1) {
                try {
                    // Both fields are null when no handler was added or the last was removed, so
                    // there is nothing to unadvise.
                    if ((this.m_ConnectionPoint == null)) {
                        return;
                    }
                    int helperCount = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 >= helperCount)) {
                        return;
                    }
                    // Unadvises each listed helper by its cookie but leaves the list and
                    // connection point as they are.
                    do {
                        IHxIndexViewEvents_SinkHelper helper1 = ((IHxIndexViewEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
                        index++;
                    }
                    while ((index < helperCount));
                }
                catch (Exception) {
                    return;
                }
            }
            // Reached only when the loop completes without an exception, so the finalizer does not
            // run Dispose a second time.
            GC.SuppressFinalize(this);
        }

        ~IHxIndexViewEvents_EventProvider() {
            // Unadvises helpers still listed when the object is collected without an explicit
            // Dispose.
            this.Dispose();
        }

        private void Init() {
            IConnectionPoint point1 = null;
            // The Guid byte-array constructor needs exactly 16 bytes; this value is the interface
            // asked of the container and differs from the tree view provider's only in its first
            // byte.
            Guid guid = new Guid(new byte[] { 0xdf, 0x11, 0x41, 0x31, 2, 0xa5, 210, 0x11, 0xbb, 0xca, 0, 0xc0, 0x4f, 0x8e, 0xc2, 0x94 });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out point1);
            this.m_ConnectionPoint = point1;
            // A fresh list on every Init means nothing from before a reset is carried over.
            this.m_aEventSinkHelpers = new ArrayList();
        }
    }
}
