/*
 * Loads each SCP's configuration data from the SMS database and runs SCP and SIO command sequences
 * that depend on command acknowledgements. RefreshScpDataset calls FetchScpDataSet, which runs a
 * stored procedure with the recorded checksums and loads its result sets into a DataSet. When
 * either returned checksum differs from the recorded one, derived tables are compiled and the
 * DataSet is handed back to scpIdList. RefreshAssignedSCPs reconciles scpIdList with the SCPs the
 * database assigns to this host, and resets SCPs whose assignment changed. The Await and Disable
 * methods block in WaitForCmndStatus, which polls commandTrack until a command tag is ACKed, NAKed
 * or times out, before sending the next command or a reset.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml.XPath;
using Mercury.ScpdNet.Wrapper;
using nsoftware.IPWorksEncrypt;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        private static readonly string tnDeletes = "Deletes";
        private static readonly string tnUpdates = "Updates";
        private static readonly string tnAdds = "Adds";

        private static readonly string oemCodeConvertedFlagColName = "OemCodeConvertedFlag";

        /// <summary>
        /// Equality comparer for DataRow sequences (for LINQ Distinct, Except or GroupBy) that
        /// treats two rows as equal when one named column holds equal typed values; every other
        /// column is ignored.
        /// </summary>
        public class ColumnComparer<T> : IEqualityComparer<DataRow>           // T must be a value type, not a string or DateTime.
        {
            private readonly string columnName;
            public ColumnComparer(string colName)
            {
                columnName = colName;
            }
            public bool Equals(DataRow first, DataRow second)
            {
                // Field<T> reads the cell as T, so a column whose stored type is not T throws
                // InvalidCastException instead of comparing as unequal.
                T leftColumnValue = first.Field<T>(columnName);
                T rightColumnValue = second.Field<T>(columnName);
                return leftColumnValue.Equals(rightColumnValue);
            }
            public int GetHashCode(DataRow row)
            {
                // The hash comes from the raw boxed cell value, which for a value type hashes the
                // same as the typed value compared in Equals, so rows that compare equal land in
                // the same bucket.
                return row[columnName].GetHashCode();
            }
        }

        /// <summary>
        /// Like ColumnComparer, but rows are equal only when a primary column of type T and then a
        /// secondary column of type U both match.
        /// </summary>
        public class TwoColumnComparer<T,U> : IEqualityComparer<DataRow>           // T must be a value type, not a string or DateTime.
        {
            private readonly string columnNamePri;
            private readonly string columnNameSec;

            public TwoColumnComparer(string colNamePri, string colNameSec)
            {
                columnNamePri = colNamePri;
                columnNameSec = colNameSec;
            }
            public bool Equals(DataRow left, DataRow right)
            {
                T LeftPriorityColumnValue = left.Field<T>(columnNamePri);
                T RightPriorityColumnValue = right.Field<T>(columnNamePri);
                // The secondary column is read only when the primary values match, so a primary
                // mismatch returns false without touching the secondary column.
                if (LeftPriorityColumnValue.Equals(RightPriorityColumnValue))
                {
                    U LeftSecondaryColumnValue = left.Field<U>(columnNameSec);
                    U RightSecondaryColumnValue = right.Field<U>(columnNameSec);
                    return LeftSecondaryColumnValue.Equals(RightSecondaryColumnValue);
                }
                return false;
            }
            public int GetHashCode(DataRow row)
            {
                // Only the primary column is hashed; rows equal on both columns are equal on the
                // primary and share a hash, while rows differing only in the secondary column
                // collide and are told apart by Equals.
                return row[columnNamePri].GetHashCode();
            }
        }

        /// <summary>
        /// Static, so one queue of reply-message transactions is shared by every instance;
        /// ConcurrentQueue lets producers and consumers work without an external lock.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentQueue<SCPReplyMessagePlus> PreDBTranQueue = new System.Collections.Concurrent.ConcurrentQueue<SCPReplyMessagePlus>();

        private static readonly System.Collections.Concurrent.ConcurrentQueue<SMSTransaction> SmsTransactionBuf = new System.Collections.Concurrent.ConcurrentQueue<SMSTransaction>();

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<int, SMSTransaction> SmsTransactionTrackingDict = new System.Collections.Concurrent.ConcurrentDictionary<int, SMSTransaction>();

        /// <summary>
        /// One reset timer per SCP id, created on first use by InitDelayedScpReset and reused
        /// afterwards so that repeated requests restart the same timer.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<int, SCPResetTimer> ScpResetTimersDict = new System.Collections.Concurrent.ConcurrentDictionary<int, SCPResetTimer>();

        /// <summary>
        /// Reloads an SCP's dataset and reports through hwChanged and caChanged whether the
        /// checksums returned by the stored procedure differ from those recorded in scpIdList; only
        /// when one differs are compiled tables added and the dataset stored.
        /// </summary>
        private void RefreshScpDataset(short scpId, out bool hwChanged, out bool caChanged, out int? lastRecordedSerNum, string contextPrefix)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;

            long formerHwSum = 0;
            long formerCaSum = 0;

            // A missing backup file clears the recorded checksums, so the procedure receives the
            // cleared values as inputs and the comparison below is made against them.
            if (!scpIdList.BackupFileExists(scpId))
            {
                LogMsg(scpId, $"{methodName}: Dataset File Not Found: {scpIdList.BackupFileName(scpId)}");
                scpIdList.ClearCheckSums(scpId);
            }
            // Before the fetch these locals hold the recorded sums; FetchScpDataSet overwrites
            // them through ref with the procedure's outputs on success and leaves them untouched
            // on failure.
            if (scpIdList.Dset(scpId) != null)
            {
                formerHwSum = scpIdList.HardwareCheckSum(scpId);
                formerCaSum = scpIdList.CardAccessCheckSum(scpId);
                LogMsg(scpId, $"{methodName} SCP-{scpId} from Identities: HardwareCheckSum: 0x{formerHwSum:X16}, " +
                    $"CardAccessCheckSum: 0x{formerCaSum:X16}");
            }
            int? lastRecSerNum = null;
            DataSet ds = new DataSet();

            bool snapshotError;
            FetchScpDataSet(scpId, ds, ref formerCaSum, ref formerHwSum, out lastRecSerNum, out snapshotError, contextPrefix);
            // A shutdown during the fetch returns with no change reported and nothing stored.
            if (Lifecycle.ShuttingDown) { hwChanged = caChanged = false; lastRecordedSerNum = null; return; }
            // A failure whose message mentions snapshot isolation is retried once after one
            // second; the retry's outcome is not checked again, and any other failure gets no
            // retry.
            if (snapshotError) {
                Thread.Sleep(1000);
                FetchScpDataSet(scpId, ds, ref formerCaSum, ref formerHwSum, out lastRecSerNum, out snapshotError, contextPrefix);
            }
            LogMsg(scpId, $"{methodName} SCP-{scpId} from StoredProc: HardwareCheckSum: 0x{formerHwSum:X16}, " +
                $"CardAccessCheckSum: 0x{formerCaSum:X16}");

            // scpIdList has not been updated yet, so these read the previously recorded sums; e.g.
            // a recorded hardware sum of 0x10 and a returned 0x11 set hwChanged true, while
            // caChanged stays false if both card-access sums match.
            long latestHwSum = scpIdList.HardwareCheckSum(scpId);
            long latestCaSum = scpIdList.CardAccessCheckSum(scpId);
            hwChanged = latestHwSum != formerHwSum;
            caChanged = latestCaSum != formerCaSum;
            lastRecordedSerNum = lastRecSerNum;

            // When neither checksum changed, the freshly loaded DataSet is dropped and scpIdList
            // keeps its existing one.
            if (hwChanged || caChanged)
            {
                DataTable tbAccessDBSpec =          ds.Tables[tnAccessDBSpec];
                DataTable tbAccessLevels =          ds.Tables[tnAccessLevels];
                DataTable tbACRs =                  ds.Tables[tnACRs];

                LogRows(scpId, ">>> Access Levels <<<", tbAccessLevels);

                // Compiled tables are added to the same DataSet beside their sources, so the
                // stored dataset carries both the loaded and the compiled forms.
                ds.Tables.Add(CompileAccessLevels(scpId, ref tbAccessDBSpec, ref tbAccessLevels, ref tbACRs));

                var tbTimezones = ds.Tables[tnTimezones];
                ds.Tables.Add(CompileTimezones(ref tbTimezones));

                var tbElevatorAccessLevels = ds.Tables[tnElevatorAccessLevels];
                // Numbers for duplicate elevator access levels start one past the highest loaded
                // ealNo; e.g. a maximum ealNo of 12 hands 13 to CompileElevatorAROs as the first
                // number.
                int oneUpNextEALno = Convert.ToInt32(tbElevatorAccessLevels.AsEnumerable().Max(row => row["ealNo"])) + 1;

                DataTable tbElevatorAROs = ds.Tables[tnElevatorAROs];
                ds.Tables.Add(CompileElevatorAROs(scpId, ref tbElevatorAROs, ref tbACRs, oneUpNextEALno));

                // For each compiled elevator ARO, pair its ACR with a mapped duplicate elevator access level.
                try
                {
                    foreach (DataRow dr in ds.Tables[tnElevatorAROsCompiled].Rows)
                    {
                        // Each compiled row carries the EAL number given to it, the ACR it belongs
                        // to, its reader device and the aggregated floors.
                        int mappedDupEal = dr.Field<int>("EALNo");
                        int origAcrNo = dr.Field<int>("acr_number");
                        int ealReaderDeviceId = dr.Field<int>("ReaderDeviceID");
                        string accumFloors = dr.Field<string>("AccumFloors");
        
                        // The first ACR with that number is updated in place, linking it to the
                        // duplicate EAL through pair_acr_number; if no ACR matches, indexing [0]
                        // throws and the catch ends the loop, keeping the rows already added.
                        DataRow origAcrRow = tbACRs.Select($"acr_number = {origAcrNo}")[0];
                        origAcrRow["pair_acr_number"] = mappedDupEal;
        
                        // The duplicate EAL is appended to the loaded elevator access levels
                        // table, so it is stored along with the levels read from the database.
                        DataRow newRow = tbElevatorAccessLevels.NewRow();
                        newRow["ealNo"] = mappedDupEal;
                        newRow["FloorOrd"] = -1;                       // if compiled from ElevatorAROs, FloorOrd is undefined. -1 not used.
                        newRow["timezoneNo"] = -1;                     // if compiled from ElevatorAROs, timezone is undefined. -1 not used.
                        newRow["ReaderDeviceID"] = ealReaderDeviceId;
                        newRow["AccumFloors"] = accumFloors;           // the compiled (aggregated) AccumFloors
                        newRow["AreaID"] = -1;                         // if compiled from ElevatorAROs, AreaID is undefined. -1 not used.
                        newRow["TimezoneID"] = -1;                     // if compiled from ElevatorAROs, TimezoneID is undefined. -1 not used.
                        tbElevatorAccessLevels.Rows.Add(newRow);
                    }
                }
                catch (Exception e)
                {
                    // Log but continue.
                    Lifecycle.ShowException(e, methodName);
                }
                // The sums returned by the procedure, now held in the former* locals, are passed
                // along with the dataset.
                scpIdList.SetDset(scpId, ds, formerHwSum, formerCaSum);
            }
        }

        /// <summary>
        /// Runs gsp_mController_HWMap for one SCP and loads its result sets into ds; on a zero
        /// return value it passes back the output checksums and last recorded serial number, and on
        /// a nonzero one it returns false, setting snapshotError when the message mentions snapshot
        /// isolation.
        /// </summary>
        private bool FetchScpDataSet(short scpId, DataSet ds, ref long cardAccessCheckSum, ref long hardwareCheckSum,
            out int? lastRecordedSerNum, out bool snapshotError, string contextPrefix)
        {
            using (var connection = Lifecycle.SmsDbConnection())
            {
                // The identity's device id, version and serial number identify the SCP to the
                // procedure.
                ScpIdList.ScpIdentity scpIdentity = scpIdList.Locate(scpId);
                lastRecordedSerNum = null;
                var spName = "gsp_mController_HWMap";
                using (var cmd = Lifecycle.SmsSqlCommand(spName, connection))
                {
                    // To get error info out of stored procedure.
                    SqlParameter ReturnValue = new SqlParameter("@ReturnValue", SqlDbType.Int);
                    // The RETURN status of the procedure is captured here and checked after the
                    // read.
                    ReturnValue.Direction = ParameterDirection.ReturnValue;

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(ReturnValue);
                    cmd.Parameters.Add("@scpDeviceId", SqlDbType.Int).Value = scpIdentity.MUDI.DeviceId;
                    cmd.Parameters.Add("@scpDeviceVersion", SqlDbType.SmallInt).Value = scpIdentity.MUDI.DeviceVersion;
                    cmd.Parameters.Add("@scpSerialNo", SqlDbType.Int).Value = scpIdentity.MUDI.SerialNo;
                    // The currently recorded checksums go in as inputs; the procedure's results
                    // come back in the matching _OUT parameters.
                    cmd.Parameters.Add("@CH_SUM_IN", SqlDbType.BigInt).Value = scpIdList.CardAccessCheckSum(scpId);
                    cmd.Parameters.Add("@CH_SUM_OUT", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@HW_SUM_IN", SqlDbType.BigInt).Value = scpIdList.HardwareCheckSum(scpId);
                    cmd.Parameters.Add("@HW_SUM_OUT", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@lastRecordedSerNum", SqlDbType.Int).Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000).Direction = ParameterDirection.Output;

                    LogMsg(scpId, CmdParamsText(cmd));

                    using (var sqlDataReader = cmd.ExecuteReader())
                    {
                        LogMsg(scpId, $"SCP-{scpId}: Loading DataSet");
                        // DataSet.Load maps result sets to these table names by position, so the
                        // list order must match the order in which the procedure returns its
                        // result sets; OverwriteChanges replaces existing rows that have matching
                        // primary keys.
                        ds.Load(sqlDataReader, LoadOption.OverwriteChanges, new string[]  {
                            tnSIOPort,
                            tnSIO,
                            tnAccessDBSpec,
                            tnInputs,
                            tnMonitorPoints,
                            tnOutputs,
                            tnControlPoints,
                            tnReaders,
                            tnAreas,
                            tnACRs,
                            tnForcedOpenMask,
                            tnAccessCardFormats,
                            tnHolidays,
                            tnTimezones,
                            tnAROs,
                            tnElevatorAROs,
                            tnEventTriggers,
                            tnActionItems,
                            tnElevatorAccessLevelSpec,
                            tnElevatorAccessLevels,
                            tnAccessLevels,
                            tnAccessCardRecs
                        });
                    }
                    // The row-count log is written before the return value is checked, so a failed
                    // call still logs whatever tables were loaded.
                    LogMsg(scpId, $"SCP-{scpId}: {contextPrefix}: {DataSetTablesRowCountText(ds)}");

                    snapshotError = false;
                    // Return and output parameters are read only after the reader is disposed,
                    // because ADO.NET fills them once the result stream is closed.
                    int returnValue = (int)cmd.Parameters["@ReturnValue"].Value;
                    if (returnValue != 0)
                    {
                        String errorMessage = cmd.Parameters["@ErrorMessage"].Value.ToString();
                        // Only this text test sets snapshotError, and that flag is what makes
                        // RefreshScpDataset retry.
                        snapshotError = errorMessage.IndexOf("Snapshot isolation") > -1;
                        LogMsg(scpId, $"Stored procedure {spName} returned value {returnValue} with message ({errorMessage})", true, true);
                        return false;
                    }

                    // These casts expect the procedure to set both checksum outputs whenever it
                    // returns 0.
                    cardAccessCheckSum = (long)cmd.Parameters["@CH_SUM_OUT"].Value;
                    hardwareCheckSum = (long)cmd.Parameters["@HW_SUM_OUT"].Value;
                    object lastRecSerNum = cmd.Parameters["@lastRecordedSerNum"].Value;
                    // A DBNull serial number becomes null instead of failing the cast.
                    lastRecordedSerNum = lastRecSerNum == DBNull.Value ? null : (int?)lastRecSerNum;
                }
                return true;  // successful
            }
        }

        /// <summary>
        /// Sends a detach to each SCP that has both an SCP id and an SMS device id, and reports
        /// each one as disconnected; the auto-sync countdown is stopped meanwhile and restarted
        /// only when AutoSyncTimerSeconds is positive.
        /// </summary>
        internal void DetachAllSCPs()
        {
            Lifecycle.AutoSyncCountdown.Stop();
            try
            {
                List<Tuple<short, int>> attachedScpIds = new List<Tuple<short, int>>();
                // Targets are copied under IdsLock and the detach messages are sent after the lock
                // is released, so the sends run without holding it.
                lock (scpIdList.IdsLock)
                {
                    foreach (ScpIdList.ScpIdentity sid in scpIdList.List.ToArray())
                    {
                        short? scpid = sid.ScpId;
                        if (scpid != null)
                        {
                            int? sms_dev = sid.SmsDeviceID;
                            if (sms_dev != null)
                            {
                                attachedScpIds.Add(Tuple.Create((short)scpid, (int)sms_dev));
                            }
                        }
                    }
                }
                // An exception for one SCP ends the loop for the rest; it is logged, and the
                // countdown is still restarted.
                foreach (var scpinfo in attachedScpIds)
                {
                    SendScpDetach(scpinfo.Item1, "DetachAllSCPs");
                    ReportScpDisconnectToSms(scpinfo.Item1, scpinfo.Item2);
                }
            }
            catch (Exception ex1) { Lifecycle.ShowException(ex1, "Method DetachAllSCPs"); }
            if (Lifecycle.AutoSyncTimerSeconds > 0) Lifecycle.AutoSyncCountdown.Start();
        }

        /// <summary>
        /// Builds a synthetic reply message for the SMS device, marks it with the DETACH command
        /// and the detached comm state, and enqueues the resulting transaction; failures are logged
        /// and not rethrown.
        /// </summary>
        private void ReportScpDisconnectToSms(short scpId, int smsDeviceID)
        {
            String procName = MethodBase.GetCurrentMethod().Name;
            try
            {
                SCPReplyMessagePlus scpStatMsg = new SCPReplyMessagePlus(-1, smsDeviceID, DateTime.Now, null, false, null);
                scpStatMsg.SetMessageIdandType(scpId, (int)enCommand.DETACH);
                SCPReplyMessagePlus scp_transaction = SCPCommStateChangeAsTrans(scpStatMsg, Mercury.ScpdNet.Wrapper.enSCPComm.detached);
                EnqueuePreDBTran(scp_transaction);
            }
            catch (Exception e) 
            { 
                Lifecycle.ShowException(e, procName); 
            }
        }

        /// <summary>
        /// Turns transaction-log reporting on or off for each SCP that has both an SCP id and an
        /// SMS device id, iterating a ToArray snapshot without taking IdsLock.
        /// </summary>
        public void SetTransactionLogReportingForAnyConnectedScp(bool enabled, string origin = "")
        {
            LogMsg("SetTransactionLogReportingForAnyConnectedScp: " + enabled.ToString() + " via " + origin);
            foreach (var scpIdentity in scpIdList.List.ToArray())
            {
                short? scp_id = scpIdentity.ScpId;
                if (scp_id != null)
                {
                    int? sms_dev = scpIdentity.SmsDeviceID;
                    if (sms_dev != null)
                    {
                        SendTransactionLogReporting((short)scp_id, enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles scpIdList with the SCPs the database assigns to this host port device; it
        /// returns false with errorMessage set only when gsp_mSCPsAssigned returns nonzero, and
        /// true otherwise, including after a caught and logged exception.
        /// </summary>
        public bool RefreshAssignedSCPs(ref string errorMessage)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            try
            {
                lock (MscpLock)
                {
                    // synchronize SCP map with the SMS database by (a) resetting SCPs previously assigned to this host but 
                    // no longer assigned, (b) registering newly assigned SCPs.

                    var myCmdText = "gsp_mSCPsAssigned";

                    using (var scpAssignmentTable = new DataTable())
                    {
                            // A list of the SCPs that are assigned to this Host, if any
                            using (var dbConn = Lifecycle.SmsDbConnection())
                            using (var myCmd = Lifecycle.SmsSqlCommand(myCmdText, dbConn))
                            {

                                // To get error info out of stored procedure.
                                SqlParameter ReturnValue = new SqlParameter("@ReturnValue", SqlDbType.Int);
                                ReturnValue.Direction = ParameterDirection.ReturnValue;
                                myCmd.Parameters.Add(ReturnValue);

                                myCmd.CommandType = CommandType.StoredProcedure;
                                myCmd.Parameters.Add("@mCIMportDeviceID", SqlDbType.Int).Value = Lifecycle.HostPortDeviceID;
                                myCmd.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000).Direction = ParameterDirection.Output;

                                using (SqlDataReader reader = myCmd.ExecuteReader())
                                {
                                    scpAssignmentTable.Load(reader);
                                }

                                // As in FetchScpDataSet, the return value is read only after the
                                // reader has been closed.
                                int returnValue = (int)myCmd.Parameters["@ReturnValue"].Value;
                                if (returnValue != 0)
                                {
                                    errorMessage = myCmd.Parameters["@ErrorMessage"].Value.ToString();
                                    LogMsg($"Stored procedure {myCmdText} returned value {returnValue} with message ({errorMessage})", true, true);
                                    return false;
                                }
                            }

                        // assume all SCPs are no longer assigned
                        scpIdList.FlagConnectedScps();

                        // cancel our assumption for particularly asigned SCPs
                        foreach (DataRow row in scpAssignmentTable.Rows)
                        {
                            // The device id and version arrive as int and are narrowed to short to
                            // build the MercuryUniqueDeviceIdentifier.
                            int smsDeviceID = (int)row["smsDeviceID"];
                            int scpDeviceVer = (int)row["scpDeviceVer"];
                            int scpDeviceId = (int)row["scpDeviceId"];
                            short devVer = (short)scpDeviceVer;
                            short devId = (short)scpDeviceId;
                            int serNo = (int)row["scpSerialNo"];
                            var mudi = new MercuryUniqueDeviceIdentifier(devId, devVer, serNo);
                            // Known SCPs lose their flag; unknown ones are added with their SMS
                            // device id.
                            if (scpIdList.Found(mudi))
                            {
                                scpIdList.ClearFlag(mudi);
                                // A reset is sent only for a known SCP that had no SMS device id
                                // yet and already has an SCP id; one that already holds an SMS
                                // device id is left as it is.
                                if (scpIdList.LacksSmsDeviceID(mudi))
                                {
                                    scpIdList.RecordSmsDeviceID(mudi, smsDeviceID);

                                    if (scpIdList.HasScpID(mudi))
                                    {
                                        // Now that this SCP is assigned to this Host, reset it.
                                        { short scpId = (short)scpIdList.ScpID(mudi); SendScpMemoryReset(scpId, "installed device", true); }
                                    }
                                }
                            }
                            else
                            {
                                // SCP is newly added to this Host
                                scpIdList.Add(mudi, smsDeviceID);
                            }
                        }

                        // For each SCP no longer assigned to this host in the SMS database,
                        // send a memory reset, which will take it off line.
                        lock (scpIdList.IdsLock)
                        {
                            // Whatever is still flagged was absent from the assignment rows; its
                            // SMS device id is cleared before the reset goes out.
                            foreach (var flaggedScp in scpIdList.Flagged())
                            {
                                short scpId = (short)flaggedScp.ScpId;
                                if (flaggedScp.SmsDeviceID != null)
                                {
                                    int smsDeviceID = (int)flaggedScp.SmsDeviceID;
                                    scpIdList.ClearSmsDeviceID(smsDeviceID);
                                }
                                SendScpMemoryReset(scpId, "uninstalled device", true);
                            }
                        }

                        // An empty result is only logged; by this point the pass above has already
                        // reset every flagged SCP.
                        if (scpAssignmentTable.Rows.Count == 0)
                            LogMsg($"No SCPs defined in SMS database for mCIMPort DeviceID {Lifecycle.HostPortDeviceID}", true, true);

                    }
                }
            }
            catch (Exception e) { Lifecycle.ShowException(e, methodName); }
            return true;
        }

        private string CmdParamsText(SqlCommand cmd)
        {
            string txt = "";
            foreach (SqlParameter par in cmd.Parameters)
            {
                txt += (txt != "" ? ", " : "");
                string xFormat = par.DbType == DbType.Int64 ? "{0} = 0x{1:X16}" : "{0} = {1}";
                txt += String.Format(xFormat, par.ParameterName, par.Value);
            }
            return $"{cmd.CommandText} {txt}";
        }

        /// <summary>
        /// Lists each table with its row count, e.g. "SIO: 3, ACRs: 5"; when every table is empty,
        /// or ds has no tables, it returns "No changes to dataset" instead.
        /// </summary>
        private string DataSetTablesRowCountText(DataSet ds)
        {
            string txt = "";
            int rowTotal = 0;
            foreach (DataTable dt in ds.Tables)
            {
                txt += (txt != "" ? ", " : "");
                txt += $"{dt.TableName}: {dt.Rows.Count}";
                rowTotal += dt.Rows.Count;
            }
            return rowTotal > 0 ? txt : "No changes to dataset";
        }

        /// <summary>
        /// Takes one SIO out of service: its monitor points, AROs and ACRs from the stored dataset
        /// are sent with a true flag, then a background task waits for the ACR acknowledgements
        /// before disabling the SIO's communication.
        /// </summary>
        private void DisableSIODueToAlienOemCode (short scpId, short sio_number)
        {
            string procName = MethodBase.GetCurrentMethod().Name;
            DataSet scp_dset = scpIdList.Dset(scpId);
            DataRow[] sio_monitor_points = scp_dset.Tables[tnMonitorPoints].Select($"SioNo = {sio_number}");
            DataRow[] aros = scp_dset.Tables[tnAROs].Select($"SioNo = {sio_number}");
            // The rdr column is matched as text beginning with the SIO number and a comma; e.g.
            // SIO 2 matches "2,0" but not "12,0".
            DataRow[] sio_acrs = scp_dset.Tables[tnACRs].Select($"rdr LIKE '{sio_number},*'");
            DataRow[] sio = scp_dset.Tables[tnSIO].Select($"SioNo = {sio_number}");
            LogMsg(scpId, $">>>>>>>>>>>>>> {procName} TOP for SIO {sio_number}");
            if (sio_monitor_points.Count() > 0)
            {
                SendMonitorPoints(scpId, sio_monitor_points.CopyToDataTable(), true);
            }
            if (aros.Count() > 0)
            {
                SendAROs(scpId, aros.CopyToDataTable(), true);
            }
            // Stays empty when the SIO has no ACRs, so the background task then disables the SIO
            // without waiting.
            List<int> AcrCmdTagNos = new List<int>();
            if (sio_acrs.Count() > 0)
            {
                AcrCmdTagNos = SendACRsWithReceipt(scpId, sio_acrs.CopyToDataTable(), true);
                LogMsg(scpId, $"SCP {scpId} SIO {sio_number} ACR Deactivation CmdTagNo(s): {String.Join(",", AcrCmdTagNos)}");
            }
            // Starting a separate task here; remaining steps can happen in the background while CIM processes continue.
            Task.Run(() =>
            {
                // The task reads the captured rows and tag list after this method has returned;
                // its failures show up only through DisableSIOComm's logging.
                DisableSIOComm(scpId, sio, AcrCmdTagNos, "DisableSIODueToAlienOemCode: ");
            });
            LogMsg(scpId, $"<<<<<<<<<<<<<< {procName} BOTTOM for SIO {sio_number}");
        }

        /// <summary>
        /// Waits for each ACR command tag in list order, then sends the SIO panels with comm
        /// disabled; a timeout or NAK on any tag throws and skips the disable, and an empty sio
        /// array makes CopyToDataTable throw InvalidOperationException, both logged by the catch.
        /// </summary>
        public void DisableSIOComm(short scpId, DataRow[] sio, List<int> acrCmdTagNo, String logPrefix)
        {
            int timeoutMinutes = 1;
            int checkFreqMs = 250; // ms
            try
            {
                foreach (int cmdTagNo in acrCmdTagNo)
                {
                    WaitForCmndStatus(scpId, cmdTagNo, timeoutMinutes, checkFreqMs, logPrefix);
                }
                HWMapSendSioPanels(scpId, sio.CopyToDataTable(), false); // disable SIO comm
            }
            catch (Exception e) { Lifecycle.ShowException(e, MethodBase.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// The memory reset goes out only after the tag is ACKed; a timeout or NAK throws first and
        /// is logged.
        /// </summary>
        public void AwaitCmndStatusThenSendScpReset(short scpId, int cmdTagNo, String via)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            int timeoutMinutes = 1;
            int checkFreqMs = 250;   //  ms

            try
            {
                WaitForCmndStatus(scpId, cmdTagNo, timeoutMinutes, checkFreqMs, via);
                SendScpMemoryReset(scpId, via);
            }
            catch (Exception e) { Lifecycle.ShowException(e, methodName); }
        }

        /// <summary>
        /// Runs a fixed sequence for one SIO: wait for cmdTagNo, pause, disable SIO comm and wait
        /// for its ACK, pause, re-enable and wait, then schedule a delayed SCP reset; any timeout
        /// or NAK stops the sequence at that step.
        /// </summary>
        public void AwaitCmndStatusThenSendSioCommDisableAndEnable(short scpId, short sio_number, int cmdTagNo,
            String logPrefix)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            int timeoutMinutes = 1;
            int checkFreqMs = 250; // ms
            try
            {
                // The SIO rows are read from the stored dataset once, before any waiting, so the
                // disable and the re-enable send the same rows.
                DataRow[] sio = scpIdList.Dset(scpId).Tables[tnSIO].Select($"SioNo = {sio_number}");
                WaitForCmndStatus(scpId, cmdTagNo, timeoutMinutes, checkFreqMs, logPrefix);
                // Hesitate after each ACK before the subsequent action.
                Thread.Sleep(MercuryCim.Properties.Settings.Default.PostAckHesitationMilliseconds);
                // .Value throws when HWMapSendSioPanels returns no tag, which ends the sequence
                // through the catch.
                int cmdTagNoA = HWMapSendSioPanels(scpId, sio.CopyToDataTable(), false).Value; // disable SIO comm
                WaitForCmndStatus(scpId, cmdTagNoA, timeoutMinutes, checkFreqMs, logPrefix);
                Thread.Sleep(MercuryCim.Properties.Settings.Default.PostAckHesitationMilliseconds);
                int cmdTagNoB = HWMapSendSioPanels(scpId, sio.CopyToDataTable(), true).Value; // re-enable SIO comm
                WaitForCmndStatus(scpId, cmdTagNoB, timeoutMinutes, checkFreqMs, logPrefix);
                // The reset is deferred through the per-SCP timer rather than sent here, so
                // several sequences finishing close together on one SCP collapse into a single
                // reset.
                InitDelayedScpReset(scpId);
            }
            catch (Exception e) { Lifecycle.ShowException(e, methodName); }
        }
    
        /// <summary>
        /// Polls commandTrack every checkFreqMs until the tag has a status or the deadline passes;
        /// a null status means no reply yet. With the values used in this class, one minute at 250
        /// ms allows about 240 polls. A timeout or NAK throws and an ACK returns normally.
        /// </summary>
        private void WaitForCmndStatus (short scpId, int cmdTagNo, int timeoutMinutes, int checkFreqMs, 
            String logPrefix, bool detailedLogging = false)
        {
            bool? status;
            bool timedOut;
            DateTime timeoutTimeStamp = DateTime.Now.AddMinutes(timeoutMinutes);
            if (detailedLogging)
                LogMsg(scpId, $"{logPrefix}: Waiting for CmndStatus of Command Tag No. {cmdTagNo} on SCP-{scpId}");
            do
            {
                // The sleep comes before the first check, so even an already answered tag costs
                // one interval.
                Thread.Sleep(checkFreqMs);
                status = commandTrack.CmndStatus(scpId, cmdTagNo);
                timedOut = DateTime.Now > timeoutTimeStamp;
            } while (!status.HasValue && !timedOut);

            if (timedOut)
            {
                throw new Exception($"{logPrefix}: Timeout waiting {timeoutMinutes} minute{(timeoutMinutes == 1 ? "" : "s")} " +
                    $"for CmndStatus of Command Tag No. {cmdTagNo} on SCP-{scpId}");
            }
            else
            {
                if (!(bool)status)
                {
                    //  NAK response
                    enCfgCmnd typeCommandCode = commandTrack.CommandCode(scpId, cmdTagNo);
                    // Only a NAK on a PanelSOsiETL command triggers recovery; any other NAK just
                    // throws.
                    if ((int)typeCommandCode == (int)enCfgCmnd.PanelSOsiETL)
                    {
                        // recovery step: clear tracked commands and reset SCP memory
                        commandTrack.Clear(scpId);
                        // The exception below is still thrown after this recovery, so callers stop
                        // their sequence either way.
                        SendScpMemoryReset(scpId, "NAK recovery");
                    }
                    throw new Exception($"{logPrefix}: NAK CmndStatus returned for Command Tag No. {cmdTagNo} on SCP-{scpId}");
                }
                if (detailedLogging)
                    LogMsg(scpId, $"{logPrefix}: Received CmndStatus of Command Tag No. {cmdTagNo} on SCP-{scpId}");
            }
        }

        /// <summary>
        /// Debounces resets per SCP: the first call creates a timer with the
        /// PostAckHesitationMilliseconds interval, and later calls stop and restart it, so the
        /// reset fires only once that interval passes with no further call.
        /// </summary>
        private void InitDelayedScpReset(short scpId)
        {
            ScpResetTimersDict.TryGetValue(scpId, out var scpTimerItem);
            if (scpTimerItem == null) {
                scpTimerItem = new SCPResetTimer(scpId, MercuryCim.Properties.Settings.Default.PostAckHesitationMilliseconds);
                scpTimerItem.Elapsed += new ElapsedEventHandler(ScpResetTimer_Tick);
                // With AutoReset false the timer fires once per Start.
                scpTimerItem.AutoReset = false;
                ScpResetTimersDict.TryAdd(scpId, scpTimerItem);
            } else {
                scpTimerItem.Stop();
            }
            scpTimerItem.Start();
        }

        /// <summary>
        /// The SCP id comes from the sender, which is the SCPResetTimer created in
        /// InitDelayedScpReset; the timer is stopped before the reset is sent.
        /// </summary>
        private void ScpResetTimer_Tick(Object sender, EventArgs e)
        {
            SCPResetTimer scpTimer = ((SCPResetTimer)sender);
            scpTimer.Stop();
            short scpId = scpTimer.ScpId;
            LogMsg($"timerKVP ScpResetTimer_Tick SCP-{scpId}");
            SendScpMemoryReset(scpTimer.ScpId, "timerKVP: SIO OEM Code Conversion");
        }

        /// <summary>
        /// Maps a NAK code to log text; codes 7 and 8 are matched as literals, and any other
        /// unlisted code yields text such as "NAK_d reason:12".
        /// </summary>
        private String NakReason(int nNakCode)
        {
            StringBuilder sb = new StringBuilder();

            switch (nNakCode)
            {
                case SCPDLL.NAKC_HdrErr:
                    sb = sb.Append("invalid packet header");
                    break;
                case SCPDLL.NAKC_CfgErr:
                    sb = sb.Append("invalid command type");
                    break;
                case SCPDLL.NAKC_ReqErr:
                    sb = sb.Append("invalid command extension");
                    break;
                case SCPDLL.NAKC_LenErr:
                    sb = sb.Append("invalid spec block or record size");
                    break;
                case SCPDLL.NAKC_DatErr:
                    sb = sb.Append("Command content error / invalid data");
                    break;
                case SCPDLL.NAKC_Locked:
                    sb = sb.Append("Cannot execute - requires password logon / command requires LOG-ON");
                    break;
                case SCPDLL.NAKC_StdbyError:
                    sb = sb.Append("This port is in standby mode and cannot execute this command");
                    break;
                case 7:
                    sb = sb.Append("Failed logon - password and/or encryption key");
                    break;
                case 8:
                    sb = sb.Append("Command not accepted, controller in degraded mode / limited number of commands accepted");
                    break;
                default:
                    sb = sb.AppendFormat("NAK_d reason:{0}", nNakCode);
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same pattern for communication failure codes, returning the StringBuilder itself; an
        /// unlisted code yields text such as "Fail 42".
        /// </summary>
        private StringBuilder CommFailReason(int reason)
        {
            StringBuilder sb = new StringBuilder();
            switch (reason)
            {
                case (int)enSCPCommErr.COMM_ERR_NONE:
                    sb = sb.Append("No error");
                    break;
                case (int)enSCPCommErr.COMM_ERR_TIMEOUT:
                    sb = sb.Append("Timeout");
                    break;
                case (int)enSCPCommErr.COMM_ERR_BIG:
                    sb = sb.Append("Reply too long");
                    break;
                case (int)enSCPCommErr.COMM_ERR_SMAL:
                    sb = sb.Append("Command too long");
                    break;
                case (int)enSCPCommErr.COMM_ERR_CRC:
                    sb = sb.Append("CRC Error");
                    break;
                case (int)enSCPCommErr.COMM_ERR_SEQ:
                    sb = sb.Append("Sequence mumber");
                    break;
                case (int)enSCPCommErr.COMM_DETACHED:
                    sb = sb.Append("Detached");
                    break;
                case (int)enSCPCommErr.COMM_DELETED:
                    sb = sb.Append("Deleted");
                    break;
                case (int)enSCPCommErr.COMM_ERR_SSL:
                    sb = sb.Append("Cipher Error");
                    break;
                default:
                    sb = sb.AppendFormat("Fail {0}", reason);
                    break;
            }
            return sb;
        }

        /// <summary>
        /// Treats e_sec as seconds since 1970-01-01 00:00 local time, with no UTC conversion; e.g.
        /// 86400 gives 1970-01-02 00:00 local, and negative values fall before 1970.
        /// </summary>
        public DateTime MyLongToDTS(long e_sec)
        {
            DateTime dts_start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // A tick total outside DateTime's range makes the constructor throw
            // ArgumentOutOfRangeException.
            long working = e_sec * TimeSpan.TicksPerSecond + dts_start.Ticks;  // convert seconds to ticks
            return new DateTime(working, DateTimeKind.Local);
        }
    }

}
