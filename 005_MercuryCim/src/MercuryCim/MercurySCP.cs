/*
 * Polls reply messages from the SCP DLL, sorts them into a priority queue and a regular queue, and
 * drains those queues for processing. Separately, it digests reply messages that were stored in
 * the SMS database while the service was not handling them. GetMercuryMessages fills the queues
 * through AddToScpRmQueues, which tags each message with its controller device ID, reader type and
 * local time. ProcessScpRMQueues runs as its own loop, always serving the priority queue before
 * the regular one. DigestDeferredReplyMessages loops on its own: it fetches batches of undigested
 * rows through stored procedures and posts each result, with lookup helpers that read each SCP's
 * cached DataSet tables.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mercury.ScpdNet.Wrapper;
using MercuryCim.Properties;
using Microsoft.Win32;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        #region Public properties, indexers, and private fields
        /// <summary>
        /// Maps SCP ids to their identity (MUDI), SMS device ID and cached DataSet; the constructor
        /// wires its log output and sets its data path.
        /// </summary>
        public ScpIdList scpIdList = new ScpIdList();

        public TransactionTupleList mscIgnoredTranTuples = new TransactionTupleList();
        /// <summary>
        /// Records which command code was sent under each sequence number; IsCmndStatusOfenCcScpScp
        /// reads it to identify command-status replies.
        /// </summary>
        public SCPcommandTrack commandTrack = new SCPcommandTrack();

        private readonly object OemCodeLicenseLock = new object();

        private readonly object MscpLock = new object();

        /// <summary>
        /// Reply types that are queued as priority, and that are kept even when the SCP has no SMS
        /// device ID; AddToScpRmQueues checks membership with a linear Contains over these five
        /// entries.
        /// </summary>
        private readonly List<enSCPReplyType> PriorityReplyTypes = new List<enSCPReplyType>
        {
            enSCPReplyType.SCP_POLLREPLY_NAK,
            enSCPReplyType.SCP_POLLREPLY_ID,
            enSCPReplyType.SCP_POLLREPLY_CARD_STAT_BLOCK,
            enSCPReplyType.SCP_POLLREPLY_CMND_STS,
            enSCPReplyType.SCPEX_POLLREPLY_CARD_STATUS_BLOCK_2
        };
        /// <summary>
        /// Filled by AddToScpRmQueues and drained by ProcessScpRMQueues, but only while the
        /// priority queue is empty.
        /// </summary>
        private readonly ConcurrentQueue<SCPReplyMessagePlus> ScpRmRegularQueue = new ConcurrentQueue<SCPReplyMessagePlus>();
        /// <summary>
        /// Checked before every single dequeue in ProcessScpRMQueues, so a priority message that
        /// arrives during a long regular backlog is served next.
        /// </summary>
        private readonly ConcurrentQueue<SCPReplyMessagePlus> ScpRmPriorityQueue = new ConcurrentQueue<SCPReplyMessagePlus>();
        private readonly ConcurrentDictionary<SCPReplyMessageKey, SCPReplyMessagePlus> StatusResponseDict = new ConcurrentDictionary<SCPReplyMessageKey, SCPReplyMessagePlus>();
        #endregion

        #region Constructor
        /// <summary>
        /// Derives a per-application data folder from the executable path: an executable X.exe in
        /// folder D gives data path D\X, while the OEM license file sits directly in D.
        /// </summary>
        public MercurySCP()
        {
            _IsSioFirmwareDownloadInProgress = false;

            // List messages come in with an SCP id, so they are routed to the overload that
            // prefixes the SCP's MUDI.
            scpIdList.OnListText += LogMsg;
            string appPath = Application.ExecutablePath;
            string appName = Path.GetFileNameWithoutExtension(appPath);
            string appDir = Path.GetDirectoryName(appPath);
            scpIdList.DataPath = Path.Combine(appDir, appName);
            scpIdList.OemCodeConversionLicenseFilename = Path.Combine(appDir, ScpIdList.oemCodeConversionLicenseFilename);
            // CreateDirectory would also create missing parent folders; the existence check only
            // skips the call when the folder is already there.
            if (!Directory.Exists(scpIdList.DataPath))
            {
                Directory.CreateDirectory(scpIdList.DataPath);
            }

            commandTrack.OnListText += LogMsg;
        }
        #endregion

        #region Logging
        /// <summary>
        /// Looks up the SCP identity so the message carries its MUDI; an unknown scpid logs the
        /// bare message, and both flags are passed along unchanged.
        /// </summary>
        private void LogMsg(short scpid, string msg, bool toServiceLog = true, bool toMSCDebugFile = false)
        {
            ScpIdList.ScpIdentity scp = scpIdList.Locate(scpid);
            LogMsg((scp == null ? "" : scp.MUDI + " ") + msg, toServiceLog, toMSCDebugFile);
        }

        public void LogMsg(string msg)
        {
            Lifecycle.AppendLog(msg);
        }

        public void LogMsg(MercuryUniqueDeviceIdentifier mudi, string msg, bool logToWindows = false)
        {
            Lifecycle.AppendLog(mudi + " " + msg, logToWindows);
        }

        public void LogMsg(ScpIdList.ScpIdentity ident, string msg, bool logToWindows = false)
        {
            LogMsg(ident.MUDI, msg, logToWindows);
        }
        #endregion

        #region GetMercuryMessages
        /// <summary>
        /// Drains the DLL's pending reply messages in one burst and returns after the first poll
        /// that finds nothing, or earlier if throttled or shutting down, so the caller must call it
        /// again to keep receiving. The context text only appears in the summary log line.
        /// </summary>
        public void GetMercuryMessages(string context)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            int enqueueCounter = 0;
            int priorityCounter = 0;
            bool fnRm;
            bool perScpId = false;
            SCPReplyMessagePlus rpyObj;
            try
            {
                do
                {
                    fnRm = false;
                    // A fresh buffer is created per message because the enqueued object itself is
                    // stored in the queue; reusing one buffer would overwrite messages still
                    // waiting to be processed.
                    rpyObj = InstanceReplyMessage();
                    if (perScpId)
                    {
                        for (short scpid = 1; scpid < short.MaxValue && !Lifecycle.ShuttingDown; scpid++)
                        {
                            if (rpyObj.GetScpMessage(scpid))
                            {
                                fnRm = true;
                                EnqueueAndReinstance(ref enqueueCounter, ref priorityCounter, ref rpyObj, scpid, true);
                            }
                        }
                    }
                    else
                    {
                        // this DLL method does not populate .id even when it should
                        if (rpyObj.GetMessage()) 
                        {
                            fnRm = true;
                            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                            if (rpyObj.ReplyType != SCPDLL.SCPD_REPLY_ACK) // Don't enqueue the ACKs
                            {
                                // Passes null for the SCP id because this message was not
                                // requested from a specific SCP, and true to skip per-message
                                // throttle checks during the burst.
                                EnqueueAndReinstance(ref enqueueCounter, ref priorityCounter, ref rpyObj, null, true);
                            }
                        }
                    }
                    // Sleeps 1 ms between found messages; after an empty poll it sleeps 50 ms and
                    // the loop condition then ends the burst.
                    Thread.Sleep(fnRm ? 1 : 50);
                } while (fnRm && !Lifecycle.TransactionLogReportingThrottled && !Lifecycle.ShuttingDown);
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, procName);
            }
            // The summary is logged only when at least one message was queued, so empty polls stay
            // silent.
            if (enqueueCounter + priorityCounter > 0 && Lifecycle.LogEventsAndUpdates)
            {
                LogMsg($"{procName} enqueued {enqueueCounter} regular & {priorityCounter} priority ReplyMessages via {context}{(Lifecycle.TransactionLogReportingThrottled ? " (Throttled)" : "")}");
            }
        }

        /// <summary>
        /// For convenience only
        /// </summary>
        /// <param name="enqueueCounter"></param>
        /// <param name="priorityCounter"></param>
        /// <param name="rpyObj"></param>
        /// <param name="scpid"></param>
        /// <param name="skipThrottleCheck"></param>
        private void EnqueueAndReinstance(
            ref int enqueueCounter, ref int priorityCounter,
            ref SCPReplyMessagePlus rpyObj,
            short? scpid, bool skipThrottleCheck)
        {
            // After queueing, the caller's reference is replaced with a new buffer so the next DLL
            // read cannot touch the queued object.
            AddToScpRmQueues(ref enqueueCounter, ref priorityCounter, rpyObj, scpid, skipThrottleCheck);
            rpyObj = InstanceReplyMessage();
        }

        private static SCPReplyMessagePlus InstanceReplyMessage()
        {
            // Every reply gets its own 3072-byte receive buffer.
            return new SCPReplyMessagePlus { ReplyBuffer = new SCPReply { rpyBuffer = new byte[3072] } };
        }

        /// <summary>
        /// (repeatedly) called by GetMercuryMessages
        /// </summary>
        /// <param name="regularCounter"></param>
        /// <param name="priorityCounter"></param>
        /// <param name="rpyObj">as returned by MSC Service</param>
        /// <param name="requestedFromScpID">only used and then only non-null for eponymous result</param>
        /// <param name="skipThrottleCheck">passed to eponymous call</param>
        private void AddToScpRmQueues(ref int regularCounter, ref int priorityCounter, SCPReplyMessagePlus rpyObj, short? requestedFromScpID, bool skipThrottleCheck)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            // Priority comes either from the reply type list or from SioJustConnected; a priority
            // message bypasses the device-ID filter below.
            bool priority = PriorityReplyTypes.Contains((enSCPReplyType)rpyObj.ReplyType) || SioJustConnected(rpyObj);

            // SCPs without an SMS device ID have their non-priority messages dropped here, before
            // the ping timer is reset; a priority message from such an SCP is kept with
            // ContDeviceID 0.
            int? contDeviceID = scpIdList.SmsDeviceID((short)rpyObj.SCPId);
            if (contDeviceID == null && !priority)
            {
                return;
            }
            rpyObj.ContDeviceID = contDeviceID ?? 0;
            // Reader type is set only for ACR-sourced transactions; every other message gets null.
            rpyObj.ReaderTypeID = LookupReaderTypeID(rpyObj);
            rpyObj.LocalTime = TranLocalTime(rpyObj);
            rpyObj.RequestedFromScpID = requestedFromScpID;
            rpyObj.Priority = priority;

            // Any message that survives the filter counts as proof that the SCP is alive, so its
            // ping timer restarts.
            scpIdList.ResetScpPingTimer((short)rpyObj.SCPId);
            try
            {
                if (priority)
                {
                    ScpRmPriorityQueue.Enqueue(rpyObj);
                    priorityCounter++;
                }
                else if (JustStoreIt(rpyObj)) // As in status responses to other-host requests (status only but no errors)
                {
                    // Such messages are handed to JustStoreDoNotQueue and are not counted in
                    // either tally.
                    JustStoreDoNotQueue(rpyObj);
                }
                else
                {
                    ScpRmRegularQueue.Enqueue(rpyObj);
                    regularCounter++;
                }
            }
            catch (SqlException ex) // For SMS we are never expecting to write/store any ReplyMessages for non-connected hosts
            {
                Lifecycle.ShowException(ex, procName);
                LogReplyMessageXML(rpyObj, "");
            }
            // GetMercuryMessages passes true, so throttling is re-evaluated only for callers that
            // pass false.
            if (!skipThrottleCheck)
            {
                CheckIfThrottlingShouldChange("ForwardAndTally");
            }
        }
        #endregion

        #region Foreign key lookups
        /// <summary>
        /// Only transactions whose source_type is ACR have a reader; the value comes from tnACRs,
        /// matched on the transaction's source_number as acr_number.
        /// </summary>
        private int? LookupReaderTypeID(SCPReplyMessagePlus rm)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            int? readerTypeID = null;
            if (rm.tran != null && rm.tran.source_type == (int)SCP_EVENT_TYPE.ACR)
            {
                readerTypeID = (int?)FetchScpDataTableColumn((short)rm.SCPId, tnACRs,
                    "acr_number = " + rm.tran.source_number, "ReaderTypeID", procName);
            }
            return readerTypeID;
        }

        /// <summary>
        /// For error log and debugging convenience only
        /// </summary>
        /// <param name="scpId"></param>
        /// <param name="readerDeviceID"></param>
        /// <returns></returns>
        private int? LookupAcrNo(short scpId, int readerDeviceID)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (int?)FetchScpDataTableColumn(scpId, tnACRs,
                    "readerDeviceID = " + readerDeviceID,
                    "acr_number", procName);
        }

        /// <summary>
        /// For error log and debugging convenience only
        /// </summary>
        /// <param name="scpId"></param>
        /// <param name="acrNo"></param>
        /// <returns></returns>
        private int? LookupAcrDeviceID(short scpId, int acrNo)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (int?)FetchScpDataTableColumn(scpId, tnACRs,
                "acr_number = " + acrNo,
                "readerDeviceID", procName);
        }

        /// <summary>
        /// For when cmnd_sts bit 7 is set (which is even when the command code itself is unrecognized)
        /// </summary>
        private int? LookupAcrExtFeatureType(short scpId, int acrNo)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (int?)FetchScpDataTableColumn(scpId, tnACRs,
                "acr_number = " + acrNo,
                "nExtFeatureType", procName);
        }

        private int? LookupReaderDeviceCapacityID(short scpId, int readerDeviceID)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (int?)FetchScpDataTableColumn(scpId, tnReaders,
                "ReaderDeviceID = " + readerDeviceID,
                "ReaderDeviceCapacityID", procName);
        }

        private bool? LookupAROCardEnabled(short scpId, short aro_number)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (bool?)FetchScpDataTableColumn(scpId, tnAROs,
                "aro_number = " + aro_number,
                "CardEnabled", procName);
        }

        private int? LookupARODeviceID(short scpId, short aro_number)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            return (int?)FetchScpDataTableColumn(scpId, tnAROs,
                "aro_number = " + aro_number,
                "DeviceID", procName);
        }

        /// <summary>
        /// Runs DataTable.Select on the SCP's cached table using the filter text as given, for
        /// example "acr_number = 3". No match logs and returns null. Several matches log all rows
        /// and return the first row's column. The callers cast the returned object to their
        /// nullable type.
        /// </summary>
        private object FetchScpDataTableColumn(short scpId, string tableName, string filterExpression, string columnName, string callingMethod)
        {
            string procName = $"{MethodBase.GetCurrentMethod().Name}(scpId: {scpId}, tableName: {tableName}, filterExpression: {filterExpression}, columnName: {columnName}) (via {callingMethod}) ";
            object foreignKey = null;
            MercuryUniqueDeviceIdentifier mudi = scpIdList.MUDI(scpId);
            DataSet dset = scpIdList.Dset(scpId);
            DataTable dt = dset.Tables[tableName];
            DataRow[] rows = dt.Select(filterExpression);
            // Zero rows is not an error here: the outcome is only logged, and the null result
            // tells the caller.
            if (rows.Count() == 0)
            {
                LogMsg(mudi, procName + " Outcome: no match");
            }

            if (rows.Count() > 1)
            {
                LogRows(mudi, procName + " Outcome: More than one match", rows.CopyToDataTable()); // kind of redundant but harmless
            }

            if (rows.Count() > 0)
            {
                foreignKey = rows.First()[columnName];
            }
            return foreignKey;
        }
        #endregion

        /// <summary>
        /// True only for a command-status reply whose sequence number commandTrack maps to
        /// enCC_scp_scp; any exception during the lookup leaves the result false.
        /// </summary>
        public bool IsCmndStatusOfenCcScpScp(SCPReplyMessage rpyobj)
        {
            bool result = false;
            try
            {
                result = rpyobj.ReplyType == (int)enSCPReplyType.SCP_POLLREPLY_CMND_STS 
                         && (MercuryCommands)commandTrack.CommandCode((short)rpyobj.SCPId, rpyobj.cmnd_sts.sequence_number) == MercuryCommands.enCC_scp_scp;
            }
            catch
            {
                // empty catch by design
            }
            return result;
        }
        #region Dequeueing
        /// <summary>
        /// Runs until the database connection drops or shutdown starts, polling every 100 ms when
        /// both queues are empty. A SqlException from one message is logged and the drain goes on,
        /// while one escaping the outer loop ends the method.
        /// </summary>
        public void ProcessScpRMQueues()
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // don't leave the dequeuing to run indefinately during Service shut-down
                while (SMSSystemProcessor.ConnectedToDB && !Lifecycle.ShuttingDown)
                {
                    while (!ScpRmPriorityQueue.IsEmpty || !ScpRmRegularQueue.IsEmpty)
                    {
                        // Re-chosen for each message, so the priority queue always wins when both
                        // hold items.
                        ConcurrentQueue<SCPReplyMessagePlus> q = !ScpRmPriorityQueue.IsEmpty ? ScpRmPriorityQueue : ScpRmRegularQueue;
                        try
                        {
                            // TryDequeue can fail if another consumer emptied the queue after the
                            // IsEmpty check; the loop then just sleeps and checks again.
                            if (q.TryDequeue(out SCPReplyMessagePlus rpyObj))
                            {
                                DateTime procStart = DateTime.UtcNow;
                                ProcessReply(rpyObj);
                                DateTime procEnd = DateTime.UtcNow;
                                // Command-status replies are left out of the timing log, whose
                                // line names the queue served, the SCP, the reply type and how
                                // long ProcessReply took.
                                if (Lifecycle.LogEventsAndUpdates && rpyObj.ReplyType != (int)enSCPReplyType.SCP_POLLREPLY_CMND_STS)
                                {
                                    LogMsg($"{procName}: serving {(q == ScpRmPriorityQueue ? "Priority" : "Regular ")} queue, SCP-{rpyObj.SCPId}, ReplyType: {rpyObj.ReplyType,4} - {ReplyType.ScpReplyTypeStr(rpyObj.ReplyType),16} took {procEnd.Subtract(procStart).Milliseconds}ms");
                                }
                            }
                        }
                        catch (SqlException ex)
                        {
                            Lifecycle.ShowException(ex, procName);
                        }
                        Thread.Sleep(1);
                    }
                    Thread.Sleep(100);
                }
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, procName, isWarning: true);
            }
        }
        #endregion

        #region DigestDeferredReplyMessages
        /// <summary>
        /// Loops until shutdown and pauses 10 ms after every pass. When a pass digested nothing, or
        /// the database was not connected, it waits a further 10 seconds before polling again.
        /// </summary>
        internal void DigestDeferredReplyMessages()
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            try
            {
                int sleepSeconds = 10;
                while (!Lifecycle.ShuttingDown)
                {
                    int SMSProcessed = 0;
                    try
                    {
                        if (SMSSystemProcessor.ConnectedToDB)
                        {
                            // Returns the number of rows attempted in this batch, so a full batch
                            // leads straight into the next pass.
                            SMSProcessed = ProcessDeferredReplyMessages();
                        }
                    }
                    catch (SqlException ex)
                    {
                        Lifecycle.ShowException(ex, procName);
                    }
                    Thread.Sleep(10);
                    if (SMSProcessed == 0)
                    {
                        Thread.Sleep(sleepSeconds * 1000);
                    }
                }
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, procName, isWarning: true);
            }
        }

        /// <summary>
        /// Digests already-stored ReplyMessage XML data: ReplyMessages received by the SMS Service while it is logged off of CIM,
        /// read from the tblReplyMessage table; it alternates with the Queuing of incoming ReplyMessages.
        /// </summary>
        /// <returns></returns>
        private int ProcessDeferredReplyMessages()
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            int tot = 0;
            try
            {
                DataTable dt = new DataTable();
                // The batch size comes from the DeferredReplyMessagesToProcessPerPass setting and
                // goes to the stored procedure as @maxItemsToReturn.
                GetUndigestedReplyMessages(dt, Settings.Default.DeferredReplyMessagesToProcessPerPass);
                if (Lifecycle.LogRowsForDebugPurposes)
                {
                    // Generally not used, except for debug
                    LogRows("ProcessDeferredReplyMessages (dtRpyObjs via GetUndigestedReplyMessages)", dt);
                }
                tot = DigestEachRowOfADataTableOfDeferredReplyMessages(dt);
            }
            catch (SqlException ex)
            {
                // Stored proc (or this calling proc) failed
                Lifecycle.ShowException(ex, procName, isWarning: true);
            }
            return tot;
        }

        private int DigestEachRowOfADataTableOfDeferredReplyMessages(DataTable dtRpyObjs)
        {
            string procName = "gsp_mDigestPreviouslyStoredReplyMessage";
            int numProcessed = 0;
            string callingProcName = MethodBase.GetCurrentMethod().Name;
            try
            {
                using (SqlConnection cnn = Lifecycle.SmsDbConnection())
                {
                    using (SqlCommand cmd = Lifecycle.SmsSqlCommand(procName, cnn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The return value is read back per row in DigestDeferredReplyMessage to
                        // tell success from failure.
                        cmd.Parameters.Add("@ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                        SqlParameter spReplyMessageID = cmd.Parameters.Add("@ReplyMessageID", SqlDbType.Int);
                        SqlParameter spNegative_unix_time = cmd.Parameters.Add("@negative_unix_time", SqlDbType.Int);
                        cmd.Parameters.Add(OutputParameter("@ignoreAtCim", SqlDbType.Bit, 0));
                        cmd.Parameters.Add(OutputParameter("@ignored", SqlDbType.Bit));
                        cmd.Parameters.Add(OutputParameter("@errorMessage", SqlDbType.NVarChar, 1000));

                        // Each iteration represents one ReplyMessage that needs to be digestd
                        foreach (DataRow dr in dtRpyObjs.Rows)
                        {
                            // Rows left over at shutdown are not digested in this pass.
                            if (!Lifecycle.ShuttingDown)
                            {
                                DigestDeferredReplyMessage(procName, cmd, spReplyMessageID, spNegative_unix_time, dr);
                                numProcessed++;
                            }
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, callingProcName, isWarning: true);
            }
            return numProcessed;
        }

        /// <summary>
        /// Digest a single deferred ReplyMessage - This method is only called by
        /// DigestEachRowOfADataTableOfDeferredReplyMessages for MSC but, unusually, calls SP usp_msg_PostTransaction
        /// (via PostTransactionsFromDataTableToSP) directly whereas most CIM platforms use gsp_mxoDigestTransactionBatch
        /// (via PostTransactionBatchDataTable) for this.
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="cmd"></param>
        /// <param name="spReplyMessageID"></param>
        /// <param name="spnegative_unix_time"></param>
        /// <param name="row"></param>
        private void DigestDeferredReplyMessage(string procName, SqlCommand cmd, SqlParameter spReplyMessageID, SqlParameter spnegative_unix_time, DataRow row)
        {
            string callingProcName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // The row must hold int values in both columns; otherwise the cast throws and the
                // row is not digested.
                spReplyMessageID.Value = (int)row["ReplyMessageID"];
                spnegative_unix_time.Value = (int)row["negative_unix_time"];
                DataTable tblResult = new DataTable();
                try
                {
                    // Wrapping this particular ExecuteReader call in its own try/catch block because of
                    // possibility of exception being thrown specifically from the Load method.
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        tblResult.Load(rdr);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from executing or loading is written to both the service log
                    // and the MSC debug file, and this row is skipped.
                    LogMsg($"{callingProcName} - Stored procedure {procName} returned exception message ({ex.Message})", true, true);
                    return;
                }

                {
                    int returnValue = (int)cmd.Parameters["@ReturnValue"].Value;
                    // A nonzero return value means the stored procedure refused the row; its error
                    // text is logged and nothing is posted.
                    if (returnValue != 0)
                    {
                        string errMessage = cmd.Parameters["@ErrorMessage"].Value.ToString();
                        LogMsg($"Stored procedure {procName} returned value {returnValue} with error message {errMessage}");
                    }
                    else
                    {
                        // Log what was in the database BEFORE we delete it (within gsp_mDigestPreviouslyStoredReplyMessage)
                        if (Lifecycle.LogRowsForDebugPurposes)
                        {
                            LogRows($"      for deferred ReplyMessageID {spReplyMessageID.Value}", tblResult);
                        }
                        // On success the rows returned by the stored procedure are posted as
                        // transactions.
                        PostTransactionsFromDataTableToSP(callingProcName, tblResult);
                    }
                }
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, callingProcName, isWarning: true);
            }
        }
        #endregion

        #region GetUndigestedReplyMessages()
        /// <summary>
        /// Fills the caller's table with at most qty undigested rows for this host's device ID; a
        /// nonzero return value is only logged, and the caller still digests whatever rows were
        /// loaded.
        /// </summary>
        private void GetUndigestedReplyMessages(DataTable dt, int qty)
        {
            string procName = "gsp_mGetUndigestedReplyMessages";
            string callingProcName = MethodBase.GetCurrentMethod().Name;
            try
            {
                using (SqlConnection cnn = Lifecycle.SmsDbConnection())
                {
                    using (SqlCommand cmd = Lifecycle.SmsSqlCommand(procName, cnn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                        cmd.Parameters.Add("@hostDeviceID", SqlDbType.Int).Value = Lifecycle.HostDeviceID;
                        cmd.Parameters.Add("@maxItemsToReturn", SqlDbType.Int).Value = qty;
                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            dt.Load(rdr);
                        }
                        int returnValue = (int)cmd.Parameters["@ReturnValue"].Value;
                        if (returnValue != 0)
                        {
                            LogMsg($"Stored procedure {procName} returned value {returnValue}");
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, callingProcName, isWarning: true);
            }
        }
        #endregion
        /// <summary>
        /// The minor revision supplies two parts: major 1, minor 23 and build 45 give "1.2.3.0045"
        /// with the default delimiter.
        /// </summary>
        public string ScpFirmwareVersion(SCPReplyMessagePlus rpyObject, string delimiter = ".")
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            try
            {
                return $"{rpyObject.id.sft_rev_major}{delimiter}{rpyObject.id.sft_rev_minor / 10}{delimiter}{rpyObject.id.sft_rev_minor % 10}{delimiter}{rpyObject.id.cumulative_bld_cnt:0000}";
            }
            catch (SqlException ex)
            {
                Lifecycle.ShowException(ex, procName, isWarning: true);
                return null;
            }
        }
        /// <summary>
        /// Bits are numbered from the least significant bit of bytes[0]; bitNo 10 reads bit 2 of
        /// bytes[1]. An index past the array, or any other exception, returns false.
        /// </summary>
        public bool BitActive(byte[] bytes, int bitNo)
        {
            try
            {
                return ((bytes[bitNo / 8] >> (bitNo % 8)) & 1) == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
