/*
 * Implements the four events of _RSLinxBrowseEvents_Event explicitly on the provider. Each add and
 * remove hands the handler straight to the provider's own add_ or remove_ method for that event,
 * so handlers that RSLinxBrowseStandIn's events add through the interface reach the provider.
 */
namespace RSLinxBrowseLib
{
    internal sealed partial class _RSLinxBrowseEvents_EventProvider
    {
        event _RSLinxBrowseEvents_FoundEventHandler _RSLinxBrowseEvents_Event.Found
        {
            add { add_Found(value); }
            remove { remove_Found(value); }
        }

        event _RSLinxBrowseEvents_UnfoundEventHandler _RSLinxBrowseEvents_Event.Unfound
        {
            add { add_Unfound(value); }
            remove { remove_Unfound(value); }
        }

        event _RSLinxBrowseEvents_DoneEventHandler _RSLinxBrowseEvents_Event.Done
        {
            add { add_Done(value); }
            remove { remove_Done(value); }
        }

        event _RSLinxBrowseEvents_StartErrorEventHandler _RSLinxBrowseEvents_Event.StartError
        {
            add { add_StartError(value); }
            remove { remove_StartError(value); }
        }
    }
}
