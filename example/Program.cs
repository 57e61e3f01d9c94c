using System;
using RSLinxBrowseLib;
using RSLinxStandIn;

namespace BrowseExample
{
    // Browses RSLinx's networks and prints, for each device found, its path, its name and type,
    // and the bus it sits on with its address there.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: BrowseExample PLANT_FILE [chassis]");
                return 2;
            }

            // On Windows this is `new RSLinxBrowse()`; here the stand-in for RSLinx Classic browses a plant file.
            RSLinxBrowse browse = new RSLinxBrowseStandIn(args[0]);
            int found = 0;
            browse.Found += path =>
            {
                ITopologyDevice device = (ITopologyDevice)path.End;
                ITopologyBus bus = (ITopologyBus)path.NextToEnd;
                Console.WriteLine("Found {0}: {1} ({2}), address {3} on {4}",
                    path.Name, device.Name, device[false], bus.AddressToDisplayString(bus.AddressOf(device)), bus.Name);
                found++;
            };
            browse.Unfound += path => Console.WriteLine("Unfound {0}", path.Name);
            browse.StartError += path => Console.WriteLine("StartError {0}", path.Name);
            browse.Done += () =>
            {
                Console.WriteLine("Done: {0} found", found);
                browse.Stop();
            };

            bool chassis = args.Length > 1 && args[1] == "chassis";
            browse.Start(chassis ? _tagBROWSEFLAGS.rslBROWSECHASSIS : _tagBROWSEFLAGS.rslBROWSENETWORKS);
            return 0;
        }
    }
}
