/*
 * Declares COM interop interfaces for an RSLinx browse type library and connects .NET delegates to
 * that library's browse events through COM connection points. The interfaces bind by IID and,
 * through the DispId attributes, by dispatch ID. _RSLinxBrowseEvents_EventProvider wraps an object
 * that exposes connection points. The first add_ call looks up the event connection point. Each
 * added handler then gets its own _RSLinxBrowseEvents_SinkHelper, advised on that point. The sink
 * forwards each COM callback to the one delegate it holds, and the matching remove_ call unadvises
 * it. Removing the last sink releases the connection point, so a later add_ starts over.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RSLinxBrowseLib
{
    /// <summary>
    /// Dual interface marked for OLE automation, so callers can reach it through the vtable or
    /// late-bound through IDispatch using the DispIds below; the order of its members fixes the
    /// vtable slots.
    /// </summary>
    [ComImport()]
    [Guid("FC357A88-0A98-11D1-AD78-00C04FD915B9")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual)]
    public interface IOnlineEnumerator
    {
        /// <summary>
        /// The path argument is marshaled as a bare IUnknown pointer, so any COM object can be
        /// passed here without a typed interface check on the .NET side.
        /// </summary>
        [DispId(1)]
        void Start([In][MarshalAs(UnmanagedType.IUnknown)] object path);

        [DispId(2)]
        void Stop();
    }

    /// <summary>
    /// Dual automation interface with a Start and Stop pair; as with the other ComImport interfaces
    /// here, the declared member order fixes the vtable slots, so members must not be reordered.
    /// </summary>
    [ComImport()]
    [Guid("C22CDEDF-DB98-11D1-902B-00C04FA3627D")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual)]
    public interface IRSLinxBrowse
    {
        /// <summary>
        /// Browse options are passed as one _tagBROWSEFLAGS value.
        /// </summary>
        [DispId(4)]
        void Start(_tagBROWSEFLAGS flags);

        [DispId(5)]
        void Stop();
    }

    /// <summary>
    /// Interop does not add a base interface's members to a ComImport interface's vtable, so this
    /// declaration lists every slot itself, in order, even though it also derives from
    /// ITopologyObject.
    /// </summary>
    [ComImport()]
    [Guid("25C81D16-F7BA-11D0-AD73-00C04FD915B9")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual)]
    public interface ITopologyBus : ITopologyObject
    {
        [DispId(1)]
        string Name
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        string ObjectID
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Indexed read-only property that C# exposes as an indexer named Type; the bool argument
        /// selects which string form comes back.
        /// </summary>
        [IndexerName("Type")]
        [DispId(3)]
        string this[[In] bool guidValue]
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// get_path and set_path share DispId 4, so through IDispatch they act as one property with
        /// a flags parameter; here they are plain methods because C# has no parameterized
        /// properties.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPath get_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags);

        [DispId(4)]
        void set_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object path);

        [DispId(5)]
        bool get_Connected([In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags);

        /// <summary>
        /// Optional object parameters marshaled as Struct travel as VARIANTs, so leaving depth out
        /// passes a missing-value VARIANT instead of null.
        /// </summary>
        [DispId(6)]
        bool get_ConnectedTo([In][MarshalAs(UnmanagedType.IUnknown)] object other, [In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags, [In][MarshalAs(UnmanagedType.Struct)][Optional] object depth);

        [DispId(7)]
        bool Save([In][ComAliasName("RSLinxBrowseLib.RSTopSaveFlags")] RSTopSaveFlags flags);

        [DispId(50)]
        ITopologyCollection Devices
        {
            [DispId(50)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(51)]
        ITopologyCollection Ports
        {
            [DispId(51)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Port and address are in/out VARIANTs: the callee may overwrite what the caller passed,
        /// so read them back after the call.
        /// </summary>
        [DispId(52)]
        bool CanConnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device, [In][Out][MarshalAs(UnmanagedType.Struct)] ref object port, [In][Out][MarshalAs(UnmanagedType.Struct)][Optional] ref object address);

        [DispId(53)]
        void ConnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device, [In][Out][MarshalAs(UnmanagedType.Struct)] ref object port, [In][MarshalAs(UnmanagedType.Struct)][Optional] object address);

        /// <summary>
        /// Port is out-only, so whatever it held before the call is ignored and it receives the
        /// VARIANT the callee produces; name, port label and address are optional VARIANTs.
        /// </summary>
        [DispId(54)]
        void ConnectNewDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.BStr)] string Type, [MarshalAs(UnmanagedType.Struct)] out object port, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Name, [In][MarshalAs(UnmanagedType.Struct)][Optional] object portLabel, [In][MarshalAs(UnmanagedType.Struct)][Optional] object address);

        [DispId(55)]
        void DisconnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device);

        [DispId(56)]
        void DisconnectAddress([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(57)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AddressOf([In][MarshalAs(UnmanagedType.IUnknown)] object device);

        [DispId(58)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPort PortAt([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(59)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyDevice DeviceAt([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(60)]
        bool IsAddressUsed([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(61)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string AddressToDisplayString([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(62)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object DisplayStringToAddress([In][MarshalAs(UnmanagedType.BStr)] string addressString);

        /// <summary>
        /// The address is passed by reference in both directions, so the callee can rewrite the
        /// caller's value as well as return whether it is valid.
        /// </summary>
        [DispId(63)]
        bool ValidateAddress([In][Out][MarshalAs(UnmanagedType.Struct)] ref object address);

        [DispId(64)]
        void ChangeAddress([In][MarshalAs(UnmanagedType.Struct)] object oldAddress, [In][MarshalAs(UnmanagedType.Struct)] object newAddress);
    }

    /// <summary>
    /// Sink object given to IConnectionPoint.Advise; ClassInterfaceType.None keeps it from exposing
    /// its own class interface, so COM reaches it through the _RSLinxBrowseEvents interface it
    /// implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _RSLinxBrowseEvents_SinkHelper : _RSLinxBrowseEvents
    {
        /// <summary>
        /// Public so the event provider can set the delegate right after Advise; each helper
        /// created by the provider holds exactly one of these four delegates, and the others stay
        /// null.
        /// </summary>
        public _RSLinxBrowseEvents_FoundEventHandler m_FoundDelegate;
        public _RSLinxBrowseEvents_UnfoundEventHandler m_UnfoundDelegate;
        public _RSLinxBrowseEvents_DoneEventHandler m_DoneDelegate;
        public _RSLinxBrowseEvents_StartErrorEventHandler m_StartErrorDelegate;
        /// <summary>
        /// Connection cookie written by Advise and passed back to Unadvise when this helper's
        /// handler is removed.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The delegate is read into a local once, so the null check and the call use the same
        /// value even if the field is changed between them.
        /// </summary>
        public void Found(ITopologyPath path)
        {
            _RSLinxBrowseEvents_FoundEventHandler eventHandler = m_FoundDelegate;
            // A callback can arrive after Advise but before the provider assigns the delegate; it
            // then sees null and is dropped here.
            if (eventHandler != null) eventHandler(path);
        }

        public void Unfound(ITopologyPath path)
        {
            _RSLinxBrowseEvents_UnfoundEventHandler eventHandler = m_UnfoundDelegate;
            if (eventHandler != null) eventHandler(path);
        }

        public void Done()
        {
            _RSLinxBrowseEvents_DoneEventHandler eventHandler = m_DoneDelegate;
            if (eventHandler != null) eventHandler();
        }

        public void StartError(ITopologyPath path)
        {
            _RSLinxBrowseEvents_StartErrorEventHandler eventHandler = m_StartErrorDelegate;
            if (eventHandler != null) eventHandler(path);
        }

        /// <summary>
        /// Internal so that, within this assembly, sink helpers are created in this code; all
        /// fields start empty until Advise and the provider fill them.
        /// </summary>
        internal _RSLinxBrowseEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_FoundDelegate = null;
            m_UnfoundDelegate = null;
            m_DoneDelegate = null;
            m_StartErrorDelegate = null;
        }
    }

    internal sealed partial class _RSLinxBrowseEvents_EventProvider : _RSLinxBrowseEvents_Event, IDisposable
    {
        /// <summary>
        /// Object passed to the constructor; Init looks up the event connection point through it.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler; null before the first add and again after the last
        /// remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null while no handler is attached; add_ methods test it to decide whether Init must run
        /// first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point keyed by the IID of _RSLinxBrowseEvents and starts an empty
        /// helper list; it needs the container set by the constructor.
        /// </summary>
        private void Init()
        {
            Guid connectionPointGuid = typeof(_RSLinxBrowseEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointGuid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call advises a new sink, so adding the same delegate twice makes two separate
        /// connections, and each one delivers Found to it.
        /// </summary>
        public void add_Found(_RSLinxBrowseEvents_FoundEventHandler handler)
        {
            try
            {
                // Locking on this serializes all add_ and remove_ calls, so Init, the list and the
                // connection point are never changed by two threads at once.
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null) Init();
                _RSLinxBrowseEvents_SinkHelper SinkHelper = new _RSLinxBrowseEvents_SinkHelper();
                // Advise is done before the helper is stored; if it throws, the helper is never
                // added to the list.
                m_ConnectionPoint.Advise(SinkHelper, out SinkHelper.m_dwCookie);
                SinkHelper.m_FoundDelegate = handler;
                m_aEventSinkHelpers.Add(SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes only the first helper whose Found delegate equals the handler; a handler added
        /// twice needs two removes, and an unknown handler or an empty provider is a no-op.
        /// </summary>
        public void remove_Found(_RSLinxBrowseEvents_FoundEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_aEventSinkHelpers != null)
                {
                    // Count is read before RemoveAt and not updated, which is why the loop must
                    // stop right after a removal.
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++)
                    {
                        _RSLinxBrowseEvents_SinkHelper SinkHelper = (_RSLinxBrowseEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate Equals compares target and method, so a freshly built delegate
                        // for the same method and instance still matches.
                        if (SinkHelper.m_FoundDelegate != null && SinkHelper.m_FoundDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                            // Count holds the size before removal, so 1 means the list is now
                            // empty; for example, with two helpers, removing one keeps the
                            // connection point, and removing the second releases it.
                            if (Count == 1)
                            {
                                // Releasing the connection point and nulling both fields puts the
                                // provider back in its initial state, so the next add_ runs Init
                                // again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same pattern as add_Found, but stores the delegate in the Unfound slot of its own
        /// helper.
        /// </summary>
        public void add_Unfound(_RSLinxBrowseEvents_UnfoundEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null) Init();
                _RSLinxBrowseEvents_SinkHelper SinkHelper = new _RSLinxBrowseEvents_SinkHelper();
                m_ConnectionPoint.Advise(SinkHelper, out SinkHelper.m_dwCookie);
                SinkHelper.m_UnfoundDelegate = handler;
                m_aEventSinkHelpers.Add(SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search as remove_Found, but matches only on the Unfound delegate, so a Found helper
        /// with an equal delegate is never removed here.
        /// </summary>
        public void remove_Unfound(_RSLinxBrowseEvents_UnfoundEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++)
                    {
                        _RSLinxBrowseEvents_SinkHelper SinkHelper = (_RSLinxBrowseEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (SinkHelper.m_UnfoundDelegate != null && SinkHelper.m_UnfoundDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                            if (Count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same pattern as add_Found for the parameterless Done event.
        /// </summary>
        public void add_Done(_RSLinxBrowseEvents_DoneEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null) Init();
                _RSLinxBrowseEvents_SinkHelper SinkHelper = new _RSLinxBrowseEvents_SinkHelper();
                m_ConnectionPoint.Advise(SinkHelper, out SinkHelper.m_dwCookie);
                SinkHelper.m_DoneDelegate = handler;
                m_aEventSinkHelpers.Add(SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only on the Done delegate; helpers holding other events are skipped.
        /// </summary>
        public void remove_Done(_RSLinxBrowseEvents_DoneEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++)
                    {
                        _RSLinxBrowseEvents_SinkHelper SinkHelper = (_RSLinxBrowseEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (SinkHelper.m_DoneDelegate != null && SinkHelper.m_DoneDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                            if (Count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same pattern as add_Found for StartError.
        /// </summary>
        public void add_StartError(_RSLinxBrowseEvents_StartErrorEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null) Init();
                _RSLinxBrowseEvents_SinkHelper SinkHelper = new _RSLinxBrowseEvents_SinkHelper();
                m_ConnectionPoint.Advise(SinkHelper, out SinkHelper.m_dwCookie);
                SinkHelper.m_StartErrorDelegate = handler;
                m_aEventSinkHelpers.Add(SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only on the StartError delegate, and like the others releases the connection
        /// point when it removes the last helper of any kind.
        /// </summary>
        public void remove_StartError(_RSLinxBrowseEvents_StartErrorEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++)
                    {
                        _RSLinxBrowseEvents_SinkHelper SinkHelper = (_RSLinxBrowseEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (SinkHelper.m_StartErrorDelegate != null && SinkHelper.m_StartErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                            if (Count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast fails with InvalidCastException if the object does not support
        /// IConnectionPointContainer; no connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public _RSLinxBrowseEvents_EventProvider(Object ObjectWithConnectionPoints)
        {
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)ObjectWithConnectionPoints;
        }

        /// <summary>
        /// Runs the object's Finalize through reflection, which dispatches virtually, so any
        /// Finalize override on this class runs here; SuppressFinalize then keeps the garbage
        /// collector from running it a second time.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }
}
