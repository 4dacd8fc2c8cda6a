/*
 * Declares the callback signatures passed between parts of the bridge: writing log text, reporting
 * an exception, reacting to door updates and incoming events, and pushing delta changes.
 */
using System;

using DSRBridge.ManagementWS;

namespace DSRBridge
{
    public delegate void AppendLogCallbackType(String message, bool logToWindows = false);
    public delegate void UpdateVisibleDoorListCallbackType(notifyUpdated dsrUpdate);
    public delegate void EventToVisibleLogCallbackType(newEvent dsrEvent);
    public delegate void ShowExceptionCallbackType(Exception ex, string context = "", bool logToWindows = false, bool terminateService = false);
    public delegate void SendSMSDeltaChangesIntoDSRCallbackType(out bool doorListChanged);
}
