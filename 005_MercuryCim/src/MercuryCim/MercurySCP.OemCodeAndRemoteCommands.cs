/*
 * Runs controller-side chores for SCPs and their SIO boards: spotting SIO connect transactions,
 * ping timer work, licensed OEM code conversion, a keyed cache of the latest status replies, and
 * database logging through stored procedures. Remote command text is split on '!'. Each piece goes
 * either to the MRO handler or to the status request handler. The MRO handler looks up override
 * actions in the database and sends each row out as a config command, an advanced ACR action, an
 * MRO message or a temporary ACR mode. The status request handler can first strip an HTTP GET
 * wrapper. Per-SCP state lives in the DataSets returned by scpIdList.Dset, and OEM license file
 * updates are serialized under OemCodeLicenseLock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Mercury.ScpdNet.Wrapper;
using MercuryOemCodeConversion;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using nsoftware.IPWorksEncrypt;
using static MercuryCim.ScpIdList;

namespace MercuryCim
{
    /// <summary>
    /// Defines objects and processes associated with the Mercury SCP(s).
    /// </summary>
    public partial class MercurySCP
    {
        #region private functions

        /// <summary>
        /// Returns true only for a transaction reply with source_type 4, tran_type 2 and tran_code
        /// 3 or 5. A null reply or a null tran gives false.
        /// </summary>
        static bool SioJustConnected(SCPReplyMessagePlus rpyObject)
        {
            if (rpyObject != null && rpyObject.tran != null && (rpyObject.tran.source_type == 4 && rpyObject.tran.tran_type == 2 &&
              (rpyObject.tran.tran_code == 5 || rpyObject.tran.tran_code == 3)))
                return true;
            return false;
        }



        /// <summary>
        /// Resolves the protocol in two lookups. The SIO row matching SioNo gives SioPortNo, and
        /// the SIO port row with that number supplies its Protocol column. The result stays 0
        /// unless both rows are found.
        /// </summary>
        private int SioPortProtocol(short scpId, short sio_number)
        {
            int protocol = 0;

            DataRow sioRow = scpIdList.Dset(scpId).Tables[tnSIO].Select($"SioNo = {sio_number}").First();
            if (sioRow != null)
            {
                int sioPortNo = (int)sioRow["SioPortNo"];
                DataRow sioPortRow = scpIdList.Dset(scpId).Tables[tnSIOPort].Select($"SioPortNo = {sioPortNo}").First();
                if (sioPortRow != null)
                {
                    protocol = (int)sioPortRow["Protocol"];
                }
            }
            return protocol;
        }

        /// <summary>
        /// Elapsed handler for the per-SCP ping timer. The SCP id travels on the TimerWithScpid
        /// sender. The handler requests transaction log reporting, sends the SCP time, and then
        /// asks scpIdList to reset that SCP's ping timer.
        /// </summary>
        private void ScpPingTimer(System.Object sender, ElapsedEventArgs e)
        {
            string me = System.Reflection.MethodBase.GetCurrentMethod().Name;
            short scpId = (sender as TimerWithScpid).ScpId;

            LogMsg(scpId, $"{me}: SCP-{scpId}", true, false); //log the start of processing for the Id

            SendTransactionLogReporting(scpId, true);
            SendScpTime(scpId);

            scpIdList.ResetScpPingTimer(scpId);
        }


        /// <summary>
        /// Records a finished flash through gsp_InsertFlashHistory, passing the SMS device id, the
        /// firmware filename from scpIdList and the result text "Complete". The device must have an
        /// SMS device id, because .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        private void InsertFlashHistory(MercuryUniqueDeviceIdentifier mudi)
        {
            string sp = "gsp_InsertFlashHistory";
            using (SqlConnection myConnection = Lifecycle.SmsDbConnection())
            {
                using (SqlCommand myCommand = Lifecycle.SmsSqlCommand(sp, myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;

                    int smsDeviceId = scpIdList.SmsDeviceID(mudi).Value;
                    string firmwareFile = scpIdList.GetScpFirmwareFilename(mudi);

                    myCommand.Parameters.Add("@id", SqlDbType.Int).Value = smsDeviceId;
                    myCommand.Parameters.Add("@fn", SqlDbType.NVarChar, 255).Value = firmwareFile;
                    myCommand.Parameters.Add("@ar", SqlDbType.NVarChar, 4000).Value = "Complete";

                    myCommand.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Enables the one SIO and waits for that command's status, then tries the OEM conversion.
        /// If the conversion is refused, the SIO is disabled. The finally block calls
        /// FinishScpAsync even when a step throws. The previouslyConverted result is not used here.
        /// </summary>
        public void AttemptSioOemCodeConversion(short scpId, short sio_number, short oemCode, short productID, uint serialNumber)
        {
            try
            {
                LogMsg(scpId, $"SCP-{scpId} SIO-{sio_number} pre OEM Code Conversion: Enabling SIO communication and then Sending 330 command", true, false);

                bool previouslyConverted;

                DataRow[] sioRows = scpIdList.Dset(scpId).Tables[tnSIO].Select($"SioNo = {sio_number}");
                // Only the rows for this SioNo are copied into the table that is sent. The
                // returned tag identifies the command whose status is awaited next.
                int tag = HWMapSendSioPanels(scpId, sioRows.CopyToDataTable(), true).Value;
                AwaitCmndStatus(scpId, tag, null, 15); //needs to complete before sending the 330, otherwise the 330 may kick off an SCP reset before the SIO has been enabled.

                if (!OemCodeConversionSucceeded(scpId, sio_number, productID, serialNumber, oemCode, out previouslyConverted))
                {
                    DisableSIODueToAlienOemCode(scpId, sio_number);
                }

            }
            finally { FinishScpAsync(scpId); }
        }


        /// <summary>
        /// The low three bits select one state text; a value of 7 selects none. Bits 0x08 to 0x80
        /// each append a flag text. For example, 0x19 gives 0x19 &amp; 0x07 = 1 (" (1) active"),
        /// and then adds the 0x08 off-line text and the 0x10 mask text.
        /// </summary>
        private static string MonitorPointContactInterpretation(short mpStatus)
        {
            string interp = string.Empty;

            switch (mpStatus & 0x07)
            {
                case 0:
                    interp = " (0) inactive"; break;
                case 1:
                    interp = " (1) active"; break;
                case 2:
                    interp = " (2) supervisory fault codes: ground"; break;
                case 3:
                    interp = " (3) supervisory fault codes: short"; break;
                case 4:
                    interp = " (4) supervisory fault codes: open"; break;
                case 5:
                    interp = " (5) supervisory fault codes: foreign voltage"; break;
                case 6:
                    interp = " (6) supervisory fault codes: non-settling"; break;
                default:
                    break;
            }
            if ((mpStatus & 0x08) == 0x08)
                interp += " 0x08 - off-line: comm to the input point is not valid";
            if ((mpStatus & 0x10) == 0x10)
                interp += " 0x10 - mask flag: set if the Monitor Point is MASK-ed";
            if ((mpStatus & 0x20) == 0x20)
                interp += " 0x20 - local mask flag: entry or exit delay in progress";
            if ((mpStatus & 0x40) == 0x40)
                interp += " 0x40 - entry delay in progress";
            if ((mpStatus & 0x80) == 0x80)
                interp += " 0x80 - not attached (the Monitor Point is not linked to an Input)";
            return interp;
        }

        void AddReplyMessageToStatusDictionary(SCPReplyMessagePlus rpyObject)
        {
            // The entity number comes from a different field for each reply type. Any reply type
            // not listed throws, so only these six kinds are cached.
            enSCPReplyType rType = (enSCPReplyType)rpyObject.ReplyType;
            int entityNumber;
            switch (rType)
            {
                case enSCPReplyType.SIO_STATUS:
                    entityNumber = rpyObject.sts_sio.number;
                    break;
                case enSCPReplyType.ACR_STATUS:
                    entityNumber = rpyObject.sts_acr.number;
                    break;
                case enSCPReplyType.SCP:
                    entityNumber = rpyObject.SCPId;
                    break;
                case enSCPReplyType.MONITOR_POINT_STATUS:
                    entityNumber = rpyObject.sts_mp.first;
                    break;
                case enSCPReplyType.CONTROL_POINT_STATUS:
                    entityNumber = rpyObject.sts_cp.first;
                    break;
                case enSCPReplyType.ELEVATOR_RELAY_INFO:
                    entityNumber = rpyObject.elev_relay_info.acr_number;
                    break;
                default:
                    throw new Exception($"AddReplyMessageToStatusDictionary unable to resolve entityNumber for ReplyType {rType.ToString()}");
            }

            // The key is controller device id, reply type and entity number. So each SIO, ACR,
            // point group or SCP keeps its own slot.
            SCPReplyMessageKey key = new SCPReplyMessageKey((int)rpyObject.ContDeviceID, rType, entityNumber);

            LogMsg((short)rpyObject.SCPId, key.ToString(), true, false);

            SCPReplyMessagePlus removed;
            // The old entry is removed before the add so that the dictionary holds the newest
            // reply for each key.
            StatusResponseDict.TryRemove(key, out removed);
            StatusResponseDict.TryAdd(key, rpyObject);
        }

        /// <summary>
        /// A null sio_number converts the SCP itself; a value converts that SIO. The method returns
        /// false only when the license file is missing, or when a not-yet-converted device meets an
        /// expired or exhausted license. Otherwise it sends the code, starts a follow-up task,
        /// updates the license file and returns true. The lock serializes reading, changing and
        /// saving the license file.
        /// </summary>
        private bool OemCodeConversionSucceeded(short scpId, short? sio_number, short deviceID, uint serialNumber, short wrongOemCode, out bool previouslyConverted)
        {
            previouslyConverted = false;

            lock (OemCodeLicenseLock)
            {
                const string source = "OEM Code Conversion";
                string logPrefix = source + ": ";

                Action uAcr = null;
                Action uSio = null;


                OemCodeConversionRules licenseFile = null;
                if (File.Exists(scpIdList.OemCodeConversionLicenseFilename))
                {
                    licenseFile = new OemCodeConversionRules(scpIdList.OemCodeConversionLicenseFilename);
                }
                else
                {
                    LogMsg(scpId, $"{logPrefix}Unable to locate OEM Code Conversion License file {scpIdList.OemCodeConversionLicenseFilename}", true, false);
                    return false;
                }

                string sFilter = $"ProductID = {deviceID} AND SerialNumber = {serialNumber} AND ArgValue = {scpIdList.OemCodeToUse}";
                // A device counts as previously converted when a detail row already has the same
                // ProductID and SerialNumber and the current target code as ArgValue. Such a
                // device skips the expiry and count checks below.
                previouslyConverted = licenseFile.Details.Select(sFilter).Count() > 0;

                if (!previouslyConverted)
                {
                    // The license is valid for DaysFileValid days after FileGeneratedOn. For
                    // example, a 30-day file refuses new devices once local time passes generation
                    // time plus 30 days.
                    DateTime expiry = licenseFile.FileGeneratedOn.AddDays(licenseFile.DaysFileValid);
                    if (DateTime.Now > expiry)
                    {
                        LogMsg(scpId, $"{logPrefix}Unable to convert OEM Code - Oem Code Conversion license file {scpIdList.OemCodeConversionLicenseFilename}, expired {expiry}", true, false);
                        return false;
                    }
                    // Converted counts the licenses already used. With 10 used out of 10
                    // permitted, a new device is refused.
                    if (licenseFile.Converted >= licenseFile.Permitted)
                    {
                        LogMsg(scpId, $"{logPrefix}Unable to convert OEM Code - no Oem Code Conversion licenses remain. {scpIdList.OemCodeConversionLicenseFilename}, {licenseFile.Converted}/{licenseFile.Permitted}", true, false);
                        return false;
                    }
                }
                string msg1 = $"DeviceID={deviceID}, serialNumber={serialNumber}, (current) wrongOemCode={wrongOemCode}";
                LogMsg(scpId, logPrefix + msg1, true, true);


                // The SCP and SIO cases differ in both the argument type code and the command auth
                // code taken from scpIdList.
                short argType = sio_number == null ? ScpIdList.oemScpTypeCode : ScpIdList.oemSioTypeCode;
                long argValue = scpIdList.OemCodeToUse;
                uint cmndAuthCode = sio_number == null ? scpIdList.OemScpCmdAuthCode : scpIdList.OemSioCmdAuthCode;
                string msg2 = $"argType={argType}, argValue (desired OEM Code)={argValue}, cmndAuthCode={cmndAuthCode}";
                LogMsg(scpId, logPrefix + msg2, true, true);

                // The auth code is computed from the target type, the desired OEM code, the
                // command auth code, the product id and the serial number.
                uint authCodeUintFromSCPDLL = (uint)Mercury.ScpdNet.Wrapper.SCPDLL.scpMakeAuthCode(argType, argValue, cmndAuthCode, deviceID, serialNumber);

                int authCodeToSend = (int)((int)authCodeUintFromSCPDLL <= int.MaxValue ? authCodeUintFromSCPDLL : int.MaxValue - authCodeUintFromSCPDLL);

                string msg3 = $"authCodeUintFromSCPDLL={authCodeUintFromSCPDLL}, authCodeToSend={authCodeToSend}";
                LogMsg(scpId, logPrefix + msg3, true, true);


                // Returns log text and the tag of the sent command. The background tasks below
                // wait on that tag.
                string msg4 = SendNewOemCodeDirect(scpId, argType, sio_number, authCodeToSend, out var cmdTagNo);
                LogMsg(scpId, logPrefix + msg4, true, true);

                // The follow-ups run through Task.Run, so the lock is not held while they wait.
                // For an SCP, a reset follows only when the SCP has an SMS device id. For an SIO,
                // it is flagged as converted and then has its communication disabled and
                // re-enabled.
                if (sio_number == null)
                {
                    if (scpIdList.HasSmsDeviceID(scpId))
                    {
                        uAcr = () => { AwaitCmndStatusThenSendScpReset(scpId, cmdTagNo, $"OEM Code Conversion from {wrongOemCode} to {scpIdList.OemCodeToUse}"); };
                        Task.Run(uAcr);
                    }
                }
                else
                {
                    OemCodeFlagAsConverted(scpId, sio_number.Value);

                    if (uSio == null)
                    {
                        uSio = () => { AwaitCmndStatusThenSendSioCommDisableAndEnable(scpId, sio_number.Value, cmdTagNo, logPrefix); };
                    }
                    Task.Run(uSio);
                }

                // Only the first conversion of a given product, serial and target code uses up a
                // license.
                if (!previouslyConverted)
                {
                    licenseFile.Converted++;
                }
                else
                {
                    LogMsg(scpId, logPrefix + "Previously converted, so no license decrement", true, true);
                }

                // Every conversion, repeats included, adds a detail row. Later previouslyConverted
                // lookups match against these rows.
                DataRow licenseEntry = licenseFile.Details.NewRow();
                licenseEntry["DateStamp"] = DateTime.Now;
                licenseEntry["ProductID"] = deviceID;
                licenseEntry["SerialNumber"] = serialNumber;
                licenseEntry["PriorOemCode"] = wrongOemCode;

                licenseEntry["ArgType"] = argType; //short - SIO or SCP
                licenseEntry["ArgValue"] = argValue; //long - value requested
                licenseEntry["CmndAuthCode"] = cmndAuthCode;

                licenseEntry["AuthCodeUINT"] = authCodeUintFromSCPDLL; //uint -- raw from SCPDLL.scpMakeAuthCode
                licenseEntry["AuthCodeSent"] = authCodeToSend; //int -- converted to Int from SCPDLL.scpMakeAuthCode and sent to SCP

                licenseFile.Details.Rows.Add(licenseEntry);

                // Saving under the same filename keeps the new count and history for the next
                // call.
                licenseFile.Save(scpIdList.OemCodeConversionLicenseFilename);


                //log to SMS DB exception table
                string mvpTemplate1 = $"{msg1}, {msg2}, {msg3}, {msg4}"; //extended info
                // The final argument is the daysToPurge value for the stored exception row.
                WriteLogLinesToSMSDBExceptionTable("Authentic Mercury mCIM", source, mvpTemplate1, 366);
            }

            return true;
        }

        /// <summary>
        /// Sets the converted flag on this SIO's row. OemCodeWasRecentlyConverted reads the flag,
        /// and OemCodeClearConversionFlags resets it for a whole SCP.
        /// </summary>
        private void OemCodeFlagAsConverted(short scpId, short sio_number)
        {
            DataRow sioRow = scpIdList.Dset(scpId).Tables[tnSIO].Select($"SioNo = {sio_number}").First();
            sioRow[oemCodeConvertedFlagColName] = true;
            LogMsg(scpId, $"OEM Code Conversion: SCP-{scpId}: SIO-{sio_number} {oemCodeConvertedFlagColName} SET", true, false);
        }

        /// <summary>
        /// Returns the SIO row's converted flag and logs only when it is set. The column must hold
        /// a bool for the cast to work.
        /// </summary>
        private bool OemCodeWasRecentlyConverted(short scpId, short sio_number)
        {
            DataRow sioRow = scpIdList.Dset(scpId).Tables[tnSIO].Select($"SioNo = {sio_number}").First();
            bool status = (bool)sioRow[oemCodeConvertedFlagColName];
            if (status)
                LogMsg(scpId, $"OEM Code Conversion: SCP-{scpId}: SIO-{sio_number} {oemCodeConvertedFlagColName} = {status}", true, false);
            return status;
        }

        /// <summary>
        /// Clear OemCodeConverted flag from all SIOs on a given SCP.
        /// </summary>
        /// <param name="scpId">The SCP ID whose SIOs need the flag clearing.</param>
        private void OemCodeClearConversionFlags(short scpId)
        {
            string me = System.Reflection.MethodBase.GetCurrentMethod().Name;
            if (Lifecycle.LogRowsForDebugPurposes)
            {
                LogRows(scpId, me + " SIOs: ", scpIdList.Dset(scpId).Tables[tnSIO]);
            }

            // Only flags that are set are cleared, and each one is logged. An exception is shown
            // rather than rethrown, so rows after a failing one may stay set.
            if (scpIdList.Dset(scpId) != null)
            {
                try
                {
                    foreach (DataRow row in scpIdList.Dset(scpId).Tables[tnSIO].Rows)
                    {
                        if ((bool)row[oemCodeConvertedFlagColName])
                        {
                            row[oemCodeConvertedFlagColName] = false;
                            LogMsg(scpId, $"OEM Code Conversion: SCP-{scpId}: SIO-{row["SioNo"]} {oemCodeConvertedFlagColName} CLEARED", true, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Lifecycle.ShowException(ex, $"{me}: OEM Code Conversion: SCP-{scpId}", false, false);
                }
            }
        }


        /// <summary>
        /// Calls gsp_InsertException and returns the new row id from the output parameter. The
        /// category is limited to 128 characters, the message to 255 and the extended info to 4000.
        /// A nonzero return value is logged but not thrown.
        /// </summary>
        int WriteLogLinesToSMSDBExceptionTable(string category, string errorMessage, string extendedInfo, int daysToPurge)
        {
            string sp = "gsp_InsertException";
            int exceptionID = 0;

            using (SqlConnection myConnection = Lifecycle.SmsDbConnection())
            {
                using (SqlCommand myCommand = Lifecycle.SmsSqlCommand(sp, myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.Add("@ReturnValue", SqlDbType.Int);
                    myCommand.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;

                    myCommand.Parameters.Add("@ExceptionTableID", SqlDbType.Int).Direction = ParameterDirection.Output;
                    myCommand.Parameters.Add("@Category", SqlDbType.NVarChar, 128).Value = category;
                    myCommand.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 255).Value = errorMessage;
                    myCommand.Parameters.Add("@ExtendedInfo", SqlDbType.NVarChar, 4000).Value = extendedInfo;
                    myCommand.Parameters.Add("@DaysToPurge", SqlDbType.Int).Value = daysToPurge;

                    myCommand.ExecuteNonQuery();

                    exceptionID = (int)myCommand.Parameters["@ExceptionTableID"].Value;

                    int executionResult = (int)myCommand.Parameters["@ReturnValue"].Value;
                    if (executionResult != 0)
                    {
                        errorMessage = myCommand.Parameters["@ErrorMessage"].Value.ToString();
                        LogMsg($"Stored procedure {sp} returned value {executionResult} with message ({errorMessage})", true, true);
                    }
                }
            }
            return exceptionID;
        }
        #endregion

        #region IRemoteCommandInterpreter methods

        /// <summary>
        /// Decodes the buffer with Encoding.Default and runs each '!'-separated piece as its own
        /// command. Each result is appended followed by CR LF. A command that throws is shown and
        /// adds no line. A trailing '!' leaves an empty piece, which gets the default error line.
        /// </summary>
        internal void HandleURLMRO(byte[] buffer, int buflen, out string response)
        {
            bool echo = true;
            string s = System.Text.Encoding.Default.GetString(buffer, 0, buflen);
            if (echo) Lifecycle.AppendLog(s, false, false);

            string status = "";
            response = "";
            foreach (string st in s.Split('!'))
            {
                try
                {
                    ProcessRemoteCommand(st, out status);
                    response += status + '\r' + '\n';
                }
                catch (Exception e)
                {
                    Lifecycle.ShowException(e, "Method HandleURLMRO", false, false);
                }
            }

        }

        /// <summary>
        /// Routing is by substring, and OverrideTaskID is tested first, so text containing both
        /// keys goes to the MRO handler. Text matching neither key keeps the default error reply,
        /// which echoes the command.
        /// </summary>
        private void ProcessRemoteCommand(string st, out string response)
        {
            response = "error: default response for: " + st;

            if (st.Contains("OverrideTaskID"))
            {
                ProcessMRO(st);
                response = "OK (" + st + ")";
            }
            else if (st.Contains("StatusRequestDeviceID"))
            {
                string httpGetPrefix = "GET /";
                string httpGetPostfix = " HTTP/1.1";
                bool http = false;
                if (st.StartsWith(httpGetPrefix))
                {
                    http = true;
                    //GET /StatusRequestDeviceID=1; HTTP/1.1
                    //Host: outward_facing_ip
                    //Accept: text/html; charset=UTF-8
                    //Connection: Close

                    int endOfLine = st.IndexOf(Environment.NewLine);
                    // Only the first line is kept, and the wrapper is stripped only when that line
                    // ends with " HTTP/1.1". For example, "GET /StatusRequestDeviceID=1; HTTP/1.1"
                    // has a length of 38; Substring(5, 38 - 14) yields "StatusRequestDeviceID=1;".
                    string s = endOfLine >= 0 ? st.Substring(0, endOfLine) : st;
                    if (s.EndsWith(httpGetPostfix))
                    {
                        st = s.Substring(httpGetPrefix.Length, s.Length - (httpGetPostfix.Length + httpGetPrefix.Length));
                    }
                }
                response = ProcessStatusRequest(st, http);
            }
        }

        /// <summary>
        /// Parses '&amp;'-separated key=value pairs. A duplicate key makes ToDictionary throw, and
        /// a piece without '=' throws on s[1]. If the OverrideTaskID key is absent, val is null and
        /// Convert.ToInt32 yields 0.
        /// </summary>
        private void ProcessMRO(string st)
        {
            string[] keys = st.Split('&');
            var bits = keys.Select(item => item.Trim().Split('=')).ToDictionary(s => s[0], s => s[1]);

            bits.TryGetValue("OverrideTaskID", out string val);
            LogMsg($"st: {st}  OverrideTaskID: {val}");

            var overrideTaskDefnId = System.Convert.ToInt32(val);
            DataTable result;
            // The rows are walked twice. The first pass fills the new scpid column from each row's
            // controller device id, so the logged table shows it. The second pass dispatches only
            // rows whose scpid is greater than 0.
            if (FetchMroActions(overrideTaskDefnId, out result) && result.Rows.Count > 0)
            {
                AddScpIdColumn(result, 0); //'0' => the ordinal position of the new ScpId column
                foreach (DataRow row in result.Rows)
                {
                    int contDeviceID = (int)row["contDeviceID"];
                    short? scpId = scpIdList.ScpID(contDeviceID);
                    if (scpId != null)
                    {
                        row["scpid"] = scpId.Value;
                    }
                }

                LogRows("FetchMroActions", result);

                foreach (DataRow row in result.Rows)
                {
                    int contDeviceID = (int)row["contDeviceID"];
                    int deviceID = (int)row["DeviceID"];
                    string deviceCaption = (string)row["DeviceCaption"];
                    short scpId = (short)row["scpid"];
                    if (scpId > 0)
                    {
                        int targetType;
                        int targetNumber = 0;
                        int? acrMode = 0;
                        int? seconds = 0;
                        int? cfgCommand = null;
                        int? deviceMroAction = 0; //optional deviceMroAction is not used by all Device Types
                        int? acrModeN = null;
                        string actionDetails = null;
                        string comment = null;
                        int? advancedActionType = null;
                        int? cfgCommandN = null;
                        int? mCmd_No_MRON = null;
                        string actionDetailsN = null;

                        // Only rows that unpack successfully are acted on. Precedence is a config
                        // command first, then action details, and otherwise a temporary ACR mode.
                        bool b = UnpackMroActionItemRow(row, overrideTaskDefnId, contDeviceID, out deviceID, out deviceCaption, out targetType, out targetNumber, ref deviceMroAction, ref actionDetails, ref comment, ref acrMode, out seconds, ref cfgCommand, out acrModeN, out cfgCommandN, out advancedActionType, out mCmd_No_MRON, out actionDetailsN);
                        if (b)
                        {
                            LogMsg($"targetType {targetType}, targetNumber {targetNumber}, acrMode {acrMode}, seconds {seconds}, cfgCommand {cfgCommand}, mCmd_No_MRO {deviceMroAction}, action_details {actionDetails}");
                            if (cfgCommand != null)
                            {
                                string me = System.Reflection.MethodBase.GetCurrentMethod().Name;
                                switch (cfgCommand)
                                {
                                    case (int)enCfgCmnd.enCcScpFwUpdate: //Do SCP Firmware Update command now
                                        {
                                            LogMsg(scpId, $"SCP Firmware Update command", true, false);
                                            SendScpFirmwareUpdate(scpId);
                                            break;
                                        }
                                    case (int)enCfgCmnd.enCcSioFirmwarePkt: //Do SIO Firmware Update command now

                                        {
                                            LogMsg(scpId, $"SIO Firmware Update command", true, false);
                                            SendSioFirmwareUpdate(scpId, deviceCaption, (short)targetNumber);
                                            break;
                                        }
                                    case (int)enCfgCmnd.enCcMemoryReset: //Reset SCP Memory command
                                        {
                                            LogMsg(scpId, $"SCP Reset Memory command", true, false);

                                            SendScpMemoryReset(scpId, me, true);

                                            break;
                                        }
                                    case (int)enCfgCmnd.enGetAcrSts: //Do Status Request command now
                                        {
                                            LogMsg(scpId, $"ACR Status Request command", true, false);
                                            SendStatusRequest(scpId, targetNumber, (enCfgCmnd)cfgCommand.Value);
                                            break;
                                        }
                                    case 3319:
                                        {
                                            LogMsg(scpId, $"SCP Reset Antipassback command", true, false);
                                            SendScpAntipassbackReset(scpId, me);
                                            break;
                                        }
                                    default: //unknown command: log and no action
                                        {
                                            LogMsg(scpId, $"Unrecognized Command Value {cfgCommand} by MRO OverrideTaskID ID {overrideTaskDefnId} on ControllerDeviceID {contDeviceID}", true, false);
                                            break;
                                        }
                                }
                            }
                            else  if (actionDetails != null)
                            {
                                // Some advanced action types run before the MRO is sent and others
                                // after. Lockdown (131) and the unlock check (130) come first.
                                // Reset (132) and the elevator transaction (136) follow the MRO.
                                bool disallowed = false;
                                switch (advancedActionType)
                                {
                                    case 131: //Lock Down ACR (non-exit override control point)
                                        {
                                            LockdownAcr(scpId, deviceID);
                                           break; 
                                        }
                                    case 130: //Unlock Acr (non-exit override control point)
                                        {
                                            int? acrNo = LookupAcrNo(scpId, deviceID);
                                            if (acrNo != null)
                                            {
                                                int readerMode = Fetch_Reader_Mode(scpId, acrNo.Value);
                                                // An indefinite unlock (action 334) is refused while
                                                // the reader is in locked mode. Other actions,
                                                // including momentary unlock, still go through.
                                                if (deviceMroAction != null && deviceMroAction.Value == 334 && readerMode == (int)MODES.locked)
                                                {
                                                    disallowed = true;
                                                    LogMsg(scpId, $"SCP-{scpId}, ACR-{acrNo}, ReaderDeviceID-{deviceID}: Unlock Indefinitely is not permitted when ACR is in Lockdown.  Use Unlock Momentarily instead.", true, false);
                                                }
                                            }
                                            break;
                                        }
                                }

                                if (!disallowed)
                                {
                                    SendMRO(scpId, deviceMroAction.Value, actionDetails, comment);
                                }

                                switch (advancedActionType)
                                {
                                    case 132: //Reset Acr
                                        {
                                            ResetAcr(scpId, deviceID);
                                            break;
                                        }
                                    case 136: // Elevator Override: Unlock Floor Reader
                                        {
                                            SCPReplyMessagePlus tran = ElevatorFloorRelayTimedEnergize(contDeviceID, deviceID, scpId);
                                            // The synthetic transaction is queued with the other
                                            // pre-database transactions. It is not sent to the
                                            // SCP.
                                            EnqueuePreDBTran(tran);
                                            break;
                                        }
                                }
                            }                            
                            else
                            {
                                // The target number is used as the ACR number. The mode and
                                // seconds are cast to the byte and ushort widths of the command.
                                SendTempAcrMode(scpId, (byte)targetNumber, (byte)acrMode.Value, (ushort)seconds.Value);
                            }
                        }
                    }
                }
            }
            else
            {
                LogMsg($"Unable to process MRO request (overrideTaskID {overrideTaskDefnId}): query returns no rows");
            }
        }

        /// <summary>
        /// Clears any temporary mode, resends this ACR's configuration and resends its AROs with
        /// false. It continues even when the ACR cannot be resolved; SendClearTempAcrMode then
        /// returns early after logging.
        /// </summary>
        void ResetAcr(short scpId, int deviceID)
        {
            string m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            int? acrNo = LookupAcrNo(scpId, deviceID);

            if (acrNo != null)
            {
                LogMsg(scpId, $"{m}: ACR-{(short)acrNo}", true, false);
            }
            else
            {
                LogMsg(scpId, $"{m}: Unable to resolve DeviceID {deviceID} to an ACR-Number", true, false);
            }

            SendClearTempAcrMode(scpId, deviceID);
            SendSingleACR(scpId, deviceID, false);
            DataTable aros = AROsOf(scpId, deviceID);
            if (aros != null)
            {
                SendAROs(scpId, aros, false);
            }
        }

        /// <summary>
        /// Clears any temporary mode and sets the ACR's extended feature type to 0. It then resends
        /// the ACR's AROs with true, the opposite flag from ResetAcr.
        /// </summary>
        void LockdownAcr(short scpId, int deviceID)
        {
            string m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int? acrNo = LookupAcrNo(scpId, deviceID);

            if (acrNo != null)
            {
                LogMsg(scpId, $"{m}: ACR-{(short)acrNo}", true, false);
            }
            else
            {
                LogMsg(scpId, $"{m}: Unable to resolve DeviceID {deviceID} to an ACR-Number", true, false);
            }

            SendClearTempAcrMode(scpId, deviceID);

            SendnExtFeatureType(scpId, deviceID, false);
            DataTable aros = AROsOf(scpId, deviceID);
            if (aros != null)
            {
                SendAROs(scpId, aros, true);
            }
        }

        /// <summary>
        /// Sends an ACR mode config command with the fixed arguments 0 and 32768 for the resolved
        /// ACR. Nothing is sent when the device id does not resolve.
        /// </summary>
        private void SendClearTempAcrMode(short scpId, int deviceID)
        {
            string m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            int? acrNo = LookupAcrNo(scpId, deviceID);
            if (acrNo == null)
            {
                LogMsg(scpId, $"{m}: Unable to resolve DeviceID {deviceID} to an ACR number", true, false);
                return;
            }

            string message = string.Format(ConfigCommandFormattingString(enCfgCmnd.CFG_CMND_ACRMODE, 4, false), scpId, acrNo, 0, 32768);

            SendAndTrackConfigCommand(scpId, message, $"Any Temp ACR Mode Cleared : SCP-{scpId} ACR-{acrNo}: {message}", true, false);
        }


        /// <summary>
        /// Returns null rather than an empty table when the device has no ARO rows. CopyToDataTable
        /// throws on an empty row set.
        /// </summary>
        private DataTable AROsOf(short scpId, int deviceId)
        {
            DataSet onlyOne = scpIdList.Dset(scpId);
            DataRow[] aroRows = onlyOne.Tables[tnAROs].Select($"DeviceID = {deviceId}");
            if (aroRows == null || aroRows.Count() <= 0) return null;
            return aroRows.CopyToDataTable();
        }
        /// <summary>
        /// When enabling, the feature value comes from the per-device lookup, with null mapped to
        /// 0; disabling sends 0. The value is carried in an ACR update command with mode 31.
        /// </summary>
        private void SendnExtFeatureType(short scpId, int deviceID, bool enable)
        {
            string m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            int? acrNo = LookupAcrNo(scpId, deviceID);
            if (acrNo == null)
            {
                LogMsg(scpId, $"{m}: Unable to resolve DeviceID {deviceID} to an ACR number", true, false);
                return;
            }

            int? extFeature = enable ? SchlagenExtFeatureType(scpId, deviceID) : 0;
            if (extFeature == null) extFeature = 0;

            string message = string.Format(ConfigCommandFormattingString(enCfgCmnd.CFG_CMND_ACRUPDATE2, 5, false), scpId, acrNo, 31, 0, extFeature);

            SendAndTrackConfigCommand(scpId, message, $"ACR Mode 31 to set ACR's nExtFeatureType value {extFeature}: SCP-{scpId} ACR-{acrNo}: {message}", true, false);
        }

        /// <summary>
        /// Builds a change-of-state alarm transaction for the device without contacting the SCP.
        /// Its time is the whole seconds from the epoch start to local now. If setup throws, the
        /// partly built transaction is still returned.
        /// </summary>
        private SCPReplyMessagePlus ElevatorFloorRelayTimedEnergize(int contDeviceID, int deviceID, short scpId)
        {
            DateTime now = DateTime.Now;
            DateTime start = new DateTime(1970, 1, 1);

            SCPReplyMessagePlus tran = new SCPReplyMessagePlus(1, contDeviceID, now, null, false, null);

            try
            {
                tran.SetMessageIdandType(scpId, SCPDLL.SCPD_REPLY_TRAN);
                tran.tran = new SCPReplyMessage.SCPReplyTransaction()
                {
                    time = (int)(now.Subtract(start).TotalSeconds)
                };
                tran.DeviceID = deviceID; //the parameter deviceID has already been passed from the MRO Action Spec., so just use it directly.

                tran.tran.tran_type = SCPDLL.TRAN_TYPE_COS;
                tran.tran.tran_code = SCPDLL.COS_IP_ALARM;
            }
            catch (Exception e)
            {
                Lifecycle.ShowException(e, "Method ElevatorFloorRelayTimedEnergize", false, false);
            }
            if (Lifecycle.LogEventsAndUpdates)
                LogReplyMessageXML(tran, $"   {nameof(ElevatorFloorRelayTimedEnergize)}: ");

            return tran;
        }

        /// <summary>
        /// The wire message is the command number, a space, then the action details. The comment
        /// appears only in the log text.
        /// </summary>
        void SendMRO(short scpId, int mCmd_No_MRO, string action_details, string mComment)
        {
            string message = $"{mCmd_No_MRO} {action_details}";
            SendAndTrackConfigCommand(scpId, message, $"MRO Sent to SCP-{scpId}: {message} -- {mComment}", true, false);
        }
        #endregion
    }
}
