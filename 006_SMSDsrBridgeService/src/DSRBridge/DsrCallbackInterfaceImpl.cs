/*
 * Receives the DSR's web-service callbacks and, rather than processing them on the calling thread,
 * pushes each update or event onto a shared concurrent queue held in Lifecycle for later handling.
 * When Lifecycle.LogEventsAndUpdates is set, each enqueue is logged with its source and the
 * managed thread id.
 */
using SMS;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace DSRBridge
{
    class DsrCallbackInterfaceImpl : DsrCallbackInterface
    {
        public notifyUpdatedResponse notifyUpdated(notifyUpdated dsrUpdate)
        {
            string ME = MethodBase.GetCurrentMethod().Name;
            try
            {
                Lifecycle.DSR_notifyUpdatedQueue.Enqueue(dsrUpdate);
                if (Lifecycle.LogEventsAndUpdates)
                    Lifecycle.AppendLog($"-> notifyUpdated         from {dsrUpdate.accessPoint.id} (Serial# {dsrUpdate.accessPoint.serialNumber}) enqueued by managed thread id {Thread.CurrentThread.ManagedThreadId}", false);
            }
            catch (Exception ex) { Lifecycle.ShowException(ex, ME, false, false); }

            // The empty response is returned even when enqueueing or logging threw, because the
            // catch only reports the exception, so the caller always receives an acknowledgement.
            return new notifyUpdatedResponse();
        }

        public newEventResponse newEvent(newEvent dsrEvent)
        {
            string ME = MethodBase.GetCurrentMethod().Name;
            try
            {
                Lifecycle.DSR_newEventQueue.Enqueue(dsrEvent);
                if (Lifecycle.LogEventsAndUpdates)
                    Lifecycle.AppendLog($"-> newEvent              from {dsrEvent.logEntry.origin.originId} enqueued by managed thread id {Thread.CurrentThread.ManagedThreadId}", false);
            }
            catch (Exception ex) { Lifecycle.ShowException(ex, ME, false, false); }

            return new newEventResponse();
        }
    }
}
