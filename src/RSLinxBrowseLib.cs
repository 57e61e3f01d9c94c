/*
 * Managed interop declarations for a COM network-browse component: flag and state enumerations,
 * dual interfaces for topology paths and ports, the creatable browse coclass, and the plumbing for
 * its events. A caller can create the coclass, subscribe to Found, Unfound, Done and StartError,
 * and call Start with a browse scope. The events deliver ITopologyPath objects, whose elements can
 * be enumerated and whose ports are reached through get_PortAt. No member here has a managed body,
 * and the runtime forwards every call to the COM object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace RSLinxBrowseLib
{
	#region Enumerations

	/// <summary>
	/// Each port category is a single bit, so categories can be ORed together. rsPortSetAll sets
	/// all eight low bits, covering the four named bits plus four that no member names.
	/// </summary>
	[Guid("AB76E7C2-A4A5-11D0-B77F-F07205C10000")]
	public enum RSPortSet
	{
		rsPortSetBackplane = 1,
		rsPortSetNetwork = 2,
		rsPortSetPhysical = 4,
		rsPortSetNonphysical = 8,
		rsPortSetAll = 255
	}

	[Guid("AB76E7C3-A4A5-11D0-B77F-F07205C10000")]
	public enum RSConnectFlags
	{
		rsConnectDefault = 0,
		rsConnectPromptIfAmbiguousPort = 1,
		rsConnectFailIfAmbiguousPort = 2,
		rsConnectFailIfUnknownDevice = 4,
		rsConnectDontAutoCreatePort = 8,
		rsConnectForcePort = 16,
		/// <summary>
		/// Disconnect options use bits 16 and 17, clear of the connect bits 0 to 4.
		/// rsDisconnectDefault shares 0 with rsConnectDefault, so ToString on 0 may print either
		/// name.
		/// </summary>
		rsDisconnectDefault = 0,
		rsDisconnectAndRemove = 0x10000,
		rsDisconnectAndRemoveChassis = 0x20000
	}

	/// <summary>
	/// Three fields are packed into one value. Bits 0 and 1 hold the phase (0 to 3), 0x10 and 0x20
	/// hold the found status, and 0x100 and 0x200 hold the match status. Several names share 0, so
	/// ToString on 0 returns an unspecified one of them.
	/// </summary>
	[Guid("AB76E7C1-A4A5-11D0-B77F-F07205C10000")]
	public enum RSPortState
	{
		rsPortStateUnconnected = 0,
		rsPortStateOffline = 1,
		rsPortStatePending = 2,
		rsPortStateBrowsing = 3,
		rsPortStateUnfound = 0,
		rsPortStateFound = 16,
		rsPortStateNotFound = 32,
		rsPortStateUnmatched = 0,
		rsPortStateMatch = 0x100,
		rsPortStateMismatch = 0x200,
		rsPortState_Unconnected = 0,
		rsPortState_Offline = 1,
		rsPortState_Pending = 2,
		rsPortState_BrowseUnfound = 3,
		rsPortState_OfflineFoundNew = 0x11,
		rsPortState_PendingFoundNew = 0x12,
		rsPortState_BrowseFoundNew = 0x13,
		rsPortState_OfflineNotFound = 0x21,
		rsPortState_PendingNotFound = 0x22,
		rsPortState_BrowseNotFound = 0x23,
		/// <summary>
		/// The underscore members are ORs of the fields, e.g. 0x111 = Offline 1 | Found 0x10 |
		/// Match 0x100. Every Match or Mismatch combination also carries the Found bit.
		/// </summary>
		rsPortState_OfflineFoundMatch = 0x111,
		rsPortState_PendingFoundMatch = 0x112,
		rsPortState_BrowseFoundMatch = 0x113,
		rsPortState_OfflineFoundMismatch = 0x211,
		rsPortState_PendingFoundMismatch = 0x212,
		rsPortState_BrowseFoundMismatch = 0x213
	}

	[Guid("6F4E94F4-0CD9-11D1-AD79-00C04FD915B9")]
	public enum RSObjectPathFlags
	{
		rsPathDefault = 0,
		rsPathDontCalculate = 1
	}

	[Guid("23B0F996-B271-11D0-AD5E-00C04FD915B9")]
	public enum RSTopSaveFlags
	{
		rsTopSaveDontBotherUser = 1,
		rsTopSaveDisconnectMissing = 2,
		rsTopSaveUnpublishMissing = 4,
		rsTopSaveChangeMismatches = 8,
		rsTopSaveIgnoreExtra = 16,
		rsTopSaveRecursive = 32,
		/// <summary>
		/// 44 = 4 + 8 + 32, that is rsTopSaveUnpublishMissing | rsTopSaveChangeMismatches |
		/// rsTopSaveRecursive. It leaves out DontBotherUser, DisconnectMissing and IgnoreExtra.
		/// </summary>
		rsTopSaveDefault = 44
	}

	[Guid("A6896270-35D6-11D1-AD90-00C04FD915B9")]
	public enum RSConnectionFlags
	{
		rsConnectionAny = 1,
		rsConnectionThisWorkstation = 2,
		/// <summary>
		/// The high bit 0x80000000 does not fit a positive int, so it is written as int.MinValue.
		/// ORing it with rsConnectionAny gives -2147483647.
		/// </summary>
		rsConnectionCacheResults = -2147483648 // 0x80000000
	}


	/// <summary>
	/// Browse scope passed to Start. rslBROWSECHASSIS takes the implicit next value, 2.
	/// </summary>
	public enum _tagBROWSEFLAGS
	{
		rslBROWSENETWORKS = 1,
		rslBROWSECHASSIS
	}


	#endregion

    /// <summary>
    /// Dual interface bound through the vtable, so members must stay in the COM vtable order. The
    /// DispIds serve only late-bound callers.
    /// </summary>
    [GuidAttribute("E16E59D4-F703-11D0-AD73-00C04FD915B9")]
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITopologyPath : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the returned
        /// IEnumVARIANT as a .NET IEnumerator, so foreach over a path works. The method is
        /// redeclared with new so that it carries this DispId and marshaler.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler,
            MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        
        [DispId(1)]
        string Name { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        string RelativeName { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Start is settable, unlike End and NextToEnd. All these object-typed members travel as
        /// bare IUnknown pointers, so callers cast them to a specific interface before use.
        /// </summary>
        [DispId(3)]
        object Start { [DispId(3)] [return: MarshalAs(UnmanagedType.IUnknown)] get; [DispId(3)] [param: MarshalAs(UnmanagedType.IUnknown)] [param: In] set; }

        [DispId(4)]
        object End { [DispId(4)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        [DispId(5)]
        object NextToEnd { [DispId(5)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        [DispId(6)]
        int Count { [DispId(6)] get; }

        /// <summary>
        /// IndexerName publishes the C# indexer as ObjectAt to COM and reflection, while C# callers
        /// still write path[pos].
        /// </summary>
        [IndexerName("ObjectAt")]
        [DispId(7)]
        object this[[In] int pos] { [DispId(7)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        /// <summary>
        /// SpecialName marks this as the accessor of a parameterized ReferenceAt property. C#
        /// cannot declare such a property, so it is called as a method, and its VARIANT result is
        /// unpacked into object.
        /// </summary>
        [SpecialName]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_ReferenceAt([In] int pos);

        /// <summary>
        /// options is an optional VARIANT. When a C# caller omits it, Type.Missing is passed, which
        /// COM sees as a missing argument.
        /// </summary>
        [DispId(9)]
        bool Calculate([In] [MarshalAs(UnmanagedType.IUnknown)] object Start, [In] [MarshalAs(UnmanagedType.IUnknown)] object End, [Optional, MarshalAs(UnmanagedType.Struct), In] object options);

        [DispId(10)]
        bool Recalculate([Optional, MarshalAs(UnmanagedType.Struct), In] object options);

        [DispId(11)]
        void AppendAddress([MarshalAs(UnmanagedType.Struct), In] object addr);

        [DispId(12)]
        void AppendLinkName([MarshalAs(UnmanagedType.BStr), In] string Name);

        [DispId(13)]
        void PrependAddress([MarshalAs(UnmanagedType.Struct), In] object addr);

        [DispId(14)]
        void PrependLinkName([MarshalAs(UnmanagedType.BStr), In] string Name);

        /// <summary>
        /// Copy hands back the new path through an out parameter, whereas Expand returns its path
        /// directly.
        /// </summary>
        [DispId(15)]
        void Copy([Out, MarshalAs(UnmanagedType.Interface)] out ITopologyPath ppPath);

        [DispId(16)]
        void TruncateFrom([In] int pos);

        [DispId(23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPath Expand();

        /// <summary>
        /// Like get_ReferenceAt, this is a parameterized property accessor that is called as a
        /// method.
        /// </summary>
        [SpecialName]
        [DispId(24)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPort get_PortAt([In] int pos);
    }

    /// <summary>
    /// Also dual and vtable-bound, so member order must match the COM layout.
    /// </summary>
    [GuidAttribute("C0188BC0-8772-11D0-B77F-F87205C10000")]
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITopologyPort
    {
        [DispId(10)]
        ITopologyDevice device
        {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(11)]
        ITopologyBus Bus
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(12)]
        string label
        {
            [DispId(12)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(13)]
        object address
        {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(13)]
            [param: MarshalAs(UnmanagedType.Struct), In]
            set;
        }
        /// <summary>
        /// ComAliasName keeps the type-library alias, so tools show the enum rather than a bare
        /// int. The value can combine phase, found and match bits.
        /// </summary>
        [ComAliasName("RSLinxBrowseLib.RSPortState")]
        [DispId(14)]
        RSPortState State
        {
            [DispId(14)]
            [return: ComAliasName("RSLinxBrowseLib.RSPortState")]
            get;
        }
        /// <summary>
        /// Bool-indexed property published under the name Type, read as port[true] or port[false].
        /// </summary>
        [IndexerName("Type")]
        [DispId(15)]
        string this[[In] bool guidValue]
	    {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(16)]
        uint IsConnected();

        /// <summary>
        /// value may be an OR of categories, e.g. rsPortSetNetwork | rsPortSetPhysical = 6.
        /// </summary>
        [DispId(17)]
        bool IsA([In, ComAliasName("RSLinxBrowseLib.RSPortSet")] RSPortSet value);

        [DispId(18)]
        [ComAliasName("RSLinxBrowseLib.RSPortState")]
        RSPortState BusState
        {
            [DispId(18)]
            [return: ComAliasName("RSLinxBrowseLib.RSPortState")]
            get;
        }
    }

    /// <summary>
    /// IUnknown-only interface with no DispIds: calls go purely by vtable slot, so these six
    /// methods must keep this order. The coclass implements it directly.
    /// </summary>
    [GuidAttribute("F004AC7E-16A5-11D2-9040-00C04FA3627D")]
    [ComImport()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibTypeAttribute((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation))]
    public interface _IRSLinxBrowseEvents
    {
        void SetCurrentPath([MarshalAs(UnmanagedType.Interface), In] ITopologyPath path);

        void IsCollection([MarshalAs(UnmanagedType.Interface), In] ITopologyDevice pIDevice);

        void Found([MarshalAs(UnmanagedType.Interface), In] ITopologyPath path);

        void Unfound([MarshalAs(UnmanagedType.Interface), In] ITopologyPath path);

        void Done();

        void StartError([MarshalAs(UnmanagedType.Interface), In] ITopologyPath path);
    }

    /// <summary>
    /// CoClass lets code apply new to this interface. The compiler then creates the coclass and
    /// casts it here, so one reference exposes both the browse methods and the managed events.
    /// </summary>
    [Guid("C22CDEDF-DB98-11D1-902B-00C04FA3627D")]
    [ComImport]
    [CoClass(typeof(RSLinxBrowseClass))]
    public interface RSLinxBrowse : IRSLinxBrowse, _RSLinxBrowseEvents_Event
    {
    }

    /// <summary>
    /// ComSourceInterfaces names the outgoing interface in a null-separated, double-null-terminated
    /// string. ClassInterfaceType.None exposes only the implemented interfaces and no generated
    /// class interface.
    /// </summary>
    [Guid("2FC693C6-DAC8-11D1-902A-00C04FA3627D")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("RSLinxBrowseLib._RSLinxBrowseEvents\0\0")]
    public class RSLinxBrowseClass : IRSLinxBrowse, RSLinxBrowse, _RSLinxBrowseEvents_Event, _IRSLinxBrowseEvents
    {
        /// <summary>
        /// InternalCall extern members have no managed body; the runtime dispatches each call to
        /// the wrapped COM object.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Start(_tagBROWSEFLAGS flags);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Stop();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCurrentPath([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IsCollection([In, MarshalAs(UnmanagedType.Interface)] ITopologyDevice pIDevice);

        /// <summary>
        /// Found, Unfound, Done and StartError are implemented explicitly because the class also
        /// declares events with those names, and C# forbids a method and an event sharing a name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void _IRSLinxBrowseEvents.Found([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void _IRSLinxBrowseEvents.Unfound([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void _IRSLinxBrowseEvents.Done();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void _IRSLinxBrowseEvents.StartError([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

        /// <summary>
        /// These are the managed events of the source interface, and handlers receive the
        /// ITopologyPath the component passes.
        /// </summary>
        public virtual extern event _RSLinxBrowseEvents_FoundEventHandler Found;

        public virtual extern event _RSLinxBrowseEvents_UnfoundEventHandler Unfound;

        public virtual extern event _RSLinxBrowseEvents_DoneEventHandler Done;

        public virtual extern event _RSLinxBrowseEvents_StartErrorEventHandler StartError;
    }

    #region EventHandlerDelegates
    
    /// <summary>
    /// ComVisible(false) keeps these delegates out of COM; they only type the managed events.
    /// </summary>
    [ComVisible(false)]
    public delegate void _RSLinxBrowseEvents_FoundEventHandler
        ([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

    [ComVisible(false)]
    public delegate void _RSLinxBrowseEvents_UnfoundEventHandler
        ([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

    [ComVisible(false)]
    public delegate void _RSLinxBrowseEvents_DoneEventHandler
        ();

    [ComVisible(false)]
    public delegate void _RSLinxBrowseEvents_StartErrorEventHandler
        ([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);

    #endregion

    /// <summary>
    /// ComEventInterface ties these events to the dispatch source interface and to the provider
    /// type that links managed handlers to COM connection points.
    /// </summary>
    [ComEventInterface(typeof(_RSLinxBrowseEvents), typeof(_RSLinxBrowseEvents_EventProvider))]
    public interface _RSLinxBrowseEvents_Event
    {
        event _RSLinxBrowseEvents_FoundEventHandler Found;

        event _RSLinxBrowseEvents_UnfoundEventHandler Unfound;

        event _RSLinxBrowseEvents_DoneEventHandler Done;

        event _RSLinxBrowseEvents_StartErrorEventHandler StartError;
    }
 
    /// <summary>
    /// Pure dispatch interface: the component calls these by DispId, so the numbers 1 to 4 must
    /// match, while declaration order does not matter.
    /// </summary>
    [Guid("1E84D467-DEC0-11D1-902B-00C04FA3627D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _RSLinxBrowseEvents
    {
        /// <summary>
        /// PreserveSig uses the declared signature as is, without the HRESULT-to-exception mapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [DispId(1)]
        void Found([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [DispId(2)]
        void Unfound([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [DispId(3)]
        void Done();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [DispId(4)]
        void StartError([In, MarshalAs(UnmanagedType.Interface)] ITopologyPath path);
    }

    /// <summary>
    /// Same values as RSPortSet but without a GUID attribute, so the two convert by direct cast,
    /// e.g. (RSPortSet)_RSPortSet.rsPortSetNetwork is rsPortSetNetwork.
    /// </summary>
    public enum _RSPortSet
    {
        rsPortSetBackplane = 1,
        rsPortSetNetwork = 2,
        rsPortSetPhysical = 4,
        rsPortSetNonphysical = 8,
        rsPortSetAll = 255  // 0x000000FF
    }

    public enum _RSConnectFlags
    {
        rsConnectDefault = 0,
        rsConnectPromptIfAmbiguousPort = 1,
        rsConnectFailIfAmbiguousPort = 2,
        rsConnectFailIfUnknownDevice = 4,
        rsConnectDontAutoCreatePort = 8,
        rsConnectForcePort = 16, // 0x00000010
        rsDisconnectDefault = 0,
        rsDisconnectAndRemove = 65536, // 0x00010000
        rsDisconnectAndRemoveChassis = 131072  // 0x00020000
    }

    /// <summary>
    /// Matches RSPortState value for value, with hex forms in trailing comments, e.g. 531 = 0x213 =
    /// Browsing 3 | Found 0x10 | Mismatch 0x200.
    /// </summary>
    public enum _RSPortState
    {
        rsPortStateUnconnected = 0,
        rsPortStateOffline = 1,
        rsPortStatePending = 2,
        rsPortStateBrowsing = 3,
        rsPortStateUnfound = 0,
        rsPortStateFound = 16,  // 0x00000010
        rsPortStateNotFound = 32,  // 0x00000020
        rsPortStateUnmatched = 0,
        rsPortStateMatch = 256,  // 0x00000100
        rsPortStateMismatch = 512,  // 0x00000200
        rsPortState_Unconnected = 0,
        rsPortState_Offline = 1,
        rsPortState_Pending = 2,
        rsPortState_BrowseUnfound = 3,
        rsPortState_OfflineFoundNew = 17,  // 0x00000011
        rsPortState_PendingFoundNew = 18,  // 0x00000012
        rsPortState_BrowseFoundNew = 19,  // 0x00000013
        rsPortState_OfflineNotFound = 33,  // 0x00000021
        rsPortState_PendingNotFound = 34,  // 0x00000022
        rsPortState_BrowseNotFound = 35,  // 0x00000023
        rsPortState_OfflineFoundMatch = 273,  // 0x00000111
        rsPortState_PendingFoundMatch = 274,  // 0x00000112
        rsPortState_BrowseFoundMatch = 275,  // 0x00000113
        rsPortState_OfflineFoundMismatch = 529,  // 0x00000211
        rsPortState_PendingFoundMismatch = 530,  // 0x00000212
        rsPortState_BrowseFoundMismatch = 531   // 0x00000213

    }

    public enum _RSObjectPathFlags
    {
        rsPathDefault = 0,
        rsPathDontCalculate = 1
    }

    /// <summary>
    /// Values match RSTopSaveFlags, including the default 44 (0x2C).
    /// </summary>
    public enum _RSTopSaveFlags
    {
        rsTopSaveDontBotherUser = 1,
        rsTopSaveDisconnectMissing = 2,
        rsTopSaveUnpublishMissing = 4,
        rsTopSaveChangeMismatches = 8,
        rsTopSaveIgnoreExtra = 16,
        rsTopSaveRecursive = 32,
        rsTopSaveDefault = 44  // 0x0000002C
    }

    /// <summary>
    /// Uses the same int.MinValue encoding of the high bit as RSConnectionFlags.
    /// </summary>
    public enum _RSConnectionFlags
    {
        rsConnectionAny = 1,
        rsConnectionThisWorkstation = 2,
        rsConnectionCacheResults = -2147483648  // 0x80000000
    }
}
