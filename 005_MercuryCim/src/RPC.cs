/*
 * Builds text configuration commands for SCP controllers, sends them, and answers device status
 * requests. ConfigCommandFormattingString makes a pattern of the numeric command code followed by
 * numbered placeholders. Each sender fills that pattern with string.Format and passes it to
 * SendConfigCommand, or to SendAndTrackConfigCommand, whose returned tag lets callers wait for
 * completion. Settings come from SQL stored procedures or from the per-SCP DataSets in scpIdList,
 * and elevator rows are pivoted to one row per reader with one column per floor. Resets and
 * firmware jobs are queued through DoScpAsync or Task.Run, while status requests are parsed from a
 * query string, routed by device type and, for SIO devices, answered by polling
 * StatusResponseDict.
 */
namespace MercuryCim
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Threading.Tasks;
    using Mercury.ScpdNet.Wrapper;
    using MercuryCim;
    using static Lifecycle;

    public partial class MercurySCP
    {
        #region data initialization members

        /// <summary>
        /// Turns rows of (reader, floor, timezone) into one row per ReaderDeviceID with columns
        /// Floor1..FloorN holding timezone numbers. For example, rows (7, 2, 3) and (7, 5, 4) give
        /// one row for reader 7 with columns Floor1..Floor5, where Floor2=3, Floor5=4 and the rest
        /// are null. Every floor column created is appended to the caller's columnNames list. Each
        /// ARO that loses a floor conflict is appended to skippedOverrideActions as a text record.
        /// </summary>
        private DataTable PivotElevatorAROs(DataTable elevatorAROs, DataTable acrs, List<string> columnNames, List<string> skippedOverrideActions, int EALNoStarting)
        {
            // Used only to label the exception report in the catch block.
            string MethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            DataTable elevatorAROsCompiled = new DataTable(tnElevatorAROsCompiled);

            //Name of Elevator Floor Selection Input          
            string ReaderDeviceID = "ReaderDeviceID";

            //ControllerConfiguration.FloorControl[i].EffectiveAccessLevelNumber
            string EALNo = "EALNo";

            //ControllerConfiguration.FloorControl[i].ElevatorControl
            string ACRNo = "acr_number";

            try
            {
                // The column type is copied from the source, but the loop below casts reader IDs
                // to int, so the source column must hold ints.
                elevatorAROsCompiled.Columns.Add(ReaderDeviceID, elevatorAROs.Columns[ReaderDeviceID].DataType);
                elevatorAROsCompiled.Columns.Add(EALNo, typeof(int));
                elevatorAROsCompiled.Columns.Add(ACRNo, typeof(int));

                string colName;
                // Highest floor number that has a column so far; the columns always run
                // contiguously from Floor1 to Floor{maxFloorOrd}.
                int maxFloorOrd = 0;

                foreach (var aro in elevatorAROs.Rows)
                {
                    // These casts throw InvalidCastException on DBNull, and only SqlException is
                    // caught here, so null values escape to the caller.
                    int selReaderDevID = (int)((DataRow)aro)[ReaderDeviceID];
                    int floorOrd = (int)((DataRow)aro)["floorOrd"];
                    int timezoneNo = (int)((DataRow)aro)["timezoneNo"];

                    // A floor number at or below maxFloorOrd already has its column, so the block
                    // below runs only when floorOrd exceeds every floor seen so far.
                    colName = "Floor" + floorOrd.ToString();
                    // Example: with Floor1..Floor2 present and floorOrd 5, the loop adds Floor3,
                    // Floor4 and Floor5, then maxFloorOrd becomes 5.
                    if (!elevatorAROsCompiled.Columns.Contains(colName))
                    {
                        // Ensure "holes" are covered because SCP needs an entry for each floor number over the range

                        for (int i = maxFloorOrd + 1; i <= floorOrd; i++)
                        {
                            string colName2 = "Floor" + i.ToString();
                            // The column type is taken from the source floorOrd column, even
                            // though the cells will hold timezone numbers.
                            elevatorAROsCompiled.Columns.Add(colName2, elevatorAROs.Columns["floorOrd"].DataType);
                            // The caller's list gets names in ascending floor order, with no
                            // duplicates, because only missing columns reach this line.
                            columnNames.Add(colName2);
                        }

                        maxFloorOrd = floorOrd;
                    }



                    // Is this a new row?
                    string sqlfilter = string.Format("({0} = {1})", ReaderDeviceID, selReaderDevID);
                    // At most one compiled row exists per reader, so this returns zero or one row.
                    DataRow[] foundRows = elevatorAROsCompiled.Select(sqlfilter);

                    // Zero matches means this is the first ARO seen for the reader, so a new row
                    // is created and seeded with this floor.
                    if (Enumerable.Count(foundRows) == 0)
                    {
                        DataRow newrow = elevatorAROsCompiled.NewRow();
                        elevatorAROsCompiled.Rows.Add(newrow);
                        // The same filter is applied to the ACR table, so acrs needs a
                        // ReaderDeviceID column and at least one matching row. Otherwise
                        // acrRows[0] throws IndexOutOfRangeException, which is not caught here.
                        DataRow[] acrRows = acrs.Select(sqlfilter);
                        DataRow firstAcrRow = acrRows[0];

                        // The EAL number is offset from the ACR number, e.g. acr_number 3 with
                        // EALNoStarting 100 gives EALNo 103.
                        newrow[EALNo] = (int)firstAcrRow[ACRNo] + EALNoStarting;
                        newrow[colName] = timezoneNo;
                        newrow[ReaderDeviceID] = selReaderDevID;
                        newrow[ACRNo] = (int)firstAcrRow[ACRNo];
                    }
                    else
                    {
                        // Reader already has a row; only its cell for this floor may be filled.
                        var firstRow = foundRows[0];

                        // It can happen that elevator AROs overlap, in which case we pick the first one we see.  The YAML imports create a merged
                        // action, so that cannot be the source of the conflict.  But e.g. After Hours Mode can a user can create an ARO
                        // which conflicts with the YAML.  We don't want an error, we just want to pick a sensible way of carrying out the ambiguous instructions.
                        if (firstRow.IsNull(colName))
                        {
                            // The first ARO to fill a reader/floor cell wins, and any later ARO
                            // for the same cell takes the else branch.
                            firstRow[colName] = timezoneNo;
                        }
                        else
                        {
                            // These columns are read only to build the skip record, but they must
                            // exist and be non-null or the casts throw.
                            int overrideTaskID = (int)((DataRow)aro)["OverrideTaskID"];
                            int overrideActionID = (int)((DataRow)aro)["OverrideActionID"];
                            int timezoneID = (int)((DataRow)aro)["timezoneID"];
                            int areaID = (int)((DataRow)aro)["AreaID"];
                            string skippedRecord = $"Conflicting Elevator ARO Action: ReaderDeviceID: {selReaderDevID}, FloorOrd: {floorOrd}, TimezoneNo: {timezoneNo}, TimezoneID: {timezoneID}, OverrideTaskID: {overrideTaskID}, OverrideActionID: {overrideActionID}, AreaID: {areaID}";
                            skippedOverrideActions.Add(skippedRecord);
                        }
                    }

                    // Commits the row edits so the returned table carries no pending Added or
                    // Modified state.
                    elevatorAROsCompiled.AcceptChanges();
                }
            }
            catch (SqlException except)
            {
                // The table built so far, possibly partial, is still returned after a
                // SqlException.
                ShowException(except, MethodName, false);
            }
            return elevatorAROsCompiled;
        }



        // Utilized to construct FormatStrings for sending commands to an SCP
        private string ConfigCommandFormattingString(enCfgCmnd command, byte paramCount, bool brackets=false)
        {
            // The command code is written as its decimal short value. For example, two parameters
            // give "<code> {0} {1}", and with brackets true they give "<code> [{0}] [{1}]".
            string returnStr = Convert.ToString((short)command); //Convert the command to the short value and convert to a string
            for (int i = 0; i < paramCount; i++)
            {
                if (brackets)
                {
                    returnStr += " [{" + Convert.ToString(i) + "}]"; 
                }
                else
                {
                    returnStr += " {" + Convert.ToString(i) + "}";
                }
            }
            return returnStr;
        }

        /// <summary>
        /// Elevator commands share the formatter by casting; only the enum's numeric value reaches
        /// the string.
        /// </summary>
        private string ConfigCommandFormattingString(enCcEl command, byte paramCount, bool brackets=false)
        {
            return ConfigCommandFormattingString((enCfgCmnd)command, paramCount, brackets);
        }


        #endregion data initialization members

        #region data initialization send commands to controllers..

        /// <summary>
        /// Sends one daylight-saving transition command for each of the previous, current and next
        /// year, i.e. up to three commands per call.
        /// </summary>
        private void SendDaylightSavingTable(short scpId)
        {
            // Two placeholders: the SCP id, then the combined start and end date string.
            string commandFl = ConfigCommandFormattingString(enCfgCmnd.CC_SET_DAYLIGHT_TABLE, 2);
            string command;

            DaylightSavingCalendar cal = new DaylightSavingCalendar();

            // The zone comes from the identifier stored for this SCP in scpIdList, not from the
            // local machine. FindSystemTimeZoneById throws if that identifier is unknown.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(scpIdList.TimeZoneIdentifier(scpId));
            string dateStr;
            // Fields are space-separated without leading zeros, so a start and end each become six
            // numbers: year, month, day, hour, minute and second.
            string dateFormat = "yyyy M d H m s";

            // DateTime.Now is re-read on each loop test.
            for (int year = DateTime.Now.Year - 1; year < DateTime.Now.Year + 2; year++)
            {
                DaylightSavingCalendar.DateTimePair ttime = cal.GetTransitionTimes(timeZoneInfo, year, true);

                // Some systems don't have DST, and if the start and end times are
                // null, then Zero-length strings are sent (which the SCPs don't like).
                if (ttime != null)
                {
                    // The start and end are joined with a space into a single argument, so the
                    // finished command carries twelve date fields after the SCP id.
                    dateStr = ttime.Start.ToString(dateFormat) + " " + ttime.End.ToString(dateFormat);
                    command = string.Format(commandFl, scpId, dateStr);
                    SendAndTrackConfigCommand(scpId, command, string.Format("Daylight Savings Time Conf. Sent to SCP-{0}: {1}", scpId, command));
                }

                // Checked after every year, so a shutdown stops the remaining years from being
                // sent.
                if (Lifecycle.ShuttingDown)
                {
                    return;
                }
            }
        }

        private void SendScpTime(short scpId)
        {
            string commandFl = ConfigCommandFormattingString(enCfgCmnd.CC_SET_TIME, 1);
            // Only the SCP id fills the single placeholder.
            string command = string.Format(commandFl, scpId);

            SendAndTrackConfigCommand(scpId, command, string.Format("Time Sent to SCP-{0}: {1}", scpId, command));
        }

        private void SendScpMemoryReset(short scpId, string via, bool quietly = false)
        {
            // The reset runs later inside the queued action, so this method returns before the
            // reset happens.
            Action action = new Action(() =>
            {
                ScpMemoryReset(scpId, via, quietly);
            });

            ScpAsyncAction akRequest = new ScpAsyncAction(ScpAsyncActionKind.akReset, action);
            // Queued as akReset through DoScpAsync rather than run on the calling thread.
            DoScpAsync(scpId, akRequest);
        }

        private void SendScpFirmwareUpdate(short scpId)
        {
            // akScpFirmwareDownload
            if (ScpFirmwareFilename(scpId) == null)
            {
                // With no firmware file resolved for this SCP, nothing is queued.
                return;
            }

            Action action = new Action(() =>
            {
                ScpFirmwareUpdate(scpId);
            });

            ScpAsyncAction akRequest = new ScpAsyncAction(ScpAsyncActionKind.akScpFirmwareDownload, action);
            DoScpAsync(scpId, akRequest);
        }

        // This is used exclusively for updating IO-660 Relay and Reader Expansion Modules, which are the only SIO types
        // for which Mercury has updated their SCPLIB to support firmware updates.
        private void SendSioFirmwareUpdate(short scpId, string deviceCaption, short sioId)
        {
            // Fire-and-forget: the task is not awaited, so this method returns at once and
            // exceptions thrown inside the task are not seen here.
            Task.Run(() =>
            {
                SioFirmwareUpdate(scpId, deviceCaption, sioId);
            });
        }
        #endregion

        #region Function definitions
        /// <summary>
        /// Runs gsp_mDriverDefinition for this computer. A non-zero return value sets errorMessage
        /// and returns false. Otherwise the first result row supplies the channel count, SCP count,
        /// DeviceID and Installed flag. The method returns the Installed flag and sends the driver
        /// load parameters only when that flag is true.
        /// </summary>
        public bool SendDriverDefinition(string computerName, ref string errorMessage, ref int deviceID)
        {
            string sqlSP = "gsp_mDriverDefinition";
            DataTable dtBMResult = new DataTable();

            using (SqlConnection anSqlConnection = SmsDbConnection())
            using (SqlCommand anSqlCommand = SmsSqlCommand(sqlSP, anSqlConnection))
            {
                    // The return value and the output message are declared before execution so
                    // they can be read back afterwards.
                    anSqlCommand.CommandType = CommandType.StoredProcedure;
                    anSqlCommand.Parameters.Add("@ReturnValue", SqlDbType.Int);
                    anSqlCommand.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;
                    anSqlCommand.Parameters.Add("@computerName", SqlDbType.NVarChar, 128).Value = computerName;
                    anSqlCommand.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000).Direction = ParameterDirection.Output;

                    using (SqlDataReader drBMResult = anSqlCommand.ExecuteReader())
                    {
                        // The reader is disposed before the parameters are read; ADO.NET fills
                        // output and return values only once the reader is closed.
                        dtBMResult.Load(drBMResult);
                    }

                    // A return value of 0 means success; any other value is treated as failure.
                    int returnValue = (int)anSqlCommand.Parameters["@ReturnValue"].Value;

                    if (returnValue != 0)
                    {
                        // The error text comes from the @ErrorMessage output parameter and is
                        // logged together with the return code.
                        errorMessage = anSqlCommand.Parameters["@ErrorMessage"].Value.ToString();                        
                        LogMsg(string.Format("Stored procedure {0} returned value {1} with message ({2})", sqlSP, returnValue, errorMessage), true);
                        return false;
                    }
            }

            // An empty result means the computer has no definition; when several rows are
            // returned, only the first is used.
            if (dtBMResult.Rows.Count > 0)
            {
                DataRow row1 = dtBMResult.Rows[0];
                int ChannelsEnabled = (int)row1["Channels"];
                int SCPs = (int)row1["SCPs"];
                // deviceID is set even when the computer turns out not to be installed.
                deviceID = (int)row1["DeviceID"];
                bool mCIMInstalled = (bool)row1["Installed"];

                if (mCIMInstalled)
                {
                    // Six values in order: channels, SCP count, then the constants 0, 0, 1, 0.
                    string command = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_CONFIG_DRIVER_LOAD_PARS, 6),
                                                    ChannelsEnabled, SCPs, 0, 0, 1, 0);
                    // Sent untracked, because no SCP id applies to a driver-wide command.
                    SendConfigCommand(command, string.Format("System Configuration Sent: {0}", command));
                }
                else
                {
                    // errorMessage is set and false is returned, and no command is sent.
                    errorMessage = string.Format("mCIM {0} Installed (checkbox) = false", computerName);
                }
                return mCIMInstalled;
            }
            else
            {
                // errorMessage reports the missing definition and false is returned.
                errorMessage = string.Format("mCIM {0} undefined in SMS database", computerName);
                return false;
            }
        }

        private void RetireScpEntityMap(short scpId)
        {
            // Any exception from the lookup or the stored procedure is caught below and reported;
            // nothing is rethrown.
            string MethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            try
            {
                // A null result means the SCP has no known SMS device, so no database call is
                // made.
                int? deviceID = scpIdList.SmsDeviceID(scpId);

                if (deviceID != null)
                {
                    int recsAffected = 0;
                    string sqlUpdate = "gsp_mRetireEntityMap";
                    using (SqlConnection conn = SmsDbConnection())
                    {
                        using (SqlCommand command = SmsSqlCommand(sqlUpdate, conn))
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Add("@contDeviceID", SqlDbType.Int).Value = deviceID;
                            // The count is what SQL Server reports and is -1 when the procedure
                            // suppresses row counts.
                            recsAffected = command.ExecuteNonQuery();
                            AppendLog(string.Format("gsp_mRetireEntityMap retired {0} rows in mSMSEntityMap", recsAffected), false);
                        }
                    }
                }
                else
                {
                    // An SCP with no resolvable DeviceID is logged, and no rows are retired.
                    AppendLog(string.Format("Error in RetireScpEntityMap: Unable to resolve DeviceID for SCP-{0}", scpId), false);
                }
            }
            catch (Exception except)
            {
                ShowException(except, MethodName, false);
            }

        }

        private void SendScpAntipassbackReset(short scpId, string via)
        {
            // The four values are SCP id, door -1 and zero for both time bounds.
            int DOOR_NO = -1;   // Should use -1 for this behavior
            int MIN_TIME = 0;
            int MAX_TIME = 0;

            string command = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_SET_AP_RESET, 4), scpId, DOOR_NO, MIN_TIME, MAX_TIME);
            // Sent with tracking, so completion can be followed by its tag.
            SendAndTrackConfigCommand(scpId, command, string.Format("Antipassback Reset Sent to SCP-{0} via {1}: {2}", scpId, via, command));
        }

        private void SendScpDetach(short scpId, string via)
        {
            // Only the SCP id fills the single placeholder.
            string commandFl = ConfigCommandFormattingString((enCfgCmnd.CC_DETACH_CMD), 1);
            string command = string.Format(commandFl, scpId);

            // Sent untracked through SendConfigCommand, unlike most SCP-specific commands here.
            SendConfigCommand(command, string.Format("SCP-{0} detached via {1}: {2}", scpId, via, command));
        }
        #endregion

        #region Token SCP configuration

        private void SendScpTokenConfig(short scpId)
        {
            // Note that token SCP configuration is tagged 1107, just like configuring a SCP-300 series SCP.

            // Most of these values are normally set as constants in SCP-300 series SCP configurations, so hard-coding the constants for now.
            int oem_code                = 0;    // use SCP default value
            // Zero is sent for both serial number halves and for the model.
            int ser_num_low             = 0;    // not optional (what is low vs high in this context?)
            int ser_num_high            = 0;    // not optional
            int model                   = 0;    // not optional
            int pwr_fail_mask           = 0;    // use SCP default value
            int rev_major               = 1;    // Increment for software updates with major changes, as opposed to updating the software version, which increments with compatible changes
            int rev_minor               = 1000; // Minor version revisions happen in software version updates involving major changes, not compatible with driver versions with the prior major version
            // The values below go into the same 25-slot CC_CONFIG_DEVICE layout as SendScpScp;
            // only their sources differ.
            int nSioPort                = 1;    // use first available port
            int nTransactions           = 16;   // Mercury default is 32, but they tell me that 16 is default for token SCPs
            int nSio                    = 16;   // Mercury default is 32, but they tell me that 16 is default for token SCPs
            int nMp                     = 1;    // 1 Allowed for token SCP.
            int nCp                     = 0;    // zero Allowed for token SCP.
            int nAcr                    = 0;    // 0 Allowed for token SCP.
            int nAlvl                   = 0;    // 0 Allowed for token SCP.
            int nTrgr                   = 0;    // 0 Allowed for token SCP.
            int nProc                   = 0;    // 0 Allowed for token SCP.
            int nDstID                  = 0;    // 0 "no daylight saving time info." between 0 and 256.
            int nTz                     = 0;    // valid values between 0 to 15
            int nHol                    = 0;    // default is 16
            int nMpg                    = 1;    // default is 16.  1 Allowed for token SCP (confirmed)
            int nTranLimit              = 0;    // 0 is default and allowed for token SCP.
            int nOperModes              = 1;    // 1 = 0x01 = Off-line offline.  token SCPs automatically deny card presentations when Residential User Limit achieved, regardless of this setting
            // Uses the local machine's base offset, which excludes daylight saving.
            TimeSpan utcOffset          = TimeZoneInfo.Local.BaseUtcOffset;
            TimeSpan negatedOffset      = utcOffset.Negate();
            // The sign is flipped and the offset converted to seconds, e.g. UTC-05:00 gives 18000
            // and UTC+01:00 gives -3600.
            int gmtOffset               = (int)negatedOffset.TotalSeconds;

            // This value for the language has to match driver language usage, or the SCP associates language
            // strings shown on its LCD display with incorrect messages.  Currently, the value of zero pertains
            // to the English language (Mercury calls this OEM_LANG_ENGL in their AV4510 Access Manager API).

            int nLanguages              = 0;    // Currently, the drivers are English-only, so this must also be set to zero

            // Arguments are matched to placeholders {0}..{24} by position, so reordering this list
            // changes the meaning of the command. Here slot 0 carries oem_code and slot 21 carries
            // pwr_fail_mask, where SendScpScp puts lastModified and nAuthModType.
            string command = string.Format(
                ConfigCommandFormattingString(enCfgCmnd.CC_CONFIG_DEVICE, 25),
                oem_code, scpId, ser_num_low, ser_num_high,
                rev_major, rev_minor, nSioPort, nTransactions,
                nSio, nMp, nCp, nAcr, nAlvl, nTrgr, nProc,
                gmtOffset, nDstID, nTz, nHol, nMpg, nTranLimit,
                pwr_fail_mask, nOperModes, model, nLanguages);

            SendAndTrackConfigCommand(scpId, command, string.Format("Token SCP Configuration command sent to unrecognized SCP-{0}: {1}", scpId, command));
        }
        #endregion

        #region driver sends commands to controllers..

        // Copy schema setup into controllers

        private bool SendScpScp(
            short scpId,
            int hostDeviceID,
            MercuryUniqueDeviceIdentifier mudi,
            string ipAddrStr,
            int firmwareVersion,            // populated from CESinstalled table
            out int contDeviceID,           // DeviceID from mDevice
            out string timeZoneIdentifier,  // System time zone recorded at mCIM.  SCPs have no native time zone (no DST conversion with time zone specified), so all time must be relative to host system
            out string deviceCapacityCaption)
        {
            // Fetches the controller's settings through gsp_mControllerDetails, using the host,
            // the SCP identity, its IP address and its firmware version. When exactly one row
            // comes back, the method builds and sends the 25-value CC_CONFIG_DEVICE command. It
            // returns true once that command is sent, and false on a stored-procedure error or a
            // missing or ambiguous definition.
            DataTable dataControllerConfiguration = new DataTable();
            string sqlSP = "gsp_mControllerDetails";

            // The out values are set first so every early return leaves them defined.
            contDeviceID        = 0;
            timeZoneIdentifier  = null;
            deviceCapacityCaption = null;

            using (SqlConnection conn = SmsDbConnection())
            using (SqlCommand command = SmsSqlCommand(sqlSP, conn))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@ReturnValue", SqlDbType.Int);
                command.Parameters["@ReturnValue"].Direction = ParameterDirection.ReturnValue;

                command.Parameters.Add("@hostDeviceID", SqlDbType.Int).Value = hostDeviceID;
                // The SCP's device id, version and serial number identify which controller row the
                // procedure should return.
                command.Parameters.Add("@scpDeviceId", SqlDbType.SmallInt).Value = mudi.DeviceId;
                command.Parameters.Add("@scpDeviceVersion", SqlDbType.SmallInt).Value = mudi.DeviceVersion;
                command.Parameters.Add("@scpSerialNo", SqlDbType.Int).Value = mudi.SerialNo;
                command.Parameters.Add("@ipAddress", SqlDbType.NVarChar, 32).Value = ipAddrStr;
                command.Parameters.Add("@firmwareVer", SqlDbType.Int).Value = firmwareVersion;
                command.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000).Direction = ParameterDirection.Output;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Reader disposal precedes reading @ReturnValue, for the same ADO.NET reason
                    // as in SendDriverDefinition.
                    dataControllerConfiguration.Load(reader);
                }

                {
                    int returnValue = (int)command.Parameters["@ReturnValue"].Value;

                    // On a non-zero return, the procedure's message is logged against this SCP and
                    // nothing is sent.
                    if (returnValue != 0)
                    {
                        string errorMessage = command.Parameters["@ErrorMessage"].Value.ToString();
                        LogMsg(scpId, errorMessage, true, true);
                        return false;
                    }
                }
            }
            // Exactly one row is required; zero rows or several rows are both reported as
            // undefined.
            if (dataControllerConfiguration.Rows.Count == 1)
            {
                DataRow row1 = dataControllerConfiguration.Rows[0];
                // Each cast throws if its column is DBNull or holds another type.
                contDeviceID            = (int)     row1["contDeviceID"];
                deviceCapacityCaption   = (string)  row1["deviceCapacityCaption"];
                int lastModified        = (int)     row1["lastModified"];
                int ser_num_low         = (int)     row1["ser_num_low"];
                int ser_num_high        = (int)     row1["ser_num_high"];
                int rev_major           = (int)     row1["rev_major"];
                int rev_minor           = (int)     row1["rev_minor"];
                int nSioPort            = (int)     row1["nSioPort"];
                int nTransactions       = (int)     row1["nTransactions"];
                int nSio                = (int)     row1["nSio"];
                int nMp                 = (int)     row1["nMp"];
                int nCp                 = (int)     row1["nCp"];
                int nAcr                = (int)     row1["nAcr"];
                int nAlvl               = (int)     row1["nAlvl"];
                int nTrgr               = (int)     row1["nTrgr"];
                int nProc               = (int)     row1["nProc"];
                timeZoneIdentifier      = (string)  row1["TimeZoneIdentifier"];
                int nDstID              = (int)     row1["nDstID"];
                int nTz                 = (int)     row1["nTz"];
                int nHol                = (int)     row1["nHol"];
                int nMpg                = (int)     row1["nMpg"];
                int nTranLimit          = (int)     row1["nTranLimit"];
                int nAuthModType        = (int)     row1["nAuthModType"];
                int nOperModes          = (int)     row1["nOperModes"];
                int model               = (int)     row1["oper_type"];
                int nLanguages          = (int)     row1["nLanguages"];

                // Uses the SCP's recorded zone rather than the local one. BaseUtcOffset excludes
                // daylight saving, which SendDaylightSavingTable sends separately.
                TimeSpan utcOffset      = TimeZoneInfo.FindSystemTimeZoneById(timeZoneIdentifier).BaseUtcOffset;
                TimeSpan negatedOffset  = utcOffset.Negate();
                // Negated seconds, e.g. an offset of -05:00 gives 18000.
                int gmt                 = (int)negatedOffset.TotalSeconds;

                // Slot order: lastModified, SCP id, serial low and high, revisions, capacities,
                // gmt, then the remaining limits, with model and language last.
                string command = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_CONFIG_DEVICE, 25),
                                                lastModified, scpId, ser_num_low, ser_num_high, rev_major, rev_minor,
                                                nSioPort, nTransactions, nSio, nMp, nCp, nAcr, nAlvl, nTrgr, nProc,
                                                gmt, nDstID, nTz, nHol, nMpg, nTranLimit, nAuthModType,
                                                nOperModes, model, nLanguages);

                SendAndTrackConfigCommand(scpId, command, string.Format("SCP Configuration command sent to SCP-{0}: {1}", scpId, command));

                // Returns true once the command is handed off; whether the SCP accepts it is not
                // checked here.
                return true;
            }
            else
            {
                LogMsg(scpId, string.Format("SCP-{0} {1} undefined on mCIM {2}", scpId, mudi, hostDeviceID), true, true);
                return false;
            }

        }

        #endregion driver sends commands to controllers..

        #region NV Memory Update commands.


        #region SCP-350 CC_SET_NV_ARG 330

        // Direct Send OEM Code
        // This one doesn't automatically increment the "count", nor reset the "nvRequestsComplete" indicator in scpIdList.  That's exactly what we want
        // to be doing during a loop, because we're going to both increment the count and reset an indicator right after sending the command in that loop.

        private string SendNewOemCodeDirect(short scpId, short nNvArgType, short? sio_number, int nNvAuthCode, out int cmdTagNo)
        {
            // Command 330 is sent as a structured CC_NV_ARG_SET object rather than as text.
            enCfgCmnd enCfgCommand      = enCfgCmnd.CC_SET_NV_ARG;                                // 330

            // The SIO number is used only when the argument type is oemSioTypeCode, and otherwise
            // 0. In that case sio_number must have a value, or the cast throws
            // InvalidOperationException.
            CC_NV_ARG_SET nvargSet = new CC_NV_ARG_SET()
            {
                nScpId = scpId,
                nNvArgType = nNvArgType,
                nSioNumber = nNvArgType == ScpIdList.oemSioTypeCode? (short)sio_number: (short)0,
                nNvArgValue = scpIdList.OemCodeToUse,
                nNvAuthCode = nNvAuthCode
            };

            // The text form mirrors nvargSet field by field and is used only for the log message.
            string command = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_SET_NV_ARG, 5), scpId, nNvArgType, nNvArgType == ScpIdList.oemSioTypeCode ? (short)sio_number : (short)0, scpIdList.OemCodeToUse, nNvAuthCode);
            string sentOEMMsg = string.Format("New OEM Code sent SCP-{0}{1}: {2}", scpId, nNvArgType == ScpIdList.oemSioTypeCode?  string.Format(" SIO-{0}", sio_number): "", command);

            int? TagLastPosted = null;

            // This section is copied from SendAndTrackConfigCommand.  Here, we cannot call that function because we need to pass this IConfigCommand to SCP
            {
                SCPConfig scpConfig = new SCPConfig();
                // The structure goes to scpCfgCmndEx, so the text-based SendAndTrackConfigCommand
                // path cannot be used.
                bool success = scpConfig.scpCfgCmndEx((short)enCfgCommand, nvargSet);
                if (success)
                {
                    // The tag is read only after a successful post, so a failed post leaves it
                    // null.
                    TagLastPosted = SCPDLL.scpGetTagLastPosted(scpId);
                }
                if (TagLastPosted != null)
                {
                    // Registered with commandTrack under the tag so the command can be followed
                    // like any tracked command.
                    commandTrack.Add(scpId, (int)TagLastPosted, nvargSet.ToString(), sentOEMMsg);
                }
                // A null tag prints as an empty string in the prefix.
                sentOEMMsg = "TagLastPosted: " + TagLastPosted.ToString() + " " + sentOEMMsg;
            }

            // 0 tells the caller that no tag was obtained.
            cmdTagNo = (TagLastPosted == null) ? 0 : (int)TagLastPosted;
            return sentOEMMsg;
        }

        // End of "Change OEM Code"
        #endregion SCP-350 CC_SET_NV_ARG 330



        #endregion NV Memory Update commands.


        #region Elevators
        // Because of pivoting by floor, Each EAL results in an array of TZ messages.
        // Send an array of TZ messages for each EAL

        private void SendElevatorAccessLevelSpec(short scpId)
        {
            string MethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            try
            {
                // Stops if the SCP has no dataset or lacks the elevator spec table; both cases are
                // only logged.
                if (scpIdList.Dset(scpId) == null)
                {
                    LogMsg(scpId, string.Format("{0}: SCP-{1} does not yet have a dataset", MethodName, scpId), true, false);
                    return;
                }
                else if (scpIdList.Dset(scpId).Tables[tnElevatorAccessLevelSpec] == null)
                {
                    LogMsg(scpId, string.Format("{0}: SCP-{1} table {2} does not exist", MethodName, scpId, tnElevatorAccessLevelSpec), true, false);
                    return;
                }

                DataTable dtElAccessLevelSpec = scpIdList.Dset(scpId).Tables[tnElevatorAccessLevelSpec];

                // Exactly one spec row sends the command; any other count defers elevator setup
                // and only logs it.
                switch (dtElAccessLevelSpec.Rows.Count)
                {
                  case 1: // A unique row exists in the table dtElAccessLevelSpec.  Command is sent
                    {
                        DataRow row2 = dtElAccessLevelSpec.Rows[0];

                        int max_elalvl  = (int)row2["max_elalvl"];
                        int max_floors  = (int)row2["max_floors"];

                        // Four values: the constant 0, the SCP id, the highest elevator access
                        // level and the floor count.
                        string command = string.Format(ConfigCommandFormattingString(enCcEl.CC_EAL_SPEC, 4),
                                       0, scpId, max_elalvl, max_floors);

                        SendAndTrackConfigCommand(scpId, command, string.Format("Elevator Access Level Spec Sent to SCP-{0}: {1}", scpId, command));
                    }
                    break;
                  case 0: // End of function.  Elevators will be configured later, after hardware map gets returned from SCP
                  default:// End of function.  Elevators will be configured later, after hardware map gets returned from SCP
                    {
                        LogMsg(scpId, string.Format("{0} of SCP-{1} has {2} rows, so will be sent after query of hardware map", dtElAccessLevelSpec.TableName, scpId, dtElAccessLevelSpec.Rows.Count), true, false);
                        return;
                    }
                }
            }
            catch (Exception except)
            {
                // Exceptions are reported with the SCP id attached and not rethrown.
                ShowException(except, $"{MethodName}: SCP-{scpId}");
            }
        }


        /// <summary>
        /// Sends one CC_EAL_TZ_SET command per row of dt. Each command lists timezone numbers per
        /// floor, or a single "0" when revoking.
        /// </summary>
        private void SendElevatorAccess(short scpId, DataTable dt, bool revoke = false)
        {
            string MethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;

            try
            {
                // An exception on any row ends the loop, so later rows are not sent.
                foreach(DataRow row in dt.Rows)
                {
                    string command = "";
                    int elAccLvlID  = (int)row["ealNo"];
                    int floorOrd    = (int)row["FloorOrd"];
                    int timezoneNo  = (int)row["timezoneNo"];

                    string AccFloors;
                    if (revoke)
                    {
                        AccFloors = "0";
                    }
                    else
                    {
                        AccFloors = "";
                        // floorOrd and timezoneNo both -1 mark a row whose floor list is already
                        // built in AccumFloors.
                        if (floorOrd == -1 && timezoneNo == -1)
                        {
                            AccFloors = (string)row["AccumFloors"];
                        }
                        else
                        {
                            // Pads earlier floors with 0, e.g. floorOrd 3 and timezone 5 give "0 0
                            // 5", and floorOrd 1 gives "5".
                            for (int i = 0; i < floorOrd - 1; i++)
                            {
                                AccFloors += "0 ";
                            }
                            AccFloors += timezoneNo;
                        }
                    }

                    // The whole space-separated floor list is the fourth argument, so the command
                    // ends with one value per floor.
                    command = string.Format(ConfigCommandFormattingString(enCcEl.CC_EAL_TZ_SET, 4),
                                                0, scpId, elAccLvlID, AccFloors);

                    SendAndTrackConfigCommand(scpId, command, string.Format("Elevator Access Level {0} SCP-{1}: {2}", revoke ? "revoked from" : "sent to", scpId, command));
                }
            }
            catch (Exception except)
            {
                ShowException(except, $"{MethodName}: SCP-{scpId}");
            }
        }

        #endregion

        #region status requests.
        /// <summary>
        /// Parses a "key=value&amp;key=value" string, logs the fields, and builds a status text for
        /// the requested device. The text is wrapped in an HTML page when http is true.
        /// </summary>
        private string ProcessStatusRequest(string st, bool http)
        {
            string[] split = st.Split(new char[] { '&' });

            // Every item must contain '=' or s[1] throws, and duplicate keys make ToDictionary
            // throw. Anything after a second '=' in an item is dropped.
            Dictionary<string, string> dict = split.Select(item =>
                                                    item.Trim().Split('='))
                                                    .ToDictionary(s => s[0], s => s[1]);
            // Missing keys leave their variables null, which Convert.ToInt32 turns into 0.
            dict.TryGetValue("StatusRequestDeviceID", out string DeviceId);
            dict.TryGetValue("Descendants", out string desc);
            dict.TryGetValue("vDeviceTypeID", out string TypeId);
            dict.TryGetValue("contDeviceID", out string controllerDeviceID);
            dict.TryGetValue("emID", out string emID);
            dict.TryGetValue("emSourceType", out string emSourceType);
            dict.TryGetValue("emSourceNumber", out string emSourceNumber);
            dict.TryGetValue("nExtFeaturePoint", out string nExtFeaturePoint);

            // StatusRequestDeviceID must be present; a trailing ';' is trimmed before parsing.
            int StatusRequestDeviceID = Convert.ToInt32(DeviceId.TrimEnd(';'));
            // Descendants is parsed and logged but does not affect the response.
            bool Descendants = (desc == "1");
            int DeviceType = Convert.ToInt32(TypeId);
            int ContDeviceID = Convert.ToInt32(controllerDeviceID);
            int SourceType = Convert.ToInt32(emSourceType);                 // device type: READER, RELAY, CONTACT, CONTROLLER
            int SourceNumber = Convert.ToInt32(emSourceNumber);             // SIO reader, relay, or input number in device's own reference system
            int ExtFeaturePoint = Convert.ToInt32(nExtFeaturePoint);        // Relevant to apartment lock buttons on LCD Touchscreens

            LogMsg($"StatusRequestDeviceID: {StatusRequestDeviceID}, Descendants: {Descendants}, vDeviceTypeID: {DeviceType}, ContDeviceID: {ContDeviceID}, mSMSEntityMapID: {emID}, SourceType: {SourceType}, SourceNumber: {SourceNumber}, ExtFeaturePoint: {ExtFeaturePoint}");

            string response = null;

            // The request is handled per device type only when the controller maps to a known SCP.
            short? scpId = scpIdList.ScpID(ContDeviceID);
            if (scpId != null)
            {
                // An unmatched device type leaves response null.
                switch (DeviceType)
                {
                    case (int)vDeviceType.Reader:
                        response = Process_Reader_StatusRequest(ContDeviceID, SourceNumber, StatusRequestDeviceID, response, scpId);
                        break;
                    case (int)vDeviceType.Relay:
                        response = Process_Relay_StatusRequest(ContDeviceID, SourceType, SourceNumber, StatusRequestDeviceID, response, scpId);
                        break;
                    case (int)vDeviceType.Contact:
                        response = Process_Contact_StatusRequest(ContDeviceID, SourceType, SourceNumber, ExtFeaturePoint, StatusRequestDeviceID, response, scpId);
                        break;
                    case (int)vDeviceType.Controller:
                        response = Process_Controller_StatusRequest(ContDeviceID, SourceType, SourceNumber, StatusRequestDeviceID, response, scpId);
                        break;
                    default:
                        break;
                }
            }
            else if (DeviceType == (int)vDeviceType.CIM)
            {
                // '&' is doubled, matching the "&&" written in StatusInterpretationController's
                // text.
                string tzname = TimeZoneInfo.Local.DisplayName.Replace("&", "&&");
                // After formatting, every ", " becomes a line break. The text therefore has a
                // Connections line, the SP and DB lines, a blank line from ", , ", then Started
                // and the start time. Any ", " inside the zone display name is split onto a new
                // line as well.
                response = string.Format("Connections:, SMS System Processor: {0}, SMS Database: {1}, , Started:, {2} {3}",
                    SMSSystemProcessor._smsAPI.ConnectedToSP,
                    SMSSystemProcessor._smsAPI.ConnectedToDB,
                    ServiceStartTime,
                    tzname).Replace(", ", Environment.NewLine); // sorry for the hack.
            }
            else if (ContDeviceID == 0)
            {
                // Also reached when contDeviceID is absent, because that converts to 0.
                response = "Unmappable Device";
            }
            else
            {
                // A controller that does not map to a known SCP is reported as off-line.
                response = StatusInterpretationController(false);
            }

            if (http)
            {
                // Only DeviceId is HTML-encoded. The body has its double quotes backslash-escaped,
                // and a null response becomes an empty body.
                response = "<!DOCTYPE html><html lang=en><head><title>DeviceID " + WebUtility.HtmlEncode(DeviceId) + "</title></head><body>" + (response ?? "").Replace("\"", "\\\"") + "</body></html>";
            }

            return response;
        }

        /// <summary>
        /// If the requested device is the controller itself, its mapped SCP is reported on-line
        /// with no round trip. Otherwise, for Contact or Controller source types, an SIO
        /// comm-status request is sent and the reply is polled from StatusResponseDict. Other
        /// source types throw.
        /// </summary>
        private string Process_Controller_StatusRequest(int ContDeviceID, int SourceType, int SourceNumber, int StatusRequestDeviceID, string response, short? scpId)
        {
            if (StatusRequestDeviceID == ContDeviceID)
            {
                return StatusInterpretationController(true);
            }

            string StatusRequestCommand;
            string StatusRequestMessage;
            int? TagLastPosted;
            switch (SourceType)
            {
                case (int)vDeviceType.Contact:      // A SCP-350 SIO Input can be the device of interest, as opposed to a SCP-300 Series SCP Input
                case (int)vDeviceType.Controller:   // MD = 6001 Admit a Panelized "Sio"-like master SCP.  For reasons unknown, source type is "4" instead of expected "5" = SIO for SCP-DMP1/TMP1
                    #region Prepare command to request status response
                    // Three values: SCP id, SIO number, and 1 to request the SIO tree.
                    StatusRequestCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_CFG_SIO_COMM_STATUS, 3), scpId, SourceNumber, 1);  // last parameter is getTree==1
                    StatusRequestMessage = "SIO Status Request";
                    TagLastPosted = SendAndTrackConfigCommand((short)scpId, StatusRequestCommand, StatusRequestMessage + $" Sent to SCP-{scpId} SIO-{SourceNumber}: {StatusRequestCommand}");
                    #endregion Prepare command to request status response
                    break;
                default:
                    throw new Exception($"Process_Controller_StatusRequest: Unanticipated SourceType {SourceType} received for StatusRequestDeviceID {StatusRequestDeviceID}");
            }

            if (TagLastPosted != null)
            {
                // Seconds passed to AwaitCmndStatus before polling for the reply.
                short wait = 10;
                short interval = 1;
                AwaitCmndStatus((short)scpId, (int)TagLastPosted, StatusRequestMessage + " " + StatusRequestCommand, wait);

                #region Does the intercepted, processed status response indicate the controller is on-line
                // The reply is looked up by controller DeviceID, reply type and SIO number, so
                // these must match how replies are stored.
                SCPReplyMessageKey returnedKey = new SCPReplyMessageKey(ContDeviceID, enSCPReplyType.SCP_MSG_SIO_COMM_STS, SourceNumber);

                // The 15-second limit starts after AwaitCmndStatus returns, so the total wait can
                // be longer.
                DateTime waitEnd = DateTime.Now.AddSeconds(15);
                bool keyAppeared, waitExpired;
                SCPReplyMessagePlus rpyObject;
                do
                {
                    // Polls every 50 ms; the shared StatusResponseDict is only read here, not
                    // written.
                    Thread.Sleep(50);
                    keyAppeared = (StatusResponseDict.TryGetValue(returnedKey, out rpyObject) && (rpyObject != null));
                    waitExpired = (DateTime.Now > waitEnd);
                }
                while (!waitExpired && !keyAppeared);

                // When no reply arrives, the incoming response, null from ProcessStatusRequest, is
                // returned unchanged.
                if (!waitExpired)
                {
                    response = StatusInterpretationSIO(rpyObject);
                }

                // don't leave stale requests around to cause problems
                StatusResponseDict.TryRemove(returnedKey, out SCPReplyMessagePlus placeholder);
                #endregion Does the intercepted, processed status response indicate the controller is on-line
            }

            return response;
        }

        // Does the intercepted, processed status response indicate the controller is on-line
        private string StatusInterpretationSIO(SCPReplyMessagePlus rpyObject)
        {
            // Only CF_COM_STS_SYNCED counts as on-line; every other status is shown as off-line.
            enCommStatus scpStatus = (enCommStatus)rpyObject.sts_sio.com_status;
            bool isOnline = (enCommStatus.CF_COM_STS_SYNCED == scpStatus);

            return StatusInterpretationController(onlineState:isOnline);
        }

        private string StatusInterpretationController(bool onlineState)
        {
            string descrip = (onlineState) ? "on-line && communicating" : "off-line";
            string color = (onlineState) ? "clGreen" : "clRed";
            // The text uses the clBlack, clGreen and clRed color names, and "&&" where an
            // ampersand is meant.
            return string.Format(@"<B><FONT color=""clBlack"">Controller: </FONT></B><FONT color=""{0}"">{1}</FONT>", color, descrip);
        }

        private int? FetchRelayACR(short scpId, int deviceId, out int? readerDeviceID, out int? relayType, out int? floorOrd)
        {
            string MethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The SCP must already have a dataset with an outputs table, or this throws
            // NullReferenceException.
            DataRow[] rowsFound = scpIdList.Dset(scpId).Tables[tnOutputs].Select($"DeviceID = {deviceId}");

            // Only the first output row with this DeviceID is used; null means no row or no linked
            // reader.
            readerDeviceID = (Enumerable.Count(rowsFound) > 0) ? rowsFound.First().Field<int?>("ReaderDeviceID") : default(int?);

            // Without a reader, all out values are null and no ACR lookup is made.
            if (readerDeviceID == null)
            {
                LogMsg(scpId, string.Format("{0}:  SCP-{1}, DeviceID: {2}, ReaderDeviceID: {3}) >> ACR not found", MethodName, scpId, deviceId, readerDeviceID), true, false);
                relayType = default(int?);
                floorOrd = default(int?);
                return default(int?);
            }
            // The ACR number can still be null if the reader has no ACR, and the log line says so.
            int? acr_number = LookupAcrNo(scpId, (int)readerDeviceID);
            relayType = rowsFound.First().Field<int?>("RelayTypeID");
            floorOrd = rowsFound.First().Field<int?>("floorOrd");

            LogMsg(scpId, string.Format("{0} SCP-{1}, DeviceID: {2}) >> ReaderDeviceID: {3}, acr_number: {4}, RelayTypeID: {5}", MethodName, scpId, deviceId, readerDeviceID, (acr_number == null) ? "(null = not found)" : acr_number.ToString(), relayType), true, false);

            return acr_number;
        }

        private int? SchlagenExtFeatureType(short scpId, int? readerDeviceID)
        {
            // readerDeviceID must have a value for the filter to parse. Only the first matching
            // ACR row is used, and its nExtFeatureType must be non-null.
            DataRow[] rowsFound = scpIdList.Dset(scpId).Tables[tnACRs].Select($"ReaderDeviceID = {readerDeviceID}");

            return (Enumerable.Count(rowsFound) > 0) ? rowsFound.First().Field<int>("nExtFeatureType") : default(int?);
        }

        #endregion status requests.
    }
}
