// A stand-in for RSLinx Classic's browse object (RSLinxBrowseClass), a Windows COM server that
// can't run here. It browses a plant described by a plain text file (format: stubs/plant.txt) and
// hands its events to the sinks that RSLinxBrowseLib's event provider advises on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using RSLinxBrowseLib;

namespace RSLinxStandIn
{
    public class RSLinxBrowseStandIn : RSLinxBrowse, IConnectionPointContainer, IConnectionPoint
    {
        private readonly string m_PlantFile;
        private readonly _RSLinxBrowseEvents_Event m_EventProvider;
        private readonly SortedDictionary<int, _RSLinxBrowseEvents> m_Sinks = new SortedDictionary<int, _RSLinxBrowseEvents>();
        private int m_LastCookie;
        private bool m_Stopped;

        public RSLinxBrowseStandIn(string plantFile)
        {
            m_PlantFile = plantFile;
            // What the COM runtime does on Windows: create the provider that the event interface names.
            Type provider = ((ComEventInterfaceAttribute)Attribute.GetCustomAttribute(
                typeof(_RSLinxBrowseEvents_Event), typeof(ComEventInterfaceAttribute))).EventProvider;
            m_EventProvider = (_RSLinxBrowseEvents_Event)Activator.CreateInstance(provider, this);
        }

        public event _RSLinxBrowseEvents_FoundEventHandler Found
        {
            add { m_EventProvider.Found += value; }
            remove { m_EventProvider.Found -= value; }
        }

        public event _RSLinxBrowseEvents_UnfoundEventHandler Unfound
        {
            add { m_EventProvider.Unfound += value; }
            remove { m_EventProvider.Unfound -= value; }
        }

        public event _RSLinxBrowseEvents_DoneEventHandler Done
        {
            add { m_EventProvider.Done += value; }
            remove { m_EventProvider.Done -= value; }
        }

        public event _RSLinxBrowseEvents_StartErrorEventHandler StartError
        {
            add { m_EventProvider.StartError += value; }
            remove { m_EventProvider.StartError -= value; }
        }

        public void Start(_tagBROWSEFLAGS flags)
        {
            m_Stopped = false;
            Dictionary<string, TopologyBus> buses = new Dictionary<string, TopologyBus>();
            Dictionary<string, TopologyDevice> stations = new Dictionary<string, TopologyDevice>();
            foreach (string line in File.ReadAllLines(m_PlantFile))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                TopologyBus driver = Bus(buses, words[0], words[0]);
                if (words.Length == 2 && words[1] == "stopped")
                {
                    Raise(sink => sink.StartError(new TopologyPath(driver)));
                    continue;
                }
                string[] address = words[1].Split('/');
                string station = words[0] + "\\" + address[0];
                TopologyDevice device = new TopologyDevice(words[3], words[0] + "\\" + words[1], words[2]);
                TopologyPath path;
                if (address.Length == 1)
                {
                    driver.Add(device, int.Parse(address[0]));
                    stations[station] = device;
                    path = new TopologyPath(driver, device);
                }
                else if ((flags & _tagBROWSEFLAGS.rslBROWSECHASSIS) == 0)
                    continue;
                else
                {
                    TopologyBus backplane = Bus(buses, station, "Backplane");
                    backplane.Add(device, int.Parse(address[1]));
                    path = new TopologyPath(driver, stations[station], backplane, device);
                }
                if (words.Length > 4 && words[4] == "gone")
                    Raise(sink => sink.Unfound(path));
                else
                    Raise(sink => sink.Found(path));
            }
            Raise(sink => sink.Done());
        }

        private static TopologyBus Bus(Dictionary<string, TopologyBus> buses, string key, string name)
        {
            TopologyBus bus;
            if (!buses.TryGetValue(key, out bus))
                buses.Add(key, bus = new TopologyBus(name));
            return bus;
        }

        public void Stop()
        {
            m_Stopped = true;
        }

        // Hands an event to every advised sink, unless the browse has been stopped, even by a handler.
        private void Raise(Action<_RSLinxBrowseEvents> send)
        {
            foreach (_RSLinxBrowseEvents sink in m_Sinks.Values.ToList())
            {
                if (m_Stopped)
                    return;
                send(sink);
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_RSLinxBrowseEvents).GUID)
                throw new COMException("No connection point for " + riid, unchecked((int)0x80040200));
            ppCP = this;
        }

        /// <summary>
        /// Advise casts the sink directly, so a sink without the event interface throws
        /// InvalidCastException here, where a COM connection point answers CONNECT_E_CANNOTCONNECT.
        /// </summary>
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++m_LastCookie;
            m_Sinks.Add(pdwCookie, (_RSLinxBrowseEvents)pUnkSink);
        }

        /// <summary>
        /// An unknown cookie is silently ignored here, where IConnectionPoint.Unadvise in COM fails
        /// with CONNECT_E_NOCONNECTION.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            m_Sinks.Remove(dwCookie);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }

        /// <summary>
        /// GetConnectionInterface and GetConnectionPointContainer throw NotSupportedException in
        /// this stub, where a COM connection point returns the event interface's IID and its
        /// container.
        /// </summary>
        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }

        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    // The path that a browse event hands on, in order: the driver, the device, and for a module also
    // the chassis' backplane and the module. Its name joins the driver's name and each device's address
    // on the bus before it with '\': AB_DF1-1\2 or AB_DF1-1\2\3.
    public class TopologyPath : ITopologyPath
    {
        private readonly object[] m_Objects;

        public TopologyPath(params object[] objects)
        {
            m_Objects = objects;
        }

        public string Name
        {
            get
            {
                string name = ((ITopologyBus)m_Objects[0]).Name;
                for (int i = 1; i < m_Objects.Length; i += 2)
                {
                    ITopologyBus bus = (ITopologyBus)m_Objects[i - 1];
                    name += "\\" + bus.AddressToDisplayString(bus.AddressOf(m_Objects[i]));
                }
                return name;
            }
        }

        public IEnumerator GetEnumerator() => m_Objects.GetEnumerator();
        public object Start { get => m_Objects[0]; set => throw new NotSupportedException(); }
        public object End => m_Objects[m_Objects.Length - 1];
        public object NextToEnd => m_Objects[m_Objects.Length - 2];
        public int Count => m_Objects.Length;
        public object this[int pos] => m_Objects[pos];

        public string RelativeName => throw new NotSupportedException();
        public object get_ReferenceAt(int pos) { throw new NotSupportedException(); }
        public bool Calculate(object Start, object End, object options) { throw new NotSupportedException(); }
        public bool Recalculate(object options) { throw new NotSupportedException(); }
        public void AppendAddress(object addr) { throw new NotSupportedException(); }
        public void AppendLinkName(string Name) { throw new NotSupportedException(); }
        public void PrependAddress(object addr) { throw new NotSupportedException(); }
        public void PrependLinkName(string Name) { throw new NotSupportedException(); }
        public void Copy(out ITopologyPath ppPath) { throw new NotSupportedException(); }
        public void TruncateFrom(int pos) { throw new NotSupportedException(); }
        public ITopologyPath Expand() { throw new NotSupportedException(); }
        public ITopologyPort get_PortAt(int pos) { throw new NotSupportedException(); }
    }

    // What a device and a bus share (ITopologyObject): a name; the members no caller uses throw.
    public abstract class TopologyObject
    {
        protected TopologyObject(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public virtual string ObjectID => throw new NotSupportedException();
        public virtual string this[bool guidValue] => throw new NotSupportedException();

        public ITopologyPath get_path(RSObjectPathFlags flags) { throw new NotSupportedException(); }
        public void set_path(RSObjectPathFlags flags, object path) { throw new NotSupportedException(); }
        public bool get_Connected(RSConnectionFlags flags) { throw new NotSupportedException(); }
        public bool get_ConnectedTo(object other, RSConnectionFlags flags, object depth) { throw new NotSupportedException(); }
        public bool Save(RSTopSaveFlags flags) { throw new NotSupportedException(); }
    }

    // A device of the plant file: its name, its type (Type[false]) and its ObjectID, the driver and
    // the address that the file gives it.
    public class TopologyDevice : TopologyObject, ITopologyDevice
    {
        private readonly string m_Type;

        public TopologyDevice(string name, string objectID, string type) : base(name)
        {
            ObjectID = objectID;
            m_Type = type;
        }

        public override string ObjectID { get; }
        public override string this[bool guidValue] => guidValue ? throw new NotSupportedException() : m_Type;

        public int Width => throw new NotSupportedException();
        public ITopologyPort get_SinglePort(string label) { throw new NotSupportedException(); }
        public int get_PortCount(RSPortSet flags) { throw new NotSupportedException(); }
        public ITopologyCollection get_Ports(RSPortSet flags) { throw new NotSupportedException(); }
        public ITopologyCollection get_Busses(RSPortSet flags) { throw new NotSupportedException(); }
        public ITopologyChassis Chassis => throw new NotSupportedException();
        public ITopologyPort ChassisPort => throw new NotSupportedException();
        public ITopologyBus get_Bus(string Name) { throw new NotSupportedException(); }
    }

    // A driver, or the backplane of a chassis: the devices on it, each at its station or slot.
    public class TopologyBus : TopologyObject, ITopologyBus
    {
        private readonly Dictionary<object, int> m_Addresses = new Dictionary<object, int>();

        public TopologyBus(string name) : base(name)
        {
        }

        internal void Add(object device, int address)
        {
            m_Addresses.Add(device, address);
        }

        public object AddressOf(object device) => m_Addresses[device];
        public string AddressToDisplayString(object address) => address.ToString();

        public ITopologyCollection Devices => throw new NotSupportedException();
        public ITopologyCollection Ports => throw new NotSupportedException();
        public bool CanConnectDevice(RSConnectFlags flags, object device, ref object port, ref object address) { throw new NotSupportedException(); }
        public void ConnectDevice(RSConnectFlags flags, object device, ref object port, object address) { throw new NotSupportedException(); }
        public void ConnectNewDevice(RSConnectFlags flags, string Type, out object port, object Name, object portLabel, object address) { throw new NotSupportedException(); }
        public void DisconnectDevice(RSConnectFlags flags, object device) { throw new NotSupportedException(); }
        public void DisconnectAddress(RSConnectFlags flags, object address) { throw new NotSupportedException(); }
        public ITopologyPort PortAt(object address) { throw new NotSupportedException(); }
        public ITopologyDevice DeviceAt(object address) { throw new NotSupportedException(); }
        public bool IsAddressUsed(object address) { throw new NotSupportedException(); }
        public object DisplayStringToAddress(string addressString) { throw new NotSupportedException(); }
        public bool ValidateAddress(ref object address) { throw new NotSupportedException(); }
        public void ChangeAddress(object oldAddress, object newAddress) { throw new NotSupportedException(); }
    }
}
