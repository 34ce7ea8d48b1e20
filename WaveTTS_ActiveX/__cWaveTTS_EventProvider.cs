/*
 * Bridges COM connection-point events from an event source object to .NET handlers for five
 * events: Error, Done, Start, Word and Formats. The constructor keeps the source as a connection
 * point container, and the first handler added looks up the connection point. Every add creates a
 * new sink helper, advises it, and records it with its cookie in one list shared by all five
 * events. A remove unadvises the first matching helper; when the last helper goes, the connection
 * point is released and both it and the list are reset, so a later add starts over. All adds and
 * removes lock on this instance.
 */
#pragma warning disable 1591

namespace WaveTTS_ActiveX
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed partial class __cWaveTTS_EventProvider : __cWaveTTS_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and read only by Init to find the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Null until the first add, and null again after the last helper is removed; add treats
        /// null as its cue to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Holds one entry per successful add across all five events, in subscription order. Each
        /// entry carries exactly one non-null delegate and the cookie from its Advise call. The
        /// list is null whenever the connection point is null.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Runs under the lock held by an add accessor and replaces both the connection point and
        /// the list. Add therefore calls it only while the connection point is null, so no recorded
        /// helpers are dropped.
        /// </summary>
        private void Init()
        {
            // IID of the outgoing event interface whose connection point is looked up.
            var iid = typeof(__cWaveTTS).GUID;
            // If this throws, the exception leaves the add accessor before the list is created,
            // and that accessor's finally still releases the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref iid, out this.m_ConnectionPoint);
            // Created fresh each time the connection point is found, so it starts empty for a new
            // subscription cycle.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Error subscriptions. The other four events repeat the same add and remove steps,
        /// differing only in which delegate field of the helper they set and compare.
        /// </summary>
        public event __cWaveTTS_ErrorEventHandler Error
        {
            add
            {
                // Locking on this serializes every add and remove across all five events, because
                // they share the connection point and the list.
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    // Each handler gets its own helper, so it has its own advise cookie and can be
                    // unadvised alone. Adding the same delegate twice yields two helpers and two
                    // advises.
                    var helper = new __cWaveTTS_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out var cookie);
                    // The cookie is kept so remove can pass it to Unadvise for exactly this
                    // helper.
                    helper.m_dwCookie = cookie;
                    helper.m_ErrorDelegate = value;
                    // The helper is recorded only after Advise succeeded. If Advise throws,
                    // nothing is added to the list and the finally still releases the lock.
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }

            remove
            {
                Monitor.Enter(this);
                try
                {
                    // A null list means nothing is subscribed, either because no handler was ever
                    // added or because the last one was already removed, so removal does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // The count is taken before any removal. It drives both the loop bound and
                        // the release test below.
                        var count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                // Helpers created for other events have a null Error delegate, so
                                // the check below skips them.
                                var helper = (__cWaveTTS_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Delegate equality matches on target and method, so a newly
                                // created delegate for the same method and object still matches.
                                // Only the first match is removed: if the same delegate was added
                                // twice, one remove leaves one subscription.
                                if ((helper.m_ErrorDelegate != null) && helper.m_ErrorDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    // After Unadvise the source no longer calls this helper's
                                    // sink.
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // count is the size before removal, so this holds only when
                                    // the removed helper was the last one of any event. Example:
                                    // with one Done and one Word handler, count is 2 when Done is
                                    // removed, so the connection point stays; removing Word next
                                    // sees count 1 and releases it.
                                    if (count <= 1)
                                    {
                                        // Releases this wrapper's reference to the connection
                                        // point. Nulling both fields then makes the next add call
                                        // Init again and rebuild them.
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                // No match at this index. When the delegate was never added, the
                                // loop ends after the last index and nothing changes.
                                index++;
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add and remove steps as Error, storing and matching the Done delegate field.
        /// </summary>
        public event __cWaveTTS_DoneEventHandler Done
        {
            add
            {
                // Same lock as the other events, since the Done helpers share the list and
                // connection point with them.
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    var helper = new __cWaveTTS_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out var cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_DoneDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }

            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        var count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                var helper = (__cWaveTTS_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Only helpers created by a Done add have this field set; the
                                // others are passed over.
                                if ((helper.m_DoneDelegate != null) && helper.m_DoneDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // Same release rule as in Error: the list size before removal
                                    // decides, whatever events the other helpers belong to.
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add and remove steps, using the Start delegate field.
        /// </summary>
        public event __cWaveTTS_StartEventHandler Start
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    var helper = new __cWaveTTS_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out var cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_StartDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }

            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        var count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                var helper = (__cWaveTTS_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Matching on the Start field only, so a delegate subscribed to
                                // another event is never removed from here.
                                if ((helper.m_StartDelegate != null) && helper.m_StartDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add and remove steps, using the Word delegate field.
        /// </summary>
        public event __cWaveTTS_WordEventHandler Word
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    var helper = new __cWaveTTS_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out var cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_WordDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }

            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        var count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                var helper = (__cWaveTTS_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Matching on the Word field only; the first equal delegate in
                                // subscription order is removed.
                                if ((helper.m_WordDelegate != null) && helper.m_WordDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add and remove steps, using the Formats delegate field.
        /// </summary>
        public event __cWaveTTS_FormatsEventHandler Formats
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    var helper = new __cWaveTTS_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out var cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_FormatsDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }

            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        var count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                var helper = (__cWaveTTS_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Matching on the Formats field only; an unmatched delegate leaves
                                // the list and connection point untouched.
                                if ((helper.m_FormatsDelegate != null) && helper.m_FormatsDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if eventSource does not implement
        /// IConnectionPointContainer. No connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public __cWaveTTS_EventProvider(object eventSource) => this.m_ConnectionPointContainer = (IConnectionPointContainer) eventSource;

        public void Dispose()
        {
            // Invoking the reflected object.Finalize dispatches virtually, so it runs the most
            // derived Finalize of this instance.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            // Stops the garbage collector from running finalization again for this object after it
            // has already run here.
            GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591
