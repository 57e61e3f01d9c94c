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
            foreach (string line in File.ReadAllLines(m_PlantFile))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                if (words.Length == 2 && words[1] == "stopped")
                {
                    TopologyPath driver = new TopologyPath(words[0]);
                    Raise(sink => sink.StartError(driver));
                    continue;
                }
                if (words[1].Contains("/") && (flags & _tagBROWSEFLAGS.rslBROWSECHASSIS) == 0)
                    continue;
                TopologyPath path = new TopologyPath(words[0] + "\\" + words[1].Replace('/', '\\'));
                if (words.Length > 4 && words[4] == "gone")
                    Raise(sink => sink.Unfound(path));
                else
                    Raise(sink => sink.Found(path));
            }
            Raise(sink => sink.Done());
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

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++m_LastCookie;
            m_Sinks.Add(pdwCookie, (_RSLinxBrowseEvents)pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            m_Sinks.Remove(dwCookie);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }

        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }

        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    // The path that a browse event hands on: the driver, station and slot joined with '\'.
    public class TopologyPath : ITopologyPath
    {
        public TopologyPath(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IEnumerator GetEnumerator() { throw new NotSupportedException(); }
        public string RelativeName => throw new NotSupportedException();
        public object Start { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public object End => throw new NotSupportedException();
        public object NextToEnd => throw new NotSupportedException();
        public int Count => throw new NotSupportedException();
        public object this[int pos] => throw new NotSupportedException();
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
}
