/*
 * Declares managed views of COM dual interfaces for a topology model: generic topology objects,
 * named collections, devices and chassis. Every member is an InternalCall stub tagged with a
 * DispId, so calls go through the runtime's COM interop to the server object. Strings cross as
 * BSTRs, interface results as COM interface pointers, and object parameters as VARIANTs or
 * IUnknown pointers. A failing HRESULT surfaces as an exception, because none of these methods
 * uses PreserveSig. A device leads to its ports, busses and chassis, and a chassis maps addresses
 * back to devices and ports.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace RSLinxBrowseLib
{
    /// <summary>
    /// Base contract shared by the device and chassis interfaces; the Guid is the interface ID used
    /// in QueryInterface, and FDual allows calls through either the vtable or IDispatch.
    /// </summary>
    [ComImport]
    [Guid("BB55A38E-8502-11D0-AD54-00C04FD915B9")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITopologyObject
    {
        /// <summary>
        /// The marshaler copies the returned BSTR into a managed string and frees the native one.
        /// </summary>
        [DispId(1)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        string ObjectID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// IndexerName makes this the parameterized COM property "Type"; in C# it is read as
        /// obj[true] or obj[false], and the bool is passed to the server unchanged.
        /// </summary>
        [DispId(3)]
        [IndexerName("Type")]
        string this[[In] bool guidValue]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// get_path and set_path share DispId 4 because they are the getter and setter of one
        /// parameterized property, which C# cannot declare, so SpecialName keeps the accessor names
        /// as plain methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [SpecialName]
        ITopologyPath get_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags);

        /// <summary>
        /// The path travels as a bare IUnknown, so any COM object can be passed; the server decides
        /// whether it accepts it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [SpecialName]
        void set_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object path);

        /// <summary>
        /// The flags argument selects which connection test the server performs; the result is a
        /// plain bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [SpecialName]
        bool get_Connected([In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags);

        /// <summary>
        /// depth is an optional VARIANT; when a C# caller omits it, the interop layer sends the COM
        /// "missing parameter" value rather than null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [SpecialName]
        bool get_ConnectedTo([In][MarshalAs(UnmanagedType.IUnknown)] object other, [In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] object depth);

        /// <summary>
        /// Returns the server's bool result; a failing HRESULT raises an exception rather than
        /// returning false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        bool Save([In][ComAliasName("RSLinxBrowseLib.RSTopSaveFlags")] RSTopSaveFlags flags);
    }

    /// <summary>
    /// Extends IEnumerable so a foreach loop can walk the collection directly.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("2D76DE6C-94A0-11D0-AD56-00C04FD915B9")]
    public interface ITopologyCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enumerator ID; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, and FRestricted hides the member from scripting clients.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(1)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
        }

        /// <summary>
        /// Entries are keyed by a name string, and the item travels as a VARIANT, so it can hold a
        /// COM object or a simple value.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.Struct)] object item);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In][MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// Looks an entry up by the same name key used by Add and Remove; the result is an untyped
        /// VARIANT that callers must cast to the interface they expect.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetObject([In][MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// ComImport interfaces do not inherit their base's vtable slots, so the members of
    /// ITopologyObject are declared again with `new`, in the same order and with the same DispIds,
    /// before the device's own members.
    /// </summary>
    [ComImport]
    [Guid("B2A20A5E-F7B9-11D0-AD73-00C04FD915B9")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITopologyDevice : ITopologyObject
    {
        [DispId(1)]
        new string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        new string ObjectID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(3)]
        [IndexerName("Type")]
        new string this[[In] bool guidValue]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        new ITopologyPath get_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags);

        [DispId(4)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void set_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object path);

        [DispId(5)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool get_Connected([In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags);

        [DispId(6)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool get_ConnectedTo([In][MarshalAs(UnmanagedType.IUnknown)] object other, [In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] object depth);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Save([In][ComAliasName("RSLinxBrowseLib.RSTopSaveFlags")] RSTopSaveFlags flags);

        /// <summary>
        /// Device-specific members start at DispId 30, after the seven inherited ones.
        /// </summary>
        [DispId(30)]
        int Width
        {
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Looks up one port by its label string.
        /// </summary>
        [SpecialName]
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPort get_SinglePort([In][MarshalAs(UnmanagedType.BStr)] string label);

        /// <summary>
        /// Takes the same RSPortSet flags as get_Ports and get_Busses, so a caller can count a port
        /// set before fetching it.
        /// </summary>
        [SpecialName]
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int get_PortCount([In][ComAliasName("RSLinxBrowseLib.RSPortSet")] RSPortSet flags);

        /// <summary>
        /// Returns the ports selected by the flags as an ITopologyCollection, which is enumerable
        /// and keyed by name.
        /// </summary>
        [DispId(34)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyCollection get_Ports([In][ComAliasName("RSLinxBrowseLib.RSPortSet")] RSPortSet flags);

        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(35)]
        ITopologyCollection get_Busses([In][ComAliasName("RSLinxBrowseLib.RSPortSet")] RSPortSet flags);

        /// <summary>
        /// The chassis this device reports, typed as the chassis interface declared below.
        /// </summary>
        [DispId(36)]
        ITopologyChassis Chassis
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The port reported as the chassis connection, alongside Chassis.
        /// </summary>
        [DispId(37)]
        ITopologyPort ChassisPort
        {
            [DispId(37)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Fetches a single bus by name, as get_SinglePort does for ports.
        /// </summary>
        [DispId(38)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ITopologyBus get_Bus([In][MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// Marked FHidden, so type-library browsers hide it. As in the device interface, the seven
    /// ITopologyObject members are declared again first so the vtable order matches the COM layout;
    /// the chassis members follow from DispId 50.
    /// </summary>
    [ComImport]
    [Guid("6C39E001-8775-11D0-B77F-F87205C10000")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface ITopologyChassis : ITopologyBus
    {
        [DispId(1)]
        new string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        new string ObjectID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(3)]
        [IndexerName("Type")]
        new string this[[In] bool guidValue]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(4)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new ITopologyPath get_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        new void set_path([In][ComAliasName("RSLinxBrowseLib.RSObjectPathFlags")] RSObjectPathFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object path);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        new bool get_Connected([In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        new bool get_ConnectedTo([In][MarshalAs(UnmanagedType.IUnknown)] object other, [In][ComAliasName("RSLinxBrowseLib.RSConnectionFlags")] RSConnectionFlags flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] object depth);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        new bool Save([In][ComAliasName("RSLinxBrowseLib.RSTopSaveFlags")] RSTopSaveFlags flags);

        /// <summary>
        /// Devices and Ports take no flags, unlike the device's get_Ports, and return the chassis's
        /// full collections.
        /// </summary>
        [DispId(50)]
        ITopologyCollection Devices
        {
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(51)]
        ITopologyCollection Ports
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(51)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// port is an in/out VARIANT, so the server can write back the port it would use; address
        /// is optional and also in/out. Calling this before ConnectDevice checks the connection
        /// without changing the chassis.
        /// </summary>
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanConnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device, [In][Out][MarshalAs(UnmanagedType.Struct)] ref object port, [In][Optional][Out][MarshalAs(UnmanagedType.Struct)] ref object address);

        /// <summary>
        /// Unlike CanConnectDevice, address here is input only; port stays in/out, so the server
        /// can report the port it chose.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        void ConnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device, [In][Out][MarshalAs(UnmanagedType.Struct)] ref object port, [In][Optional][MarshalAs(UnmanagedType.Struct)] object address);

        /// <summary>
        /// Creates a device from a type string instead of taking an existing device object; the
        /// resulting port comes back through the out VARIANT, and name, port label and address are
        /// optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        void ConnectNewDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.BStr)] string Type, [MarshalAs(UnmanagedType.Struct)] out object port, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Name, [In][Optional][MarshalAs(UnmanagedType.Struct)] object portLabel, [In][Optional][MarshalAs(UnmanagedType.Struct)] object address);

        /// <summary>
        /// Removes a device given the device object, while DisconnectAddress does the same given
        /// the address it occupies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        void DisconnectDevice([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.IUnknown)] object device);

        [DispId(56)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisconnectAddress([In][ComAliasName("RSLinxBrowseLib.RSConnectFlags")] RSConnectFlags flags, [In][MarshalAs(UnmanagedType.Struct)] object address);

        /// <summary>
        /// Returns a device's address as a VARIANT in the server's own format; PortAt, DeviceAt,
        /// IsAddressUsed and ChangeAddress take values of that same format.
        /// </summary>
        [DispId(57)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AddressOf([In][MarshalAs(UnmanagedType.IUnknown)] object device);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(58)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyPort PortAt([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(59)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITopologyDevice DeviceAt([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsAddressUsed([In][MarshalAs(UnmanagedType.Struct)] object address);

        /// <summary>
        /// Converts an address VARIANT to text for display, and DisplayStringToAddress converts
        /// text back into that format.
        /// </summary>
        [DispId(61)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string AddressToDisplayString([In][MarshalAs(UnmanagedType.Struct)] object address);

        [DispId(62)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object DisplayStringToAddress([In][MarshalAs(UnmanagedType.BStr)] string addressString);

        /// <summary>
        /// The address is passed by reference, so the server can rewrite it while validating; the
        /// bool reports whether it is valid.
        /// </summary>
        [DispId(63)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ValidateAddress([In][Out][MarshalAs(UnmanagedType.Struct)] ref object address);

        /// <summary>
        /// Moves whatever occupies oldAddress to newAddress; both values use the same VARIANT
        /// format as AddressOf.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64)]
        void ChangeAddress([In][MarshalAs(UnmanagedType.Struct)] object oldAddress, [In][MarshalAs(UnmanagedType.Struct)] object newAddress);
    }
}
