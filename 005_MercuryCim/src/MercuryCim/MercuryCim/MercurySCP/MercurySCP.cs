/*
 * Sends configuration commands to SCP controllers and waits for their acknowledgments, reads and
 * writes two 64-bit checksums in controller remote memory, builds synthetic transaction reply
 * messages, and moves reply messages from PreDBTranQueue into the database. EnqueuePreDBTran adds
 * a message to the queue, records its transaction serial number for the SCP, and then rechecks
 * throttling. ProcessPreDBTranQueue runs as a long-lived loop that peeks at the head, stores it
 * with StoreAndDigestTran, and dequeues it only once it has been handled. Transaction log
 * reporting is throttled with hysteresis, using a ceiling and a threshold compared against the
 * combined count of three queues. At shutdown, LogAbandonedDBBoundReplyMessageQueue can empty the
 * queue by logging each message instead of storing it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Mercury.ScpdNet.Wrapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MercuryCim.Properties;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        #region SCPReply Methods

        /// <summary>
        /// Polls commandTrack.CmndStatus about once a second until a status arrives, the cutoff
        /// passes, shutdown starts or the SCP is no longer listed. It returns true for any received
        /// status, including a NAK (false), and also when the SCP has disappeared. It returns false
        /// only when no status came while the SCP was still listed, as on a timeout, on shutdown or
        /// after a caught exception. With the default 15 seconds, that is roughly 15 polls.
        /// </summary>
        public bool AwaitCmndStatus(short scpId, int cmdTagNo, string prefix = null, int timeoutSeconds = 15)
        {
            string callingRoutine = MethodBase.GetCurrentMethod().Name;

            bool? cmndStatus = null;
            // The cutoff uses UTC, so local clock changes such as daylight-saving shifts cannot
            // lengthen or shorten the wait.
            DateTime timeoutCutoff = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            var howMuchPeriodicDelay = 1000;
            try
            {
                do
                {
                    cmndStatus = commandTrack.CmndStatus(scpId, cmdTagNo);
                    LogMsg_IfCSL(scpId, $"{(prefix != null ? prefix + ": " : "")}{callingRoutine}: ConfigCommandTag-{cmdTagNo} for SCP-{scpId}: {(cmndStatus == null ? "null (not yet received)" : ((bool)cmndStatus ? "true (ACK'ed)" : "false (NAK'ed)"))}");
                    // Testing before the sleep means a status found on the first poll returns at
                    // once, without a one-second pause. The same test then ends the loop.
                    if (CmndStatusContinueToWait(scpId, cmndStatus, timeoutCutoff))
                        Thread.Sleep(howMuchPeriodicDelay);
                } while (CmndStatusContinueToWait(scpId, cmndStatus, timeoutCutoff));
            }
            catch (Exception e) { Lifecycle.ShowException(e, callingRoutine, false, false); }

            // Only a missing status counts as unconfirmed here; a NAK still returns true.
            if (cmndStatus != null)
            {
                LogMsg_IfCSL(scpId, $"{(prefix != null ? prefix + ": " : "")}{callingRoutine}: CONFIRMED ConfigCommandTag-{cmdTagNo} for SCP-{scpId}");
                return true;
            }

            // The SCP list is checked again after the loop, to tell a vanished controller apart
            // from a plain timeout. Both cases stopped the wait, but only the timeout returns
            // false.
            var scpDisconnected = Lifecycle.MercuryScp.scpIdList.Locate(scpId) == null;
            if (scpDisconnected)
            {
                LogMsg_IfCSL(scpId, $"{(prefix != null ? prefix + ": " : "")}{callingRoutine}: SCP DISCONNECTED WAITING for ConfigCommandTag-{cmdTagNo} for SCP-{scpId}");
                return true;
            }

            LogMsg_IfCSL(scpId, $"{(prefix != null ? prefix + ": " : "")}{callingRoutine}: TIMED OUT WAITING for ConfigCommandTag-{cmdTagNo} for SCP-{scpId}: ({timeoutSeconds} seconds)");
            return false;
        }

        /// <summary>
        /// Waiting continues only while all four conditions hold: no status yet, not shutting down,
        /// before the cutoff, and the SCP still located. If any one fails, the wait ends.
        /// </summary>
        private static bool CmndStatusContinueToWait(short scpId, bool? CmndStatus, DateTime timeoutCutoff)
        {
            return CmndStatus == null && !Lifecycle.ShuttingDown && DateTime.UtcNow < timeoutCutoff &&
                   Lifecycle.MercuryScp.scpIdList.Locate(scpId) != null;
        }

        private void SendStatusRequest(short scpId, int acrNumber, enCfgCmnd cmd)
        {
            // The format string is requested for three values, which are filled as the SCP id, the
            // ACR number and a fixed 1.
            var cfgStatReqCmnd = string.Format(ConfigCommandFormattingString(cmd, 3), scpId, acrNumber, 1);
            SendAndTrackConfigCommand(scpId, cfgStatReqCmnd, $"Status Report Request {cmd} Sent to SCP-{scpId}: {cfgStatReqCmnd}");
        }

        /// <summary>
        /// Runs gsp_mMRO_Action for one override task and loads every returned row into dt. It
        /// returns false when the procedure's return value is nonzero; dt still holds whatever rows
        /// were loaded. Otherwise it returns true.
        /// </summary>
        private bool FetchMroActions(int overrideTaskID, out DataTable dt)
        {
            var sp = "gsp_mMRO_Action";
            dt = new DataTable();

            using (var smsConn = Lifecycle.SmsDbConnection())
            using (var cmd = Lifecycle.SmsSqlCommand(sp, smsConn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                cmd.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add("@OverrideTaskID", SqlDbType.Int).Value = overrideTaskID;
                // The reader is disposed before @ReturnValue is read, because SqlClient fills
                // return and output parameters only after the reader is closed.
                using (var reader = cmd.ExecuteReader())
                    dt.Load(reader);
                var processingResultValue = (int)cmd.Parameters["@ReturnValue"].Value;
                if (processingResultValue != 0)
                {
                    LogMsg($"Stored procedure {sp} returned value {processingResultValue}");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unpacks one MRO action row. Required columns are cast directly, so a DBNull in DeviceID,
        /// DeviceCaption, target_type or target_number throws. The ref values are overwritten only
        /// when the row supplies them, so the caller's earlier values survive otherwise. The
        /// nullable out values always return the row's raw contents.
        /// </summary>
        private bool UnpackMroActionItemRow(DataRow row, int overrideTaskID, int controllerDeviceID, out int deviceID, out string deviceCaption, out int targetType, out int targetNumber, ref int? mCmd_No_MRO, ref string action_details, ref string mComment, ref int? acrMode, out int? seconds, ref int? cfg_cmnd, out int? acrModeN, out int? mCommandN, out int? oaCommandID, out int? mCmd_No_MRON, out string action_detailsN)
        {
            deviceID = (int)row["DeviceID"];
            deviceCaption = (string)row["DeviceCaption"];
            targetType = (int)row["target_type"];
            targetNumber = (int)row["target_number"];
            acrModeN = row.IsNull("temp_acr_mode") ? (int?)null : (int?)row["temp_acr_mode"];
            mCommandN = row.IsNull("cfg_cmnd") ? (int?)null : (int?)row["cfg_cmnd"];
            oaCommandID = row.IsNull("oaCommandID") ? (int?)null : (int?)row["oaCommandID"];
            seconds = row.IsNull("seconds") ? (int?)null : (int?)row["seconds"];
            mCmd_No_MRON = row.IsNull("mCmd_No_MRO") ? (int?)null : (int?)row["mCmd_No_MRO"];
            action_detailsN = row.IsNull("action_details") ? null : (string)row["action_details"];

            // A row is rejected only when temp_acr_mode, cfg_cmnd and action_details are all null;
            // seconds and oaCommandID do not count. OverrideActionID is read only to build this
            // log line.
            if (acrModeN == null && mCommandN == null && action_detailsN == null)
            {
                var overrideActionID = (int)row["OverrideActionID"];
                LogMsg($"Unable to process MRO request (controllerDeviceID {controllerDeviceID}, overrideTaskID {overrideTaskID}, overrideActionID {overrideActionID}): query returns null temp_acr_mode and null scpCommand and null action_details");
                return false;
            }

            if (acrModeN != null)
                acrMode = acrModeN.Value;

            if (mCommandN != null)
                cfg_cmnd = mCommandN.Value;

            // mCmd_No_MRO and action_details must both be present before mCmd_No_MRO, mComment and
            // action_details are replaced. A row with only one of them leaves all three unchanged.
            if (mCmd_No_MRON != null && action_detailsN != null)
            {
                mCmd_No_MRO = mCmd_No_MRON.Value;
                mComment = row.IsNull("mComment") ? null : (string)row["mComment"];
                action_details = ColumnMerge(row, "action_details");
            }
            return true;
        }

        #region Remote Memory Storage (RMS) Processing
        /// <summary>
        /// Reads the 64-bit value in 8-byte slot valPos and reverses the bytes before conversion.
        /// On a little-endian host, this reads the stored bytes as big-endian. For example, valPos
        /// 1 takes bytes 8 to 15. If fewer than 8 bytes remain, ToInt64 throws.
        /// </summary>
        private static long Int64FromBytes(byte[] bytes, byte valPos)
        {
            return BitConverter.ToInt64(bytes.Skip(valPos * 8).Take(8).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Sends two commands in order: a 16-byte allocation, then a read request. Neither
        /// command's status is awaited here, and the read data is not returned by this method.
        /// </summary>
        private void RemoteMemoryStorageRead(short scpID)
        {
            string callingRoutine = System.Reflection.MethodBase.GetCurrentMethod().Name;

            byte SCPBlockAssignment = 16;  // two eight-byte elements: hardware map checksum, then card access checksum
            string rmsAllocationCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.RETURN_ADDITIONAL_INFORMATION, 4), scpID, SCPBlockAssignment, 0, 0);
            SendAndTrackConfigCommand(scpID, rmsAllocationCommand, $"{callingRoutine}: Remote Memory Storage (RMS) SCP-{scpID} {SCPBlockAssignment} bytes allocated: {rmsAllocationCommand}", true);

            var rmsReadCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.RETURN_ADDITIONAL_INFORMATION_RSV18, 3), scpID, 0, 1);
            SendAndTrackConfigCommand(scpID, rmsReadCommand, $"{callingRoutine}: Remote Memory Storage (RMS) SCP-{scpID} request read: {rmsReadCommand}", true);
        }

        /// <summary>
        /// The array order fixes the slot order, with the hardware map checksum in slot 0 and the
        /// card access checksum in slot 1, matching the layout noted in RemoteMemoryStorageRead.
        /// </summary>
        private void RemoteMemoryStorageWrite(short scpID, long hardwareMapCheckSum, long cardAccessCheckSum)
        {
            // Writes the two 64-bit checksums to the RM Storage cells
            RemoteMemoryStorageWrite(scpID, new long[] { hardwareMapCheckSum, cardAccessCheckSum });
        }

        /// <summary>
        /// Command-status trace lines are written only when the CmndStatusLogging setting is on,
        /// and they go through the SCP-specific LogMsg overload.
        /// </summary>
        private void LogMsg_IfCSL(short scpId, string msg)
        {
            if (Properties.Settings.Default.CmndStatusLogging)
                LogMsg(scpId, msg, true);
        }

        /// <summary>
        /// Allocates 8 bytes per array element, then writes the elements as one hex string. Each
        /// step is awaited before the next, so the write goes out only after the allocation is
        /// acknowledged or its wait ends. For {1, -1}, the size is 16 and the data is
        /// "0000000000000001FFFFFFFFFFFFFFFF". The results of AwaitCmndStatus are not checked, so a
        /// timed-out allocation is still followed by the write.
        /// </summary>
        private void RemoteMemoryStorageWrite(short scpId, long[] hash)
        {
            string callingRoutine = System.Reflection.MethodBase.GetCurrentMethod().Name;

            int SCPBlockAssignment = hash.Length * 8;

            string hashHex = "";
            // X16 pads each value to 16 uppercase hex digits. Negative values print in two's
            // complement, so each element always takes exactly 16 characters.
            foreach (var digestElement in hash)
                hashHex += string.Format("{0:X16}", digestElement);

            var cmndStatusTimeoutval = Properties.Settings.Default.RemoteMemoryStorageWriteCmndStatusTimeoutSeconds;
            // The allocation sends the block size in the second position and zeros in the other
            // data positions. The brackets: false argument changes only the shape of the format
            // string.
            var rmsAllocationCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.RETURN_ADDITIONAL_INFORMATION, 5, brackets: false), scpId, SCPBlockAssignment, 0, 0, 0);

            var rmsAllocateCommandTag = SendAndTrackConfigCommand(scpId, rmsAllocationCommand, $"Remote Memory Storage (RMS) SCP-{scpId} {SCPBlockAssignment} bytes allocated: {rmsAllocationCommand}", true);
            // Without a command tag there is nothing to wait on, so the case is logged and the
            // method goes on to the write.
            if (rmsAllocateCommandTag == null)
                LogMsg_IfCSL(scpId, $"{callingRoutine}: Unexpected situation: SendAndTrackConfigCommand for Remote Memory Storage (RMS) ALLOCATE to SCP-{scpId} returned a NULL CommandTag value");
            else
            {
                LogMsg_IfCSL(scpId, $"{callingRoutine}: SendAndTrackConfigCommand for Remote Memory Storage (RMS) ALLOCATE to SCP-{scpId} returned CommandTag value: {rmsAllocateCommandTag}");
                AwaitCmndStatus(scpId, (int)rmsAllocateCommandTag, callingRoutine, cmndStatusTimeoutval);
                LogMsg_IfCSL(scpId, $"{callingRoutine}: CmndStatus received from SCP-{scpId} for CommandTag value: {rmsAllocateCommandTag}");
            }

            // The same five-value format is reused for the write: the allocation size position is
            // 0, and the block length and hex data follow.
            rmsAllocationCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.RETURN_ADDITIONAL_INFORMATION, 5, brackets: false), scpId, 0, 0, SCPBlockAssignment, hashHex);

            var rmsWriteCommandTag = SendAndTrackConfigCommand(scpId, rmsAllocationCommand, $"Remote Memory Storage (RMS) SCP-{scpId} {SCPBlockAssignment} bytes written: {rmsAllocationCommand}", true);
            if (rmsWriteCommandTag == null)
                LogMsg_IfCSL(scpId, $"{callingRoutine}: Unexpected situation: SendAndTrackConfigCommand for Remote Memory Storage (RMS) WRITE to SCP-{scpId} returned a NULL CommandTag value");
            else
            {
                LogMsg_IfCSL(scpId, $"{callingRoutine}: SendAndTrackConfigCommand for Remote Memory Storage (RMS) WRITE to SCP-{scpId} returned CommandTag value: {rmsWriteCommandTag}");
                AwaitCmndStatus(scpId, (int)rmsWriteCommandTag, callingRoutine, cmndStatusTimeoutval);
                LogMsg_IfCSL(scpId, $"{callingRoutine}: CmndStatus received from SCP-{scpId} for CommandTag value: {rmsWriteCommandTag}");
            }
        }
        #endregion Remote Memory Storage (RMS) Processing

        /// <summary>
        /// Does nothing unless SMSSystemProcessor.ConnectedToSP is true. A flagged serial-number
        /// reset restarts reporting from index 0 and then clears the flag. An SCP with no stored
        /// transaction index uses the bool overload. Otherwise reporting resumes from the stored
        /// index.
        /// </summary>
        private void SetTransactionLogging(Int16 scpid)
        {
            if (SMSSystemProcessor.ConnectedToSP)
            { 
                if (scpIdList.SerialNoResetFlagged(scpid))
                {
                    SendTransactionLogReporting(scpid, 0);
                    scpIdList.FlagSerNumReset(scpid, false);
                }
                else
                {
                    var transSerial = scpIdList.GetTransactionLogIndex(scpid);

                    if (transSerial == null)
                        SendTransactionLogReporting(scpid, true);
                    else
                        SendTransactionLogReporting(scpid, (int)transSerial);
                }
            }
        }

        /// <summary>
        /// Builds a new transaction reply that copies the channel, controller device and local time
        /// from rpyObject, which is left unchanged. The tran_code carries the comm state, and the
        /// time is whole seconds since 1970 taken from UtcNow. If an exception is caught, the
        /// partly built message is still returned.
        /// </summary>
        private SCPReplyMessagePlus SCPCommStateChangeAsTrans(SCPReplyMessagePlus rpyObject, enSCPComm commState)
        {
            if (Lifecycle.LogEventsAndUpdates)
                LogReplyMessageXML(rpyObject, "SCPCommStateChange: ");

            var epochDT = new DateTime(1970, 1, 1);
            var newRM = new SCPReplyMessagePlus(rpyObject.ChannelNo, rpyObject.ContDeviceID, rpyObject.LocalTime);
            try
            {
                newRM.SetMessageIdandType(rpyObject.SCPId, SCPDLL.SCPD_REPLY_TRAN);
                newRM.tran = new SCPReplyMessage.SCPReplyTransaction
                {
                    time = (int)(DateTime.UtcNow.Subtract(epochDT).TotalSeconds),
                    tran_type = TranTypeMcimOriginated,
                    tran_code = (short)commState
                };
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method SCPCommStateChangeAsTrans", false, false); }

            if (Lifecycle.LogEventsAndUpdates)
                LogReplyMessageXML(newRM, "   2040    AsTrans: ");

            return newRM;
        }

        /// <summary>
        /// Follows the same pattern as SCPCommStateChangeAsTrans, but the transaction type and code
        /// are fixed numbers rather than values derived from the input.
        /// </summary>
        private SCPReplyMessagePlus SCPOemViolationAsTrans(SCPReplyMessagePlus rpyObject)
        {
            if (Lifecycle.LogEventsAndUpdates)
                LogReplyMessageXML(rpyObject, "SCPOemViolation: ");

            var epochDT = new DateTime(1970, 1, 1);
            var newRM = new SCPReplyMessagePlus(rpyObject.ChannelNo, rpyObject.ContDeviceID, rpyObject.LocalTime);
            try
            {
                newRM.SetMessageIdandType(rpyObject.SCPId, 7 /* TRAN message type */);
                newRM.tran = new SCPReplyMessage.SCPReplyTransaction
                {
                    time = (int)(DateTime.UtcNow.Subtract(epochDT).TotalSeconds),
                    tran_type = 2,
                    tran_code = 3
                };
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method SCPOemViolationAsTrans: ", false, false); }

            if (Lifecycle.LogEventsAndUpdates)
                LogReplyMessageXML(newRM, "  2065  AsTrans: ");

            return newRM;
        }

        /// <summary>
        /// Builds the MAC address text from mac_addr elements 5 down to 0, so the bytes appear in
        /// reverse index order. For example, elements 11,22,33,44,55,66 (hex) give
        /// "66-55-44-33-22-11". The mask keeps only the low eight bits, so each part is two hex
        /// digits. The method returns an empty string when IPInfo finds no match.
        /// </summary>
        private static string ResolveIPAddr(SCPReplyMessage rpyObject)
        {
            var ip = "";
            var scpMacAddr = "";
            for (var b = 5; b >= 0; b--)
            {
                // format must include leading hyphen, to be removed later
                scpMacAddr += string.Format("-{0:X2}", rpyObject.id.mac_addr[b] & 0xFF);
            }
            scpMacAddr = scpMacAddr.Remove(0, 1);                                   // delete leading hyphen

            IPInfo ipinfo = IPInfo.GetIPInfo(scpMacAddr);
            if (ipinfo != null)
                ip = ipinfo.IPAddress;

            return ip;
        }

        /// <summary>
        /// Converts a reply to XML by serializing it to JSON and then turning that JSON into XML
        /// under the root SCPReplyMessage. On any exception, it returns the empty XDocument created
        /// at the start.
        /// </summary>
        private XDocument ToXmlDocument(SCPReplyMessage rpyObject)
        {
            string decOctStr = "";
            var xDocument = new XDocument();
            try
            {
                bool isAccessGranted = (rpyObject.ReplyType == SCPDLL.SCPD_REPLY_TRAN) && (rpyObject.tran != null) && (rpyObject.tran.tran_type == 29);
                string jsonText = JsonConvert.SerializeObject(rpyObject, Newtonsoft.Json.Formatting.Indented);
                // For tran_type 29 transactions, the floors array is replaced by a comma-separated
                // list of its values before conversion. For example, {1,0,4} becomes "1,0,4".
                if (isAccessGranted)
                {
                    var csFloors = string.Join(",", rpyObject.tran.elev_access.floors);
                    JObject o = JObject.Parse(jsonText);
                    var elAccess = (JObject)o["tran"]["elev_access"];
                    elAccess["floors"] = csFloors;
                    jsonText = o.ToString();
                }

                // NUL character references are removed before parsing, because XML 1.0 does not
                // allow them and XDocument.Parse would throw.
                xDocument = XDocument.Parse(JsonConvert.DeserializeXmlNode(jsonText, "SCPReplyMessage").OuterXml.Replace("&#x0;", decOctStr));

                // The flag passed to Cleanup is computed only when tran exists, from source_type
                // and tran_type.
                bool isManLoginOrLogout = (rpyObject.tran != null) && (rpyObject.tran.source_type == 9) && (rpyObject.tran.tran_type == 8);
                XmlCleanUp.XmlCleanup.Cleanup(xDocument, isManLoginOrLogout); // True means isManLoginOrLogout
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method ToXmlDocument: ", false, false); }

            return xDocument;
        }

        /// <summary>
        /// Goes from XDocument to XmlDocument to indented JSON, then collapses every whitespace run
        /// to one space and removes double quotes, so the whole message logs on one line. For
        /// example, {\n  "a": "b"\n} becomes { a: b }. Failures are reported and not rethrown.
        /// </summary>
        private void LogReplyMessageXML(SCPReplyMessagePlus rm, string prefix = "")
        {
            var xmlDocRM = new XmlDocument();
            try
            {
                using (var reader = ToXmlDocument(rm).CreateReader())
                    xmlDocRM.Load(reader);

                var jsonxml = JsonConvert.SerializeXmlNode(xmlDocRM, Newtonsoft.Json.Formatting.Indented);
                jsonxml = Regex.Replace(jsonxml, @"\s+", " ");
                LogMsg((short)rm.SCPId, prefix + jsonxml.Replace("\"", ""), true);
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method LogReplyMessageXML", false, false); }
        }

        private void EnqueuePreDBTran(SCPReplyMessagePlus rpyObj)
        {
            var callingMethod = MethodBase.GetCurrentMethod().Name;
            // The message is queued before the serial number is recorded and before throttling is
            // checked, so the pipeline count includes this message.
            PreDBTranQueue.Enqueue(rpyObj);
            if (rpyObj.tran != null)
                scpIdList.SetTransactionLogIndex((Int16)rpyObj.SCPId, rpyObj.tran.ser_num, true);
            CheckIfThrottlingShouldChange(callingMethod);
        }

        /// <summary>
        /// Returns true only for a transaction whose time is more than
        /// DeferredReplyMessageCutoffSeconds in the past. With a cutoff of 600, a transaction
        /// stamped 700 seconds ago returns true and one stamped 500 seconds ago returns false. Any
        /// message without tran returns false.
        /// </summary>
        private bool JustStoreIt(SCPReplyMessagePlus rpyObj)
        {
            bool isTranAndMoreThanTenMinutesOld = false;  // if not a transaction, just store the object

            var actNow = DateTime.UtcNow;
            if (rpyObj.tran != null)
            {
                var actTime = TranTimeUtc(rpyObj);
                isTranAndMoreThanTenMinutesOld = actNow > actTime.AddSeconds(Properties.Settings.Default.DeferredReplyMessageCutoffSeconds);
            }

            return isTranAndMoreThanTenMinutesOld;
        }

        /// <summary>
        /// Stores one message at once on its own connection, bypassing PreDBTranQueue. A
        /// SqlException is reported, and the message is neither retried nor queued.
        /// </summary>
        private void JustStoreDoNotQueue(SCPReplyMessagePlus _replyMessage)
        {
            using (var smsDB = Lifecycle.SmsDbConnection())  // this gets closed automatically - 'using smsDB' takes care of it
            {
                try
                {

                    var callingMethod = "Deferred - skipped the queue";
                    string errorMessage;
                    StoreAndDigestTran(smsDB, _replyMessage, callingMethod, out errorMessage);
                    if (errorMessage != "")
                        LogMsg((short)_replyMessage.SCPId, callingMethod + " ErrorMessage: " + errorMessage, true);
                }
                catch (SqlException sqlException)
                {
                    Lifecycle.ShowException(sqlException, "ProcessPreDBTranQueue() ", false, false);
                }
            }
        }

        public void CheckIfThrottlingShouldChange(string via)
        {
            // Accounts for changing the setting but actually adding it to the queue before it checks queue status 
            // This way the correct status is always enforced.
            // This does require recounting, but it is unlikely to recount except in some busy situations when
            // ReplyMessages are entering very quick.

            // Depending on the rate of change queued vs. dequeued, this counter thing might result in too many calls or vice versa, but should
            // be sufficient to produce expected throttling results.

            long rmInPipeline = CountOfReplyMessagesInPipeline();

            // The check has hysteresis: throttling switches on when the count reaches the ceiling
            // and off only when it falls to the threshold. Between the two, the state is
            // unchanged. With a ceiling of 1000 and a threshold of 200, a count of 1000 enables
            // it, 500 keeps the current state, and 200 disables it.
            long queueCeiling;
            long queueThreshold;
            GetTransactionLoggingBoundaries(out queueCeiling, out queueThreshold);

            // The state is captured before any change, so the counter below can tell whether this
            // call switched it.
            bool wasThrottled = Lifecycle.TransactionLogReportingThrottled;

            if (Lifecycle.TransactionLogReportingThrottled)
            {
                if (rmInPipeline <= queueThreshold)
                {
                    Lifecycle.TransactionLogReportingThrottled = false;
                    LogMsg($"TransactionLogReportingThrottled Disabled  {queueThreshold} < {rmInPipeline} < {queueCeiling} via {via}");
                }
            }
            else if (rmInPipeline >= queueCeiling)
            {
                Lifecycle.TransactionLogReportingThrottled = true;
                LogMsg($"TransactionLogReportingThrottled Enabled  {queueThreshold} < {rmInPipeline} < {queueCeiling} via {via}");
            }

            // If throttling changed since last check, or every 10th check, then log it. This obscures the constant logging that occasionally
            // occurs in busy situations with multiple SCP's checking in constantly making the logs messy.
            if (wasThrottled == Lifecycle.TransactionLogReportingThrottled)
            {
                // The counter advances only on calls that leave the state unchanged. The tenth
                // such call logs the boundaries and resets the count to 0.
                citscCounter++;
                if (citscCounter > 9)
                {
                    LogMsg($"{queueThreshold} < {rmInPipeline} < {queueCeiling} via {via}");
                    citscCounter = 0;
                }
            }
        }

        private int CountOfReplyMessagesInPipeline()
        {
            // The pipeline count sums the DB-bound queue and both raw reply-message queues, so a
            // backlog in any of them counts toward throttling.
            return PreDBTranQueue.Count + ScpRmPriorityQueue.Count + ScpRmRegularQueue.Count;
        }
        #endregion SCPReply Methods

        #region Asynchronously
        /// <summary>
        /// Awaiting the task inside async void lets a fault or cancellation reach ShowException,
        /// since no caller can await this method. Cancellation surfaces as an exception and is
        /// caught by the same handler.
        /// </summary>
        public static async void AsynchronouslyProcessSocketListener(Task myTask)
        {
            try
            {
                await myTask;
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method AsynchronouslyProcessSocketListener. ListenerService task has faulted or been canceled.", true, true); }
        }

        public static async void AsynchronouslyProcessPreDBTranQueue(Task myTask)
        {
            try
            {
                await myTask;
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method AsynchronouslyProcessPreDBTranQueue. ProcessPreDBTranQueue task has faulted or been canceled.", true, true); }
        }

        public static async void AsynchronouslyProcessRawReplyMessageQueues(Task myTask)
        {
            try
            {
                // Starts SMSSystemProcessor.ProcessNewReplyMessages on a new task and awaits it,
                // so a fault or cancellation is reported here.
                await System.Threading.Tasks.Task.Factory.StartNew(SMSSystemProcessor.ProcessNewReplyMessages);
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method AsynchronouslyProcessRawReplyMessageQueues. ProcessNewReplyMessages task has faulted or been canceled.", true, true); }
        }

        public static async void AsynchronouslyDigestDeferredReplyMessages(Task myTask)
        {
            try
            {
                await myTask;
            }
            catch (Exception e) { Lifecycle.ShowException(e, "Method AsynchronouslyDigestDeferredReplyMessages. ProcessDeferredReplyMessagesToDigest task has faulted or been canceled.", true, true); }
        }
        #endregion Asynchronously
        /// <summary>
        /// Runs until shutdown. Each pass drains PreDBTranQueue while the database is connected and
        /// no SqlException has occurred, then sleeps 100 ms. Items are processed head-first: a
        /// message stays queued after a SqlException and is retried on a later pass. A message that
        /// StoreAndDigestTran rejects is logged and dropped.
        /// </summary>
        public void ProcessPreDBTranQueue()
        {
            bool appendLogging = false; // switch for troubleshooting only

            if (appendLogging) Lifecycle.AppendLog("ProcessPreDBTranQueue() BEGIN", false);
            try
            {
                do
                {
                    bool dbLost = false;    // Loss of connection to DB
                    bool storeDigest = false;

                    string errorMessage = null;
                    string errorCaller = "";
                    SCPReplyMessagePlus _replyMessage;
                    while (SMSSystemProcessor.ConnectedToDB && !PreDBTranQueue.IsEmpty && !dbLost)  // while connected to DB && The queue contains items && the db is not lost
                    {
                        if (appendLogging) Lifecycle.AppendLog($"ProcessPreDBTranQueue() INNER LOOP - SMSSystemProcessor.ConnectedToDB = {SMSSystemProcessor.ConnectedToDB}, PreDBTranQueue.Count = {PreDBTranQueue.Count.ToString()}, dbLost = {dbLost} ", false);

                        // The message is only peeked here, so it stays at the head of the queue if
                        // the store throws and dbLost ends this pass.
                        PreDBTranQueue.TryPeek(out _replyMessage);      // peek only, for ser num within lines below
                        // For tran_type 29 messages, the 16 floor bytes are logged in binary,
                        // eight digits each and separated by colons. For example, a byte of 5
                        // prints as 00000101.
                        if ((_replyMessage.ReplyType == SCPDLL.SCPD_REPLY_TRAN) && (_replyMessage.tran.tran_type == 29))
                        {
                            string csFloors = "";
                            for (int i = 0; i <= 15; i++)
                            {
                                byte bFloor = _replyMessage.tran.elev_access.floors[i];
                                string sfloorFormat = Convert.ToString(bFloor, 2).PadLeft(8, '0');
                                csFloors += $"{sfloorFormat}{(i < 15 ? ":" : "")}";
                            }
                            LogMsg((Int16)_replyMessage.SCPId, $"Elevator Floor Relays Energized & Relaxed: {csFloors}", true);
                        }
                        using (var smsDB = Lifecycle.SmsDbConnection())  // this gets closed automatically - 'using smsDB' takes care of it
                        {
                            try
                            {
                                errorCaller = "";                                                  // declared and initialized above
                                storeDigest = StoreAndDigestTran(smsDB, _replyMessage, errorCaller, out errorMessage);
                            }
                            catch (SqlException sqlException)
                            {
                                Lifecycle.ShowException(sqlException, "ProcessPreDBTranQueue() ", false, false);
                                storeDigest = false;
                                dbLost = true; // ends while loop
                            }
                        }
                        // The message is removed only after a successful store, or after a
                        // rejection that did not lose the database connection.
                        if (storeDigest)
                        {
                            PreDBTranQueue.TryDequeue(out _replyMessage);   // dequeue the first item into _replyMessage
                            if (appendLogging) Lifecycle.AppendLog("PreDBTranQueue.TryDequeue()", false);
                        }
                        else
                        {
                            Lifecycle.AppendLog($"ReplyMessage SCP-{_replyMessage.SCPId} ser_num {_replyMessage.tran?.ser_num} failed to be digested: {errorMessage}", false);
                            if (!dbLost) PreDBTranQueue.TryDequeue(out _replyMessage);   // rejected by the database: not retried
                        }
                        // Throttling is rechecked after every item, so it can switch off as the
                        // queue drains rather than only when new messages arrive.
                        CheckIfThrottlingShouldChange("ProcessPreDBTranQueue - MID");
                    }
                    // Items left after the inner loop are counted and logged, for example after a
                    // lost connection. A count of 1 logs "1 DB-Bound ReplyMessage remains" and 3
                    // logs "3 DB-Bound ReplyMessages remain".
                    if (!PreDBTranQueue.IsEmpty)
                    {
                        int iCountDown = PreDBTranQueue.Count;
                        Lifecycle.AppendLog($"{iCountDown} DB-Bound ReplyMessage{(iCountDown > 1 ? "s" : "")} remain{(iCountDown > 1 ? "" : "s")} in queue", false);
                    }
                    // The pause keeps the outer loop from spinning while the queue is empty or the
                    // database is unavailable.
                    System.Threading.Thread.Sleep(100);

                } while (!Lifecycle.ShuttingDown);

                if (appendLogging) Lifecycle.AppendLog("ProcessPreDBTranQueue() PreDBTranTaskShutDown = true", false);
            }
            catch (Exception e) { Lifecycle.ShowException(e, "ProcessPreDBTranQueue()", false, true); }
            finally
            {
                if (appendLogging) Lifecycle.AppendLog("ProcessPreDBTranQueue() END", false);
            }
        }
        /// <summary>
        /// Both limits are read from settings on every call; the ceiling turns throttling on and
        /// the threshold turns it off.
        /// </summary>
        private static void GetTransactionLoggingBoundaries(out long ceiling, out long threshold)
        {
            ceiling = Properties.Settings.Default.PreDBTranQueueItemsCeiling;
            threshold = Properties.Settings.Default.PreDBTranQueueItemsThreshold;
        }

        /// <summary>
        /// Empties PreDBTranQueue with TryDequeue, logging each message as not stored or digested.
        /// The loop ends when TryDequeue finds the queue empty.
        /// </summary>
        public void LogAbandonedDBBoundReplyMessageQueue()
        {
            string callingMethod = MethodBase.GetCurrentMethod().Name;
            SCPReplyMessagePlus newRM;
            while (PreDBTranQueue.TryDequeue(out newRM))
            {
                LogMercuryInterpretation(newRM, callingMethod + " - Not stored in SMS DB or Digested: ");
            }
        }
    }
}
