/*
 * Bridges an SMS SQL Server database and a DSR access-control web service. It hosts a WCF callback
 * endpoint, registers it with the DSR, and keeps DSR entities in step with the SMS sync tables.
 * ConnectToSMSDatabase must run first: it opens the one shared SqlConnection and loads settings,
 * which Initialize and every later SQL call rely on. Initialize then builds the service clients,
 * opens the callback host, waits for the DSR process to go quiet, registers the callback and
 * queues a first resync. Timer handlers drain the Lifecycle queues, storing DSR events and door
 * updates in SMS and passing resulting transactions on, and turn resync requests into either a
 * delta sync or a full wipe and reload.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Linq;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using DSRBridge.AccessControlWS;
using System.Xml;
using DSRBridge.ManagementWS;
using System.Linq;
using System.Text;
using SMS;
using SmsRegistry;

namespace DSRBridge
{
	/// <summary>
	/// Holds the bridge's shared state and every DSR and SMS interaction. All SQL goes through the
	/// single sqlConn, and all DSR calls go through the clients stored on Lifecycle.
	/// </summary>
	internal static class DsrInteractions
	{
		/// <summary>
		/// The open callback host, or null when none is open. Initialize opens it and
		/// ReleaseServiceHosts closes it.
		/// </summary>
		public static ServiceHost gServiceHost = null;
		/// <summary>
		/// The one connection every query in this class uses. It is created in ConnectToSMSDatabase
		/// and reopened on demand by ConfirmSMSDBConnection.
		/// </summary>
		private static SqlConnection sqlConn;
		/// <summary>
		/// Sentinel meaning "never synced". When g_LastSync equals it,
		/// ReconcileDSRAccessPointsandSMSDoors selects every door and skips pushing door settings
		/// to the DSR.
		/// </summary>
		private static readonly DateTime g_NotSynced = DateTime.Parse("01/01/1900 00:00:00");
		/// <summary>
		/// Time of the last door reconciliation. Doors modified after it are re-sent; it is reset
		/// to the sentinel before a full reload.
		/// </summary>
		private static DateTime g_LastSync = g_NotSynced;
		private static string hostName;

        public static void EstablishServiceHost(ref ServiceHost serviceHost, string baseAndPath)
        {
            // The host is built on the listen address passed in, which Initialize formats with
            // IPAddress.Any, so it accepts on every interface.
            serviceHost = new ServiceHost(typeof(DsrCallbackInterfaceImpl), new Uri(baseAndPath));

			Binding binding = DsrWsClientFactory.CreateDSRWsHttpBindingInsecure();

			// Reuses a metadata behaviour already configured for the service, if any; otherwise a
			// new one is created.
			ServiceMetadataBehavior metadataBehaviour = serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
			if (metadataBehaviour == null)
			{
				metadataBehaviour = new ServiceMetadataBehavior();
			}
			// Lets clients fetch the service metadata with an HTTP GET on the base address.
			metadataBehaviour.HttpGetEnabled = true;
			// The assignment sits inside a lambda because the runtime raises
			// MissingMethodException when the method that references a missing member is
			// JIT-compiled. Wrapping it in a separate method lets this catch see the exception
			// instead of the whole method failing.
			try { new Action(() => metadataBehaviour.MetadataExporter.PolicyVersion = PolicyVersion.Policy15)(); } catch (MissingMethodException) { } // Mono 6.8 lacks it
			serviceHost.Description.Behaviors.Add(metadataBehaviour);

			serviceHost.AddServiceEndpoint(typeof(DsrCallbackInterface), binding, baseAndPath);

			// After Open returns, the endpoint accepts calls, so this must precede
			// registerCallback in Initialize.
			serviceHost.Open();
		}

        /// <summary>
        /// HTTPS variant of EstablishServiceHost. It uses the secure binding and a machine
        /// certificate, and unlike the plain variant it adds no metadata behaviour.
        /// </summary>
        public static void EstablishSecureServiceHost(ref ServiceHost serviceHost, string baseAndPath)
        {
            // The thumbprint setting selects which certificate the host presents.
            string thumbprint = Properties.Settings.Default.ServiceCertificateThumbprint;
            serviceHost = new ServiceHost(typeof(DsrCallbackInterfaceImpl), new Uri(baseAndPath)); 

            var binding = DsrWsClientFactory.CreateDSRWsHttpBinding();

            // Looks up the certificate in the LocalMachine personal store by thumbprint. If no
            // certificate matches, the lookup throws, and Initialize catches and logs it.
            serviceHost.Credentials.ServiceCertificate.SetCertificate(
                   StoreLocation.LocalMachine,
                   StoreName.My,
                   X509FindType.FindByThumbprint,
                   thumbprint);

            serviceHost.AddServiceEndpoint(typeof(DsrCallbackInterface), binding, baseAndPath);

            serviceHost.Open();
        }

        /// <summary>
        /// Closes the host and clears the reference, so a second call does nothing.
        /// </summary>
        public static void ReleaseServiceHosts(ref ServiceHost serviceHost)
		{
			if (serviceHost != null)
			{
				serviceHost.Close();
				serviceHost = null;
			}
		}

        /// <summary>
        /// Returns true only if every step succeeds. Any exception is logged through ShowException
        /// and yields false. It depends on sqlConn already being open, because it loads symbols and
        /// may run an UPDATE on it.
        /// </summary>
        public static bool Initialize(bool clearAllOnStart)
        {
			var status = false;

			// Cleared first so that a failure before the URL is chosen leaves no stale callback
			// address.
			Lifecycle.CallbackUrl = "";

			// Lower-cased once here and reused for the URLs, @DsrHostName parameters and log
			// lines.
			hostName = Dns.GetHostName().ToLower();

			try
            {
                AssaPublicSymbols.Load(sqlConn);
                //------------------------------------------------


                PerformanceCounter cpuCounter;

                // The encryption setting is applied to the client factory before any client is
                // created, so every client built below uses it.
                var useEncryption = Properties.Settings.Default.DsrWSUseEncryption;
                Lifecycle.AppendLog(string.Format("DSR: Using Encryption: {0}", useEncryption.ToString()));
                DsrWsClientFactory.SetSecurity(useEncryption);

                // The settings are format strings whose {0} receives this machine's host name. For
                // example, a pattern with {0} in the host part becomes that same URL with the
                // local name filled in.
                string managementUrl = string.Format(Properties.Settings.Default.DsrManagementWS, hostName);
                Lifecycle.AppendLog(string.Format("     Management URL: {0}", managementUrl));
                DsrWsClientFactory.SetManagementInterfaceEndPoint(managementUrl);

                string accessControlUrl = string.Format(Properties.Settings.Default.DsrAccessControlWS, hostName);
                Lifecycle.AppendLog(string.Format("     Access Control URL: {0}", accessControlUrl));
                DsrWsClientFactory.SetAccessControlInterfaceEndPoint(accessControlUrl);

                // The access-control client is created early because the full-sync decision below
                // queries it.
                Lifecycle.AcClient = DsrWsClientFactory.CreateConfiguredAccessControlClient();

                string listenUrl;
                if (Properties.Settings.Default.DsrWSCallbackUseHTTPS)
                {
                    Lifecycle.CallbackUrl = string.Format(Properties.Settings.Default.DsrWSCallbackHTTPS, hostName);
                    listenUrl = string.Format(Properties.Settings.Default.DsrWSCallbackHTTPS, IPAddress.Any);
                    EstablishSecureServiceHost(ref gServiceHost, listenUrl);
                }
                else
                {
                    Lifecycle.CallbackUrl = string.Format(Properties.Settings.Default.DsrWSCallbackHTTP, hostName);
                    listenUrl = string.Format(Properties.Settings.Default.DsrWSCallbackHTTP, IPAddress.Any);
                    EstablishServiceHost(ref gServiceHost, listenUrl);
                }
                Lifecycle.AppendLog(string.Format("     Listening on: {0}", listenUrl));

                // Creates the CPU counter on the configured DSR process name. WaitForDSRtoCalm
                // then blocks until that process has stayed under the threshold long enough.
                SetupDSRPerformance(out cpuCounter);

                WaitForDSRtoCalm(cpuCounter);

                // The management client is created only after the DSR has calmed. Registering the
                // callback only works once gServiceHost is open.
                Lifecycle.MgmtClient = DsrWsClientFactory.CreateConfiguredManagementClient();
				Lifecycle.MgmtClient.registerCallback(Lifecycle.CallbackUrl);
                Lifecycle.AppendLog(string.Format("     Callback Registered: {0}", Lifecycle.CallbackUrl));

                DisplayDsrVersion();

                // The counter is needed only for the startup wait, so it is closed here.
                cpuCounter.Close();

				// ----------------------------------------------
				//   only do the [initial] full Sync if
				//   ... clearAllOnStart is yes
				//   ... or if the DSR has no Access Point Modes

				int accessPointModeCount = Lifecycle.AcClient.getAccessPointModeIds().Length;

                // A true request makes CheckSPCOMMQueues blank the DSR and reload it from SMS;
                // false asks for a delta resync. Either way the work runs later on the
                // queue-polling path, not inside Initialize.
                if (clearAllOnStart || accessPointModeCount == 0) // no Access Point Mode Ids in the Blank DSR Initial State, we need to go load it from bridge
				{
					if (accessPointModeCount == 0)
					{ 
						// Remove all Access Points from SMS that have no likely true counterpart in DSR
						SqlCommand spCommand = new SqlCommand("UPDATE Assa_Sync_AssaIPLock SET RETIRED = GETDATE() WHERE ( ( DsrHostName = HOST_NAME() ) AND ( Retired IS NULL ) )", sqlConn);
						spCommand.ExecuteNonQuery();
					}

					Lifecycle.Internal_ResyncQueue.Enqueue(true);
				}
                else
                {
					Lifecycle.Internal_ResyncQueue.Enqueue(false);
				}

                //------------------------------------------------
				status = true;
			}
			catch (Exception exc)
			{
				Lifecycle.ShowException(exc);
			}

			return status;
		}

		/// <summary>
		/// Waits until the process CPU reading stays at or under the threshold for the configured
		/// number of consecutive one-second samples. Any reading above it resets the run. For
		/// example, with 10 seconds configured, readings of 5, 5, 90 restart the count, and ten low
		/// readings in a row then end the loop. Both settings are parsed again on each pass.
		/// </summary>
		private static void WaitForDSRtoCalm(PerformanceCounter cpuCounter)
		{
			int nCounter = 0;

			while (nCounter < int.Parse(Properties.Settings.Default.StartupDsrCalmnessCheckSeconds))
			{
				nCounter++;

				if (cpuCounter.NextValue() > int.Parse(Properties.Settings.Default.StartupDsrCalmnessCheckCPUThreshold))
				{
					nCounter = 0;
				}

				Thread.Sleep(1000);
			}

			// nCounter is non-zero on exit whenever the seconds setting is positive. A zero or
			// negative setting skips both the loop and this log line.
			if (nCounter > 0)
			{
				Lifecycle.AppendLog(string.Format("     {0} CPU =^.^=", Properties.Settings.Default.StartupDsrCalmnessCheckProcessName));
			}
		}


		private static void SetupDSRPerformance(out PerformanceCounter cpuCounter)
		{
			// The final true opens the counter read-only.
			cpuCounter = new PerformanceCounter("Process", "% Processor Time", Properties.Settings.Default.StartupDsrCalmnessCheckProcessName, true);
			// A process CPU counter's first NextValue returns 0 because a rate needs two samples.
			// This priming call makes the first reading in WaitForDSRtoCalm meaningful.
			cpuCounter.NextValue();
		}

		public static void ConnectToSMSDatabase()
		{
			// Assigns the shared connection that every other method here uses. Nothing else in
			// this class sets sqlConn.
			sqlConn = new SqlConnection
			{
				ConnectionString = Lifecycle.DbConnectionString
			};

			int wait = 5;
			var context = "Startup - Cannot Proceed Without Connection to the SMS Database - Will wait " + wait + " seconds to retry";

			// Retries every wait seconds, with no limit, until the probe succeeds. Startup
			// therefore blocks here while the database is unreachable.
			while (!(ConfirmSMSDBConnection(context: context)))
			{
				// Clearing the context after the first attempt means only the first failure is
				// logged, not every retry.
				context = null;
				Thread.Sleep(wait * 1000);
			}

			// Needs the now-open connection. It also sets the AutoSync interval and ADO timeout
			// that later sync code reads.
			FetchLMSettings();
		}

		public static void DisconnectFromSMSDatabase()
		{
			sqlConn.Close();
		}

		/// <summary>
		/// Reopens the shared connection if needed and probes it, returning whether it ends up
		/// Open. Callers pass a context only when they want a failure logged.
		/// </summary>
		public static bool ConfirmSMSDBConnection(string context = null)
		{
			try
			{
				// Open throws when the connection is already open. Swallowing that makes this
				// method safe to call repeatedly before each piece of work.
				sqlConn.Open();
			}
			catch (Exception)
			{
			}


			try
			{
				// A trivial round trip to detect a broken connection that still reports itself as
				// Open.
				SqlCommand spCommand = new SqlCommand("SELECT GETDATE()", sqlConn);
				spCommand.ExecuteNonQuery();
			}
			catch (Exception)
			{
				if (context != null)
				{
					Lifecycle.AppendLog(string.Format("{0} - SQL Server ({1} on {2}) Connection Broken", context, SMSRegistryUtils.DbName, SMSRegistryUtils.SqlServerHostName), logToWindows: true);
				}
			}

			// The result comes from the connection state, not from whether the probe query
			// succeeded.
			return sqlConn.State == System.Data.ConnectionState.Open;
		}
		
		/// <summary>
		/// Logs the DSR server version. Failures are logged rather than thrown, so Initialize
		/// continues past them.
		/// </summary>
		public static void DisplayDsrVersion()
		{
			versionInfo info;

			try
			{
				info = Lifecycle.MgmtClient.getVersionInfo();
				Lifecycle.AppendLog("     Version " + info.serverVersion, logToWindows: true);
			}
			catch (Exception exc)
			{
				Lifecycle.ShowException(exc);
			}
		}

		/// <summary>
		/// Timer handler that only enqueues a delta resync. The sync itself runs when
		/// CheckInboundQueues next drains Internal_ResyncQueue. The timer is disabled while
		/// enqueuing and re-enabled in finally.
		/// </summary>
		public static void AutoSyncEventProcessor(object myObject, EventArgs myEventArgs)
		{
			Lifecycle.AutoSyncCountdown.Enabled = false;
			Lifecycle.AppendLog("* AutoSync by Timer *");

			try
			{
				Lifecycle.Internal_ResyncQueue.Enqueue(false);
			}
			catch (Exception exc)
			{
				Lifecycle.ShowException(exc);
			}
			finally
			{
				Lifecycle.AutoSyncCountdown.Enabled = true;
			}
		}

        /// <summary>
        /// Runs the growing-table cleanup, then reschedules the timer for the next cleanup time.
        /// The Enabled check drops a tick that arrives after the timer was stopped.
        /// </summary>
        public static void GrowingTablesCleanupEventProcessor(object myObject, EventArgs myEventArgs)
        {
			if (Lifecycle.timerGrowingTablesCleanup.Enabled)
            {
				try
				{
					// Stopping first keeps a long cleanup from overlapping with the next tick.
					Lifecycle.timerGrowingTablesCleanup.Stop();
					Lifecycle.DoGrowingTableCleanup();
					double intervalSeconds = Lifecycle.SecondsToNextCleanups();
					// SecondsToNextCleanups returns seconds while the timer interval is in
					// milliseconds. For example, 3600 seconds becomes 3,600,000 ms.
					Lifecycle.timerGrowingTablesCleanup.Interval = intervalSeconds * 1000;
					Lifecycle.timerGrowingTablesCleanup.Start();
					Lifecycle.AppendLog(String.Format("Next Growing Tables Cleanup: {0}", DateTime.Now.AddSeconds(intervalSeconds)), logToWindows: true);
				}
				catch (Exception exc)
				{
					Lifecycle.ShowException(exc);
					// After a failure the timer restarts with its previous interval, so cleanup is
					// retried rather than abandoned.
					Lifecycle.timerGrowingTablesCleanup.Start();
				}
			}
		}

        /// <summary>
        /// Polling-timer handler and the single place where the inbound queues are drained. Polling
        /// is disabled during the drain so ticks cannot overlap, and finally re-enables it even if
        /// processing throws.
        /// </summary>
        public static void CheckInboundQueues(object myObject, EventArgs myEventArgs)
		{
			try
			{
				Lifecycle.InboundQueuePolling.Enabled = false;
				// Queue sizes are logged only when event logging is on and at least one queue is
				// non-empty.
				if (Lifecycle.LogEventsAndUpdates && ((Lifecycle.DSR_notifyUpdatedQueue.Count + Lifecycle.DSR_newEventQueue.Count
						+ Lifecycle.Internal_ResyncQueue.Count + Lifecycle.SPCOMM_TransactionQueue.Count) > 0))
				{
					Lifecycle.AppendLog(string.Format("DSR_notifyUpdatedQueue = {0}, DSR_newEventQueue = {1}, Internal_ResyncQueue = {2}, SPCOMM_TransactionQueue = {3}", Lifecycle.DSR_notifyUpdatedQueue.Count, Lifecycle.DSR_newEventQueue.Count, Lifecycle.Internal_ResyncQueue.Count, Lifecycle.SPCOMM_TransactionQueue.Count));
				}

				// DSR queues are handled before SPCOMM ones, so pending events are stored before
				// any resync starts.
				CheckDSRQueues();
				CheckSPCOMMQueues();
			}
			finally
			{
				Lifecycle.InboundQueuePolling.Enabled = true;
			}
		}

		/// <summary>
		/// Drains the new-event queue and then the door-update queue, storing each item in SMS
		/// before handing it to the GUI callback. A failing item is logged and skipped, so one bad
		/// message cannot block the rest. The add and remove loops also call this between DSR
		/// calls, which keeps events flowing during long syncs.
		/// </summary>
		private static void CheckDSRQueues()
		{
			//  to avoid lockups, only dequeue from the DSR queues to process them, which will add them to the gui visual queues at the same time
			newEvent theNewEvent;
			while (Lifecycle.DSR_newEventQueue.TryDequeue(out theNewEvent))
			{
				try
				{
					DigestEvent(theNewEvent);

					// The null-conditional invoke skips the GUI step when no handler is attached.
					Lifecycle.AddEventToVisibleLog?.Invoke(theNewEvent);
				}
				catch (Exception exc)
				{
					Lifecycle.ShowException(exc, "handling newEvent: " + theNewEvent.ToString());
				}
			}

			notifyUpdated theNotifyUpdated;
			while (Lifecycle.DSR_notifyUpdatedQueue.TryDequeue(out theNotifyUpdated))
			{
				try
				{
					DigestDoorUpdate(theNotifyUpdated);

					Lifecycle.UpdateVisibleDoorList?.Invoke(theNotifyUpdated);
				}
				catch (Exception exc)
				{
					Lifecycle.ShowException(exc, "handling notifyUpdated: " + theNotifyUpdated.ToString());
				}
			}
		}

		/// <summary>
		/// Turns queued requests into at most one full reload or one resync per queue. For example,
		/// a resync queue holding false, true, false leads to a single BlankDSRandLoadWithSMS,
		/// while false, false leads to one ReSync.
		/// </summary>
		private static void CheckSPCOMMQueues()
		{
			if (Lifecycle.Internal_ResyncQueue.Count > 0)
			{
				var doonenow = false;

				bool full;
				// The whole queue is emptied here, so multiple requests collapse into one run.
				while (Lifecycle.Internal_ResyncQueue.TryDequeue(out full))
				{
					if (full)
                    {
						doonenow = true;
					}
				}

				if (doonenow)
				{
					BlankDSRandLoadWithSMS(out bool doorListChanged);
				}
				else
				{
					SMSSystemProcessor.ReSync();
				}
			}

			// while-looping to get all the things out of the queue is a way of spotting requests through, but can lead to lockups
			// we're only doing a few things, and doing them without causing delay, so it's acceptable here
			if (Lifecycle.SPCOMM_TransactionQueue.Count > 0)
			{
				// Only database-change notices cause a resync. Every other transaction type is
				// dequeued and dropped, and several notices still give a single ReSync.
				bool doSync = false;
				Transaction tran;
				while (Lifecycle.SPCOMM_TransactionQueue.TryDequeue(out tran))
				{
					switch (tran.SPMessageType)
					{
						// yes to:
						case SPMessageType.SPMT_DATABASE_CHANGE_NOTICE:
							doSync = true;
							break;
						default:
							break;
					}
				}

				if (doSync)
				{
					SMSSystemProcessor.ReSync();
				}
			}
		}

		/// <summary>
		/// Retries the system-processor connection. The countdown is stopped for the attempt and
		/// restarted in finally only while still disconnected, so it stops for good once a
		/// connection succeeds. An exception from Initialize still passes through the finally
		/// before propagating.
		/// </summary>
		public static void SPConnectionRetryEventProcessor(object myObject, EventArgs myEventArgs)
		{
			Lifecycle.SPConnectionRetryCountdown.Stop();
			try
			{
				if (!SMSSystemProcessor.ConnectedToSP)
				{
					bool exceptionOccurred;
					SMSSystemProcessor.Initialize(out exceptionOccurred); // creates the SMS API too when that failed at start
				}
			}
			finally
			{
				if (!SMSSystemProcessor.ConnectedToSP)
				{
					// Interval is in milliseconds, so dividing by 1000 logs seconds. For example,
					// 30000 logs "30 seconds".
					Lifecycle.AppendLog(string.Format("SP API Initialization unable to connect to System Processor - is VI_SP32 Service started? - will retry in {0} seconds", Lifecycle.SPConnectionRetryCountdown.Interval / 1000));

					Lifecycle.SPConnectionRetryCountdown.Start();
				}
			}
		}

        /// <summary>
        /// Runs one delta sync in three ordered phases. First it makes the DSR entities agree with
        /// the SMS sync tables, then it reconciles access points with SMS doors, and finally it
        /// applies the removes and adds from gsp_Assa_Sync_All. The AutoSync timer is stopped for
        /// the duration and restarted on every exit path when its interval is positive.
        /// </summary>
        public static void SendSMSDeltasIntoDSR(out bool doorListChanged)
        {
			Lifecycle.AutoSyncCountdown.Stop();

			// Reloads the settings so a changed AutoSync interval or command timeout takes effect
			// on this pass.
			FetchLMSettings();

			doorListChanged = false;

			// Reopens the shared connection if it dropped. The result is not checked; a dead
			// connection surfaces as an exception in the phases below.
			ConfirmSMSDBConnection();

			try
			{
				var dsrStatus = Lifecycle.MgmtClient.getStatus();

				// A status without lastTimeDsrGotOnline is treated the same as an unreachable DSR.
				// The sync is skipped and the timer is rearmed.
				if (!dsrStatus.lastTimeDsrGotOnlineSpecified)
				{
					Lifecycle.AppendLog("*** DSR Not Available ***", logToWindows: true);
					if (Lifecycle.AutoSyncCountdown.Interval > 0) { Lifecycle.AutoSyncCountdown.Start(); }
					return;
				}
			}
			catch
			{
				Lifecycle.AppendLog("*** DSR Not Available ***", logToWindows: true);
				if (Lifecycle.AutoSyncCountdown.Interval > 0) { Lifecycle.AutoSyncCountdown.Start(); }
				return;
			}

			try
			{
				// This method catches its own exceptions, so a failure here is logged and the
				// later phases still run.
				BringDSRandSMSintoAgreement();

				ReconcileDSRAccessPointsandSMSDoors(out doorListChanged);

				int totRemoved;
				int totAdded;
				// Exceptions from the DSR remove calls are not caught per row inside this call, so
				// they reach the catch blocks below.
				RemoveStaleSyncEntitiesFromDSRAndAddNewOnes(out totRemoved, out totAdded);

				if ((totRemoved + totAdded) > 0)
                {
					Lifecycle.AppendLog(string.Format("DSR Entities Synchronized to SMS - {0} Removed & {1} Added", totRemoved, totAdded));
				}
			}
			catch (System.ServiceModel.Security.MessageSecurityException exc)
			{
				Lifecycle.ShowException(new Exception("System.ServiceModel.Security.MessageSecurityException occurred while sending SMS Deltas Into DSR", exc));
			}

			catch (System.ServiceModel.FaultException<AccessControlWS.DoorServiceRouterException> exc)
			{
				// When NoContinueIfExceptionDuringRemove is set, the exception is reported with
				// terminateService set. Otherwise a full wipe-and-reload is queued to recover.
				Lifecycle.ShowException(new Exception("DoorServiceRouterException occurred while sending SMS Deltas Into DSR", exc), terminateService: Lifecycle.NoContinueIfExceptionDuringRemove);
				if (!Lifecycle.NoContinueIfExceptionDuringRemove)
				{
					Lifecycle.Internal_ResyncQueue.Enqueue(true);
				}
			}

			catch (Exception exc)
			{
				Lifecycle.ShowException(new Exception(exc.GetType().ToString() + "occurred Sending SMS Deltas Into DSR", exc));
			}

			if (Lifecycle.AutoSyncCountdown.Interval > 0)
			{
				Lifecycle.AutoSyncCountdown.Start();
			}
		}

        /// <summary>
        /// Reads the bridge's settings through sqlConn. It sets the AutoSync interval from a UDF,
        /// the ADO command timeout, and an optional daily cleanup time of day.
        /// </summary>
        private static void FetchLMSettings()
		{
			// AutoSyncTimer, measured in seconds
			SqlCommand spCommand = new SqlCommand("SELECT dbo.udf_AutoSyncTimerSeconds('AssaR3')", sqlConn);
			int wait = (int)spCommand.ExecuteScalar();
			// Only a positive value replaces the interval. Zero or negative keeps the current one.
			// For example, 300 seconds sets the interval to 300,000 ms.
			if (wait > 0)
			{
				Lifecycle.AutoSyncCountdown.Interval = wait * 1000; // wait is seconds
			}

			// ADOCommandTimeout in seconds
			string sql = @"SELECT CASE
                                                         WHEN EXISTS(SELECT *
                                                                     FROM   LMSettings
                                                                     WHERE  ( Section = 'AssaR3' ) AND
                                                                            ( Ident = 'ADOCommandTimeout' )) 
                                                            THEN (SELECT ISNULL(CONVERT(INT, Value), 120)
                                                                    FROM   LMSettings
                                                                    WHERE  ( Section = 'AssaR3' ) AND
                                                                            ( Ident = 'ADOCommandTimeout' ))
                                                         ELSE 120 -- default value
                                                       END";
			// The query returns 120 when the setting row is missing or its value is NULL.
			spCommand = new SqlCommand(sql, sqlConn);
			int ADOCommandTimeout = (int)spCommand.ExecuteScalar();
			// A zero or negative timeout is ignored, leaving the previous value in place.
			if (ADOCommandTimeout > 0)
			{
				Lifecycle.AdoTimeoutCommandSeconds = ADOCommandTimeout;
			}

			// GrowingTablesCleanupDailyTime = time of day to cleanup 
			sql = @"SELECT CASE
														WHEN EXISTS(SELECT *
																	FROM   LMSettings
																	WHERE  ( Section = 'AssaR3' ) AND
																			( Ident = 'GrowingTablesCleanupDailyTime' )) 
															THEN (SELECT CONVERT(DateTime, Value)
																	FROM   LMSettings
																	WHERE  ( Section = 'AssaR3' ) AND
																			( Ident = 'GrowingTablesCleanupDailyTime' ))
															ELSE NULL -- default value
															END";
			spCommand = new SqlCommand(sql, sqlConn);

			object scalar = spCommand.ExecuteScalar();
			// The CASE yields NULL when no cleanup time row exists, which disables the daily
			// cleanup time.
			if (scalar is System.DBNull)
            {
				Lifecycle.GrowingTablesCleanupDailyTime = null;
			}
            else
            {
				// Only the time of day is kept from the stored DateTime. For example, a value
				// whose time part is 02:30 gives 02:30:00.
				Lifecycle.GrowingTablesCleanupDailyTime = ((DateTime)scalar).TimeOfDay;
				Lifecycle.AppendLog(string.Format("DSR Bridge GrowingTablesCleanupDailyTime: {0}", Lifecycle.GrowingTablesCleanupDailyTime));
			}
		}

		/// <summary>
		/// Asks gsp_Assa_Sync_All in delta mode for what to remove from and add to the DSR, then
		/// applies it. Removes run first, from dependants down; adds run after, from base entities
		/// up. ShuttingDown is checked between every step, and on shutdown the counts reflect only
		/// what was done.
		/// </summary>
		private static void RemoveStaleSyncEntitiesFromDSRAndAddNewOnes(out int totRemoved, out int totAdded)
		{
			totRemoved = 0;
			totAdded = 0;

			DataTable tR_DoorModes = new DataTable();
			DataTable tR_Authorizations = new DataTable();
			DataTable tR_Users = new DataTable();
			DataTable tR_ScheduleDayPeriodLinks = new DataTable();
			DataTable tR_Schedules = new DataTable();
			DataTable tR_DayPeriods = new DataTable();
			DataTable tR_DayExceptionLinks = new DataTable();
			DataTable tR_DayExceptionGroups = new DataTable();
			DataTable tR_DayExceptions = new DataTable();

			DataTable tA_DayExceptions = new DataTable();
			DataTable tA_DayExceptionGroups = new DataTable();
			DataTable tA_DayExceptionLinks = new DataTable();
			DataTable tA_DayPeriods = new DataTable();
			DataTable tA_Schedules = new DataTable();
			DataTable tA_ScheduleDayPeriodLinks = new DataTable();
			DataTable tA_Users = new DataTable();
			DataTable tA_Authorizations = new DataTable();
			DataTable tA_DoorModes = new DataTable();

			// The same procedure serves full loads. @WipeAndFullLoad = false asks for delta result
			// sets.
			string sql = "gsp_Assa_Sync_All";
			var cmd = new SqlCommand(sql, sqlConn);
			cmd.CommandTimeout = Lifecycle.AdoTimeoutCommandSeconds; // command timeout is in seconds
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
			cmd.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add("@WipeAndFullLoad", SqlDbType.Bit).Value = false;
			cmd.Parameters.Add("@DsrHostName", SqlDbType.NVarChar, 64).Value = hostName;
			cmd.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000);
			cmd.Parameters["@ErrorMessage"].Direction = ParameterDirection.Output;

			// The reader yields 18 result sets in a fixed order, nine remove sets then nine add
			// sets.
			SqlDataReader sqlReader = cmd.ExecuteReader();

            Lifecycle.AppendLog("SMS Queried for DSR Entity Removes and Adds");

            // The tables are added to the DataSet before Load so they can be passed as its
            // targets.
            DataSet ds = new DataSet
			{
				Tables = {tR_DoorModes, tR_Authorizations, tR_Users, tR_ScheduleDayPeriodLinks, tR_Schedules,
							tR_DayPeriods, tR_DayExceptionLinks, tR_DayExceptionGroups, tR_DayExceptions, tA_DayExceptions,
							tA_DayExceptionGroups, tA_DayExceptionLinks, tA_DayPeriods, tA_Schedules,
							tA_ScheduleDayPeriodLinks, tA_Users, tA_Authorizations, tA_DoorModes}
			};
			// Load fills the tables in the order listed, one result set each. This list must match
			// the procedure's output order, or rows land in the wrong entity table.
			ds.Load(sqlReader, LoadOption.OverwriteChanges, tR_DoorModes, tR_Authorizations,
				tR_Users, tR_ScheduleDayPeriodLinks, tR_Schedules, tR_DayPeriods, tR_DayExceptionLinks, tR_DayExceptionGroups,
				tR_DayExceptions, tA_DayExceptions, tA_DayExceptionGroups, tA_DayExceptionLinks, tA_DayPeriods,
				tA_Schedules, tA_ScheduleDayPeriodLinks, tA_Users, tA_Authorizations, tA_DoorModes);

			// Return and output parameter values are only populated after the reader is closed, so
			// the reads below must follow this line.
			sqlReader.Close();

            string errorMessage = cmd.Parameters["@ErrorMessage"].Value.ToString();

            // Any non-zero return aborts the sync with an exception carrying the procedure's error
            // message.
            int? retVal = (int?)cmd.Parameters["@ReturnValue"].Value;
            if (retVal.HasValue)
            {
				if (retVal != 0)
				{
					throw new Exception(String.Format("Stored procedure {0} returned value {1} with message ({2})", sql, retVal, errorMessage)); // error if stored procedure didn't return 0
				}
			}

			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			// Remove in the opposite order they're added, in case there's a hierarchy in the removes and adds
			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.DoorMode, tR_DoorModes);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.Authorization, tR_Authorizations);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.User, tR_Users);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.ScheduleDayPeriodLink, tR_ScheduleDayPeriodLinks);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.Schedule, tR_Schedules);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.DayPeriod, tR_DayPeriods);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.DayExceptionLink, tR_DayExceptionLinks);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.DayExceptionGroup, tR_DayExceptionGroups);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totRemoved += RemoveSyncEntitiesFromDSR(DSREntity.DayException, tR_DayExceptions);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			//-----------------------------------------
			if (totRemoved > 0)
            {
				// Separator in the log between the remove and add sections, written only when
				// something was removed.
				Lifecycle.AppendLog("      ------------");
			}

			// Adds run in the reverse of the remove order, so day exceptions and groups exist
			// before schedules, users, authorizations and modes refer to them.
			totAdded += AddSyncEntitiesToDSR(DSREntity.DayException, tA_DayExceptions);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.DayExceptionGroup, tA_DayExceptionGroups);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.DayExceptionLink, tA_DayExceptionLinks);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.DayPeriod, tA_DayPeriods);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.Schedule, tA_Schedules);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.ScheduleDayPeriodLink, tA_ScheduleDayPeriodLinks);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.User, tA_Users);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.Authorization, tA_Authorizations);

			//----------------------------------------
			if (Lifecycle.ShuttingDown)
			{
				return;
			}

			totAdded += AddSyncEntitiesToDSR(DSREntity.DoorMode, tA_DoorModes);
		}

        // doorListChanged only tells the gui there are changes to the DSR lock door list on the top right of the front panel
        private static void ReconcileDSRAccessPointsandSMSDoors(out bool doorListChanged, AccessPoint[] dsrDoors = null)
		{
			// READ UNCOMMITTED avoids blocking on locks held by writers. The date filter limits
			// the rows to doors modified since the last reconciliation; on the first run it is the
			// sentinel, so every door is selected.
			string sqlDoors = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;select * from vw_AssaIPLock WHERE (DeleteFlag = 0) and (Installed = 1) and (ModifiedDateTime > @LastSync)";

			var adapter = new SqlDataAdapter();
			var sqlDataSet = new DataSet();
			var sqlSelectCommand = new SqlCommand(sqlDoors, sqlConn)
			{
				CommandType = CommandType.Text
			};
			sqlSelectCommand.Parameters.Add("@LastSync", SqlDbType.DateTime).Value = g_LastSync;

			adapter.SelectCommand = sqlSelectCommand;
			adapter.Fill(sqlDataSet, "Doors");

            if (dsrDoors == null)
            {
                dsrDoors = Lifecycle.MgmtClient.listAllAccessPoints();
			}

			doorListChanged = false; // caller will really need to know if the overall list of DSR doors in the visual list changed, so only cares about false to true

			// Each DSR door is matched on SMS even when nothing about it changed. The match
			// procedure decides whether it should be confirmed or retired.
			foreach (var door in dsrDoors)
			{
				bool confirm, retire;
				MatchAccessPointOnSMS(door, hostName, out confirm, out retire);
				if (confirm && !door.confirmed)
				{
					Lifecycle.MgmtClient.confirmAccessPoint(door.id, true);
					doorListChanged = true;
					// The local copy is marked confirmed so the settings push below applies in the
					// same pass.
					door.confirmed = true;

					Lifecycle.AppendLog(string.Format("SerialNo. {0} installed on SMS and confirmed on DSR", door.serialNumber));
				}

				if (retire)
				{
					// Pending logs are pulled into SMS before the access point is removed from the
					// DSR.
					PushLogEntriesToSMS(Lifecycle.AcClient.getNewLogs(door.id)); // sweep last ones
					Lifecycle.MgmtClient.removeAccessPoint(door.id);
					doorListChanged = true;
					// Cleared so the settings step below skips a door that was just removed.
					door.confirmed = false;
					Lifecycle.AppendLog(string.Format("SerialNo. {0} removed from DSR", door.serialNumber));
				}

				// No settings are pushed on the first reconciliation or after a full reload,
				// because g_LastSync is then the sentinel.
				if (door.confirmed && !(g_LastSync.Equals(g_NotSynced)))
				{
					// Picks this door's row out of the already filtered table. A settings push
					// needs exactly one matching row; none or several means no update.
					var doorFilter = "(SerialNumber = '" + door.serialNumber + "') AND (ModifiedDateTime > '" + g_LastSync.ToString() + "')";
					var doors = sqlDataSet.Tables["Doors"].Select(doorFilter);
					if (doors.Count() == 1)
					{
						DefineDSRDoorFromSMS(doors[0], door);
						Lifecycle.AppendLog(string.Format("SerialNo. {0} settings updated on DSR", door.serialNumber));
					}
				}
			}

			// Stamped after the loop, so the next pass picks up only doors modified after this
			// point.
			g_LastSync = DateTime.UtcNow;
		}

		private static int AddAllSyncEntitiesToDSR()
        {
			int n = 0;

			DataTable tA_Users = new DataTable();
			DataTable tA_Authorizations = new DataTable();
			DataTable tA_DoorModes = new DataTable();

			DataTable tA_DayExceptions = new DataTable();
			DataTable tA_DayExceptionGroups = new DataTable();
			DataTable tA_DayExceptionLinks = new DataTable();

			DataTable tA_DayPeriods = new DataTable();
			DataTable tA_Schedules = new DataTable();
			DataTable tA_ScheduleDayPeriodLinks = new DataTable();

			string errorMessage;

			string sqlFullLoad = "gsp_Assa_Sync_All";
			int? retVal;

			var cmd = new SqlCommand(sqlFullLoad, sqlConn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandTimeout = Lifecycle.AdoTimeoutCommandSeconds; // command timeout is in seconds

			cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
			cmd.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add("@WipeAndFullLoad", SqlDbType.Bit).Value = true;
			cmd.Parameters.Add("@DsrHostName", SqlDbType.NVarChar, 64).Value = hostName;
			cmd.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000);
			cmd.Parameters["@ErrorMessage"].Direction = ParameterDirection.Output;

			var sqlReader = cmd.ExecuteReader();

            Lifecycle.AppendLog("SMS Queried for DSR Adds");

            var ds = new DataSet
			{
				Tables = { tA_DayExceptions, tA_DayExceptionGroups, tA_DayExceptionLinks, tA_DayPeriods, tA_Schedules,
								tA_ScheduleDayPeriodLinks, tA_Users, tA_Authorizations, tA_DoorModes}
			};
			// The nine tables are filled in this order, which must match the procedure's result
			// sets in full-load mode.
			ds.Load(sqlReader, LoadOption.OverwriteChanges, tA_DayExceptions, tA_DayExceptionGroups, tA_DayExceptionLinks,
				tA_DayPeriods, tA_Schedules, tA_ScheduleDayPeriodLinks, tA_Users, tA_Authorizations, tA_DoorModes);

			// Closing the reader makes the return value and @ErrorMessage readable.
			sqlReader.Close();

            errorMessage = cmd.Parameters["@ErrorMessage"].Value.ToString();

            retVal = (int?)cmd.Parameters["@ReturnValue"].Value;
			if (retVal.HasValue)
            {
                if (retVal != 0)
				{
					throw new Exception(String.Format("Stored procedure {0} returned value {1} with message ({2})", sqlFullLoad, retVal, errorMessage)); // error if stored procedure didn't return 0
				}
			}

            Lifecycle.AppendLog("   Adds Received");

            // We fill these in first, in case they're referenced by the later ones
            n += AddSyncEntitiesToDSR(DSREntity.DayException, tA_DayExceptions);
			n += AddSyncEntitiesToDSR(DSREntity.DayExceptionGroup, tA_DayExceptionGroups);
			n += AddSyncEntitiesToDSR(DSREntity.DayExceptionLink, tA_DayExceptionLinks);
			n += AddSyncEntitiesToDSR(DSREntity.DayPeriod, tA_DayPeriods);
			n += AddSyncEntitiesToDSR(DSREntity.Schedule, tA_Schedules);
			n += AddSyncEntitiesToDSR(DSREntity.ScheduleDayPeriodLink, tA_ScheduleDayPeriodLinks);
			n += AddSyncEntitiesToDSR(DSREntity.User, tA_Users);
			n += AddSyncEntitiesToDSR(DSREntity.Authorization, tA_Authorizations);
			n += AddSyncEntitiesToDSR(DSREntity.DoorMode, tA_DoorModes);

			return n;
		}

        /// <summary>
        /// Compares one entity type's IDs on the DSR with this host's unretired rows in its SMS
        /// sync table. IDs only on the DSR are removed there, and IDs only in SMS are marked
        /// retired. For example, SMS {A,B} and DSR {B,C} remove C from the DSR and retire A. The
        /// two link entities are not handled and reach the throwing default.
        /// </summary>
        private static void BringDSREntityandSMSSyncTableIntoAgreement(DSREntity dsrEntity, bool showMessages = true)
		{
			string entityDescription = "";
			string entityIDName = "";
			string entityIDName2 = null; // not all entities have composite Ids
			string syncTableName = "";
			string syncProcName = "";

			GetEntityStrings(dsrEntity, ref entityDescription, ref entityIDName, ref entityIDName2, ref syncTableName, ref syncProcName);

			string[] allDSRids = null;
			switch (dsrEntity)
			{
				case DSREntity.DoorMode:
					allDSRids = Lifecycle.AcClient.getAccessPointModeIds();
					break;
				case DSREntity.Authorization:
					allDSRids = Lifecycle.AcClient.getAuthorizationIds();
					break;
				case DSREntity.User:
					allDSRids = Lifecycle.AcClient.getUserIds();
					break;
				case DSREntity.Schedule:
					allDSRids = Lifecycle.AcClient.getScheduleIds();
					break;
				case DSREntity.DayPeriod:
					allDSRids = Lifecycle.AcClient.getDayPeriodIds();
					break;
				case DSREntity.DayExceptionGroup:
					allDSRids = Lifecycle.AcClient.getDayExceptionGroupIds();
					break;
				case DSREntity.DayException:
					allDSRids = Lifecycle.AcClient.getDayExceptionIds();
					break;
				default:
					throw new Exception("Error - Unhandled dsrEntity value (II)" + dsrEntity.ToString());
			}

			// DsrHostName = HOST_NAME() scopes rows to the connecting machine, and Retired IS NULL
			// keeps only live rows.
			SqlCommand spCommand = new SqlCommand("SELECT " + entityIDName + " FROM " + syncTableName + " WHERE ( ( DsrHostName = HOST_NAME() ) AND ( Retired IS NULL ) )", sqlConn);
			var spReader = spCommand.ExecuteReader();

			List<Guid> aSMSguids = new List<Guid>();
			while (spReader.Read())
			{
				// Reads column 0 as a Guid, so the sync table's ID column must be a
				// uniqueidentifier.
				aSMSguids.Add(spReader.GetGuid(0));
			}
			spReader.Close();

			List<Guid> aDSRguids = new List<Guid>();
			foreach (var x in allDSRids)
			{
				if ((dsrEntity == DSREntity.Schedule) && (x == "ffffffff-ffff-ffff-ffff-ffffffffffff"))
				{
					// skip the default always-on timezone built in to DSR
				}
				else
				{
					// Parsing into Guid makes the set comparison independent of letter case in the
					// DSR's ID strings. A malformed ID throws here.
					aDSRguids.Add(new Guid(x));
				}
			}

            if (showMessages)
            {
                Lifecycle.AppendLog(string.Format("{0}: SMS returns {1} <-> DSR returns {2}", entityDescription, aSMSguids.Count, aDSRguids.Count()));
            }

            var aInDSRnotInSMS = aDSRguids.Except(aSMSguids).ToList();
			if (aInDSRnotInSMS.Count > 0)
			{
                if (showMessages)
                {
                    Lifecycle.AppendLog(string.Format("{0} in DSR but not in SMS:", entityDescription));
                }

                foreach (var g in aInDSRnotInSMS)
				{
					// Link entities never reach this loop, so the empty second ID is never used
					// here.
					RemoveDsrEntity(dsrEntity, g.ToString(), "");
                    if (showMessages)
                    {
                        Lifecycle.AppendLog(string.Format("    {0} - Removed from DSR", g.ToString()));
                    }
                }
			}

			var aInSMSnotInDSR = aSMSguids.Except(aDSRguids).ToList();
			if (aInSMSnotInDSR.Count > 0)
			{
                if (showMessages)
                {
                    Lifecycle.AppendLog(string.Format("{0} in SMS Sync Table but not in DSR:", entityDescription));
                }

                foreach (var g in aInSMSnotInDSR)
				{
                    if (showMessages)
                    {
                        Lifecycle.AppendLog(string.Format("    {0} - Retired on SMS", g.ToString()));
                    }
                }

                // When the DSR has none of this entity, every live row for the host is retired in
                // one statement rather than through a long IN list.
                if (aDSRguids.Count == 0)
                {
                    spCommand = new SqlCommand(string.Format("UPDATE {0} SET RETIRED = GETDATE() WHERE ( ( DsrHostName = HOST_NAME() ) AND ( Retired IS NULL ) )", syncTableName), sqlConn);
                    spCommand.ExecuteNonQuery();
                }
                else
                {
                    // Builds a quoted list for the IN clause. For example, two IDs become
                    // 'id1','id2'.
                    string filter = string.Join(",", aInSMSnotInDSR.Select(x => "'" + x.ToString() + "'"));
                    spCommand = new SqlCommand(string.Format("UPDATE {0} SET RETIRED = GETDATE() WHERE ( ( {2} IN ({1}) ) AND ( DsrHostName = HOST_NAME() ) AND ( Retired IS NULL ) )", syncTableName, filter, entityIDName), sqlConn);
                    spCommand.ExecuteNonQuery();
                }
			}
		}

		/// <summary>
		/// Runs the agreement step for the seven non-link entities, dependants first. It returns
		/// true only if all succeed. An exception stops the remaining entity types and is logged,
		/// not rethrown.
		/// </summary>
		private static bool BringDSRandSMSintoAgreement()
		{
			bool result = false;

			try
			{
				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.DoorMode, showMessages: Lifecycle.LogEventsAndUpdates);
				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.Authorization, showMessages: Lifecycle.LogEventsAndUpdates);
				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.User, showMessages: Lifecycle.LogEventsAndUpdates);

				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.Schedule, showMessages: Lifecycle.LogEventsAndUpdates);
				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.DayPeriod, showMessages: Lifecycle.LogEventsAndUpdates);

				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.DayExceptionGroup, showMessages: Lifecycle.LogEventsAndUpdates);
				BringDSREntityandSMSSyncTableIntoAgreement(DSREntity.DayException, showMessages: Lifecycle.LogEventsAndUpdates);

				Lifecycle.AppendLog("DSR Entities are in agreement with SMS");
				Lifecycle.AppendLog("");

				result = true;
			}
            catch (Exception exc)
			{
				Lifecycle.ShowException(exc);
			}

			return result;
		}

		/// <summary>
		/// Returns just the display text for an entity. The other outputs of GetEntityStrings go
		/// into throwaway locals.
		/// </summary>
		private static string GetEntityDescription(DSREntity dsrEntity)
		{
			string em = "";
			string em2 = null;
			string em3 = "";

			string itemDescription = "";
			GetEntityStrings(dsrEntity, ref itemDescription, ref em, ref em2, ref em3, ref em);

			return itemDescription;
		}

        /// <summary>
        /// Maps each entity to its log description, the SMS ID column or columns, its sync table
        /// and its sync procedure. entityIDName2 is non-null only for the two link entities, whose
        /// rows are keyed by a pair of IDs.
        /// </summary>
        private static void GetEntityStrings (DSREntity dsrEntity, ref string entityDescription, ref string entityIDName, ref string entityIDName2, ref string syncTableName, ref string syncProcName)
		{
			switch (dsrEntity)
			{
				case DSREntity.DoorMode:
					entityDescription = "AccessPointModes (Override)";
					entityIDName = "AccessPointModeID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_Override";
					syncProcName = "gsp_Assa_Sync_Override";
					break;
				case DSREntity.Authorization:
					entityDescription = "Authorizations (LockAccess)";
					entityIDName = "AuthorizationID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_AreaAccess";
					syncProcName = "gsp_Assa_Sync_AreaAccess";
					break;
				case DSREntity.User:
					entityDescription = "Users (Offline Badge)";
					entityIDName = "UserID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_Badge";
					syncProcName = "gsp_Assa_Sync_Badge";
					break;
				case DSREntity.ScheduleDayPeriodLink:
					entityDescription = "ScheduleDayPeriodLinks (Timezone Interval to Timezone Link)";
					entityIDName = "ScheduleID";
					entityIDName2 = "DayPeriodID";
					syncTableName = "Assa_Sync_TimezoneLink";
					syncProcName = "gsp_Assa_Sync_TimezoneLink";
					break;
				case DSREntity.Schedule:
					entityDescription = "Schedules (Combination of Timezone and a HolidaySet)";
					entityIDName = "ScheduleID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_Timezone";
					syncProcName = "gsp_Assa_Sync_Timezone";
					break;
				case DSREntity.DayPeriod:
					entityDescription = "DayPeriods (Timezone Interval)";
					entityIDName = "DayPeriodID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_TimezoneInterval";
					syncProcName = "gsp_Assa_Sync_TimezoneInterval";
					break;
				case DSREntity.DayExceptionLink:
					entityDescription = "DayExceptionGroupLinks (HolidaySetLink)";
					entityIDName = "DayExceptionGroupID";
					entityIDName2 = "DayExceptionID";
					syncTableName = "Assa_Sync_HolidayLink";
					syncProcName = "gsp_Assa_Sync_HolidayLink";
					break;
				case DSREntity.DayExceptionGroup:
					entityDescription = "DayExceptionGroups (HolidaySet)";
					entityIDName = "DayExceptionGroupID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_HolidaySet";
					syncProcName = "gsp_Assa_Sync_HolidaySet";
					break;
				case DSREntity.DayException:
					entityDescription = "DayExceptions (Holiday)";
					entityIDName = "DayExceptionID";
					entityIDName2 = null;
					syncTableName = "Assa_Sync_Holiday";
					syncProcName = "gsp_Assa_Sync_Holiday";
					break;
				default:
					throw new Exception("Error - Unhandled dsrEntity value (I) " + dsrEntity.ToString());
			}
		}

		/// <summary>
		/// Dispatches a table of rows to the matching Add method and logs the count when non-zero.
		/// The {0,5} format right-aligns the count in five characters; for example, 12 becomes "
		/// 12".
		/// </summary>
		private static int AddSyncEntitiesToDSR(DSREntity dsrEntity, DataTable tableAdd)
		{
			int n;
			switch (dsrEntity)
			{
				case DSREntity.DoorMode:
					n = AddSMSAccessPointModesToDSR(tableAdd);
					break;
				case DSREntity.Authorization:
					n = AddSMSAuthorizationsToDSR(tableAdd);
					break;
				case DSREntity.User:
					n = AddSMSUsersToDSR(tableAdd);
					break;
				case DSREntity.ScheduleDayPeriodLink:
					n = AddSMSScheduleDayPeriodLinksToDSR(tableAdd);
					break;
				case DSREntity.Schedule:
					n = AddSMSSchedulesToDSR(tableAdd);
					break;
				case DSREntity.DayPeriod:
					n = AddSMSDayPeriodsToDSR(tableAdd);
					break;
				case DSREntity.DayExceptionLink:
					n = AddSMSDayExceptionLinksToDSR(tableAdd);
					break;
				case DSREntity.DayExceptionGroup:
					n = AddSMSDayExceptionGroupsToDSR(tableAdd);
					break;
				case DSREntity.DayException:
					n = AddSMSDayExceptionsToDSR(tableAdd);
					break;
				default:
					throw new Exception("Error - Unhandled dsrEntity value (I) " + dsrEntity.ToString());
			}

			if (n > 0)
            {
				Lifecycle.AppendLog(string.Format("{0,5} {1} added to DSR", n, GetEntityDescription(dsrEntity)));
            }

			return n;
		}

		/// <summary>
		/// Removes each row's entity from the DSR and returns how many rows were attempted. Errors
		/// from the DSR are not caught here and propagate to the caller. The loop stops early on
		/// shutdown.
		/// </summary>
		private static int RemoveSyncEntitiesFromDSR(DSREntity dsrEntity, DataTable tableRemove)
		{
			string entityDescription = "";
			string entityIDName = "";
			string entityIDName2 = null;
			string syncTableName = "";
			string syncProcName = "";

            int outOf = 0;
            int countAt = 0;
            int nextCountAt = 0;

			GetEntityStrings(dsrEntity, ref entityDescription, ref entityIDName, ref entityIDName2, ref syncTableName, ref syncProcName);

			int didRemove = 0;
            string firstID = "";
			string secondID = "";
            // Progress lines appear only above nine rows. Since ln(10) rounds to 2, this keeps
            // outOf at least 2 for the divisions below.
            bool showProgress = tableRemove.Rows.Count > 9;

            if (showProgress)
			{
				// The number of progress checkpoints grows with the natural log of the row count.
				// For example, 100 rows give round(4.6) = 5, so the first checkpoint is at
				// round(100/5) = 20.
				outOf = (int)Math.Round(Math.Log(tableRemove.Rows.Count));
				countAt = 1;
				nextCountAt = (int)Math.Round((float)countAt * (float)tableRemove.Rows.Count / outOf);

				Lifecycle.AppendLog(string.Format("     {0} {1} to be removed from DSR", tableRemove.Rows.Count, entityDescription));
			}

            foreach (DataRow row in tableRemove.Rows)
			{
				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}

				didRemove++;

				// IDs are lower-cased before being sent to the DSR.
				firstID = row[entityIDName].ToString().ToLower();
				// Only the link entities need the second key. For other entities secondID stays
				// "".
				if (dsrEntity == DSREntity.ScheduleDayPeriodLink || dsrEntity == DSREntity.DayExceptionLink)
				{
					secondID = row[entityIDName2].ToString().ToLower();
				}

                RemoveDsrEntity(dsrEntity, firstID, secondID);

                // With 100 rows, lines are logged at 20, 40, 60 and 80. At 100, countAt has
                // reached outOf, so the final total line below covers it instead.
                if (showProgress && (didRemove == nextCountAt) && countAt < outOf)
                {
                    Lifecycle.AppendLog(string.Format("     {0} of {1} {2} removed", didRemove, tableRemove.Rows.Count, entityDescription));
                    countAt++;
                    nextCountAt = (int)Math.Round((float)countAt * (float)tableRemove.Rows.Count / outOf);
                }

				// Drains the event queues after each remove so events are not held back during a
				// long removal.
				CheckDSRQueues();
			}

            if ( didRemove > 0 )
            {
            Lifecycle.AppendLog(string.Format("{0} {1} removed from DSR", didRemove, entityDescription));
            }

			return didRemove;
		}

        /// <summary>
        /// Issues the DSR remove call for one entity. Each call gets a fresh request ID, and link
        /// entities pass both keys.
        /// </summary>
        private static void RemoveDsrEntity(DSREntity dsrEntity, string entityID, string entityID2)
		{
            switch (dsrEntity)
			{
				case DSREntity.DoorMode:
					Lifecycle.AcClient.removeAccessPointMode(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.Authorization:
					Lifecycle.AcClient.removeAuthorization(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.User:
					Lifecycle.AcClient.removeUser(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.ScheduleDayPeriodLink:
					Lifecycle.AcClient.removeDayPeriodFromSchedule(entityID, entityID2, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.Schedule:
					Lifecycle.AcClient.removeSchedule(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.DayPeriod:
					Lifecycle.AcClient.removeDayPeriod(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.DayExceptionLink:
					Lifecycle.AcClient.removeDayExceptionFromDayExceptionGroup(entityID, entityID2, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.DayExceptionGroup:
					Lifecycle.AcClient.removeDayExceptionGroup(entityID, RequestIdGenerator.NextUUID());
					break;
				case DSREntity.DayException:
					Lifecycle.AcClient.removeDayException(entityID, RequestIdGenerator.NextUUID());
					break;
				default:
                    throw new Exception("Error - Unhandled dsrEntity value (I) " + dsrEntity.ToString());
			}

			if (Lifecycle.LogEventsAndUpdates)
			{
				Lifecycle.AppendLog(string.Format("    {0} removed from DSR {1} {2}", dsrEntity.ToString(), entityID, entityID2));
			}
		}

		/// <summary>
		/// Adds one access-point mode per row, each bound to a single access point. A failed add is
		/// logged and the loop continues. The returned count is rows attempted, not rows accepted.
		/// </summary>
		public static int AddSMSAccessPointModesToDSR(DataTable tableAdd)
		{
			int n = 0;

			foreach (DataRow row in tableAdd.Rows)
			{
                n++;
                // The mode type text is parsed case-insensitively into the enum. An unknown name
                // throws here, outside the try, which ends the whole add pass.
                AccessPointMode dsrAPM = new AccessPointMode
                {
                    id = row["AccessPointModeID"].ToString(),
                    scheduleId = row["ScheduleID"].ToString(),
                    accessPointModeType = (AccessPointModeType)Enum.Parse(typeof(AccessPointModeType), row["AccessPointModeType"].ToString(), true),
                    accessPointIds = new string[] { row["AccessPointID"].ToString() }
                };

                try
				{
					Lifecycle.AcClient.addAccessPointMode(dsrAPM, RequestIdGenerator.NextUUID());

				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: AccessPointModeID {1}, ScheduleID {2}, AccessPointModeType {3}, AccessPointID {4}",
						exc.Message, row["AccessPointModeID"].ToString(),
							row["ScheduleID"].ToString(), row["AccessPointModeType"].ToString(),
							row["AccessPointID"].ToString()
						));
				}
				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Adds one authorization per row, with one user, one access point and one schedule. SMS
		/// credential function IDs 0, 1, 3 and 4 map to DSR authorization types, and any other ID
		/// is logged and skipped.
		/// </summary>
		public static int AddSMSAuthorizationsToDSR(DataTable tableAdd)
		{
			AccessControlWS.Authorization dsrAuth;

			int n = 0;
			int outOf = 0;
			int countAt = 0;
			int nextCountAt = 0;
			bool showProgress = tableAdd.Rows.Count > 9;

			if (showProgress)
			{
				outOf = (int)Math.Round(Math.Log(tableAdd.Rows.Count));
				countAt = 1;
				nextCountAt = (int)Math.Round((float)countAt * (float)tableAdd.Rows.Count / outOf);

				Lifecycle.AppendLog(string.Format("     {0,5} {1} to be added to DSR", tableAdd.Rows.Count, "Authorizations"));
			}

			foreach (DataRow row in tableAdd.Rows)
			{
				// n is incremented before the switch, so rows skipped by continue still count
				// toward the return value and progress checkpoints.
				n++;

				dsrAuth = new AccessControlWS.Authorization();

				// The direct cast requires a non-null integer column.
				int credentialFunctionID = (int)row["CredentialFunctionID"];

				AuthorizationType authType;
				switch (credentialFunctionID)
				{
					case 0:
						authType = AuthorizationType.ACCESS;
						break;
					case 1:
						authType = AuthorizationType.ACCESS_OVERRIDE_DEADBOLT;
						break;
					case 3:
						authType = AuthorizationType.WAKEUP;
						break;
					case 4:
						authType = AuthorizationType.UAPM;
						break;
					case 5: // LockoutOverrideAllDoors
						Lifecycle.AppendLog(String.Format("SMS CredentialFunctionID {0} (Lockout) Not Supported for SxPx Locks", credentialFunctionID.ToString()));
						continue;
					case 6: // CredentialFunctionID_DogOverride
						Lifecycle.AppendLog(String.Format("SMS CredentialFunctionID {0} (Dogging) Not Supported for SxPx Locks", credentialFunctionID.ToString()));
						continue;
					default:
						Lifecycle.AppendLog(string.Format("CredentialFunctionID {0} Not (Yet) Defined in Bridge", credentialFunctionID.ToString()));
						continue;
				}

                dsrAuth.authorizationType = new AuthorizationType[1] { authType };
				dsrAuth.id = row["AuthorizationID"].ToString();
                dsrAuth.userId = new string[1] { row["UserID"].ToString() };
                dsrAuth.accessPointId = new string[1] { row["AccessPointID"].ToString() };
                dsrAuth.scheduleId = row["ScheduleID"].ToString();

                try
				{
					Lifecycle.AcClient.addAuthorization(dsrAuth, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: AuthorizationID {1}, ScheduleID {2}, UserID {3}, AccessPointID {4}",
						exc.Message, row["AuthorizationID"].ToString(),
							row["ScheduleID"].ToString(), row["UserID"].ToString(), row["AccessPointID"].ToString()));
				}

				if (showProgress && (n == nextCountAt) && countAt < outOf)
				{
					Lifecycle.AppendLog(string.Format("     {0} of {1} {2} added", n, tableAdd.Rows.Count, "Authorizations"));
					countAt++;
					nextCountAt = (int)Math.Round((float)countAt * (float)tableAdd.Rows.Count / outOf);
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Builds a DSR user per row with a validity period and one or two credentials. Add
		/// failures are logged and skipped. A mapping or conversion error thrown before the try
		/// ends the whole pass.
		/// </summary>
		public static int AddSMSUsersToDSR(DataTable tableAdd)
		{
			int n = 0;
			int outOf = 0;
			int countAt = 0;
			int nextCountAt = 0;
			bool showProgress = tableAdd.Rows.Count > 9;

			if (showProgress)
			{
				outOf = (int)Math.Round(Math.Log(tableAdd.Rows.Count));
				countAt = 1;
				nextCountAt = (int)Math.Round((float)countAt * (float)tableAdd.Rows.Count / outOf);

				Lifecycle.AppendLog(string.Format("     {0,5} {1} to be added to DSR", tableAdd.Rows.Count, "Users"));
			}

			foreach (DataRow row in tableAdd.Rows)
			{
				n++;
                AccessControlWS.User dsrUser = new AccessControlWS.User
                {
                    id = row["UserId"].ToString()
                };

                // The end is moved to midnight at the start of the next day, so the user stays
                // valid through the whole last day. For example, an end at 17:00 on day D becomes
                // 00:00 on D+1.
                DateTime vEnd = (DateTime)row["ValidityEnd"];
				DateTime vEndNextDay = vEnd.Date.AddDays(1);
				dsrUser.validity = ToDSRDateTimePeriod((DateTime)row["ValidityStart"], vEndNextDay);
				// Only the year is capped. For example, an end year of 9999 becomes 2099 while the
				// month and day are kept.
				if (dsrUser.validity.end.localDate.year > 2099)
				{
					dsrUser.validity.end.localDate.year = 2099;
				}

				if (!row.IsNull("userFlag") && row["userFlag"].ToString() == "EXTENDED")
				{
                    dsrUser.userFlags = new UserFlag[1] { UserFlag.EXTENDED }; // "Extended Open Time"
                }

				var baseCredential = new AccessControlWS.Credential();
				// Unknown badge technology IDs throw inside the mapper.
				baseCredential.format = SMSBadgeTechnologyIDToDSRCredentialFormat((int)row["badgeTechnologyID"]);

				baseCredential.value = new CredentialValue();
				string val;
				// Each format takes its value from a different SMS column: the encoded ID, a hex
				// value or an octal value.
				switch (baseCredential.format)
				{
					case AccessControlWS.CredentialFormat.PIN_CODE:
						val = 	row["encodedID"].ToString();
						break;
					case AccessControlWS.CredentialFormat.PROX_RAW:
						// Left-padded to 12 hex digits and then lower-cased below. For example,
						// "1A2B" is sent as "000000001a2b".
						val = row["valueHex"].ToString().PadLeft(12, '0');
						break;
					case AccessControlWS.CredentialFormat.MAGNETIC_TRACK_2:
						val = row["valueOct"].ToString();
						break;
					default:
						throw new Exception(string.Format("CredentialFormat {0} Not Defined in Bridge", baseCredential.format.ToString()));
				}
				baseCredential.value.stringValue = val.ToLower();

				// A non-null auxPIN adds a PIN credential. The badge becomes ordinal 0 and the PIN
				// ordinal 1.
				bool hasSecondCredential = !row.IsNull("auxPIN");
				if (hasSecondCredential)
				{
					var secondCredential = new AccessControlWS.Credential();
					secondCredential.format = AccessControlWS.CredentialFormat.PIN_CODE;
					secondCredential.value = new CredentialValue();
					secondCredential.value.stringValue = row["auxPIN"].ToString();

					baseCredential.ordinal = 0;
					secondCredential.ordinal = 1;

					dsrUser.credentials = new AccessControlWS.Credential[2] { baseCredential, secondCredential };
				}
				else
				{
					dsrUser.credentials = new AccessControlWS.Credential[1] { baseCredential };
				}

                try
				{
					Lifecycle.AcClient.addUser(dsrUser, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: UserID {1}", exc.Message,
						row["UserID"].ToString() ));
				}

				if (showProgress && (n == nextCountAt) && countAt < outOf)
				{
					Lifecycle.AppendLog(string.Format("     {0} of {1} {2} added", n, tableAdd.Rows.Count, "Users"));
					countAt++;
					nextCountAt = (int)Math.Round((float)countAt * (float)tableAdd.Rows.Count / outOf);
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Adds one empty day-exception group per row, identified only by its ID. The exceptions
		/// are attached later through the link rows.
		/// </summary>
		public static int AddSMSDayExceptionGroupsToDSR(DataTable tableAdd)
		{
			int n = 0;

			//----------------------------------------
			foreach (DataRow row in tableAdd.Rows)
			{
				n++;

				DayExceptionGroup dsrDEG = new DayExceptionGroup
                {
                    id = row["DayExceptionGroupID"].ToString()
                };

                try
				{
					Lifecycle.AcClient.addDayExceptionGroup(dsrDEG, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: DayExceptionGroupID {1}", exc.Message,
						row["DayExceptionGroupID"].ToString()));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Adds one day exception per row, each with one time period on its local date. The same
		/// DayException object is reused and overwritten for every row.
		/// </summary>
		public static int AddSMSDayExceptionsToDSR(DataTable tableAdd)
		{
			int n = 0;

			DayException dsrDE = new DayException();
			TimePeriod tp;

			//----------------------------------------
			foreach (DataRow row in tableAdd.Rows)
			{
				n++;

				dsrDE.id = row["DayExceptionID"].ToString();
				dsrDE.localDate = ToDSRLocalDate((DateTime)row["LocalDate"]);
				tp = new TimePeriod
				{
					start = ToDSRLocalTime((DateTime)row["LocalTimeStart"]),
					end = ToDSRLocalTime((DateTime)row["LocalTimeEnd"])
				};
				dsrDE.timePeriods = new TimePeriod[1] { tp };

                try
				{
					Lifecycle.AcClient.addDayException(dsrDE, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: DayExceptionID {1}, LocalDate {2}, LocalTimeStart {3}, LocalTimeEnd {4}",
						exc.Message, row["DayExceptionID"].ToString(),
							row["LocalDate"].ToString(), row["LocalTimeStart"].ToString(), row["LocalTimeEnd"].ToString()));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Builds a DSR date-time period by splitting each endpoint into date and time parts.
		/// </summary>
		private static DateTimePeriod ToDSRDateTimePeriod(DateTime start, DateTime end)
		{
			return new DateTimePeriod
			{
				start = ToDSRLocalDateTime(start),
				end = ToDSRLocalDateTime(end)
			};
		}

		/// <summary>
		/// Copies the calendar and clock fields as they are. DateTime.Kind is ignored and no
		/// time-zone conversion happens.
		/// </summary>
		private static LocalDateTime ToDSRLocalDateTime(DateTime dt)
		{
			return new LocalDateTime
			{
				localDate = ToDSRLocalDate(dt),
				localTime = ToDSRLocalTime(dt)
			};
		}

		private static LocalDate ToDSRLocalDate(DateTime dt)
		{
			return new LocalDate
			{
				year = dt.Year,
				month = dt.Month,
				dayOfMonth = dt.Day
			};
		}

		/// <summary>
		/// For example, 13:05:09.250 becomes hour 13, minute 5, second 9, millisecond 250.
		/// </summary>
		private static LocalTime ToDSRLocalTime(DateTime ts)
		{
			return new LocalTime
			{
				hour = ts.Hour,
				minute = ts.Minute,
                second = ts.Second,
                millisecond = ts.Millisecond
            };
		}

		/// <summary>
		/// Maps an SMS badge technology ID to the credential format the DSR expects. Any ID not
		/// listed throws, which stops the user add pass.
		/// </summary>
		private static AccessControlWS.CredentialFormat SMSBadgeTechnologyIDToDSRCredentialFormat(int badgeTechnologyID)
		{
			switch (badgeTechnologyID)
			{
				case 2: // 133 bit OMB4 Mag Stripe
					return AccessControlWS.CredentialFormat.MAGNETIC_TRACK_2;
				case 3: // 37 bit Wiegand (11 bit Facility Code, 24 bit Card Number)
				case 6: // HID Prox 35 Bit (Corp 1000)
					return AccessControlWS.CredentialFormat.PROX_RAW;
				case 4: // 4 Bit Keypad
					return AccessControlWS.CredentialFormat.PIN_CODE;
				default:
					throw new Exception(string.Format("SMS CardFormatID {0} Not Defined in Bridge", badgeTechnologyID));
			}
		}

		/// <summary>
		/// Attaches each day exception to its group. Both must already exist on the DSR, which is
		/// why groups and exceptions are added earlier.
		/// </summary>
		public static int AddSMSDayExceptionLinksToDSR(DataTable tableAdd)
		{
			int n = 0;

			foreach (DataRow row in tableAdd.Rows)
			{
                n++;
                string DEGID = row["DayExceptionGroupID"].ToString();
                string DEID = row["DayExceptionID"].ToString();

                try
				{
					Lifecycle.AcClient.addDayExceptionToDayExceptionGroup(DEGID, DEID, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: DayExceptionGroupID {1}, DayExceptionID {2}", exc.Message,
						row["DayExceptionGroupID"].ToString(), row["DayExceptionID"].ToString()));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Adds a day period per row with one time window and the week days whose SMS columns are
		/// true. It logs a readable summary of each period before sending it.
		/// </summary>
		public static int AddSMSDayPeriodsToDSR(DataTable tableAdd)
		{
			int n = 0;

			DayPeriod dsrDP;
			TimePeriod tp;
			DateTime start, end;
			int weekDayCount;
			string weekDaysText;
			
			foreach (DataRow row in tableAdd.Rows)
			{
                n++;
                dsrDP = new DayPeriod
                {
                    id = row["DayPeriodID"].ToString()
                };

                start = (DateTime)row["TimePeriodStart"];
				end = (DateTime)row["TimePeriodEnd"];
				tp = new TimePeriod
				{
					start = ToDSRLocalTime(start),
					end = ToDSRLocalTime(end)
				};
				dsrDP.timePeriods = new TimePeriod[1] { tp };

				weekDayCount = 0;

				// Each WeekDay enum name is also the name of a boolean column in the row. For
				// example, the SUNDAY value reads the column "SUNDAY".
				foreach (WeekDay day in (WeekDay[])Enum.GetValues(typeof(WeekDay)))
				{
					if ((bool)row[day.ToString()])
					{
						weekDayCount++;
					}
				}

				// DSR doesn't accept an empty set for weekday, so a period with no days gets a zero-length period on a single day
				if (weekDayCount == 0)
				{
					dsrDP.weekDays = new WeekDay[1] { WeekDay.SUNDAY }; // Something valid
					// DateTime.MinValue has a time of 00:00:00, so the period runs from midnight
					// to midnight, which is zero length.
					tp.start = ToDSRLocalTime(DateTime.MinValue);
					tp.end = ToDSRLocalTime(DateTime.MinValue);
				}
				else
				{
					// A second pass fills an array sized exactly to the count from the first pass.
					dsrDP.weekDays = new WeekDay[weekDayCount];
					weekDayCount = 0;
					foreach (WeekDay day in (WeekDay[])Enum.GetValues(typeof(WeekDay)))
					{
						if ((bool)row[day.ToString()])
						{
							dsrDP.weekDays[weekDayCount] = day;
							weekDayCount++;
						}
					}
				}

				weekDaysText = "";
				foreach (WeekDay day in dsrDP.weekDays)
				{
					// Uses the first two letters of each day. For example, MONDAY and TUESDAY give
					// "MO TU ".
					weekDaysText += day.ToString().Substring(0, 2) + " ";
				}

				// D2 pads each field to two digits. For example, 7:05:00 is logged as 07:05:00.
				Lifecycle.AppendLog(string.Format("  DayPeriod {0} - {1,2:D2}:{2,2:D2}:{3,2:D2} to {4,2:D2}:{5,2:D2}:{6,2:D2} - {7}",
					dsrDP.id,
					tp.start.hour, tp.start.minute, tp.start.second,
					tp.end.hour, tp.end.minute, tp.end.second, weekDaysText));

                try
				{
					Lifecycle.AcClient.addDayPeriod(dsrDP, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.AppendLog(string.Format("{0}: DayPeriodID {1}, TimePeriodStart {2}, TimePeriodEnd {3}",
						exc.Message, row["DayPeriodID"].ToString(),
							row["TimePeriodStart"].ToString(), row["TimePeriodEnd"].ToString()));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Adds one schedule per row, optionally tied to a single day-exception group. Failures are
		/// reported through ShowException with the method name as context.
		/// </summary>
		public static int AddSMSSchedulesToDSR(DataTable tableAdd)
		{
			string methName = MethodBase.GetCurrentMethod().Name;

            Schedule dsrSch;
			string DEGID;

			int n = 0;

			foreach (DataRow row in tableAdd.Rows)
			{
                n++;
                dsrSch = new Schedule
                {
                    id = row["ScheduleID"].ToString()
                };

                DEGID = row["DayExceptionGroupID"].ToString();
                // A DBNull group ID converts to "", which means the schedule has no group.
                if (DEGID != "")
				{
					dsrSch.dayExceptionGroupIds = new string[1] { DEGID };
				}
				else
				{
					dsrSch.dayExceptionGroupIds = null;
				}

                try
                {
					Lifecycle.AcClient.addSchedule(dsrSch, RequestIdGenerator.NextUUID());
				}
				catch (Exception exc)
				{
					Lifecycle.ShowException(exc, string.Format("{0}: ScheduleID {1}, DayExceptionGroupID {2}", methName,
						row["ScheduleID"], row["DayExceptionGroupID"]));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}

		/// <summary>
		/// Links day periods to schedules one pair per row, logging each pair.
		/// </summary>
		public static int AddSMSScheduleDayPeriodLinksToDSR(DataTable tableAdd)
		{
			string methName = MethodBase.GetCurrentMethod().Name;

            string SchID, DPID;

			int n = 0;

			foreach (DataRow row in tableAdd.Rows)
			{
                n++;
                SchID = row["ScheduleID"].ToString();
                DPID = row["DayPeriodID"].ToString();

                Lifecycle.AppendLog(string.Format("  Schedule {0} - DayPeriod {1}", SchID, DPID));

                try
				{
					Lifecycle.AcClient.addDayPeriodToSchedule(SchID, DPID, RequestIdGenerator.NextUUID());
				}
				catch (FaultException exc)
				{
					if (exc.Action.Contains("addDayPeriodToSchedule/Fault/DataIntegrityViolationException"))
					{
						Lifecycle.AppendLog("Known DSR Schedule-DayPeriod issue encountered");
					}
					else
					{
						Lifecycle.ShowException(exc, string.Format("{0}: ScheduleID: {1}, DayPeriodID: {2}", methName,
							row["ScheduleID"], row["DayPeriodID"]));
					}
				}
				catch (Exception exc)
				{
					Lifecycle.ShowException(exc, string.Format("{0}: ScheduleID: {1}, DayPeriodID: {2}", methName,
						row["ScheduleID"], row["DayPeriodID"]));
				}

				CheckDSRQueues();

				if (Lifecycle.ShuttingDown)
				{
					Lifecycle.AppendLog("Synchronization of SMS and DSR interrupted - Systems may no longer be in agreement");
					break;
				}
			}

			return n;
		}
		/// <summary>
		/// Hex-encodes the string's bytes in the given encoding, two uppercase digits per byte. For
		/// example, "AB" in ASCII gives "4142".
		/// </summary>
		public static string ConvertStringToHex(string input, Encoding encoding)
		{
			Byte[] stringBytes = encoding.GetBytes(input);
			StringBuilder sbBytes = new StringBuilder(stringBytes.Length * 2);
			foreach (byte b in stringBytes)
			{
				sbBytes.AppendFormat("{0:X2}", b);
			}
			return sbBytes.ToString();
		}

        /// <summary>
        /// Builds a Configuration XML document from the SMS door row and sends it to the access
        /// point as a SETCONFIGPARAM device command. A send failure is logged, not rethrown, so
        /// reconciliation continues with the next door.
        /// </summary>
        private static void DefineDSRDoorFromSMS(System.Data.DataRow smsDoor, AccessPoint dsrDoor)
		{
			XElement configuration = new XElement("Configuration");
			XDocument config = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), configuration);

			DsrTools.AddDoorDescription(smsDoor, configuration);
			DsrTools.AddDoorTimerThresholds(smsDoor, configuration);

			// Wi-Fi communication scheduling is added only for doors whose PowerSupplyCode is "A".
			if (smsDoor["PowerSupplyCode"].ToString() == "A")
			{
				DsrTools.AddWiFiCommunicationsScheduling(smsDoor, configuration);
			}

			DeviceSpecificCommandType devCom = new DeviceSpecificCommandType();
			devCom.commandName = "SETCONFIGPARAM";

			System.Xml.XmlDocument xmlConfig = DsrTools.ToXmlDocument(config);

			devCom.commandPayload = xmlConfig.DocumentElement;

			try
			{
				Lifecycle.AcClient.deviceSpecificCommand(dsrDoor.id, devCom);
			}
			catch (Exception exc)
			{
				Lifecycle.ShowException(exc);
			}
		}

		/// <summary>
		/// Runs gsp_AssaIPLock_Match for one DSR access point. It reports whether the door should
		/// be confirmed or retired and logs whether SMS inserted or claimed it. The method returns
		/// true or throws, wrapping any failure.
		/// </summary>
		private static bool MatchAccessPointOnSMS(AccessPoint dsrDoor, string gHostName, out bool ConfirmAP, out bool RetireAP)
		{
			SqlCommand aipCommand = new SqlCommand();
			bool found = true;
			try
			{
				aipCommand.CommandText = "gsp_AssaIPLock_Match";
				aipCommand.CommandType = CommandType.StoredProcedure;

				aipCommand.Parameters.Add("@ReturnValue", SqlDbType.Int);
				aipCommand.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;

				// A GUID string is 36 characters, which fills the NChar(36) parameter exactly.
				aipCommand.Parameters.Add("@AccessPointID", SqlDbType.NChar, 36).Value = dsrDoor.id;
				aipCommand.Parameters.Add("@SerialNumber", SqlDbType.NChar, 16).Value = dsrDoor.serialNumber;
				aipCommand.Parameters.Add("@DsrHostName", SqlDbType.NVarChar, 64).Value = gHostName;
				// The flags are InputOutput with zero starting values, so the procedure receives
				// defined inputs and overwrites them.
				aipCommand.Parameters.Add("@DeviceID", SqlDbType.Int).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@DeviceID"].Value = 0;
				aipCommand.Parameters.Add("@Inserted", SqlDbType.Bit, 1).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@Inserted"].Value = 0;
				aipCommand.Parameters.Add("@Claimed", SqlDbType.Bit, 1).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@Claimed"].Value = 0;

				aipCommand.Parameters.Add("@Confirm", SqlDbType.Bit, 1).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@Confirm"].Value = 0;
				aipCommand.Parameters.Add("@Retire", SqlDbType.Bit, 1).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@Retire"].Value = 0;

				aipCommand.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 4000).Direction = ParameterDirection.InputOutput;
				aipCommand.Parameters["@ErrorMessage"].Value = "";
				aipCommand.Connection = sqlConn;
				aipCommand.ExecuteNonQuery();

				if ((bool)aipCommand.Parameters["@Inserted"].Value)
				{
					Lifecycle.AppendLog(string.Format("SerialNo. {0} added to System Manager", dsrDoor.serialNumber));
					// A newly inserted device is announced to the system processor as a Device
					// table change.
					SMSSystemProcessor.SendDatabaseChange(DatabaseChangeTables.DatabaseChangeTable.Device);
				}

				if ((bool)aipCommand.Parameters["@Claimed"].Value)
				{
					Lifecycle.AppendLog(string.Format("SerialNo. {0} claimed", dsrDoor.serialNumber));
				}

				// The bool casts need the procedure to set these outputs. A DBNull would throw and
				// be wrapped below.
				ConfirmAP = (bool)aipCommand.Parameters["@Confirm"].Value;
				RetireAP = (bool)aipCommand.Parameters["@Retire"].Value;

			}
			catch (Exception exc)
			{
				throw new Exception("AddOrClaimAccessPointOnSMS Failed",exc);
			}

			return found;
		}

        /// <summary>
        /// Wipes the DSR and reloads it entirely from SMS. All access points are disabled for the
        /// duration and re-enabled in finally. Any failure is reported as a full load failure
        /// rather than thrown.
        /// </summary>
        public static void BlankDSRandLoadWithSMS(out bool doorListChanged)
        {
            doorListChanged = false;

            ConfirmSMSDBConnection("BlankDSRandLoadWithSMS");

            try
            {
                var dsrStatus = Lifecycle.MgmtClient.getStatus();

                if (!dsrStatus.lastTimeDsrGotOnlineSpecified)
                {
                    Lifecycle.AppendLog("*** DSR Not Available ***");
                    return;
                }
            }
            catch
            {
                Lifecycle.AppendLog("*** DSR Not Available ***");
                return;
            }

            Lifecycle.AppendLog("*** DSR Entities Will Be Cleared and Loaded ***");

            try
            {

                // The list is captured before clearAll and reused for reconciliation below.
                AccessPoint[] dsrDoors = Lifecycle.MgmtClient.listAllAccessPoints();

                foreach (var dd in dsrDoors)
                {
                    Lifecycle.MgmtClient.disableAccessPoint(dd.id);
                }


                try
                {
                    Lifecycle.AcClient.clearAll(RequestIdGenerator.NextUUID());

                    // Resetting to the sentinel makes reconciliation match every door and skip
                    // settings pushes on this pass.
                    g_LastSync = g_NotSynced;

                    // pass dsrDoors to bypass fetching from Lifecycle.MgmtClient.listAllAccessPoints()
                    ReconcileDSRAccessPointsandSMSDoors(out doorListChanged, dsrDoors);

                    int totAdded = AddAllSyncEntitiesToDSR();

                    Lifecycle.AppendLog(string.Format("DSR Entities {0} Added", totAdded));
                    Lifecycle.AppendLog("");
                }
                finally
                {
                    Lifecycle.EnableAllAccessPoints();
                }
            }
            catch (Exception exc)
            {
                Lifecycle.ShowException(new Exception("Full Load Failure", exc));
            }
        }


        /// <summary>
        /// Runs a door action on one access point. Only PulseOpen is supported, and any other
        /// action throws.
        /// </summary>
        public static void DoDoorAction(DoorAction doorAction, string ID)
        {
            switch (doorAction)
            {
                case DoorAction.PulseOpen:
                    Lifecycle.AcClient.pulseOpen(ID, 0);
                    break;
                default:
                    throw new Exception("Unhandled DoorAction in PerformDoorAction");
            }
        }

        /// <summary>
        /// Returns the first attribute value whose name matches, or "" when none does.
        /// </summary>
        public static string AccessPointAttributeValue (AccessPoint door, AccessPointAttribute apa)
		{
			string value = "";
			foreach (var a in door.accessPointAttributes)
			{
				if (a.name == apa)
				{
					value = a.Value;
					break;
				}
			}

			return value;
		}

        /// <summary>
        /// Stores a DSR event in SMS and checks whether it yields a transaction. It is skipped if
        /// the database cannot be reached; that failure is logged with the context text.
        /// </summary>
        internal static void DigestEvent(newEvent dsrEvent)
		{
			if (ConfirmSMSDBConnection("Event received from DSR"))
			{
				int logEntryID = PushEventLogEntryToSMS(dsrEvent.logEntry);

                CheckForTrans_LogEntry(logEntryID);

				// A LOG_RETRIEVED event triggers a drain of every new log held for the originating
				// access point.
				if (dsrEvent.logEntry.code == ManagementWS.LogCode.LOG_RETRIEVED)
				{
					// old events on the DSR are assumed to have been auto-uploaded by the DSR
					FetchLogsFromAccessPoint(dsrEvent.logEntry.origin.originId);
				}
			}
		}

		/// <summary>
		/// Stores a door update in SMS and then checks it for a transaction. It is skipped if the
		/// database cannot be reached.
		/// </summary>
		internal static void DigestDoorUpdate(notifyUpdated dsrDoorUpdate)
		{
			if (ConfirmSMSDBConnection("Door Update received from DSR"))
			{
				int doorUpdateID = PushDoorUpdateToSMS(dsrDoorUpdate);

				CheckForTrans_DoorUpdate(doorUpdateID);
			}
		}

        /// <summary>
        /// Inserts a management-service log entry and then one detail row per data item. It returns
        /// the new entry ID from the output parameter.
        /// </summary>
        static int PushEventLogEntryToSMS(ManagementWS.LogEntry logEntry)
        {
            byte sequenceNumber;

            var cmd = new SqlCommand()
            {
                Connection = sqlConn,
                CommandText = "gsp_AssaInsertLogEntry",
                CommandType = CommandType.StoredProcedure
            };

            // The output parameter receives the new row's ID once ExecuteNonQuery returns.
            var logEntryIDParam = cmd.Parameters.Add("@AssaLogEntryID", SqlDbType.Int);
            logEntryIDParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@OriginType", SqlDbType.TinyInt).Value = (byte)logEntry.origin.logOriginType;
            cmd.Parameters.Add("@OriginID", SqlDbType.UniqueIdentifier).Value = new Guid(logEntry.origin.originId);
            cmd.Parameters.Add("@Family", SqlDbType.TinyInt).Value = (byte)logEntry.family;
            cmd.Parameters.Add("@CodeStr", SqlDbType.VarChar, 100).Value = logEntry.code.ToString();
            cmd.Parameters.Add("@TimeStamp", SqlDbType.DateTime).Value = logEntry.timeStamp;

            cmd.ExecuteNonQuery();

            int logEntryID = (int)logEntryIDParam.Value;

            // A null logData means no detail rows. An empty array runs the loop zero times.
            if (logEntry.logData != null)
            {
                var ldCmd = new SqlCommand()
                {
                    Connection = sqlConn,
                    CommandText = "gsp_AssaInsertLogDetail",
                    CommandType = CommandType.StoredProcedure
                };

                ldCmd.Parameters.Add("@AssaLogEntryID", SqlDbType.Int).Value = logEntryID;
                // One command is reused for every detail row. Only the parameter values change per
                // iteration.
                ldCmd.Parameters.Add("@Seq", SqlDbType.TinyInt);
                ldCmd.Parameters.Add("@Name", SqlDbType.VarChar, 255);
                ldCmd.Parameters.Add("@IntValueSpecified", SqlDbType.Bit);
                ldCmd.Parameters.Add("@IntValue", SqlDbType.Int);
                ldCmd.Parameters.Add("@StringValue", SqlDbType.VarChar, 255);

                sequenceNumber = 0;
                foreach (var ld in logEntry.logData)
                {
                    // Sequence numbers start at 1. As a byte, the value wraps to 0 after 255 in an
                    // unchecked context.
                    ldCmd.Parameters["@Seq"].Value = ++sequenceNumber; ;
                    ldCmd.Parameters["@Name"].Value = ld.name;
                    ldCmd.Parameters["@IntValueSpecified"].Value = ld.value?.intValueSpecified ?? false;
                    // When a value exists, intValue is stored even if intValueSpecified is false.
                    // The separate flag tells readers whether to trust it.
                    ldCmd.Parameters["@IntValue"].Value = ld.value != null ? (object)(int)ld.value.intValue : System.DBNull.Value;
                    if (ld.value != null)
                    {
                        ldCmd.Parameters["@StringValue"].Value = ld.value.stringValue;
                    }
                    else
                    {
                        ldCmd.Parameters["@StringValue"].Value = System.DBNull.Value;
                    }
                    ldCmd.ExecuteNonQuery();
                }
            }

            return logEntryID;
        }


        static string CmdParamsText(SqlCommand cmd)
        {
            string vals = "";
            foreach (SqlParameter p in cmd.Parameters)
            {
                vals += vals != "" ? ", " : "";
                vals += string.Format("{0} = {1}", p.ParameterName, p.Value);
            }
            return string.Format("{0} {1}", cmd.CommandText, vals);
        }


        /// <summary>
        /// Stores a snapshot of an access point's state and then one row per attribute. It returns
        /// the new door-update ID.
        /// </summary>
        static int PushDoorUpdateToSMS(notifyUpdated dsrUpdate)
		{
			var cmd = new SqlCommand()
			{
				Connection = sqlConn,
				CommandText = "gsp_AssaInsertDoorUpdate",
				CommandType = CommandType.StoredProcedure
			};

            var doorUpdateIDParam = cmd.Parameters.Add("@AssaDoorUpdateID", SqlDbType.Int);
            doorUpdateIDParam.Direction = ParameterDirection.Output;

            cmd.Parameters.Add("@SerialNumber", SqlDbType.NChar, 16).Value = dsrUpdate.accessPoint.serialNumber;
            cmd.Parameters.Add("@AccessPointID", SqlDbType.UniqueIdentifier).Value = new Guid(dsrUpdate.accessPoint.id);
            cmd.Parameters.Add("@Online", SqlDbType.Bit).Value = dsrUpdate.accessPoint.online;
            cmd.Parameters.Add("@Confirmed", SqlDbType.Bit).Value = dsrUpdate.accessPoint.confirmed;
			cmd.Parameters.Add("@SyncStatus", SqlDbType.NVarChar, 25).Value = dsrUpdate.accessPoint.syncStatus.ToString();
            cmd.Parameters.Add("@LastSeen", SqlDbType.DateTime).Value = dsrUpdate.accessPoint.lastSeen;
            cmd.Parameters.Add("@LastCommunicationError", SqlDbType.DateTime).Value = dsrUpdate.accessPoint.timeOfLastCommunicationError;

            cmd.ExecuteNonQuery();

			int doorUpdateID = (int)doorUpdateIDParam.Value;

            if (dsrUpdate.accessPoint.accessPointAttributes != null)
            {
                var apaCmd = new SqlCommand()
                {
                    Connection = sqlConn,
                    CommandText = "gsp_AssaInsertDoorAttribute",
                    CommandType = CommandType.StoredProcedure
                };

                var param = apaCmd.Parameters.Add("@AssaDoorUpdateID", SqlDbType.Int);
                param.Value = doorUpdateID;
                apaCmd.Parameters.Add("@Name", SqlDbType.VarChar, 64);
                apaCmd.Parameters.Add("@Value", SqlDbType.VarChar, 255);

                foreach (var a in dsrUpdate.accessPoint.accessPointAttributes)
                {
                    apaCmd.Parameters["@Name"].Value = a.name;
                    apaCmd.Parameters["@Value"].Value = a.Value;
                    if (Lifecycle.LogEventsAndUpdates)
                    {
                        Lifecycle.AppendLog(CmdParamsText(apaCmd));
                    }
                    apaCmd.ExecuteNonQuery();
                }
            }


            return doorUpdateID;
		}

		/// <summary>
		/// Pulls new logs from an access point in batches until one comes back empty. For example,
		/// batches of 50, 20 and 0 push 70 entries over three calls.
		/// </summary>
		static int FetchLogsFromAccessPoint(string ID)
		{
			int pushed = -1;
			int total = 0;

			while (pushed != 0)
			{
				var logs = Lifecycle.AcClient.getNewLogs(ID);

				pushed = PushLogEntriesToSMS(logs);
				if (Lifecycle.LogEventsAndUpdates && (pushed > 0))
				{
					Lifecycle.AppendLog(string.Format("{0} DSR log entries pushed to SMS", pushed));
				}
				total += pushed;
			}

			return total;
		}

		/// <summary>
		/// Pushes each entry and checks it for a transaction. It returns the array length, which
		/// FetchLogsFromAccessPoint uses as its stop signal.
		/// </summary>
		static int PushLogEntriesToSMS(AccessControlWS.LogEntry[] logEntries)
        {
			for (int i = 0; i < logEntries.Count(); i++)
            {
				int logEntryID = PushLogEntryToSMS(logEntries[i]);

				CheckForTrans_LogEntry(logEntryID);
			}

			return logEntries.Count();
		}

		/// <summary>
		/// Access-control version of PushEventLogEntryToSMS with the same procedures and
		/// parameters. This one also skips the detail command when logData is empty.
		/// </summary>
		static int PushLogEntryToSMS(AccessControlWS.LogEntry logEntry)
		{
			byte sequenceNumber;

			var cmd = new SqlCommand()
			{
				Connection = sqlConn,
				CommandText = "gsp_AssaInsertLogEntry",
				CommandType = CommandType.StoredProcedure
			};

            var logEntryIDParam = cmd.Parameters.Add("@AssaLogEntryID", SqlDbType.Int);
            logEntryIDParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@OriginType", SqlDbType.TinyInt).Value = (byte)logEntry.origin.logOriginType;
            cmd.Parameters.Add("@OriginID", SqlDbType.UniqueIdentifier).Value = new Guid(logEntry.origin.originId);
            cmd.Parameters.Add("@Family", SqlDbType.TinyInt).Value = (byte)logEntry.family;
            cmd.Parameters.Add("@CodeStr", SqlDbType.VarChar, 100).Value = logEntry.code.ToString();
            cmd.Parameters.Add("@TimeStamp", SqlDbType.DateTime).Value = logEntry.timeStamp;

            cmd.ExecuteNonQuery();

			int logEntryID = (int)logEntryIDParam.Value;

			if (logEntry.logData != null && logEntry.logData.Count() > 0)
			{
				var ldCmd = new SqlCommand()
				{
					Connection = sqlConn,
					CommandText = "gsp_AssaInsertLogDetail",
					CommandType = CommandType.StoredProcedure
				};

				ldCmd.Parameters.Add("@AssaLogEntryID", SqlDbType.Int).Value = logEntryID;
                ldCmd.Parameters.Add("@Seq", SqlDbType.TinyInt);
				ldCmd.Parameters.Add("@Name", SqlDbType.VarChar, 255);
				ldCmd.Parameters.Add("@IntValueSpecified", SqlDbType.Bit);
				ldCmd.Parameters.Add("@IntValue", SqlDbType.Int);
				ldCmd.Parameters.Add("@StringValue", SqlDbType.VarChar, 255);

				sequenceNumber = 0;
				foreach (var ld in logEntry.logData)
				{
					ldCmd.Parameters["@Seq"].Value = ++sequenceNumber;
					ldCmd.Parameters["@Name"].Value = ld.name;
                    ldCmd.Parameters["@IntValueSpecified"].Value = ld.value?.intValueSpecified ?? false;
                    ldCmd.Parameters["@IntValue"].Value = ld.value != null ? (object)(int)ld.value.intValue : System.DBNull.Value;
					if (ld.value != null)
					{
						ldCmd.Parameters["@StringValue"].Value = ld.value.stringValue;
					}
					else
					{
						ldCmd.Parameters["@StringValue"].Value = System.DBNull.Value;
					}
					ldCmd.ExecuteNonQuery();
				}
			}

			return logEntryID;
		}

		/// <summary>
		/// Creates an output parameter. A size of 0 means no size is passed, which suits fixed-size
		/// types like Int and Bit.
		/// </summary>
		static SqlParameter OutputParameter(string paramName, SqlDbType dbType, Int32 paramSize = 0)
		{
			SqlParameter param;
			if (paramSize == 0)
			{ 
				param = new SqlParameter(paramName, dbType);
			}
			else
			{
				param = new SqlParameter(paramName, dbType, paramSize);
			}

            param.Direction = ParameterDirection.Output;

            return param;
        }

		/// <summary>
		/// Asks SMS whether a stored log entry or door update produces a transaction, and if so
		/// forwards it to the system processor. If both IDs are given, the log-entry procedure is
		/// used.
		/// </summary>
		static void CheckForTrans(int? logEntryID = null, int? doorUpdateID = null)
		{
			if ((!logEntryID.HasValue) && (!doorUpdateID.HasValue))
			{
				throw new Exception("CheckForTrans: logEntryID xor doorUpdateID must be specified");
			}

            var cmd = new SqlCommand()
            {
                Connection = sqlConn
            };

            if (logEntryID.HasValue)
            {
                cmd.CommandText = "gsp_AssaCheckLogEntryForTransaction";
            }
            else
            {
                cmd.CommandText = "gsp_AssaCheckDoorUpdateForTransaction";
            }

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@returnValue", SqlDbType.Int);
            cmd.Parameters["@returnValue"].Direction = ParameterDirection.ReturnValue;

            if (logEntryID.HasValue)
            {
                cmd.Parameters.Add("@logEntryID", SqlDbType.Int).Value = logEntryID;
            }
            else
            {
                cmd.Parameters.Add("@doorUpdateID", SqlDbType.Int).Value = doorUpdateID;
            }

            // Sends the bridge's local time alongside the stored record.
            cmd.Parameters.Add("@bridgeTime", SqlDbType.DateTime).Value = DateTime.Now;

            cmd.Parameters.Add(OutputParameter("@trnHisID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@informSystemProcessor", SqlDbType.Bit));
			cmd.Parameters.Add(OutputParameter("@transactionCodeID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@systemTime", SqlDbType.DateTime));
			cmd.Parameters.Add(OutputParameter("@systemID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@areaID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@controllerID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@deviceID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@cardholderID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@encodedID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@issueCode", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@cardReadData", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@keyboardData", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@floorNumber", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@workstationID", SqlDbType.Int));
			cmd.Parameters.Add(OutputParameter("@errorMessage", SqlDbType.NVarChar, 1000));

			cmd.ExecuteNonQuery();

			// A return of 0 means the procedure succeeded. Any other value logs its error message
			// instead.
			int retVal = (int)cmd.Parameters["@returnValue"].Value;
			if (retVal == 0)
			{
				int TrnHisID = IntValueFromParam(cmd, "@trnHisID");
				// A zero or NULL transaction history ID means no transaction was produced, so
				// nothing is sent.
				if (TrnHisID != 0)
                {
                    bool informSystemProcessor = BoolValueFromParam(cmd, "@informSystemProcessor");
                    int transactionCodeID = IntValueFromParam(cmd, "@transactionCodeID");
                    System.DateTime systemTime = DateTimeValueFromParam(cmd, "@systemTime");
                    int systemID = IntValueFromParam(cmd, "@systemID");
                    int areaID = IntValueFromParam(cmd, "@areaID");
                    int controllerID = IntValueFromParam(cmd, "@controllerID");
                    int deviceID = IntValueFromParam(cmd, "@deviceID");
                    int cardholderID = IntValueFromParam(cmd, "@cardholderID");
                    int encodedID = IntValueFromParam(cmd, "@encodedID");
                    int issueCode = IntValueFromParam(cmd, "@issueCode");
                    int cardReadData = IntValueFromParam(cmd, "@cardReadData");
                    int keyboardData = IntValueFromParam(cmd, "@keyboardData");
                    int floorNumber = IntValueFromParam(cmd, "@floorNumber");
                    int workstationID = IntValueFromParam(cmd, "@workstationID");
                    string errorMessage = StringValueFromParam(cmd, "@errorMessage");
                                        
                    if (Lifecycle.LogEventsAndUpdates)
                    {
                        Lifecycle.AppendLog(string.Format("   {0} returns {1}", cmd.CommandText, informSystemProcessor));
                    }

                    // The transaction is sent only when the procedure asks for it and the system
                    // processor is connected. Otherwise it stays recorded in SMS only.
                    if (informSystemProcessor && SMSSystemProcessor.ConnectedToSP)
                    {
                        if (Lifecycle.LogEventsAndUpdates)
                        {
                            Lifecycle.AppendLog(string.Format("<- sending to SPCOMM: TrnHisID {0}, DeviceID {1}, CardholderID {2}, TransactionCodeID {3}, SystemTime {4} using managed thread id {5}",
                                                TrnHisID,
                                                deviceID,
                                                cardholderID,
                                                transactionCodeID,
                                                systemTime,
                                                Thread.CurrentThread.ManagedThreadId));
                        }


                        // encodedID is passed as uint, so a negative value would reinterpret its
                        // bits.
                        SMSAPIReturnCode rc = SMSSystemProcessor.SendTransaction(
                            TrnHisID,
                            transactionCodeID,
                            systemID,
                            areaID,
                            controllerID,
                            deviceID,
                            cardholderID,
                            issueCode,
                            cardReadData,
                            keyboardData,
                            floorNumber,
                            workstationID,
                            (uint)encodedID,
                            systemTime);
                        if (rc != SMSAPIReturnCode.API_RETCODE_SUCCESS)
                        {
                            Lifecycle.AppendLog(SMS.SMS_API.ReturnCodeToString(rc));
                        }
                        else
                        {
                            if (Lifecycle.LogEventsAndUpdates)
                            {
                                Lifecycle.AppendLog(string.Format("   SPCOMM ack", TrnHisID));
                            }
                        }
                    }
                }
			}
			else
			{
                string errorMessage = cmd.Parameters["@errorMessage"].Value.ToString();
                Lifecycle.AppendLog(String.Format("{0} called: returnValue={1}, errorMessage='{2}'", cmd.CommandText, retVal, errorMessage));
            }
		}

		static void CheckForTrans_LogEntry(int logEntryID)
		{
			CheckForTrans(logEntryID: logEntryID);
		}

		static void CheckForTrans_DoorUpdate(int doorUpdateID)
		{
			CheckForTrans(doorUpdateID: doorUpdateID);
		}

		/// <summary>
		/// Reads an int output parameter, returning 0 when the value is null or cannot be cast. A
		/// DBNull is not null, so its cast fails and also yields 0.
		/// </summary>
		static int IntValueFromParam(SqlCommand cmd, String name)
        {
			int result = 0;
			try
			{
				var value = cmd.Parameters[name].Value;
				if (value != null)
				{
					result = (int)value;
				}
			}
			catch (Exception)
			{
				// Swallow it
			}

			return result;
		}

		/// <summary>
		/// String counterpart of IntValueFromParam. It returns "" for null or DBNull values.
		/// </summary>
		static string StringValueFromParam(SqlCommand cmd, String name)
		{
			string result = "";
			try
			{
				var value = cmd.Parameters[name].Value;
				if (value != null)
				{
					result = (string)value;
				}
			}
			catch (Exception)
			{
                // Swallow it
            }

			return result;
		}

        /// <summary>
        /// Bool counterpart of IntValueFromParam. It returns false for null or DBNull values.
        /// </summary>
        static bool BoolValueFromParam(SqlCommand cmd, String name)
        {
            bool result = false;
            try
            {
                var value = cmd.Parameters[name].Value;
                if (value != null)
                {
                    result = (bool)value;
                }
            }
            catch (Exception)
            {
                // Swallow it
            }

            return result;
        }

        /// <summary>
        /// DateTime counterpart of IntValueFromParam. It returns DateTime.MinValue for null or
        /// DBNull values.
        /// </summary>
        static DateTime DateTimeValueFromParam(SqlCommand cmd, String name)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                var value = cmd.Parameters[name].Value;
                if (value != null)
                {
                    result = (DateTime)value;
                }
            }
            catch (Exception)
            {
                // Swallow it
            }

            return result;
        }
    }
}
