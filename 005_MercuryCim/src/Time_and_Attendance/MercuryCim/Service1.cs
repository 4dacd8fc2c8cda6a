/*
 * Turns access-control data held in each controller's DataSet into formatted text commands and
 * posts them to SCP controllers through SCPDLL. The Compile methods flatten grouped rows (per
 * interval, per reader or per floor) into one row per timezone, access level or elevator reader.
 * The Send methods read those rows, build each command with ConfigCommandFormattingString and pass
 * it to SendAndTrackConfigCommand, which posts it, records its tag in commandTrack and logs it.
 * Card commands go out in batches, with a wait on controller status after each batch, and long
 * card runs log only their first and last card plus a summary. The card, card-format and
 * access-level loops stop early on shutdown or when the controller's current action is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace MercuryCim
{
    using Mercury.ScpdNet.Wrapper;

    public partial class MercurySCP
    {
        #region Access Control for Access Doors (originally SCP-1000); Elevator Control for Elevators (originally SCP-2000)

        /// <summary>
        /// Sends one controller's single-row access database specification, read from the
        /// tnAccessDBSpec table of its DataSet, as one command. When forceZeroCardsForReset is true
        /// the card count is sent as 0 whatever the row holds, and every other value comes straight
        /// from the row. Nothing is sent for emulated controllers, when the DataSet or table is
        /// missing, or when the table does not hold exactly one row; each of these cases except
        /// emulation writes a log line.
        /// </summary>
        private void SendAccessDBSpec(Int16 scpId, bool forceZeroCardsForReset = false)
        {
            if (scpIdList.IsEmulated(scpId)) { return; }

            var methodName = MethodBase.GetCurrentMethod().Name;

            try
            {
                // USING DATASET DSET

                if (scpIdList.Dset(scpId) == null)
                {
                    LogMsg(scpId, String.Format("{0}: SCP-{1} does not yet have a dataset", methodName, scpId));
                    return;
                }

                if (scpIdList.Dset(scpId).Tables[tnAccessDBSpec] == null)
                {
                    LogMsg(scpId, String.Format("{0}: SCP-{1} table {2} does not exist", methodName, scpId, tnAccessDBSpec));
                    return;
                }

                // USING DATATABLE dt

                DataTable dt = scpIdList.Dset(scpId).Tables[tnAccessDBSpec]; // dt = "AccessDBSpec" (Command 1105)

                // Zero rows and several rows both stop here with a log line and no command; the
                // same one-row rule gates CompileAccessLevels.
                if (dt.Rows.Count != 1)
                {
                    LogMsg(scpId, String.Format("{0} of SCP-{1} has {2} rows, so will be sent after query of hardware map", dt.TableName, scpId, dt.Rows.Count));
                    return;
                }

                DataRow drow = dt.Rows[0];
                Int32 nCards = forceZeroCardsForReset ? 0 : (Int32)drow["nCards"];

                // Each column must hold a boxed Int32: a DBNull or another numeric type makes the
                // cast throw, and the catch below reports it and nothing is sent.
                Int32
                    nAlvl = (Int32)drow["nAlvl"],
                    nPinDigits = (Int32)drow["nPinDigits"],
                    bIssueCode = (Int32)drow["bIssueCode"],
                    bApbLocation = (Int32)drow["bApbLocation"],
                    bActDate = (Int32)drow["bActDate"],
                    bDeactDate = (Int32)drow["bDeactDate"],
                    bVacationDate = (Int32)drow["bVacationDate"],
                    bUpgradeDate = (Int32)drow["bUpgradeDate"],
                    bUserLevel = (Int32)drow["bUserLevel"],
                    bUseLimit = (Int32)drow["bUseLimit"],
                    bSupportTimedApb = (Int32)drow["bSupportTimedApb"],
                    nTz = (Int32)drow["nTz"],
                    bAssetGroup = (Int32)drow["bAssetGroup"],
                    nHostResponseTimeout = (Int32)drow["nHostResponseTimeout"],
                    nMxmTypeIndex = (Int32)drow["nMxmTypeIndex"],
                    nAlvlUse4Arq = (Int32)drow["nAlvlUse4Arq"],
                    nFreeformBlockSize = (Int32)drow["nFreeformBlockSize"],
                    nFieldtype1 = (Int32)drow["nFieldtype1"],
                    nFieldSize1 = (Int32)drow["nFieldSize1"],
                    nFieldtype2 = (Int32)drow["nFieldtype2"],
                    nFieldSize2 = (Int32)drow["nFieldSize2"],
                    nFieldtype3 = (Int32)drow["nFieldtype3"],
                    nFieldSize3 = (Int32)drow["nFieldSize3"],
                    nFieldtype4 = (Int32)drow["nFieldtype4"],
                    nFieldSize4 = (Int32)drow["nFieldSize4"],
                    nFieldtype5 = (Int32)drow["nFieldtype5"],
                    nFieldSize5 = (Int32)drow["nFieldSize5"],
                    nFieldtype6 = (Int32)drow["nFieldtype6"],
                    nFieldSize6 = (Int32)drow["nFieldSize6"],
                    nFieldtype7 = (Int32)drow["nFieldtype7"],
                    nFieldSize7 = (Int32)drow["nFieldSize7"],
                    nFieldtype8 = (Int32)drow["nFieldtype8"],
                    nFieldSize8 = (Int32)drow["nFieldSize8"],
                    nEscortTimeout = (Int32)drow["nEscortTimeout"],
                    nMultiCardTimeout = (Int32)drow["nMultiCardTimeout"],
                    nAssetTimeout = (Int32)drow["nAssetTimeout"],
                    bAccExceptionList = (Int32)drow["bAccExceptionList"],
                    sdbFlags = (Int32)drow["sdbFlags"]
                ;

                // The 41 passed to ConfigCommandFormattingString equals the number of values that
                // follow: the leading 0, scpId and 39 row fields in this exact order. Adding or
                // removing a field means changing both the count and the argument list.
                string configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_SDBSPEC_ACCESS, 41), 0,
                scpId, nCards, nAlvl, nPinDigits, bIssueCode, bApbLocation, bActDate, bDeactDate, bVacationDate,
                bUpgradeDate, bUserLevel, bUseLimit, bSupportTimedApb, nTz, bAssetGroup, nHostResponseTimeout,
                nMxmTypeIndex, nAlvlUse4Arq, nFreeformBlockSize, nFieldtype1, nFieldSize1, nFieldtype2, nFieldSize2,
                nFieldtype3, nFieldSize3, nFieldtype4, nFieldSize4, nFieldtype5, nFieldSize5, nFieldtype6, nFieldSize6,
                nFieldtype7, nFieldSize7, nFieldtype8, nFieldSize8, nEscortTimeout, nMultiCardTimeout, nAssetTimeout, bAccExceptionList, sdbFlags);

                SendAndTrackConfigCommand(scpId, configCommand, String.Format("Access Database Specification Sent to SCP-{0}: {1}", scpId, configCommand));

            }
            catch (Exception x)
            {
                // Exceptions are reported through Lifecycle.ShowException and swallowed, so the
                // void result gives the caller no way to tell a failed send from a skipped one.
                Lifecycle.ShowException(x, methodName, false, false);
            }
        }

        /// <summary>
        /// Sends one card-format command per row of dt. With revoke, the same rows are sent with
        /// function_id forced to 0. An empty table sends nothing. The loop stops before the next
        /// row once shutdown starts or the controller's current action is cancelled, and rows
        /// already sent stay sent.
        /// </summary>
        private void SendAccessCardFormats(Int16 scpId, DataTable dt, bool revoke = false)
        {
            if (dt.Rows.Count > 0)
            {
                Int32
                    deviceID,
                    card_fmtNo,
                    card_fmtFacility,
                    offset,
                    function_id,
                    flags,
                    bitsOnCard,
                    evenParityBits,
                    evenParityStart,
                    oddParityBits,
                    oddParityStart,
                    facilityCodeBits,
                    facilityCodeStart,
                    idBits,
                    idStart,
                    issueCodeBits,
                    issueCodeStart;

                foreach (DataRow drow in dt.Rows)
                {
                    if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) { break; }

                    deviceID = (Int32)drow["DeviceID"];
                    card_fmtNo = (Int32)drow["FormatNo"];
                    card_fmtFacility = (Int32)drow["FacilityCode"];
                    offset = (Int32)drow["offset"];
                    // Forcing 0 on revoke also means the hid26 branch below is never taken during
                    // a revoke.
                    function_id = revoke ? 0 : (Int32)drow["function_id"];
                    flags = (Int32)drow["flags"];
                    bitsOnCard = (Int32)drow["bitsOnCard"];
                    evenParityBits = (Int32)drow["evenParityBits"];
                    evenParityStart = (Int32)drow["evenParityStart"];
                    oddParityBits = (Int32)drow["oddParityBits"];
                    oddParityStart = (Int32)drow["oddParityStart"];
                    facilityCodeBits = (Int32)drow["facilityCodeBits"];
                    facilityCodeStart = (Int32)drow["facilityCodeStart"];
                    idBits = (Int32)drow["idBits"];
                    idStart = (Int32)drow["idStart"];
                    issueCodeBits = (Int32)drow["issueCodeBits"];
                    issueCodeStart = (Int32)drow["issueCodeStart"];

                    // When function_id is 2, a shorter 15-value command is built. The bit count is
                    // reduced by 2 and placed in two slots, the parity fields are left out, and
                    // each start position is reduced by 1. For example, bitsOnCard 26,
                    // facilityCodeStart 2 and idStart 10 are sent as 24, 24, 1 and 9.
                    var hid26 = function_id == 2;
                    string configCommand;
                    if (hid26)
                    {
                        configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_CARDFMT_ACCESS, 15), 0,
                            scpId, card_fmtNo, card_fmtFacility, offset, function_id, flags, bitsOnCard - 2, bitsOnCard - 2,
                            facilityCodeBits, facilityCodeStart - 1, idBits, idStart - 1, issueCodeBits, issueCodeStart - 1);
                    }
                    else
                    {
                        // Any other function_id sends all 16 layout fields unchanged, giving 18
                        // values together with the leading 0 and scpId.
                        configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_CARDFMT_ACCESS, 18), 0,
                            scpId, card_fmtNo, card_fmtFacility, offset, function_id, flags, bitsOnCard, evenParityBits, evenParityStart,
                            oddParityBits, oddParityStart, facilityCodeBits, facilityCodeStart, idBits, idStart, issueCodeBits, issueCodeStart);
                    }

                    SendAndTrackConfigCommand(scpId, configCommand, String.Format("Card Format {2} SCP-{0}: {1}", scpId, configCommand, revoke ? "removed from" : "sent to"));
                }
            }
        }

        /// <summary>
        /// Sends each compiled access level (rows shaped by CompileAccessLevels) as two commands in
        /// order: first the level definition with its space-separated list, then its activation and
        /// expiration tests. With revoke, all work goes to RevokeAccessLevels instead.
        /// </summary>
        private void SendAccessLevels(Int16 scpId, DataTable dt, bool revoke = false)
        {
            if (revoke) { RevokeAccessLevels(scpId, dt); return;  }

            string tzOealNos;
            DateTime? activation, expiration;
            Int32 alvl_number;
            string configCommand;

            foreach (DataRow drow in dt.Rows)
            {
                if (Lifecycle.ShuttingDown  || scpIdList.CurrentActionCancelled(scpId)) { break; }

                alvl_number = (Int32)drow["alvl_number"];
                // tzOealNos is the joined string built by CompileAccessLevels, such as "2 0 5",
                // and is inserted as a single formatted value.
                tzOealNos = (string)drow["tzOealNos"];

                configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_ALVL116_ACCESS, 4), 0,
                    scpId, alvl_number, tzOealNos);
                SendAndTrackConfigCommand(scpId, configCommand, String.Format("AccessLevel definition Sent to SCP-{0}: {1}", scpId, configCommand));

                // Null dates stay null here and become all-zero date parts in
                // SendAccessLevelExpandedTests.
                activation = drow.Field<DateTime?>("activation");
                expiration = drow.Field<DateTime?>("expiration");
                SendAccessLevelExpandedTests(scpId, alvl_number, activation, expiration);
            }
        }

        /// <summary>
        /// Splits optional activation and expiration times into year, month, day, hour, minute and
        /// second, and sends them with the level number in one command. A missing time leaves all
        /// six of its parts at 0, and ignoreUseCount is always sent as 0. Unlike most commands
        /// here, the first formatted value is scpId rather than a leading 0; the count 15 matches
        /// the values passed.
        /// </summary>
        private void SendAccessLevelExpandedTests(Int16 scpId, int alvl_number, DateTime? activation, DateTime? expiration)
        {
            Int32 actYear = 0, actMonth = 0, actDate = 0, actHour = 0, actMinute = 0, actSecond = 0;
            Int32 expYear = 0, expMonth = 0, expDate = 0, expHour = 0, expMinute = 0, expSecond = 0;
            Int32 ignoreUseCount = 0;

            if (activation.HasValue)
            {
                actYear = activation.Value.Year;
                actMonth = activation.Value.Month;
                actDate = activation.Value.Day;
                actHour = activation.Value.Hour;
                actMinute = activation.Value.Minute;
                actSecond = activation.Value.Second;
            }
            if (expiration.HasValue)
            {
                expYear = expiration.Value.Year;
                expMonth = expiration.Value.Month;
                expDate = expiration.Value.Day;
                expHour = expiration.Value.Hour;
                expMinute = expiration.Value.Minute;
                expSecond = expiration.Value.Second;
            }

            string configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_ALVLEXP124_ACCESS, 15), scpId,
                alvl_number, actYear, actMonth, actDate, actHour, actMinute, actSecond, expYear, expMonth, expDate, expHour, expMinute, expSecond,
                ignoreUseCount);

            SendAndTrackConfigCommand(scpId, configCommand, String.Format("AccessLevel exp. tests Sent to SCP-{0}: {1}", scpId, configCommand));
        }

        /// <summary>
        /// Disables each listed access level in two steps. It resends the level definition with "0"
        /// in place of the list, then clears the level's date tests by passing null for both times,
        /// so every date part is sent as 0.
        /// </summary>
        private void RevokeAccessLevels(Int16 scpId, DataTable dt)
        {
            Int32 alvl_number;
            string configCommand;
            foreach (DataRow drow in dt.Rows)
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) { break; }

                alvl_number = drow.Field<Int32>("alvl_number");

                configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_ALVL116_ACCESS, 4), 0,
                    scpId, alvl_number, "0");
                SendAndTrackConfigCommand(scpId, configCommand, String.Format("AccessLevel definition disabled on SCP-{0}: {1}", scpId, configCommand));

                DateTime? activation = drow.Field<DateTime?>("activation");
                DateTime? expiration = drow.Field<DateTime?>("expiration");
                SendAccessLevelExpandedTests(scpId, alvl_number, null, null);
            }
        }

        /// <summary>
        /// Flattens access-level rows, one per alvl_number and acr_number pair, into one row per
        /// level holding a space-separated list indexed by reader number. When accessDbSpec does
        /// not have exactly one row, it returns an empty table with the four columns. If an
        /// exception occurs, it returns the table as filled so far. The ref parameters are only
        /// read.
        /// </summary>
        private DataTable CompileAccessLevels(Int16 scpId, ref DataTable accessDbSpec, ref DataTable dt, ref DataTable acrs)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;

            var tzOealsCompiled = new DataTable(tnAccessLevelsCompiled);
            try
            {
                tzOealsCompiled.Columns.Add("alvl_number", typeof(Int32));
                tzOealsCompiled.Columns.Add("tzOealNos", typeof(string));
                tzOealsCompiled.Columns.Add("activation", typeof(DateTime));
                tzOealsCompiled.Columns["activation"].AllowDBNull = true;
                tzOealsCompiled.Columns.Add("expiration", typeof(DateTime));
                tzOealsCompiled.Columns["expiration"].AllowDBNull = true;

                if (accessDbSpec.Rows.Count != 1)
                {
                    LogMsg(scpId, String.Format("{0} of SCP-{1} has {2} rows, so will be sent after query of hardware map", 
                        accessDbSpec.TableName, scpId, accessDbSpec.Rows.Count));
                    return tzOealsCompiled;
                }

                DataRow drow = accessDbSpec.Rows[0];
                // nAlvl is used only to flag overflow in the log; levels above it are still
                // compiled.
                var maxAccessLevelsDefined = (Int32)drow["nAlvl"];
                LogMsg(scpId, String.Format("{0}: maxAccessLevelsDefined: {1}", methodName, maxAccessLevelsDefined));

                var alvl_number = 0;
                Int32 acr_number;
                Int32 timezoneNo;
                var currentAlvlNo = 0;
                int[] oeals = null;
                Int32 maxOeals = 0;
                bool isElevatorReader;

                foreach (DataRow drow2 in dt.Rows)
                {
                    alvl_number = drow2.Field<Int32>("alvl_number");
                    acr_number = drow2.Field<Int32>("acr_number");
                    timezoneNo = drow2.Field<Int32>("tzOealNo");

                    // The elevator test only switches the log label between elevator access level
                    // and timezone.
                    isElevatorReader = IsElevatorReader(acrs, acr_number);

                    LogMsg(scpId, String.Format("{0}: alvl_number = {1}, acr_number = {2}, {5} = {4}{3}",
                        methodName, alvl_number, acr_number,
                        (alvl_number > maxAccessLevelsDefined) ? String.Format(" *** ACCESS LEVEL OVERFLOW *** maximum {0} access levels defined in Command 1105", maxAccessLevelsDefined) : "",
                        timezoneNo,
                        isElevatorReader ? "Elevator Access Level" : "Timezone"));

                    // Rows of one level must be contiguous in dt. A new level number starts a
                    // fresh array sized by the highest acr_number of that level, which is found
                    // with dt.Select over the whole table.
                    if (alvl_number != currentAlvlNo)
                    {
                        var strRows = string.Format("alvl_number = {0}", alvl_number);
                        var Rows = dt.Select(strRows);
                        maxOeals = Rows.Max(r => (Int32)r["acr_number"]);
                        // Array indexes are reader numbers, so readers without a row keep 0.
                        oeals = new int[maxOeals+1];
                        Array.Clear(oeals, 0, oeals.Length);
                        currentAlvlNo = alvl_number;
                    }
                    oeals[acr_number] = timezoneNo;

                    // A level's row is emitted when its highest reader number is reached, so
                    // within a level that row must come last or later entries are left out.
                    // Example: level 3 with rows (acr 0, tz 2) then (acr 2, tz 5) gives an array
                    // of length 3 and tzOealNos "2 0 5". The activation and expiration dates come
                    // from this last row.
                    if (acr_number == maxOeals)
                    {
                        DataRow drow3 = tzOealsCompiled.NewRow();
                        drow3["alvl_number"] = alvl_number;
                        drow3["tzOealNos"] = String.Join(" ", Array.ConvertAll(oeals, x => x.ToString()));
                        drow3["activation"] = drow2["activation"];
                        drow3["expiration"] = drow2["expiration"];

                        tzOealsCompiled.Rows.Add(drow3);
                    }
                }

                return tzOealsCompiled;
            }
            catch (Exception x)
            {
                Lifecycle.ShowException(x, $"{methodName}: ", false, false);
                return tzOealsCompiled;
            }
        }

        /// <summary>
        /// Looks up the first acrs row for the reader and treats access_cfg values 4 and 5 as
        /// elevator readers. A missing row or a non-Int32 access_cfg throws inside the try, is
        /// reported, and gives false.
        /// </summary>
        private static bool IsElevatorReader(DataTable acrs, int acr_number)
        {
            var isElevatorReader = false;
            try
            {
                var tblRow = acrs.Select("acr_number = " + acr_number).First();
                Int32 access_cfg = tblRow.Field<Int32>("access_cfg");
                isElevatorReader = (access_cfg == 4 || access_cfg == 5);
            }
            catch (Exception x)
            {
                Lifecycle.ShowException(x, $"IsElevatorReader: ACR-{acr_number}", false, false);
            }
            return isElevatorReader;
        }

        /// <summary>
        /// Sends one card record command per row, or with revoke hands the table to RevokeCardRecs.
        /// Nothing is sent for emulated controllers. CalcLogSkipping suppresses per-card logging in
        /// the middle of long runs. After each batch, the method waits for the controller's status
        /// on the latest card before continuing.
        /// </summary>
        private void SendCardRecs(Int16 scpId, DataTable dt, bool revoke = false)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;

            if (scpIdList.IsEmulated(scpId)) { return; }

            if (revoke) { RevokeCardRecs(scpId, dt); return; }

            Int32
                flags,
                issueCode,
                alvlCount,
                apbLocation,
                useLimit,
                activateSec,
                deactivateSec,
                actDt,
                deactDt,
                changedByMs,
                userLevel,
                avlArrayBegin,
                lockdownPassthrough
                ;
            Int64 cardNmbr;
            DateTime? act_time, dact_time;
            string pin, avlCombined, unknownBits7Zeros, wiegandData64Zeros;

            Int32 sentCount = 0;
            bool skipTheLogFile = false; // because it gets huge
            enCfgCmnd command;
            byte parmsCnt1;
            enScp_lim parmsCnt2;

            foreach (DataRow drow in dt.Rows)
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) { break; }

                flags = (Int32)drow["flags"];
                cardNmbr = (Int64)drow["card_number"];
                issueCode = (Int32)drow["issue_code"];
                pin = (string)drow["pin"];
                alvlCount = (Int32)drow["alvlCount"];
                avlCombined = (string)drow["avlCombined"];
                // apbLocation, useLimit, actDt, deactDt, changedByMs and userLevel are fixed for
                // every card rather than read from the row.
                apbLocation = -1;
                useLimit = 0;
                act_time = drow.Field<DateTime?>("act_time");
                dact_time = drow.Field<DateTime?>("dact_time");
                lockdownPassthrough = (Int32)drow["lockdownPassthrough"];
                actDt = 0;
                deactDt = 0;
                changedByMs = 0;
                userLevel = 0;

                // Because the command is fixed to the 3AVL form just above, the switch below
                // always resolves to SCP_NUM255_AVLS; its other cases take effect only if this
                // assignment changes. parmsCnt1 of 19 matches the values formatted below.
                command = enCfgCmnd.Cmnd_SCP_CARD_3AVL_ACCESS;
                parmsCnt1 = 19;
                parmsCnt2 = enScp_lim.SCP_NUM255_AVLS;
                // Size of the access level array depends on the card command
                switch (command)
                {
                    case enCfgCmnd.Cmnd_SCP_CARD_2AVL_ACCESS:
                        parmsCnt2 = enScp_lim.SCP_NUM32_AVLS;
                        break;
                    case enCfgCmnd.Cmnd_SCP_CARD_5AVL_ACCESS:
                        parmsCnt2 = enScp_lim.SCP_NUM128_AVLS;
                        break;
                    case enCfgCmnd.Cmnd_SCP_CARD_4AVL_ACCESS:
                        parmsCnt2 = enScp_lim.SCP_NUM128_AVLS;
                        break;
                    case enCfgCmnd.Cmnd_SCP_CARD_3AVL_ACCESS:
                        parmsCnt2 = enScp_lim.SCP_NUM255_AVLS;
                        break;
                }

                // Pad the access level list with zeros up to the array size of the command
                avlCombined = avlCombined.Replace(",", "");
                // Commas are deleted rather than replaced with spaces, so the stored list needs
                // its own spaces between entries. The list is then padded with " 0" from alvlCount
                // up to the enum value of parmsCnt2, so alvlCount must equal the number of entries
                // already present. Three trailing spaces follow the padding.
                for (var ii = alvlCount; ii < (int)parmsCnt2; ++ii)
                    avlCombined += " 0";
                avlCombined += "   ";

                // The PIN goes into the command as a double-quoted string.
                pin = "\"" + pin + "\"";

                // Do the calculation for seconds since 1.1.1970 as quasi linux date
                activateSec = !act_time.HasValue ? 0 : (int)(act_time.Value - new DateTime(1970, 1, 1)).TotalSeconds;
                // Times are converted to whole seconds since 1970-01-01 with no time zone
                // conversion; for example, 1970-01-02 00:00 gives 86400. A missing activation time
                // is sent as 0 and a missing deactivation time as -1.
                deactivateSec = !dact_time.HasValue ? -1 : (int)(dact_time.Value - new DateTime(1970, 1, 1)).TotalSeconds;

                // Builds one string of 8 zeros and one of 64 zeros, each beginning with three
                // spaces, as fixed filler values in the command.
                unknownBits7Zeros = "   0";
                for (int i = 1; i < 8; ++i) unknownBits7Zeros += " 0";
                wiegandData64Zeros = "   0";
                for (int i = 1; i < 64; ++i) wiegandData64Zeros += " 0";

                avlArrayBegin = 0;

                // Send the command to the scp
                string configCommand = String.Format(
                    ConfigCommandFormattingString(command, parmsCnt1),
                    0, scpId, flags, cardNmbr, issueCode,
                    pin, avlCombined, apbLocation, useLimit, activateSec, deactivateSec, actDt, deactDt,
                    changedByMs, userLevel,
                    unknownBits7Zeros, wiegandData64Zeros, avlArrayBegin, lockdownPassthrough);
                // sentCount counts the commands formatted so far and drives both log skipping and
                // batching.
                sentCount++;
                // CalcLogSkipping fills {0} with the number of unlogged cards and {1} with an
                // empty string.
                string logMessage = "{0} Access Database Cards {1}Sent to SCP-" + scpId.ToString() + " without detailed logging";
                int rowCount = dt.Rows.Count;
                CalcLogSkipping(scpId, sentCount, ref skipTheLogFile, 1,
                    logMessage,
                    rowCount);
                // Tracking is on so that a tag is returned for the batch wait below.
                int? cardsentTagNo = SendAndTrackConfigCommand(scpId, configCommand, string.Format("Access Database Card Sent to SCP-{0}: {1}",
                    scpId, configCommand), true, skipTheLogFile);

                // BATCH SIZE
                var batchSizeSetting = CardCommandBatchSizeSetting();
                // With the default batch of 100 and 250 rows, the method waits only after the
                // 100th and 200th cards; the final 50 are not awaited here. The batch setting is
                // reread for every card.
                if (sentCount % batchSizeSetting == 0)
                {
                    string logMsg = String.Format("SCP-{0} {1} ({2} of {3} cards sent)", scpId, MethodBase.GetCurrentMethod().Name, sentCount, rowCount);
                    LogMsg(scpId, logMsg);
                    AwaitCardCmndStatus(scpId, methodName, cardsentTagNo);
                }
                // END BATCH
            }
        }

        /// <summary>
        /// Blocks until command status for the given tag arrives by calling AwaitCmndStatus with
        /// 900 as its last argument, logging before and after. SendAndTrackConfigCommand returns a
        /// null tag when tracking is off or the command starts with "#". A null tag is logged and
        /// nothing is awaited.
        /// </summary>
        private void AwaitCardCmndStatus(Int16 scpId, string methodName, int? cardsentTagNo)
        {
            if (!cardsentTagNo.HasValue)
            {
                LogMsg(scpId, String.Format("{0}: Unexpected situation: SendAndTrackConfigCommand to SCP-{1} returned a NULL CommandTag value", methodName, scpId));
                return;
            }

            LogMsg(scpId, string.Format("{0}: SendAndTrackConfigCommand returned from SCP-{1} CommandTag value: {2}",
                methodName, scpId, cardsentTagNo));

            AwaitCmndStatus(scpId, cardsentTagNo.Value, methodName, 900);

            LogMsg(scpId, string.Format("{0}: CmndStatus received from SCP-{1} for CommandTag value: {2}",
                methodName, scpId, cardsentTagNo));
        }

        /// <summary>
        /// Reads CardSendBatchSize from the application settings and uses 100 when the setting is 0
        /// or cannot be read, so the modulus in the card loops never divides by zero.
        /// </summary>
        private static int CardCommandBatchSizeSetting()
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            const int defaultValue = 100;
            var batchSizeSetting = defaultValue;
            try
            {
                batchSizeSetting = Properties.Settings.Default.CardSendBatchSize;
                if (batchSizeSetting == 0)
                {
                    batchSizeSetting = defaultValue;
                }
            }
            catch (Exception x)
            {
                Lifecycle.ShowException(x, methodName, false, false);
                batchSizeSetting = defaultValue;
            }

            return batchSizeSetting;
        }

        /// <summary>
        /// Decides whether the current row's log line is suppressed. Skipping applies only when the
        /// table has more than 10 rows, and then to every row after the first
        /// rowsToIncludeIfSkipping rows and up to the last rowsToIncludeIfSkipping rows. Example
        /// with 50 rows and 1: rows 2 to 49 are skipped. When row 50 turns skipping off, one
        /// summary is logged with 48 as the count, before row 50's own line.
        /// </summary>
        private void CalcLogSkipping(Int16 scpId, Int32 rowsSent, ref bool skipTheLogFile, Int32 rowsToIncludeIfSkipping, string msg, int dtRowCount)
        {
            var skipShouldStart = dtRowCount > 10 && rowsSent <= (dtRowCount - rowsToIncludeIfSkipping) && rowsSent > rowsToIncludeIfSkipping;
            if (skipShouldStart != skipTheLogFile)
            {
                var offRowCount = dtRowCount - (2 * rowsToIncludeIfSkipping);
                if (!skipShouldStart)
                {
                    LogMsg(scpId, String.Format(msg, offRowCount, ""));
                }
                skipTheLogFile = skipShouldStart;
            }
        }

        private void RevokeCardRecs(Int16 scpId, DataTable dt)
        {
            var methodName = MethodBase.GetCurrentMethod().Name;

            var sentCount = 0;
            var skipTheLogFile = false;
            Int64 cardNmbr;
            string configCommand;
            foreach (DataRow drow in dt.Rows)
            {
                if (Lifecycle.ShuttingDown || scpIdList.CurrentActionCancelled(scpId)) { break; }

                cardNmbr = (Int64)drow["card_number"];

                // The first value is scpId with no leading 0, and the count 2 matches the two
                // values.
                configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_Card_REVOKE_2305, 2), scpId, cardNmbr);

                sentCount++;
                string logMessage = "{0} Access Database Cards {1}Revoked without detailed logging";
                int rowCount = dt.Rows.Count;
                CalcLogSkipping(scpId, sentCount, ref skipTheLogFile, 1,
                    logMessage,
                    rowCount);
                int? cardsentTagNo = SendAndTrackConfigCommand(scpId, configCommand, string.Format("Access Database Card Revoked from SCP-{0}: {1}",
                    scpId, configCommand), true, skipTheLogFile);

                // BATCH SIZE
                var batchSizeSetting = CardCommandBatchSizeSetting();
                if (sentCount % batchSizeSetting == 0)
                {
                    string logMsg = String.Format("SCP-{0} {1} ({2} of {3} cards revoked)", scpId, MethodBase.GetCurrentMethod().Name, sentCount, rowCount);
                    LogMsg(scpId, logMsg);
                    AwaitCardCmndStatus(scpId, methodName, cardsentTagNo);
                }
                // END BATCH
            }
        }

        #endregion

        /// <summary>
        /// When toMSCDebugFile is set, writes msg to the SCPDLL debug output at level 5 with a
        /// trailing newline. When toServiceLog is set, hands msg to LogMsg(msg). The defaults write
        /// to the service log only.
        /// </summary>
        private void LogMsg(string msg, bool toServiceLog = true, bool toMSCDebugFile = false)
        {
            if (toMSCDebugFile) SCPDLL.scpDebug(5, msg + "\n");

            if (toServiceLog)
                LogMsg(msg);

        }

        /// <summary>
        /// Posts one command through SCPDLL and returns its tag. Commands starting with "#" are not
        /// posted and count as successful, so their log message is still written. With tracking,
        /// the tag last posted for scpId is read right after posting and stored in commandTrack
        /// with the command and log text, even when the post failed. Otherwise, and for "#"
        /// commands, null is returned. A failed post is always logged as a bad command; skipLogFile
        /// suppresses only the success message.
        /// </summary>
        private int? SendAndTrackConfigCommand(Int16 scpId, string configCommand, string logMessage, bool tracking = true, bool skipLogFile = false)
        {
            var success = true;
            int? tag = null;
            if (configCommand.Substring(0, 1) != "#")
            {
                success = SCPDLL.scpConfigCommand(configCommand);

                if (tracking)
                {
                    tag = SCPDLL.scpGetTagLastPosted(scpId);
                    commandTrack.Add(scpId, (int)tag, configCommand, logMessage);
                }
            }
            if (!success)
            {
                LogMsg(scpId, String.Format("Bad Command: {0}", configCommand));
            }
            else
            {
                if (logMessage != null && !skipLogFile) LogMsg(scpId, logMessage);
            }

            return tag;
        }

        /// <summary>
        /// An untracked send using controller 0, so it always returns null.
        /// </summary>
        private int? SendConfigCommand(string configCommand, string logMessage)
        {
            return SendAndTrackConfigCommand(0, configCommand, logMessage, false);
        }

        /// <summary>
        /// Enables or disables transaction reporting by sending -2 or -1 as the log index, then
        /// reapplies the demand poll mode from settings. The overload below sends an explicit index
        /// instead and ends the same way.
        /// </summary>
        private void SendTransactionLogReporting(Int16 scpId, bool enabled)
        {
            string configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_INDX_LOG, 2), scpId, enabled ? -2 : -1);
            SendAndTrackConfigCommand(scpId, configCommand, String.Format("Transaction Reporting for SCP-{0} {1}: {2}",
                scpId, enabled ? "Enabled" : "Disabled", configCommand));

            SetDemandPollMode(scpId, Properties.Settings.Default.ScpDemandPollMode);
        }

        private void SendTransactionLogReporting(Int16 scpId, int tranIndex)
        {
            string configCommand = String.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_INDX_LOG, 2), scpId, tranIndex);
            SendAndTrackConfigCommand(scpId, configCommand, String.Format("Transaction Reporting Log Index for SCP-{0} set to {1}: {2}", scpId, tranIndex, configCommand));

            SetDemandPollMode(scpId, Properties.Settings.Default.ScpDemandPollMode);
        }

        /// <summary>
        /// Sends the poll mode as its integer enum value.
        /// </summary>
        private void SetDemandPollMode(Int16 scpID, DPOLL pollmode)
            {
            var configCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_DEMAND_POLL_MODE, 2), scpID, (int)pollmode);
            SendAndTrackConfigCommand(scpID, configCommand, string.Format("Demand Poll Mode SCP-{0} set to {1}: {2}", scpID, pollmode, configCommand));
        }

        /// <summary>
        /// Sends a first command, logged as clearing all holidays, then one command per row, always
        /// with -1 as the holiday number; each row supplies year, month, day, extend and type_mask.
        /// An empty table still sends the clearing command.
        /// </summary>
        private void SendHolidays(Int16 scpId, DataTable dt, bool revoke = false)
        {
            const int holidayNo = -1;
            Int32 nYear = 0;
            Int32 nMonth = 1;
            Int32 nDay = 1;
            Int32 extend = 0;
            Int32 type_mask = 1;

            var configCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_HOLIDAYS_ACCESS, 8), 0, 
                scpId, holidayNo, nYear, nMonth, nDay, extend, type_mask);
            SendAndTrackConfigCommand(scpId, configCommand, String.Format("Clear All Holidays Sent to SCP-{0}: {1}", scpId, configCommand));

            foreach (DataRow drow in dt.Rows)
            {
                nYear = (Int32)drow["nYear"];
                nMonth = (Int32)drow["nMonth"];
                nDay = (Int32)drow["nDay"];
                extend = (Int32)drow["extend"];
                type_mask = (Int32)drow["type_mask"];

                configCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_HOLIDAYS_ACCESS, 8), 0, 
                    scpId, holidayNo, nYear, nMonth, nDay, extend, type_mask);
                SendAndTrackConfigCommand(scpId, configCommand, String.Format("Holiday Sent to SCP-{0}: {1}", scpId, configCommand));
            }
        }

        /// <summary>
        /// Sends one timezone command per compiled row from CompileTimezones. With revoke, the
        /// interval list is sent as "0", while the timezone number, mode and expTest still come
        /// from the row. An empty table sends nothing.
        /// </summary>
        private void SendCompiledTimezones(Int16 scpId, DataTable dt, bool revoke = false)
        {
            if (dt.Rows.Count > 0)
            {
                Int32 timezoneNo, mode;
                string intervalInfo = string.Empty, expTest = string.Empty;
                foreach (DataRow drow in dt.Rows)
                {
                    timezoneNo = (Int32)drow["timezoneNo"];
                    mode = (Int32)drow["mode"];
                    intervalInfo = revoke ? "0" : (string)drow["intervalInfo"];
                    expTest = (string)drow["expTest"];

                    var configCommand = string.Format(ConfigCommandFormattingString(enCfgCmnd.Cmnd_SCP_TIMEZONE_ACCESS, 6), 0, 
                        scpId, timezoneNo, mode, intervalInfo, expTest);
                    SendAndTrackConfigCommand(scpId, configCommand, String.Format("Time Zone {2} SCP-{0}: {1}", scpId, configCommand, revoke ? "revoked from" : "sent to"));
                }
            }
        }

        /// <summary>
        /// Builds one row per timezone from input rows that hold one interval each and repeat the
        /// timezone's interval count. intervalInfo starts with that count and gains three numbers
        /// per interval, and the row is added once the collected intervals reach the count.
        /// Example: timezone 4 with intervals 2 and rows (1, 480, 1020) and (2, 0, 600) gives "2 1
        /// 480 1020 2 0 600". A timezone with 0 intervals yields "0" from its first row.
        /// </summary>
        private DataTable CompileTimezones(ref DataTable dt)
        {
            // method to compile Timezones and Intervals into a temp table format that can be compared the hardware 

            var tzsCompiled = new DataTable(tnTimezonesCompiled);
            tzsCompiled.Columns.Add("timezoneNo", typeof(Int32));
            tzsCompiled.Columns.Add("mode", typeof(Int32));
            tzsCompiled.Columns.Add("intervalInfo", typeof(string));
            tzsCompiled.Columns.Add("expTest", typeof(string));

            if (dt.Rows.Count > 0)
            {
                Int32 tz = -1, timezoneNo, intervals, currIntervals = 0;
                var intervalInfo = "";

                foreach (DataRow drow in dt.Rows)
                {
                    timezoneNo = (Int32)drow["timezoneNo"];
                    intervals = (Int32)drow["intervals"];

                    // Rows of one timezone must be contiguous; the same timezoneNo appearing again
                    // later starts a new list.
                    if (timezoneNo != tz)
                    {
                        intervalInfo = intervals.ToString();
                        currIntervals = 0;
                    }

                    if (intervals > 0)
                    {
                        Int32
                            I_dayAndHolidayMasks = (Int32)drow["I_dayAndHolidayMasks"],
                            I_start = (Int32)drow["I_start"],
                            I_end = (Int32)drow["I_end"];

                        intervalInfo += $" {I_dayAndHolidayMasks} {I_start} {I_end}";
                        currIntervals++;
                    }

                    if (currIntervals == intervals)
                    {
                        var rw = tzsCompiled.NewRow();
                        rw["timezoneNo"] = timezoneNo;
                        // mode is taken from the row that completes the timezone. expTest is a
                        // space followed by an empty quoted string.
                        rw["mode"] = (Int32)drow["mode"];
                        rw["intervalInfo"] = intervalInfo;
                        rw["expTest"] = " \"\"";

                        tzsCompiled.Rows.Add(rw);
                    }

                    tz = timezoneNo;
                }
            }
            return tzsCompiled;
        }

        /// <summary>
        /// Pivots elevator access rows per reader, keyed on ReaderDeviceID, with PivotElevatorAROs,
        /// passing eALNoStarting through unchanged. The table is logged before and after the pivot,
        /// along with any format warnings. The method then joins each row's Floor columns into
        /// AccumFloors and drops Floor0 through Floor127.
        /// </summary>
        private DataTable CompileElevatorAROs(Int16 scpId, ref DataTable elevatorAROs, ref DataTable acrs, int eALNoStarting)
        {
            var elevatorDbIndexer = new List<string> { "ReaderDeviceID" };
            LogRows(scpId, "Not-Yet-Pivoted Elevator AROs", elevatorAROs);

            var FormatWarnings = new List<string>();
            var tzOealsCompiled = PivotElevatorAROs(elevatorAROs, acrs, elevatorDbIndexer, FormatWarnings, eALNoStarting);
            LogRows(scpId, "Pivoted Elevator AROs", tzOealsCompiled);

            foreach (var warning in FormatWarnings) LogMsg(scpId, warning);

            tzOealsCompiled.Columns.Add("AccumFloors", typeof(string));
            int maxCol = tzOealsCompiled.Columns.Count;

            string accumFloors; int i; string columnName;
            foreach (DataRow drw in tzOealsCompiled.Rows)
            {
                accumFloors = "";
                // The upper bound is the total column count, which covers Floor1 to FloorN when
                // floor columns are numbered from 1; names that do not exist are skipped. Example:
                // Floor1 = 3 and a null Floor2 give "3 0 " with a trailing space.
                for (i = 1; i <= maxCol; i++)
                {
                    columnName = "Floor" + i.ToString();
                    if (tzOealsCompiled.Columns.Contains(columnName))
                        accumFloors += (drw.IsNull(columnName) ? "0" : drw[columnName]) + " ";
                }
                drw["AccumFloors"] = accumFloors;
            }
            // Removal runs after AccumFloors is filled, so the joined string is kept while the
            // separate floor columns go away.
            for (i = 0; i < 128; i++)
            {
                columnName = "Floor" + i.ToString();
                if (tzOealsCompiled.Columns.Contains(columnName))
                    tzOealsCompiled.Columns.Remove(columnName);
            }

            return tzOealsCompiled;
        }
    }
}
