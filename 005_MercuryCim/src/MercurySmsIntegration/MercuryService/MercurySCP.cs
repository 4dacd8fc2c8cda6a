using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Newtonsoft.Json;
using System.Linq;
using Mercury.ScpdNet.Wrapper;
using System.Windows.Forms;



namespace MercuryCim {
    /// <summary>
    /// Mercury SCP SERVICE
    /// </summary>
    public partial class MercurySCP {
        /// <summary>
        /// Updates the Controller's "LastUpdate" to the current time in UTC.
        /// </summary>
        /// <param name="mudi">Identifies the SCP whose controller is updated.</param>
        private void WriteControllerLastUpdate(MercuryUniqueDeviceIdentifier mudi) {
            string methodName = MethodBase.GetCurrentMethod().Name;
            string commandSMS = null;
            try {
                int? controllerDeviceID = scpIdList.SmsDeviceID(mudi);
                if (controllerDeviceID != null) {
                    commandSMS = "UPDATE Controller SET LastUpdate = @LastUpdate WHERE DeviceID = @DeviceID";
                    using var sqlConnection = Lifecycle.SmsDbConnection(); using var cmd = Lifecycle.SmsSqlCommand(commandSMS, sqlConnection);
                    // The time is stored in UTC.
                    cmd.Parameters.Add("@LastUpdate", SqlDbType.DateTime).Value = DateTime.UtcNow;
                    cmd.Parameters.Add("@DeviceID", SqlDbType.Int).Value = controllerDeviceID.Value;
                    cmd.ExecuteNonQuery();
                }
                else {
                    // A missing DeviceID is logged, not thrown, and nothing is written for this
                    // SCP.
                    LogMsg(mudi, $"{methodName}: Unable to resolve SMS DeviceID, probably due to a communications disconnection", false);
                }
            }
            catch (Exception ex) {
                // commandSMS is still null when the failure comes before the query text is set, so
                // the context then shows only the method name.
                Lifecycle.ShowException(ex, $"{methodName}: {commandSMS}");
            }
        }

        /// <summary>
        /// Detects changes in data from Action Items, and sends them to corresponding SCP.
        /// </summary>
        private void SendToScpActionItems(short scpId) {
            FindTableDeltas(scpId, tnActionItems, new TwoColumnComparer<int, int>("trgr_number", "cmdOrder"), out DataSet deltas);
            const string trgrNumber = "trgr_number";
            // Deleted and updated action items are revoked before anything is sent, so an updated
            // trigger is cleared first and then resent.
            HWMapRevokeActions(scpId, deltas.Tables[tnDeletes]);
            HWMapRevokeActions(scpId, deltas.Tables[tnUpdates]);
            var actionItemIdsAdded = DistinctFromColumn<int>(deltas.Tables[tnAdds], trgrNumber);
            var actionItemIdsUpdated = DistinctFromColumn<int>(deltas.Tables[tnUpdates], trgrNumber);
            var actionItemIdsDeleted = DistinctFromColumn<int>(deltas.Tables[tnDeletes], trgrNumber);
            // Each trigger number touched by an add, update or delete appears once.
            var distinctActionItemIds = actionItemIdsAdded.Union(actionItemIdsUpdated).Union(actionItemIdsDeleted).Distinct().ToList();
            // All current rows for those triggers are resent, so one changed command resends every
            // command of its trigger. A fully deleted trigger has no current rows, so it is only
            // revoked.
            var actionItemRows = OnlyRowsHaving(scpIdList.Dset(scpId).Tables[tnActionItems], trgrNumber, distinctActionItemIds);
            // Send to all (deleted, added, updated)
            HWMapSendActions(scpId, actionItemRows);
        }

        /// <summary>
        /// Sends the Ip Client Config to the SCP.
        /// Sends the Com Channel Config to the SCP.
        /// </summary>
        /// <param name="mCIMparentDeviceID">The parent device whose channel definition is sent.</param>
        /// <param name="errorMessage">Receives the reason when nothing was sent.</param>
        /// <param name="deviceID">Receives the DeviceID of the channel definition.</param>
        public bool SendChannelConfig(int mCIMparentDeviceID, ref string errorMessage, ref int deviceID) {
            const string sproc = "gsp_mChannelDefinition";
            DataTable dt = new DataTable();

            using(var conn = Lifecycle.SmsDbConnection()) {
                using(var cmd = Lifecycle.SmsSqlCommand(sproc, conn)) {
                    cmd.CommandType = CommandType.StoredProcedure;

                    SqlParameter returnValue = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                    returnValue.Direction = ParameterDirection.ReturnValue;

                    cmd.Parameters.Add("@mCIMparentDeviceID", SqlDbType.Int).Value = mCIMparentDeviceID;

                    SqlParameter errMsgValue = cmd.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 1000);
                    errMsgValue.Direction = ParameterDirection.Output;

                    using(var rdr = cmd.ExecuteReader()) {
                        dt.Load(rdr);
                    }
                    // SqlClient fills return-value and output parameters only once the reader is
                    // closed, so they are read after the using block ends.
                    int rvRetVal = (int)returnValue.Value; // Return Value Returned (rvRetVal)
                    if (rvRetVal != 0) {
                        // On a non-zero return the message comes from the output parameter. On
                        // zero, errorMessage is left as passed in.
                        errorMessage = errMsgValue.Value.ToString();
                        LogMsg($"Stored procedure {sproc} returned value {rvRetVal} with message ({errorMessage})", true, true);
                        return false;
                    }
                }
            }

            int ipc_e_max, ipc_poll_delay;
            int ipc_offline_time;
            int cType, cPort;
            bool installed;
            // Only the first row is used. An empty result means the parent device is not defined.
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                ipc_e_max = (int)dr["ipc_e_max"];
                ipc_poll_delay = (int)dr["ipc_poll_delay"];
                ipc_offline_time = (int)dr["ipc_offline_time"];
                // deviceID is set before the Installed check, so the caller receives it even when
                // false is returned for an uninstalled port.
                deviceID = (int)dr["DeviceID"];
                cType = (int)dr["cType"];
                cPort = (int)dr["cPort"];
                installed = (bool)dr["Installed"];
            }
            else {
                errorMessage = $"mCIMPort (ParentID) {mCIMparentDeviceID} undefined in SMS database";
                return false;
            }

            if (installed) {
                // The count argument matches the number of values formatted after it, 3 here. Keep
                // the two in step when adding fields; every config command below follows the same
                // rule.
                var ipc = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_IPC_INFO, 3, false), ipc_e_max, ipc_poll_delay, ipc_offline_time);
                SendConfigCommand(ipc, $"IP Client Configuration Sent: {ipc}");

                // Only cType and cPort come from the row; the other three values are fixed.
                var chn = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_CHN_INFO, 5, false), 0, cType, cPort, 0, 3000);
                SendConfigCommand(chn, $"Communication Channel Configuration Sent: {chn}");
            }
            else {
                errorMessage = $"mCIMPort (ParentID) {mCIMparentDeviceID} Installed (checkbox) = false";
            }
            return installed;
        }

        /// <summary>
        /// Detects changes in data and sends them to corresponding device.
        /// </summary>
        /// <remarks>2019 June 27 - Do NOT use this method for ACRs - see SendACRs</remarks>
        private void SendToScp(short scpId, 
                               string tableName,
                               IEqualityComparer<DataRow> idColumnComparer, 
                               string desc, 
                               MercSender sendRows, 
                               bool logThem = false,
                               bool onAnyChangeSendAll = false) {
            string methodName = MethodBase.GetCurrentMethod().Name;
            string step = null;
            try {
            step = "scpIdList.CurrentActionCancelled";
                // A cancelled action returns before any delta is computed, so nothing is sent.
                if (scpIdList.CurrentActionCancelled(scpId)) {
                    return;
                }
            step = "FindTableDeltas";
                FindTableDeltas(scpId, tableName, idColumnComparer, out DataSet deltas, logThem);
                if (onAnyChangeSendAll) {
            step = "onAnyChangeSendAll: true, sendRows";
                    // Any delta resends the whole current table with revoke false. A deleted row
                    // is then reflected only by its absence from what is sent.
                    if (deltas.Tables[tnDeletes].Rows.Count > 0 || deltas.Tables[tnUpdates].Rows.Count > 0 || deltas.Tables[tnAdds].Rows.Count > 0) {
                        sendRows(scpId, scpIdList.Dset(scpId).Tables[tableName], false);
                    }
                }
                else {
            step = "onAnyChangeSendAll: false, sendRows tnDeletes";
                    // Deletes go first with revoke true, then updates, then adds. The step text
                    // names the last stage reached when an exception is reported.
                    sendRows(scpId, deltas.Tables[tnDeletes], true);
            step = "onAnyChangeSendAll: false, sendRows tnUpdates";
                    sendRows(scpId, deltas.Tables[tnUpdates], false);
            step = "onAnyChangeSendAll: false, sendRows tnAdds";
                    sendRows(scpId, deltas.Tables[tnAdds], false);
                }
                // The "none defined" message is logged only when logging was requested and the
                // current table has no rows.
                if (logThem & scpIdList.Dset(scpId).Tables[tableName].Rows.Count == 0) {
                    LogMsg(scpId, $"SCP-{scpId} No {desc} defined", true, false);
                }
            }
            catch (Exception ex) {
                Lifecycle.ShowException(ex, methodName + $" SCP-{scpId}, tableName: {tableName}, step: {step}");
            }
        }

        /// <summary>
        /// Detects INSERTs, UPDATEs, DELETEs between prev and curr DataTables
        /// </summary>
        /// <param name="tableName">Name of one of our .MercSMS Master Detail subordinate tables - table name identifies DataTable when logging</param>
        ///<param name="idColumnComparer">Table-specific comparer knowing the particular set of columns that uniquely identify a row</param>
        ///<param name="deltas">Output DataSet of DeleteDetects</param> containing subordinate DataTable deltas in names: "deletes" "updates" "adds"
        private void FindTableDeltas(short scpId, 
                                     string tableName, 
                                     IEqualityComparer<DataRow> idColumnComparer, 
                                     out DataSet deltas,
                                     bool logThem = false) {
            // The null-snapshot message is logged only for the compiled elevator table.
            var elevatorItems = tableName == tnElevatorAROsCompiled;
            var methodName = MethodBase.GetCurrentMethod().Name;
            DataTable dtCurrRecs = scpIdList.Dset(scpId).Tables[tableName];
            deltas = new DataSet(tableName + "Deltas");
            DataSet prev = scpIdList.DsetPrev(scpId);
            // Without a previous snapshot, every current row is treated as an add.
            if (prev == null) {
                if (elevatorItems) LogMsg(scpId, $"SCP-{scpId} {methodName}: scpIdList.DsetPrev({scpId}) (for {tableName}) is null", true, false);
                JustUseCurr(deltas, dtCurrRecs); return;
            }
            DataTable dtPrevRecs = prev.Tables[tableName];
            if (dtPrevRecs == null) {
                LogMsg(scpId, $"SCP-{scpId} {methodName}: scpIdList.DsetPrev({scpId}).Tables[{tableName}] is null", true, false);
                JustUseCurr(deltas, dtCurrRecs); return;
            }
            if (logThem) {
                LogMsg(scpId, $"SCP-{scpId} {methodName}: {tableName}", true, false);
            }
            // A row counts as different when any column differs, not only the key columns. A row
            // identical in both tables appears in neither result.
            DataTable addsOrUpdates = GetDifferentRecords(scpId, "addsOrUpdates", dtCurrRecs, dtPrevRecs, true); // new table has new rows added and also has modifed rows appended
            DataTable deletesOrUpdates = GetDifferentRecords(scpId, "deletesOrUpdates", dtCurrRecs, dtPrevRecs, false); // prev table has old rows deleted and also has modifed rows appended
            // Updates are rows whose key appears on both sides of the full-row differences. They
            // are taken from addsOrUpdates, so they carry the current values. Example: prev {1:A,
            // 2:B} and curr {2:C, 3:D} give addsOrUpdates {2:C, 3:D} and deletesOrUpdates {1:A,
            // 2:B}. That yields updates {2:C}, deletes {1:A} and adds {3:D}. The next two lines
            // subtract this table, so it must be built first.
            DataTable updates = CompareTables(tnUpdates, addsOrUpdates, deletesOrUpdates, idColumnComparer, true);
            DataTable deletes = CompareTables(tnDeletes, deletesOrUpdates, updates, idColumnComparer);
            DataTable adds = CompareTables(tnAdds, addsOrUpdates, updates, idColumnComparer);
            deltas.Tables.Add(updates);
            deltas.Tables.Add(deletes);
            deltas.Tables.Add(adds);
            if (logThem) {
                LogRows(scpId, tableName + " " + tnDeletes, deletes);
                LogRows(scpId, tableName + " " + tnUpdates, updates);
                LogRows(scpId, tableName + " " + tnAdds, adds);
            }
        }

        /// <summary>
        /// 2016 Dec 2 - Since at least the onset of testing, updates did not get sent to SCP because their deltas
        /// in the form of DataSets retrieved via GetDifferentRecords do not appear to have the correct RowState,
        /// so for a given table like Cardholders, whenever its dtNext (Curr) and dtPrev are different, then for the
        /// updates table we will use all (that is, what's in dtCurrRecs without modification) and for deletes we will
        /// use all (without modification) what's in dtPrevRecs and for adds we will use all (without modification) what's in dtCurrRecs.
        ///<param name="deltas">Output DataSet of DeleteDetects</param> containing subordinate DataTable deltas in names: "deletes" "updates" "adds"
        /// </summary>
        private static void JustUseCurr(DataSet deltas, DataTable dtCurrRecs) {
            // Clone copies only the schema, so updates and deletes are empty tables. Copy brings
            // the rows, so the adds table holds every current row. Each table is named so callers
            // can index deltas by tnUpdates, tnDeletes and tnAdds.
            var dtUpdates = dtCurrRecs.Clone();
            dtUpdates.TableName = tnUpdates;
            var dtDeletes = dtCurrRecs.Clone();
            dtDeletes.TableName = tnDeletes;
            var dtAdds = dtCurrRecs.Copy();
            dtAdds.TableName = tnAdds;
            deltas.Tables.Add(dtUpdates);
            deltas.Tables.Add(dtDeletes);
            deltas.Tables.Add(dtAdds);
        }

        /// <summary>
        /// Compares tables
        /// </summary>
        /// <param name="intersection">true to select all rows resulting from intersection 
        ///  of first DataTable with second DataTable so result represents rows in both tables
        ///  false to select rows that are in the first DataTable and NOT in the second DataTable</param>
        private DataTable CompareTables(string resultName, 
                                        DataTable dtFirst, 
                                        DataTable dtSecond, 
                                        IEqualityComparer<DataRow> idColumnComparer, 
                                        bool intersection = false) {
            string methodName = MethodBase.GetCurrentMethod().Name;
            DataTable dt = null;
            try {
                IEnumerable<DataRow> rows;
                if (intersection) {
                    // Intersect and Except also drop duplicates under the comparer, so two rows
                    // with the same key yield only the first one.
                    rows = dtFirst.AsEnumerable().Intersect(dtSecond.AsEnumerable(), idColumnComparer);
                }
                else {
                    rows = dtFirst.AsEnumerable().Except(dtSecond.AsEnumerable(), idColumnComparer);
                }
                // CopyToDataTable throws on an empty sequence, so an empty result is built by
                // cloning the first table's schema. Callers therefore get a table with the
                // expected columns even when nothing matched.
                if (rows.Any()) {
                    dt = rows.CopyToDataTable();
                }
                else {
                    dt = dtFirst.Clone();
                }
                dt.TableName = resultName;
            }
            catch (Exception ex) {
                // After the exception is reported, null is returned.
                Lifecycle.ShowException(ex, methodName);
            }
            return dt;
        }

        private void LogRows(MercuryUniqueDeviceIdentifier mudi, string context, DataTable set) {
            // A null or empty table logs nothing, not even the heading.
            if (set != null && set.Rows.Count > 0) {
                LogMsg(mudi, "  > " + context + ":", false);
                foreach (DataRow dr in set.Rows) {
                    LogMsg(mudi, "    > " + DataRowAsText(dr), false);
                }
            }
        }
        private void LogRows(short scpId, string context, DataTable set) {
            LogRows(scpIdList.MUDI(scpId), context, set);
        }

        private void LogRows(string context, DataTable set) {
            if (set != null && set.Rows.Count > 0) {
                LogMsg("  > " + context + ":");
                foreach (DataRow dr in set.Rows) {
                    LogMsg("    > " + DataRowAsText(dr));
                }
            }
        }

        private string DataRowAsText(DataRow dr) {
            string result = "";
            foreach (DataColumn column in dr.Table.Columns) {
                result += column.ColumnName + ": ";
                result += dr[column.ColumnName].ToString();
                // Columns are tab-separated with no tab after the last, e.g. "a: 1\tb: x".
                if (column.Ordinal < dr.Table.Columns.Count - 1) result += "\t";
            }
            return result;
        }

        /// <summary>
        /// Get difference between two DataTables
        /// </summary>
        /// <param name="Return1st">
        /// true - returns differences that appear in first table
        /// false - returns differences that appear in second table
        /// </param>
        /// <returns>Differences DataTable</returns>
        public DataTable GetDifferentRecords(short scpId, string resultName, DataTable FirstDataTable, DataTable SecondDataTable, bool Return1st) {
            //Create Empty Table
            string methodName = MethodBase.GetCurrentMethod().Name;
            // Kept false; when true, it traces the column schema and progress through the steps
            // below.
            bool logThem = false;
            DataTable ResultDataTable = new DataTable(resultName);
            if (logThem) LogMsg(scpId, $"{methodName}: {resultName} 1st: {FirstDataTable.TableName} 2nd: {SecondDataTable.TableName}", true, false);
            using (DataSet ds = new DataSet()) {
                try {
                    //Must use a Dataset to make use of a DataRelation object
                    //Must copy to avoid causing rows in input to have Modified RowState
                    //Rename second table when same name as first
                    string SecondNameOrig = SecondDataTable.TableName;
                    // A DataSet needs distinct table names, so the second table is renamed before
                    // copying and the copy keeps the suffix. The caller's table gets its name back
                    // on the next lines.
                    SecondDataTable.TableName += "1";
                    ds.Tables.AddRange(new DataTable[] { FirstDataTable.Copy(), SecondDataTable.Copy() });
                    SecondDataTable.TableName = SecondNameOrig;
                    // Every column takes part in the relation, so a row matches only when all its
                    // values are equal. Both tables must have the same number of columns, in the
                    // same order and with matching types, or the relation cannot be created.
                    var parent1Columns = new DataColumn[ds.Tables[0].Columns.Count];
                    for (int i = 0; i < parent1Columns.Length; ++i) {
                        parent1Columns[i] = ds.Tables[0].Columns[i];
                        if (logThem) LogMsg(scpId, $"{methodName}:1 {parent1Columns[i].ColumnName}: {parent1Columns[i].DataType}: {parent1Columns[i].MaxLength}", true, false);
                    }
                    var child1Columns = new DataColumn[ds.Tables[1].Columns.Count];
                    for (int i = 0; i < child1Columns.Length; ++i) {
                        child1Columns[i] = ds.Tables[1].Columns[i];
                        if (logThem) LogMsg(scpId, $"{methodName}:2 {child1Columns[i].ColumnName}: {child1Columns[i].DataType}: {child1Columns[i].MaxLength}", true, false);
                    }
                    // createConstraints is false, so no unique constraint is put on the parent
                    // columns and duplicate rows are allowed.
                    DataRelation Parent1ChildRelation = new DataRelation(string.Empty, parent1Columns, child1Columns, false);
                    ds.Relations.Add(Parent1ChildRelation);
                    if (logThem) LogMsg(scpId, $"{methodName}:3", true, false);
                    // The reverse relation lets rows of the second table look up equal rows in the
                    // first.
                    DataRelation Parent2ChildRelation = new DataRelation(string.Empty, child1Columns, parent1Columns, false);
                    ds.Relations.Add(Parent2ChildRelation);
                    if (logThem) LogMsg(scpId, $"{methodName}:4", true, false);

                    //Add columns to return table.
                    for (int i = 0; i < FirstDataTable.Columns.Count; i++) {
                        // The result takes the first table's schema. Rows of the second table are
                        // loaded into it by position.
                        ResultDataTable.Columns.Add(FirstDataTable.Columns[i].ColumnName, FirstDataTable.Columns[i].DataType);
                    }
                    if (logThem) LogMsg(scpId, $"{methodName}:5", true, false);

                    ResultDataTable.BeginLoadData();
                    if (logThem) LogMsg(scpId, $"{methodName}:6", true, false);
                    //Loop through each row, using GetChildRows to find the 
                    //the corresponding row in the other dataset. If no corresponding
                    //row is found, the row is added to the ResultDataTable
                    if (Return1st) {
                        // Rows are loaded with acceptChanges true, so every result row has the
                        // Unchanged state rather than Added.
                        foreach (DataRow parentrow in ds.Tables[0].Rows) {
                            DataRow[] childrows = parentrow.GetChildRows(Parent1ChildRelation);
                            if (childrows == null || childrows.Length == 0)
                                ResultDataTable.LoadDataRow(parentrow.ItemArray, true);
                        }
                    }
                    else {
                        foreach (DataRow parentrow in ds.Tables[1].Rows) {
                            DataRow[] childrows = parentrow.GetChildRows(Parent2ChildRelation);
                            if (childrows == null || childrows.Length == 0)
                                ResultDataTable.LoadDataRow(parentrow.ItemArray, true);
                        }
                    }
                    ResultDataTable.EndLoadData();
                }
                finally {
                    if (ds != null)
                        ds.Dispose();
                }
            }

            return ResultDataTable;
        }

        /// <summary>
        /// Worker method for configuring an SCP's Hardware Map - sends the SIO port config packets to a given SCP,
        /// then tracks those to confirm.
        /// </summary>
        /// <param name="scpId">Which SCP</param>
        private void HWMapSendSioPorts(short scpId) {
            // Emulated SCPs get no SIO port configuration.
            if (scpIdList.IsEmulated(scpId)) return;
            foreach (DataRow dr in scpIdList.Dset(scpId).Tables[tnSIOPort].Rows) {
                int portNo = (int)dr["SioPortNo"];
                int physicalPortNo = (int)dr["PhysicalPortNo"];
                int baudRate = (int)dr["BaudRate"];
                int replyTime = (int)dr["ReplyTime"];
                int protocol = (int)dr["Protocol"];
                int dialect = (int)dr["Dialect"];
                var formattedPortCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_SIO_CONFIG, 8, false), 0, scpId, portNo, physicalPortNo, baudRate, replyTime, protocol, dialect);
                SendAndTrackConfigCommand(scpId, formattedPortCommand, $"SIO Port config Sent to SCP-{scpId}: {formattedPortCommand}", true, false);
            }
        }

        /// <summary>
        /// Worker method for configuring an SCP's Hardware Map - sends the SIO panel config packets to a given SCP,
        /// then tracks those to confirm.
        /// </summary>
        /// <param name="scpId">Which SCP</param>
        /// <param name="enableSio">True when adding, the Hardware Map before sending Action Items; False (disable) only during Disarm when the active deviceIds are REGENERATED, before they are reapplied, and Action Items had their deviceIds set, or DeviceIDs cleared, to invalid</param>
        private void HWMapSendSioPanels(short scpId, bool enableSio) {
            // This overload discards the request id.
            HWMapSendSioPanels(scpId, scpIdList.Dset(scpId).Tables[tnSIO], enableSio);
        }

        /// <summary>
        /// Worker method for configuring an SCP's Hardware Map - sends the SIO panel config packets to a given SCP,
        /// then tracks those to confirm.
        /// </summary>
        /// <param name="scpId">Which SCP</param>
        /// <param name="tableSio">DataTable containing the HW Map configuration. Enables SCP to communicate with the HW Map to which it is connected.</param>
        /// <param name="enableSio">True when adding, the Hardware Map before sending Action Items; False (disable) only during Disarm when the active deviceIds are REGENERATED, before they are reapplied, and Action Items had their deviceIds set, or DeviceIDs cleared, to invalid</param>
        private int? HWMapSendSioPanels(short scpId, DataTable tableSio, bool enableSio) {
            // Stays -1 until the first SioNo is read, so an error before that reports SIO--1.
            int sioNo = -1;
            // Holds the request id from the last send that completed without an exception. It
            // stays null when no panel was sent.
            int? cfgRequestId = null;
            foreach (DataRow dr in tableSio.Rows) {
                var methodName = MethodBase.GetCurrentMethod().Name;
                // Shutdown and cancellation are checked before each panel, so a stop leaves the
                // remaining panels unsent.
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                // An exception on one panel is reported, and the loop moves on to the next panel.
                try {
                    sioNo = (int)dr["SioNo"];
                    int nInputs = (int)dr["nInputs"];
                    int nOutputs = (int)dr["nOutputs"];
                    int nReaders = (int)dr["nReaders"];
                    int model = (int)dr["model"];
                    int revision = (int)dr["revision"];
                    int mode = 0;// not part of SQL DB, these columns had a value placed during initial CIM configuration then are left there when used as an HW Map type by themselves
                    int resetTime = -1;
                    int portNo = (int)dr["SioPortNo"];
                    int channel_out = (int)dr["channel_out"];
                    int channel_in = (int)dr["channel_in"];
                    int commAddress = (int)dr["commAddress"];
                    int NoRetries = (int)dr["NoRetries"];
                    int flags = (int)dr["flags"];
                    int nSioNextIn = (int)dr["nSioNextIn"];
                    int nSioNextOut = (int)dr["nSioNextOut"];
                    int nSioNextRdr = (int)dr["nSioNextRdr"];
                    int nSioNextCoa = 1;// reserved for future use (by Mercury)
                    int nLowestIn = 0;// not part of SQL DB, these columns had a value placed during initial CIM configuration then are left there when used as an HW Map type by themselves
                    int nLowestOut = 0;// not part of SQL DB, these columns had a value placed during initial CIM configuration then are left there when used as an HW Map type by themselves
                    var formattedSioCommand = string.Format(
                        ConfigCommandFormattingString(enCfgCmnd.CMND_SET_SIO, 23, false), 
                        0, 
                        scpId, 
                        sioNo, 
                        nInputs, 
                        nOutputs, 
                        nReaders, 
                        model, 
                        revision, 
                        mode, 
                        resetTime, 
                        enableSio ? 1 : 0, // Per the M5SOS 112 Command Set PDF the .enable bit changes the action taken, so on disarm we need to use 0 whereas the normal enabling is 1.
                        portNo, 
                        channel_out, 
                        channel_in, 
                        commAddress, 
                        NoRetries, 
                        flags, 
                        nSioNextIn, 
                        nSioNextOut, 
                        nSioNextRdr, 
                        nSioNextCoa, 
                        nLowestIn, 
                        nLowestOut);
                    cfgRequestId = SendAndTrackConfigCommand(scpId, formattedSioCommand, $"SIO Panel Config (enableSio = {enableSio}) Sent to SCP-{scpId} SIO-{sioNo}: {formattedSioCommand}", true, false);
                }
                catch (Exception ex) {
                    Lifecycle.ShowException(ex, methodName + $" SCP-{scpId}, SIO-{sioNo}");
                }
            }
            return cfgRequestId;
        }

        private void SendInputs(short scpId, DataTable dt, bool revoke = false) {
            // A revoke sends nothing for inputs; the same holds for outputs and readers.
            if (revoke) return;
            foreach (DataRow dr in dt.Rows) {
                // Rows without an InputNo are skipped, and for those rows the cancellation check
                // is not reached.
                if (!dr.IsNull("InputNo")) {
                    if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                    int sioNo = (int)dr["SioNo"];
                    int inputNo = (int)dr["InputNo"];
                    int icvt_num = (int)dr["icvt_num"];
                    int debounce = (int)dr["debounce"];
                    int hold_time = (int)dr["hold_time"];
                    var formattedInputCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_INPUT, 7, false), 0, scpId, sioNo, inputNo, icvt_num, debounce, hold_time);
                    SendAndTrackConfigCommand(scpId, formattedInputCommand, $"Input Point Specification Sent to SCP-{scpId}: {formattedInputCommand}", true, false);
                }
            }
        }

        private void SendMonitorPoints(short scpId, DataTable dt, bool revoke = false) {
            foreach (DataRow dr in dt.Rows) {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                int monitorNo = (int)dr["MonitorNo"];
                // A revoke resends the same monitor point with SioNo -1 in place of the row's
                // value.
                int sioNo = revoke ? -1 : (int)dr["SioNo"];
                int inputNo = (int)dr["InputNo"];
                int lf_code = (int)dr["lf_code"];
                int mode = (int)dr["mode"];
                int delay_entry = (int)dr["delay_entry"];
                int delay_exit = (int)dr["delay_exit"];
                var formattedMonitorCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_MONITOR, 9, false), 0, scpId, monitorNo, sioNo, inputNo, lf_code, mode, delay_entry, delay_exit);
                SendAndTrackConfigCommand(scpId, formattedMonitorCommand, $"Monitor Point Configuration {(revoke ? "Revoked from" : "Sent to")} SCP-{scpId}: {formattedMonitorCommand}", true, false);
            }
        }

        private void SendOutputs(short scpId, DataTable dt, bool revoke = false) {
            if (revoke) return;
            foreach (DataRow dr in dt.Rows) {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                int sioNo = (int)dr["SioNo"];
                int outputNo = (int)dr["OutputNo"];
                int mode = (int)dr["mode"];
                var formattedOutputCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_OUTPUT, 5, false), 0, scpId, sioNo, outputNo, mode);
                SendAndTrackConfigCommand(scpId, formattedOutputCommand, $"Output Point Specification Sent to SCP-{scpId}: {formattedOutputCommand}", true, false);
            }
        }

        private void SendControlPoints(short scpId, DataTable dt, bool revoke = false) {
            foreach (DataRow dr in dt.Rows) {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                int cpNumber = (int)dr["cp_number"];
                // A revoke resends the same control point with SioNo -1 in place of the row's
                // value.
                int sioNo = revoke ? -1 : (int)dr["SioNo"];
                int outputNo = (int)dr["OutputNo"];
                int dflt_pulse = (int)dr["dflt_pulse"];
                var formattedControlPointCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_CP, 6, false), 0, scpId, cpNumber, sioNo, outputNo, dflt_pulse);
                SendAndTrackConfigCommand(scpId, formattedControlPointCommand, $"Control Point Configuration {(revoke ? "Revoked from" : "Sent to")} SCP-{scpId}: {formattedControlPointCommand}", true, false);
            }
        }

        private void SendReaders(short scpId, DataTable dt, bool revoke = false) {
            if (revoke) return;
            foreach (DataRow dr in dt.Rows) {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                int sioNo = (int)dr["SioNo"];
                int reader = (int)dr["reader"];
                int dt_fmt = (int)dr["dt_fmt"];
                int keypad_mode = (int)dr["keypad_mode"];
                int led_drive_mode = (int)dr["led_drive_mode"];
                int osdp_flags = (int)dr["osdp_flags"];
                var formattedReaderCommandToSend = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_READER, 8, false), 0, scpId, sioNo, reader, dt_fmt, keypad_mode, led_drive_mode, osdp_flags);
                SendAndTrackConfigCommand(scpId, formattedReaderCommandToSend, $"Reader Specification Sent to SCP-{scpId}: {formattedReaderCommandToSend}", true, false);
            } 
        }

        private void SendAreas(short scpId, DataTable dt, bool revoke = false) {
            foreach (DataRow dr in dt.Rows) {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                int areaNo = (int)dr["area_number"];
                int multiOccupancy = (int)dr["multi_occupancy"];
                // A revoke sends access_control as 0 and keeps every other field.
                int accessControl = (revoke ? 0 : (int)dr["access_control"]);
                int occControl = (int)dr["occ_control"];
                int occSet = (int)dr["occ_set"];
                int occMax = (int)dr["occ_max"];
                int occUp = (int)dr["occ_up"];
                int occDown = (int)dr["occ_down"];
                int occSetSpc = (int)dr["occ_set_spc"];
                int custodian = (int)dr["custodian"];
                int nAppRqRlySio = (int)dr["nAppRqRlySio"];
                int nAppRqRlyNum = (int)dr["nAppRqRlyNum"];
                int nAppRqRlyDly = (int)dr["nAppRqRlyDly"];
                int area_flags = (int)dr["area_flags"];
                // AreaID is read for every row, so it must be non-null even when not revoking.
                int areaDeviceId = (int)dr["AreaID"];
                var formattedAreaCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.CMND_SET_AREA_V2, 16, false), 0, scpId, areaNo, multiOccupancy, accessControl, occControl, occSet, occMax, occUp, occDown, occSetSpc, custodian, nAppRqRlySio, nAppRqRlyNum, nAppRqRlyDly, area_flags);
                SendAndTrackConfigCommand(scpId, formattedAreaCommand, $"Area Specification {(revoke ? "Revoked from" : "Sent to")} SCP-{scpId}: {formattedAreaCommand}", true, false);
                // After a revoke, only a log line is written for the area.
                if (revoke) SendOneTimeAPBPass(scpId, areaDeviceId);
            }
        }

        private void SendOneTimeAPBPass(short scpId, int areaID) {
            LogMsg($"SCP-{scpId} udf_mCardsInAreaForAPBReset NOT (yet) called for AreaID {areaID}");
        }

        private void SendACRs(short scpId, DataTable dt, bool revoke = false) {
            SendACRsWithReceipt(scpId, dt, revoke);
        }

        private void SendSingleACR(short scpId, int deviceID, bool revoke = false) {
            DataSet dset = scpIdList.Dset(scpId);
            // CopyToDataTable throws when no row matches, so deviceID must exist in the ACR table.
            DataRow[] drs = dset.Tables[tnACRs].Select($"readerDeviceID = {deviceID}");
            SendACRsWithReceipt(scpId, drs.CopyToDataTable(), revoke);
        }

        private int NthInt(object obj, int n, char separator = ',') {
            // The value must be a string; DBNull or any other type fails the cast.
            return NthInt((string)obj, n, separator);
        }
        private int NthInt(string st, int n, char separator = ',') {
            // Example: NthInt("5, 12, 7", 1) returns 12, since int.Parse accepts surrounding
            // spaces. An unparsable field is logged and gives 0.
            string[] words = st.Split(separator);
            int intValue = 0;
            try {
                // An n past the last field throws IndexOutOfRangeException, and a value outside
                // the int range throws OverflowException. Neither is caught here.
                intValue = int.Parse(words[n]);
            }
            catch (FormatException) {
                LogMsg($"Exception: NthInt unable to parse {st} position {n} ({words[n]}", true, false);
            }
            return intValue;
        }
    }
}
