/*
 * Checks that handlers added to and removed from an RSLinxBrowse get the browse's events. Each
 * test writes a plant file, adds handlers, calls Start and compares what the handlers collected.
 */
using System.Collections.Generic;
using System.IO;
using RSLinxBrowseLib;
using RSLinxStandIn;
using Xunit;

namespace RSLinxBrowseLib.Tests
{
    // Each browse runs through RSLinxBrowseLib's event provider and sink helper, against the stand-in.
    public class BrowseEventsTests
    {
        private static RSLinxBrowse Browse(params string[] plant)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, plant);
            return new RSLinxBrowseStandIn(file);
        }

        [Fact]
        public void FoundGetsEachDevicePathInPlantOrderThenDoneOnce()
        {
            // With rslBROWSECHASSIS, the address 1/2 puts Logix in slot 2 of the chassis at
            // station 1 of AB_KTC-1, so its name gains a third part, AB_KTC-1\1\2.
            RSLinxBrowse browse = Browse("AB_DF1-1 3 SLC-5/03 Boiler", "AB_KTC-1 1 1756-CNB/D Bridge", "AB_KTC-1 1/2 1756-L61/B Logix");
            List<string> found = new List<string>();
            int done = 0;
            browse.Found += path => found.Add(path.Name);
            browse.Done += () => done++;

            browse.Start(_tagBROWSEFLAGS.rslBROWSECHASSIS);

            Assert.Equal(new[] { @"AB_DF1-1\3", @"AB_KTC-1\1", @"AB_KTC-1\1\2" }, found);
            Assert.Equal(1, done);
        }

        [Fact]
        public void EachHandlerGetsOnlyItsOwnEvent()
        {
            // The stopped driver raises only StartError, with the driver alone as its path, and
            // the trailing gone makes the PanelView line raise Unfound.
            RSLinxBrowse browse = Browse("AB_KT-1 stopped", "AB_DF1-1 1 SLC-5/03 Boiler", "AB_DF1-1 2 PanelView HMI gone");
            List<string> events = new List<string>();
            browse.Found += path => events.Add("Found " + path.Name);
            browse.Unfound += path => events.Add("Unfound " + path.Name);
            browse.StartError += path => events.Add("StartError " + path.Name);
            browse.Done += () => events.Add("Done");

            browse.Start(_tagBROWSEFLAGS.rslBROWSENETWORKS);

            Assert.Equal(new[] { "StartError AB_KT-1", @"Found AB_DF1-1\1", @"Unfound AB_DF1-1\2", "Done" }, events);
        }

        [Fact]
        public void RemovingOneFoundHandlerLeavesTheOtherAndAnUnknownOneChangesNothing()
        {
            RSLinxBrowse browse = Browse("AB_DF1-1 1 SLC-5/03 Boiler");
            List<string> first = new List<string>(), second = new List<string>();
            _RSLinxBrowseEvents_FoundEventHandler removed = path => first.Add(path.Name);
            browse.Found += removed;
            browse.Found += path => second.Add(path.Name);

            browse.Found -= removed;
            // A new lambda is a different delegate from any added one, so removing it must leave
            // the remaining handler in place.
            browse.Found -= path => first.Add("never added");
            browse.Start(_tagBROWSEFLAGS.rslBROWSENETWORKS);

            Assert.Empty(first);
            Assert.Equal(new[] { @"AB_DF1-1\1" }, second);
        }
    }
}
