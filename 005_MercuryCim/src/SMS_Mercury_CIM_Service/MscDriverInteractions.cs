/*
 * Timer and queue handlers that link the Lifecycle timers to the SCP manager, plus loading and
 * unloading of the native Mercury driver. Autosync ticks and database-change notifications are
 * placed on Lifecycle's concurrent queues; the one-second InboundQueuePolling handler drains them
 * and turns them into SCP refreshes and resyncs. Most handlers stop their timer on entry and
 * restart it afterwards, so a slow run never overlaps its next tick. The driver is loaded during
 * Startup and freed in ShutDown through the handle kept here.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mercury.ScpdNet.Wrapper;

namespace MercuryCim {
    static class MscDriverInteractions {

        /// <summary>
        /// Requests a resync through the queue rather than directly, so it runs on the polling
        /// path; the value queued is discarded when CheckSPCOMMQueues drains it.
        /// </summary>
        public static bool Initialize(bool clearAllOnStart) {
            bool result = false;
            try {
                Lifecycle.Internal_ResyncQueue.Enqueue(clearAllOnStart);
                result = true;
            } catch (Exception except) {
                Lifecycle.ShowException(except);
            }
            return result;
        }

        /// <summary>
        /// Queues an ordinary resync each period; the timer is stopped during the handler and
        /// restarted in finally, so it keeps running even if enqueueing throws.
        /// </summary>
        public static void AutoSyncEventProcessor(Object myObject, EventArgs myEventArgs) {
            Lifecycle.AutoSyncCountdown.Stop();
            Lifecycle.AppendLog("* AutoSync by Timer *", false);
            try {
                Lifecycle.Internal_ResyncQueue.Enqueue(false);  // AutoSync only here
            } catch (Exception except) {
                Lifecycle.ShowException(except);
            } finally {        // restart the timer
                Lifecycle.AutoSyncCountdown.Start();
            }
        }

        /// <summary>
        /// Checks Enabled because System.Timers.Timer can still raise Elapsed after it has been
        /// stopped; the heartbeat itself is a status transaction with code 128.
        /// </summary>
        public static void HeartbeatEventProcessor(Object myObject, EventArgs myEventArgs) {
            if (Lifecycle.HeartbeatCountdown.Enabled) {
                try {
                    Lifecycle.MercuryScp.SendStatusTransaction("* Heartbeat Transaction Sent by Timer *", 128);
                } catch (Exception except) {
                    Lifecycle.ShowException(except);
                }
            }
        }

        /// <summary>
        /// Runs the cleanup and then recomputes the delay to the next daily time, since the first
        /// interval was measured from startup. If anything throws, the timer is restarted with its
        /// previous interval.
        /// </summary>
        public static void GrowingTablesCleanupEventProcessor(Object myObject, EventArgs myEventArgs) {
            if (Lifecycle.timerGrowingTablesCleanup.Enabled) {
                try {
                    Lifecycle.timerGrowingTablesCleanup.Stop();
                    Lifecycle.DoGrowingTableCleanup();

                    double nextCleanupSeconds = Lifecycle.SecondsToNextCleanups();
                    Lifecycle.timerGrowingTablesCleanup.Interval = nextCleanupSeconds * 1000;
                    Lifecycle.timerGrowingTablesCleanup.Start();
                    Lifecycle.AppendLog.Invoke(string.Format("Next Growing Tables Cleanup: {0}",
                                               DateTime.Now.AddSeconds(nextCleanupSeconds)), true);
                } catch (Exception except) {
                    Lifecycle.ShowException(except);
                    Lifecycle.timerGrowingTablesCleanup.Start();
                }
            }
        }

        /// <summary>
        /// Stops the poll while the queues are handled and restarts it in finally, so a slow resync
        /// delays the next tick instead of running beside it.
        /// </summary>
        public static void CheckInboundQueues(Object myObject, EventArgs myEventArgs) {
            try {
                Lifecycle.InboundQueuePolling.Stop();
                if (Lifecycle.LogEventsAndUpdates && (!Lifecycle.Internal_ResyncQueue.IsEmpty || !Lifecycle.SPCOMM_DbChangeQueue.IsEmpty)) {
                    Lifecycle.AppendLog(string.Format("Internal_ResyncQueue = {0}, SPCOMM_DbChangeQueue = {1}",
                                                      Lifecycle.Internal_ResyncQueue.Count, Lifecycle.SPCOMM_DbChangeQueue.Count), false);
                }
                CheckSPCOMMQueues();
            } finally {    // restart the timer
                Lifecycle.InboundQueuePolling.Start();
            }
        }

        private static void CheckSPCOMMQueues() {
            var thisMethod = MethodBase.GetCurrentMethod().Name;
            // Empties the whole resync queue and then resyncs once, however many requests had
            // piled up.
            if (!Lifecycle.Internal_ResyncQueue.IsEmpty) {
                while(Lifecycle.Internal_ResyncQueue.TryDequeue(out bool _)) { ;}

                Lifecycle.MercuryScp.ResyncConnectedScps();
            }

            // Drains every pending change batch, logging each table, and sets controller if any
            // batch names SecDevices; one refresh-and-resync then covers all the batches.
            if (!Lifecycle.SPCOMM_DbChangeQueue.IsEmpty) {
                try {
                    bool controller = false;

                    while (Lifecycle.SPCOMM_DbChangeQueue.TryDequeue(out var changedTables)) {
                        foreach (var changedTable in changedTables) {
                            Lifecycle.AppendLog("  => Changed Table = " + changedTable.ToString("G"), false);
                            controller |= (changedTable == SMS.DatabaseChangeTables.DatabaseChangeTable.
                                                                SecDevices);
                        }
                    }
                    RefreshSCPsAndResync(controller);
                } catch (Exception exc) {
                    Lifecycle.ShowException(exc, thisMethod);
                }
            }
        }

        /// <summary>
        /// SCP assignments are re-read only when the controller table changed; connected SCPs are
        /// resynced in every case.
        /// </summary>
        public static void RefreshSCPsAndResync(bool controller) {
            Lifecycle.AppendLog("RefreshSCPsAndResync(controller: " + controller.ToString() + ")", false);
            if (controller) {
                Lifecycle.RefreshSCPs();
            }

            Lifecycle.MercuryScp.ResyncConnectedScps();
        }

        /// <summary>
        /// Makes one connection attempt per tick with the timer stopped, then restarts the
        /// 15-second countdown only while the SP is still disconnected, so retries end once a
        /// connection succeeds.
        /// </summary>
        public static void SPConnectionRetryEventProcessor(Object myObject, EventArgs myEventArgs) {
            Lifecycle.SPConnectionRetryCountdown.Stop();
            try {
                if (!SMSSystemProcessor.ConnectedToSP) {
                    SMSSystemProcessor.Connect(out bool _);
                }
            } finally {
                if (!SMSSystemProcessor.ConnectedToSP) {
                    Lifecycle.AppendLog(string.Format("SP API Initialization unable to connect to System Processor"
                                                      + " - is SMS_SP32 Service started? - will retry in "
                                                      + "{0} seconds",
                                                      Lifecycle.SPConnectionRetryCountdown.Interval / 1000), false);
                    Lifecycle.SPConnectionRetryCountdown.Start();
                }
            }
        }


        /// <summary>
        /// Native module handle from LoadLibrary; zero until loaded, and passed to FreeLibrary in
        /// UnloadMercuryDriver.
        /// </summary>
        static IntPtr MercuryDriverDLL = new IntPtr();
        /// <summary>
        /// Loads the driver DLL from the executable's folder and reports failure through
        /// exceptionOccurred rather than by throwing; Startup checks that flag before sending the
        /// driver definition.
        /// </summary>
        public static void LoadMercuryDriver(out bool exceptionOccurred) {
            exceptionOccurred = false;

            string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
            string driverFullPath = Path.Combine(currentDir, "scpd_net.dll");

            // load driver
            MercuryDriverDLL = SCPConfig.LoadLibrary(driverFullPath);
            if (MercuryDriverDLL == IntPtr.Zero) {
                Lifecycle.AppendLog("Mercury driver not found (" + driverFullPath + ")", false);
                exceptionOccurred = true;
                return;
            }

            // get dll version
            int dllVer = SCPDLL.scpGetDllVersion();

            // The version is packed one byte per part, most significant first; e.g. 0x01020304
            // unpacks to 1.2.3.4.
            int MajorVersion = ((dllVer >> 24) & 0xFF);
            int MinorVersion = ((dllVer >> 16) & 0xFF);
            int Revision = ((dllVer >> 8) & 0xFF);
            int BuildNumber = (dllVer & 0xFF);

            Lifecycle.AppendLog(string.Format("Mercury Driver Started - Scpd_Net.dll Version {0}.{1}.{2}.{3}",
                                              MajorVersion, MinorVersion, Revision, BuildNumber), false);

            int debugLevel = Properties.Settings.Default.MercuryDriverDebugLevel;
            // The debug log sits beside the DLL with a .txt extension and uses the debug level
            // from settings.
            string debugPath = Path.ChangeExtension(driverFullPath, ".txt");
            SCPDLL.scpDebugSetFile(debugLevel, debugPath);
            SCPDLL.scpDebug(5, "Mercury Driver Started.  Reply size = " +
                             SCPDLL.GetScpReplySize() + "\n");
            Lifecycle.AppendLog("Mercury debug file: " + debugPath, false);
        }

        /// <summary>
        /// Sends a config command and turns driver debugging off before freeing the library handle;
        /// ShutDown calls it as the last step of its try block, after the SCPs are detached.
        /// </summary>
        public static void UnloadMercuryDriver() {
            SCPDLL.scpConfigCommand("203 9999");
            SCPDLL.scpDebugSet(0);
            SCPConfig.FreeLibrary(MercuryDriverDLL);
        }

    }

}
