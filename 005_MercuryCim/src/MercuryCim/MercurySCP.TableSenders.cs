/*
 * Turns the rows of hardware-map DataTables into SCP configuration command strings and sends each
 * one through SendAndTrackConfigCommand for one SCP id. RowArgs reads a row's named columns into
 * an argument list. CommandText puts 0 and the SCP id in front of that list and formats it with
 * the format string for the final argument count. Every sender loop stops at the next row once
 * Lifecycle.ShuttingDown is set or the SCP's current action is cancelled, so rows after that point
 * are never sent. A revoke mostly changes one argument of the same command; actions are the
 * exception and are removed with CMND_DEL_ACTION. Only the ACR sender returns the command tags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mercury.ScpdNet.Wrapper;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        #region DataTable helpers
        /// <summary>
        /// The text of a column with every {ColumnName} in it replaced by that column's value in the same row.
        /// </summary>
        private string ColumnMerge(DataRow row, string columnName)
        {
            // A null cell starts as "", and the placeholders are then replaced column by column in
            // table order; a DBNull value replaces its placeholder with "".
            string text = row.IsNull(columnName) ? "" : row[columnName].ToString();
            // The replacements run in sequence, so a value that itself holds a later column's
            // placeholder is replaced again: with A = "x{B}" and B = "y", merging A gives "xy".
            foreach (DataColumn column in row.Table.Columns)
                text = text.Replace("{" + column.ColumnName + "}", row[column].ToString());
            return text;
        }

        private void AddScpIdColumn(DataTable dt, int ordinal)
        {
            // Rows added after this start with scpid 0.
            var column = new DataColumn("scpid", typeof(short)) { DefaultValue = (short)0 };
            dt.Columns.Add(column);
            // The column is moved to the given position, and the columns from that position on
            // shift one place right.
            column.SetOrdinal(ordinal);
        }

        private List<T> DistinctFromColumn<T>(DataTable dt, string columnName)
        {
            // Field<T> throws when the column's type is not T or when a non-nullable T meets a
            // DBNull cell.
            return dt.AsEnumerable().Select(row => row.Field<T>(columnName)).Distinct().ToList();
        }

        private DataTable OnlyRowsHaving(DataTable dt, string columnName, List<int> values)
        {
            var rows = dt.AsEnumerable().Where(row => values.Contains(row.Field<int>(columnName)));
            // CopyToDataTable throws on an empty sequence, so no match gives an empty table with
            // the same columns instead.
            return rows.Any() ? rows.CopyToDataTable() : dt.Clone();
        }

        // The command arguments a HW map row holds under these column names; a "sio,number" text column gives two, a missing column 0.
        private static List<object> RowArgs(DataRow dr, params string[] columnNames)
        {
            var args = new List<object>();
            foreach (string name in columnNames)
            {
                // A column the table lacks and a DBNull cell both become null here and then 0
                // below.
                object value = dr.Table.Columns.Contains(name) && !dr.IsNull(name) ? dr[name] : null;
                // A text value with commas gives one trimmed string argument per part, so "2, 5"
                // adds "2" and "5" and the list gets longer than the number of columns.
                if (value is string pair && pair.Contains(','))
                    args.AddRange(pair.Split(',').Select(s => (object)s.Trim()));
                else
                    args.Add(value ?? 0);
            }
            return args;
        }

        private string CommandText(enCfgCmnd command, short scpId, List<object> args)
        {
            // The caller's list is changed in place, which is why every caller builds a new list
            // for each command. Example: [5, 3, "1", "2"] becomes [0, scpId, 5, 3, "1", "2"] and
            // is formatted with count 6, so {0} is 0, {1} is the SCP id and the row's values start
            // at {2}.
            args.InsertRange(0, new object[] { 0, scpId });
            return string.Format(ConfigCommandFormattingString(command, (byte)args.Count), args.ToArray());
        }
        #endregion

        #region ACR temporary mode
        private void SendTempAcrMode(short scpId, byte acrNo, byte mode, ushort seconds = 0)
        {
            // This command is formatted directly with its four values, without the leading 0 that
            // CommandText adds.
            string message = string.Format(ConfigCommandFormattingString(enCfgCmnd.CFG_CMND_ACRMODE, 4, false), scpId, acrNo, mode, seconds);
            SendAndTrackConfigCommand(scpId, message, $"Temp ACR Mode {mode} for {seconds} seconds: SCP-{scpId} ACR-{acrNo}: {message}", true, false);
        }
        #endregion

        #region ACR, forced-open mask, trigger, ARO and action item senders
        /// <summary>
        /// This order is the argument order of CMND_SET_ACR after the SCP id.
        /// </summary>
        private static readonly string[] acrColumns = { "acr_number", "access_cfg", "pair_acr_number", "rdr", "strk", "strike_t_min", "strike_t_max",
            "strike_mode", "door", "dc_held", "rex0", "rex1", "rex_tzmask0", "rex_tzmask1", "altrdr", "altrdr_spec", "cd_format", "apb_mode", "apb_in",
            "apb_to", "spare", "actl_flags", "offline_mode", "default_mode", "default_led_mode", "pre_alarm", "apb_delay", "strk_t2", "dc_held2",
            "strk_follow_pulse", "strk_follow_delay" };

        /// <summary>
        /// command comes first, so a revoke can overwrite it at index 0.
        /// </summary>
        private static readonly string[] triggerColumns = { "command", "proc_num", "src_type", "src_number", "tran_type", "code_map", "timezone",
            "trig_var0", "trig_var1", "trig_var2", "trig_var3", "arg0", "arg1", "arg2", "arg3" };

        /// <summary>
        /// Sends the ACR configuration of each row; revoked ACRs lose their reader (SIO -1).
        /// </summary>
        /// <returns>the command tags, to await their command status</returns>
        private List<int> SendACRsWithReceipt(short scpId, DataTable dt, bool revoke)
        {
            var tags = new List<int>();
            foreach (DataRow dr in dt.Rows)
            {
                // The loop stops here instead of skipping the row, so the caller gets the tags of
                // only the commands sent so far.
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                // When acr_number, access_cfg and pair_acr_number each give one value, index 3 is
                // the first value from rdr, which is its SIO when rdr holds "sio,number".
                List<object> args = RowArgs(dr, acrColumns);
                if (revoke) args[3] = -1;   // rdr_sio
                string command = CommandText(enCfgCmnd.CMND_SET_ACR, scpId, args);
                int? tag = SendAndTrackConfigCommand(scpId, command, $"ACR Configuration {(revoke ? "Revoked from" : "Sent to")} SCP-{scpId}: {command}", true, false);
                // A null tag is dropped, so the list can have fewer entries than the table has
                // rows.
                if (tag != null) tags.Add(tag.Value);
            }
            return tags;
        }

        private void SendForcedOpenMask(short scpId, DataTable dt, bool revoke)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                // acr_number must be a non-null int column, or the cast throws. A revoke sends 0
                // and a set sends 1.
                var command = string.Format(ConfigCommandFormattingString(enCfgCmnd.CC_SET_FO_MASK, 3, false), scpId, (int)dr["acr_number"], revoke ? 0 : 1);
                SendAndTrackConfigCommand(scpId, command, $"Forced Open Mask {(revoke ? "Cleared on" : "Set on")} SCP-{scpId}: {command}", true, false);
            }
        }

        private void SendTriggers(short scpId, DataTable dt, bool revoke)
        {
            SendTriggerRows(scpId, dt, "trgr_number", revoke, "Trigger");
        }

        /// <summary>
        /// An ARO is the trigger of its number (the procedures it fires follow it: see CheckForReturnAcrToUnlocked).
        /// </summary>
        private void SendAROs(short scpId, DataTable dt, bool revoke)
        {
            SendTriggerRows(scpId, dt, "aro_number", revoke, "ARO Trigger");
        }

        // revoked triggers get command 0 (disabled)
        private void SendTriggerRows(short scpId, DataTable dt, string numberColumn, bool revoke, string label)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                List<object> args = RowArgs(dr, triggerColumns);
                // This must run before the insert: after the insert, index 0 holds the trigger
                // number. The final order is 0, SCP id, number, command, proc_num and so on.
                if (revoke) args[0] = 0;
                args.Insert(0, (int)dr[numberColumn]);
                string command = CommandText(enCfgCmnd.CMND_SET_TRIGGER, scpId, args);
                SendAndTrackConfigCommand(scpId, command, $"{label} {(revoke ? "Revoked from" : "Sent to")} SCP-{scpId}: {command}", true, false);
            }
        }

        /// <summary>
        /// Removes all actions of the procedures (one per trigger number) of these action items.
        /// </summary>
        private void HWMapRevokeActions(short scpId, DataTable dt)
        {
            // One delete goes out per distinct procedure, however many action rows it has, and the
            // procedure number is passed as both of the first two values.
            foreach (int procNo in DistinctFromColumn<int>(dt, "trgr_number"))
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                string command = CommandText(enCfgCmnd.CMND_DEL_ACTION, scpId, new List<object> { procNo, procNo, 0, 0 });
                SendAndTrackConfigCommand(scpId, command, $"Procedure-{procNo} Actions Revoked from SCP-{scpId}: {command}", true, false);
            }
        }

        /// <summary>
        /// Sends the action items of each procedure in their order (action_type, then the action's arguments in action_args).
        /// </summary>
        private void HWMapSendActions(short scpId, DataTable dt)
        {
            // Sorting keeps a procedure's actions together and in cmdOrder. Both columns must be
            // non-null ints.
            foreach (DataRow dr in dt.AsEnumerable().OrderBy(r => r.Field<int>("trgr_number")).ThenBy(r => r.Field<int>("cmdOrder")))
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) break;
                List<object> args = RowArgs(dr, "trgr_number", "action_type");
                // Each space-separated word becomes one more string argument and repeated spaces
                // are dropped: "1  2" adds "1" and "2" after trgr_number and action_type.
                if (dt.Columns.Contains("action_args") && !dr.IsNull("action_args"))
                    args.AddRange(((string)dr["action_args"]).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                string command = CommandText(enCfgCmnd.CMND_SET_ACTION, scpId, args);
                SendAndTrackConfigCommand(scpId, command, $"Procedure Action Sent to SCP-{scpId}: {command}", true, false);
            }
        }
        #endregion
    }
}
