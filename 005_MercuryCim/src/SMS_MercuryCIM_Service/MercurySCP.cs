/*
 * Handles upkeep of each SCP controller: resyncing or fully reloading its configuration, sending
 * memory resets, finding and sending SCP and SIO firmware, and turning transaction type, code and
 * source numbers into readable log text. DoScpAsync lets each SCP have one current action and at
 * most one pending one, under scpIdList.IdsLock. ResyncScp and SendAllToScp call FinishScpAsync in
 * a finally block, which frees that slot and starts any pending action. The firmware paths pick
 * the newest matching file in a directory under the data path, send a tracked config command and
 * wait for its status. The Get* text methods are lookups over the SCPDLL constants, and unknown
 * values fall back to generic labels.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Threading;

using SmsRegistry;
using MercuryCim;
using Mercury.ScpdNet.Wrapper;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        /// <summary>
        /// Format string passed to DateTime.ToString when DoScpAsync logs the start time of the
        /// current action; if left null, the default date format is used.
        /// </summary>
        public string DateTimeFormatStr { get; set; }

        /// <summary>
        /// Used as a case label both as a transaction source in GetTranSrcName and as a transaction
        /// type in GetTranInfo. Because C# switch labels must be distinct constants, its value must
        /// not equal any SCPDLL transaction source or type constant used in those switches, or the
        /// code will not compile.
        /// </summary>
        public const short TranTypeMcimOriginated  = 999;

        /// <summary>
        /// Public name constants for groups of SCP configuration data. Several values differ from
        /// the identifier (tnAccessCardFormats is "CardFormats", tnAccessCardRecs is "CardRecs"),
        /// so a text search must use the string value, not the constant's name.
        /// </summary>
        public const string tnSIOPort                  = "SIOPort";
        public const string tnSIO                      = "SIO";
        public const string tnInputs                   = "Inputs";
        public const string tnMonitorPoints            = "MonitorPoints";
        public const string tnOutputs                  = "Outputs";
        public const string tnControlPoints            = "ControlPoints";
        public const string tnReaders                  = "Readers";
        public const string tnAreas                    = "Areas";
        public const string tnHolidays                 = "Holidays";
        public const string tnTimezones                = "Timezones";
        public const string tnACRs                     = "ACRs";
        public const string tnForcedOpenMask           = "ForcedOpenMask";
        public const string tnAROs                     = "AROs";
        public const string tnElevatorAROs             = "ElevatorAROs";
        public const string tnEventTriggers            = "EventTriggers";
        public const string tnActionItems              = "ActionItems";
        public const string tnAccessDBSpec             = "AccessDBSpec";
        public const string tnAccessCardFormats        = "CardFormats";
        public const string tnElevatorAccessLevelSpec  = "ElevatorAccessLevelSpec";
        public const string tnElevatorAccessLevels     = "ElevatorAccessLevels";
        public const string tnAccessLevels             = "AccessLevels";
        public const string tnAccessCardRecs           = "CardRecs";
        public const string tnAccessLevelsCompiled     = "AccessLevelsCompiled";
        public const string tnTimezonesCompiled        = "TimezonesCompiled";
        public const string tnElevatorAROsCompiled     = "ElevatorAROsCompiled"; 

        public bool _IsSioFirmwareDownloadInProgress;

        // Since tag is a 32-bit value, the range of this counter will limit the number of config commands that can be
        // outstanding at any moment in the SMS's life.
        // The code assumes only one instance of SMS is running !

        private volatile int citscCounter;

        /// <summary>
        /// Recomputes the SCP's dataset and sends only what changed. A memory reset takes priority
        /// over a partial send, and at most one of them happens per call. The new transaction log
        /// index from RefreshScpDataset is not used here, unlike in SendAllToScp.
        /// </summary>
        public void ResyncScp(short scpId, string via)
        {
            try
            {
                // The card count only feeds the log line below; it is read before the refresh, so
                // it reflects the database as it stood when the resync began.
                int nCards = AccessDbCardCount(scpId);
                LogMsg(scpId, $"ActOnPossibleScpChanges of SCP-{scpId} via {via} - nCards = {nCards}", true);
                RefreshScpDataset(scpId, out bool memoryresetneeded, out bool partialcfgsendneeded, out int? newTransactionLogIndex, via);
                // If both flags are set, only the memory reset is sent; the reset path is assumed
                // to cover what the partial send would have delivered.
                if (memoryresetneeded)
                {
                    SendScpMemoryReset(scpId, via, false);
                }
                else if (partialcfgsendneeded)
                {
                    SendThingsThatCanBeChangedWithoutNeedingToResetTheController(scpId, false);
                }
            }
            finally
            {
                // Runs even when the refresh or send throws, so the SCP's CurrentAction is always
                // cleared. Without it, DoScpAsync would keep pending or discarding later resyncs
                // for this SCP. Exceptions are not caught here and still reach the task that ran
                // this method.
                FinishScpAsync(scpId);
            }
        }

        /// <summary>
        /// Sends a memory-reset config command after wiping all local state kept for the SCP: the
        /// entity map, tracked commands, the cached dataset and the checksums. Wiping first means
        /// that when the controller reconnects, nothing stale is compared against it. Any exception
        /// is shown and swallowed, so callers cannot tell if the send failed.
        /// </summary>
        private void ScpMemoryReset(short scpId, string via, bool quietly)
        {
            string FunctionName = System.Reflection.MethodBase.GetCurrentMethod().Name;

            try
            {
                // We send a "memory reset" command, and also tell the SCP to restart itself.

                string cmnd = String.Format(ConfigCommandFormattingString(enCfgCmnd.enCcMemoryReset, 1), scpId);

                // Read before the local state below is cleared, so the log line can still name the
                // model and serial number.
                string hwId = scpIdList.ModelAndSerialNo(scpId);

                RetireScpEntityMap(scpId);
                commandTrack.Clear(scpId);
                // Drops the cached dataset (null with zero counts). The next RefreshScpDataset
                // then has nothing to compare against.
                scpIdList.SetDset(scpId, null, 0, 0);
                scpIdList.ClearCheckSums(scpId);

                // HasSmsDeviceID is checked first so the .Value on the nullable device ID below
                // cannot throw. With quietly set, no disconnect is reported, even if an ID exists.
                if (!quietly && scpIdList.HasSmsDeviceID(scpId))
                {
                    ReportScpDisconnectToSms(scpId, scpIdList.SmsDeviceID(scpId).Value);
                }

                var logEntry = $"Memory Reset Sent to SCP-{scpId} ({hwId}) via {via} (quietly: {quietly}): {cmnd}";

                // Sent with SendConfigCommand rather than SendAndTrackConfigCommand, so no tag
                // comes back and there is no wait for a command status, unlike the firmware paths.
                SendConfigCommand(cmnd, logEntry);
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, FunctionName, false);
            }
        }

        /// <summary>
        /// Returns the full path of the most recently written file in firmwareDirectory that
        /// matches fileMask, or null if the directory is missing or nothing matches. The quiet flag
        /// only silences logging; the choice of file is the same. When not quiet, every candidate
        /// is logged, newest first, and the chosen one is marked.
        /// </summary>
        private string FirmwareFile(short scpId, string firmwareDirectory, string fileMask, bool quiet = false)
        {
            string fileName = null;

            if (Directory.Exists(firmwareDirectory))
            {
                if (!quiet)
                {
                    LogMsg(scpId, $"Firmware Directory: {firmwareDirectory}");
                }
            }
            else
            {
                if (!quiet)
                {
                    LogMsg(scpId, $"Firmware Directory NOT FOUND: {firmwareDirectory}");
                }

                // fileName is still null here, so a missing directory returns null.
                return fileName;
            }

            bool firstOne = true;
            // Directory.GetFiles with a pattern searches only the top level of the directory, not
            // subfolders.
            var files = Directory.GetFiles(firmwareDirectory, fileMask);

            // With no match the method returns null before sorting; callers treat null as "nothing
            // to send" and return without sending a command.
            if (files.Count() == 0)
            {
                if (!quiet)
                {
                    LogMsg(scpId, $"No Firmware File Found");
                }

                return fileName;
            }

            // Sorts newest first by last-write time in UTC. Example: a.crc written at 10:00 and
            // b.crc at 11:00 gives b.crc first, so b.crc is returned. OrderByDescending keeps
            // GetFiles order for equal times.
            foreach (var file in files.OrderByDescending(f => new FileInfo(f).LastWriteTimeUtc))
            {
                var fileInfo = new FileInfo(file);
                
                if (!quiet)
                {
                    // The loop goes on past the first file only so that every candidate appears in
                    // the log; only the first sets fileName.
                    LogMsg(scpId, $"     {fileInfo.FullName}{(firstOne ? " <<<<<-----  This file sent" : "")}");
                }

                // Use the newest firmware file.
                if (firstOne)
                {
                    fileName = fileInfo.FullName;
                    firstOne = false;
                }
            }

            return fileName;
        }

        /// <summary>
        /// Sends the newest SCP firmware file to the controller and waits for the command's status.
        /// If no file is found, nothing is sent, and any exception is shown and swallowed.
        /// </summary>
        private void ScpFirmwareUpdate(short scpId)
        {
            string FunctionName = System.Reflection.MethodBase.GetCurrentMethod().Name;

            try
            {
                // Called quietly, so the directory listing is not logged for SCP firmware, unlike
                // SioFirmwareUpdate, which logs it.
                var fileName = ScpFirmwareFilename(scpId, true);
                if (fileName == null)
                {
                    return;
                }

                // The path is wrapped in double quotes inside the command, so paths that contain
                // spaces stay one argument.
                string cmnd = String.Format(ConfigCommandFormattingString(enCfgCmnd.enCcScpFwUpdate, 2), scpId, "\"" + fileName + "\"");

                // The chosen file name is stored on scpIdList before the command is sent, so it is
                // already recorded when the reply comes in.
                scpIdList.SetScpFirmwareFilename(scpId, fileName);

                var tag = SendAndTrackConfigCommand(scpId, cmnd, $"Sending Firmware Update to SCP-{scpId}: {cmnd}", true);

                // A null tag means the tracked send did not produce a tag, so there is nothing to
                // wait on. 15 is passed as the wait limit.
                if (tag != null)
                {
                    AwaitCmndStatus(scpId, (int)tag, FunctionName, 15); // up to 15 seconds per new 2.0 firmware 
                }
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, FunctionName, false);
            }
        }

        /// <summary>
        /// Builds the SCP firmware folder from the data path, "firmware" and the device's capacity
        /// caption, then picks the newest "*.crc" file there. DataPath is joined with no separator
        /// added, so it must end with one. Example: DataPath "D:\Data\" and caption "CAP" give
        /// "D:\Data\firmware\CAP".
        /// </summary>
        private string ScpFirmwareFilename(short scpId, bool quiet = false)
        {
            string dataDirectory = SMSRegistryUtils.DataPath;
            // DeviceCapacityCaption(scpId, true) names the subfolder, so SCPs whose captions
            // differ read from different firmware folders.
            string firmwareDirectory = $"{dataDirectory}firmware{Path.DirectorySeparatorChar}{scpIdList.DeviceCapacityCaption(scpId, true)}";
            string fileMask = "*.crc";   // This is where the filemask for SCP firmware is set

            return FirmwareFile(scpId, firmwareDirectory, fileMask, quiet);
        }

        /// <summary>
        /// Sends the newest "*.aax" file from the folder named by deviceCaption to one SIO behind
        /// the given SCP, then waits for the command status. Unlike the SCP path, the caller
        /// supplies the folder caption, and the directory listing is logged.
        /// </summary>
        public void SioFirmwareUpdate(short scpId, string deviceCaption, short sioId)
        {
            string FunctionName = System.Reflection.MethodBase.GetCurrentMethod().Name;

            try
            {
                MercuryUniqueDeviceIdentifier mudi = scpIdList.MUDI(scpId);

                // Cannot download firmware onto a child SIO unless its parent SCP is idle
                var lastAction = scpIdList.LastAction(mudi);
                // Checks the SCP's last action, not only its current one, so an SCP whose most
                // recent action was a firmware download keeps refusing SIO updates. The refusal is
                // written to the general log, not the SCP's log.
                if (lastAction == ScpAsyncActionKind.akScpFirmwareDownload)
                {
                    LogMsg($"SCP-{scpId} is already receiving a firmware update, after which it will reset. Its child devices cannot receive a firmware update at this time");
                    return;
                }

                string dataDirectory = SMSRegistryUtils.DataPath;
                string firmwareDirectory = $"{dataDirectory}firmware{Path.DirectorySeparatorChar}{deviceCaption}";
                string fileMask = "*.aax";   // This is where the filemask for SIO firmware is set

                // Not quiet: the firmware directory and every candidate file are logged on each
                // SIO update.
                string fileName = FirmwareFile(scpId, firmwareDirectory, fileMask);
                if (fileName == null)
                {
                    return;
                }

                // Three values fill the format: the SCP ID, the SIO ID and the quoted file path.
                string cmnd = String.Format(ConfigCommandFormattingString(enCfgCmnd.enCcSioFirmwarePkt, 3), scpId, sioId, "\"" + fileName + "\"");

                var tag = SendAndTrackConfigCommand(scpId, cmnd, $"Firmware Update sent to SCP-{scpId}, SIO-{sioId}: {cmnd}", true);
                if (tag != null)
                {
                    AwaitCmndStatus(scpId, (int) tag, FunctionName, 15) ;
                }
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, FunctionName, false);
            }
        }

        /// <summary>
        /// Runs when the SCP acknowledges its SCP config command, whose sequence number is put into
        /// the "via" text. It refreshes the dataset, then sends the full startup set in a fixed
        /// order: time data, access database spec, elevator spec, SIO ports when hardware changed,
        /// transaction logging, then any partial config.
        /// </summary>
        public void SendAllToScp(SCPReplyMessagePlus rpyObject, short scpId)
        {
            try
            {
                // This call sits outside the inner try, so an exception here skips every send
                // below and escapes the method. The finally still releases the SCP's action slot.
                RefreshScpDataset(scpId, out bool hwChanged, out bool fPartialCfgSendNeeded, out int? newTransactionLogIndex, "enCfgCmnd.enCcScpScp ACK : Tag = " + rpyObject.cmnd_sts.sequence_number.ToString());

                try
                {
                    // The new transaction log index is stored before anything is sent. Transaction
                    // logging is set up further down, once the time and specs are in place.
                    scpIdList.SetTransactionLogIndex(scpId, newTransactionLogIndex);
                    LogMsg(scpId, "enCfgCmnd.enCcScpScp ACK hwChanged = " + hwChanged.ToString());

                    // A hardware change causes a write to the remote memory storage (with zeros)
                    // first, and later the SIO port map resend; without a change both are skipped.
                    if (hwChanged)
                    {
                        RemoteMemoryStorageWrite(scpId,0,0);
                    }

                    SendDaylightSavingTable(scpId);
                    // DaylightSavingTable must be sent BEFORE ScpTime
                    SendScpTime(scpId);
                    // Time must be set
                    SendAccessDBSpec(scpId, false);
                    // Comes after the time and the access database spec; nothing in this method
                    // sends anything for elevator access levels before this spec.
                    SendElevatorAccessLevelSpec(scpId);
                    if (hwChanged)
                    {
                        HWMapSendSioPorts(scpId);
                    }
                    // Transaction logging is set up only after time, specs and any SIO port map
                    // have been sent.
                    SetTransactionLogging(scpId);
                    // The partial config, when needed, is sent last, after all the startup sends
                    // above.
                    if (fPartialCfgSendNeeded)
                    {
                        SendThingsThatCanBeChangedWithoutNeedingToResetTheController(scpId, true);
                    }

                }
                catch(Exception ex)
                { 
                    // Any exception in the sends above stops the remaining steps and is only
                    // logged. The SCP can then be left half loaded until a later resync or
                    // send-all.
                    Lifecycle.ShowException(ex, $"SCP-{scpId} may have disconnected in the midst of being loaded.  ", false);
                }
            }
            finally
            {

                // Always frees the action slot, so a resync pended by DoScpAsync while this
                // send-all ran is started now.
                FinishScpAsync(scpId);
            }
        }

        /// <summary>
        /// Decides under scpIdList.IdsLock whether a new async action for an SCP starts now, waits
        /// in the single pending slot, or is dropped. With no current action it starts. A current
        /// firmware download or reset drops any new action. When the current action is a resync or
        /// send-all, a new resync is pended if the slot is empty and dropped if not. A new reset or
        /// firmware download marks the current action Cancelled and starts at once. A new send-all
        /// starts at once.
        /// </summary>
        private void DoScpAsync(short scpid, ScpAsyncAction scpAsyncAction)
        {
            object lck = null;
            bool hEntered = false;
            var scpIdent = scpIdList.Locate(scpid);
            var asyncAction = scpAsyncAction.AsyncAction;
            var scpAction = scpAsyncAction.Kind;

            // The default is to send, so any kind of current action not listed in the switch below
            // does not block the new one.
            ScpAsyncActionDisposition disposition = ScpAsyncActionDisposition.adSend;

            try
            {
                // Monitor.Enter with the ref flag sets hEntered only once the lock is held, so the
                // finally exits the monitor only if it was really entered.
                Monitor.Enter(lck = scpIdList.IdsLock, ref hEntered);

                if (scpIdent.CurrentAction != null)
                {
                    LogMsg(scpIdent, $">>> scpIdent.currentAction SCP-{scpid} : {scpIdent.CurrentAction.Kind} ({scpIdent.CurrentAction.LocalTime.ToString(DateTimeFormatStr)})", false);
                    // Example: the current action is akResync and none is pending; a new akResync
                    // becomes pending. A second new akResync finds the slot full and is discarded,
                    // so repeated resync requests collapse into at most one more run.
                    switch (scpIdent.CurrentAction.Kind)
                    {
                        case ScpAsyncActionKind.akScpFirmwareDownload:
                        case ScpAsyncActionKind.akReset:
                            disposition = ScpAsyncActionDisposition.adDiscard;
                            break;

                        // A new akSendAll passes both checks in this case unchanged, so it is sent
                        // while the current resync or send-all keeps running.
                        case ScpAsyncActionKind.akResync:
                        case ScpAsyncActionKind.akSendAll:
                            if (scpAction == ScpAsyncActionKind.akResync)
                            {
                                if (scpIdent.PendingAction == null)
                                {
                                    disposition = ScpAsyncActionDisposition.adPend;
                                }
                                else
                                {
                                    disposition = ScpAsyncActionDisposition.adDiscard;
                                }
                            }
                            // The current action is only flagged as Cancelled; it is not stopped.
                            // The disposition stays adSend, so the reset or firmware action
                            // replaces CurrentAction and runs alongside it, and the running one
                            // must check its Cancelled flag.
                            if (scpAction == ScpAsyncActionKind.akReset || scpAction == ScpAsyncActionKind.akScpFirmwareDownload)
                            {
                                scpIdent.CurrentAction.Cancelled = true;
                            }
                            break;
                    }
                }

                switch (disposition)
                {
                    case ScpAsyncActionDisposition.adSend:
                        scpIdent.CurrentAction = scpAsyncAction;
                        // Task.Run only queues the work, so holding IdsLock here does not block on
                        // the action itself. The action must call FinishScpAsync when done, or
                        // this SCP's slot stays taken.
                        Task.Run(asyncAction);
                        break;
                    case ScpAsyncActionDisposition.adPend:
                        // Only akResync ever reaches the pending slot in this method, and a
                        // pending action replaces nothing, because adPend is chosen only when the
                        // slot is empty.
                        scpIdent.PendingAction = scpAsyncAction;
                        break;
                    case ScpAsyncActionDisposition.adDiscard:
                        break;
                }
            }
            finally
            {
                if (hEntered)
                    Monitor.Exit(lck);
            }
            // Logged after the lock is released, so logging never holds up other threads waiting
            // on IdsLock.
            LogMsg(scpid, $">>> DoScpAsync SCP-{scpid} : {scpAction} {disposition}", true);
        }

        /// <summary>
        /// Marks the SCP's current action done and, if one is pending, moves it to current and
        /// starts it, all under scpIdList.IdsLock. This is the only place in this code where a
        /// pending action is started.
        /// </summary>
        private void FinishScpAsync(short scpId)
        {
            var scpIdent = scpIdList.Locate(scpId);
            // Reads CurrentAction without the lock, only to name the finishing action in the log.
            LogMsg(scpIdent, $">>> FinishScpAsync SCP-{scpId} : {scpIdent.CurrentAction?.Kind} completed", false);

            bool startedPending = false;
            bool hEntered = false;
            object lck = null;
            try
            {
                // Clearing current and promoting pending under the same lock DoScpAsync uses keeps
                // the two methods from seeing a half-updated state. For example, a new resync
                // cannot be pended just after the slot is promoted and then be lost.
                Monitor.Enter(lck = scpIdList.IdsLock, ref hEntered);
                scpIdent.CurrentAction = null;
                if (scpIdent.PendingAction != null)
                {
                    // The pending slot is emptied as it is promoted, so a later DoScpAsync can
                    // pend one more resync behind the one now starting.
                    scpIdent.CurrentAction = scpIdent.PendingAction;
                    scpIdent.PendingAction = null;
                    // The promoted action is queued inside the lock; it will call FinishScpAsync
                    // itself when it ends, which chains any action pended in the meantime.
                    Task.Run(scpIdent.CurrentAction.AsyncAction);
                    startedPending = true;
                }
            }
            finally
            {
                if (hEntered)
                    Monitor.Exit(lck);
            }
            // This log line also reads CurrentAction outside the lock. If the promoted action has
            // already finished, it may show a later kind or nothing.
            if (startedPending)
            {
                LogMsg(scpIdent, $">>> FinishScpAsync SCP-{scpId} : {scpIdent.CurrentAction?.Kind} was pending, now current", false);
            }
        }

        /// <summary>
        /// Returns the descriptive text portion of the transaction source (tranSource).
        /// </summary>
        /// <param name="nTranSrcType">The transaction source to translate.</param>
        /// <returns>The "gesture" as a string</returns>
        private string GetTranSrcName(int nTranSrcType)
        {
            // Append returns the same builder, so assigning its result back to tranSrc changes
            // nothing. The builder holds only one appended label before ToString.
            StringBuilder tranSrc = new StringBuilder();

                //#define dnTsTypeScpSys          0    
            switch (nTranSrcType)
            {
                case SCPDLL.TRAN_SRC_SCP_DIAG:
                    tranSrc = tranSrc.Append("SCP DIAGNOSTICS");
                    break;

                case SCPDLL.TRAN_SRC_SCP:
                    tranSrc = tranSrc.Append("SCP/HOST COMM");
                    break;

                case SCPDLL.TRAN_SRC_SCP_LM:
                    tranSrc = tranSrc.Append("SCP LOCAL MONITOR");
                    break;

                case SCPDLL.TRAN_SRC_SIO_DIAG:
                    tranSrc = tranSrc.Append("SIO DIAGNOSTICS");
                    break;

                case SCPDLL.TRAN_SRC_SIO:
                    tranSrc = tranSrc.Append("SIO COMM");
                    break;

                case SCPDLL.TRAN_SRC_SIO_CT:
                    tranSrc = tranSrc.Append("SIO CABINET TAMPER");
                    break;

                case SCPDLL.TRAN_SRC_SIO_PWR:
                    tranSrc = tranSrc.Append("SIO POWER MONITOR");
                    break;

                case SCPDLL.TRAN_SRC_MP:
                    tranSrc = tranSrc.Append("MONITOR POINT");
                    break;

                case SCPDLL.TRAN_SRC_RELAY:
                    tranSrc = tranSrc.Append("CONTROL POINT");
                    break;

                case SCPDLL.TRAN_SRC_ACR:
                    tranSrc = tranSrc.Append("ACCESS READER");
                    break;

                case SCPDLL.TRAN_SRC_ACR_RT:
                    tranSrc = tranSrc.Append("READER TAMPER");
                    break;

                case SCPDLL.TRAN_SRC_ACR_DS:
                    tranSrc = tranSrc.Append("DOOR SENSOR");
                    break;

                case SCPDLL.TRAN_SRC_ACR_BS:
                    tranSrc = tranSrc.Append("BOLT SENSOR");
                    break;

                case SCPDLL.TRAN_SRC_ACR_RX0:
                    tranSrc = tranSrc.Append("REX-0");
                    break;

                case SCPDLL.TRAN_SRC_ACR_RX1:
                    tranSrc = tranSrc.Append("REX-1");
                    break;

                case SCPDLL.TRAN_SRC_TZ:
                    tranSrc = tranSrc.Append("TIMEZONE");
                    break;

                case SCPDLL.TRAN_SRC_PR:
                    tranSrc = tranSrc.Append("PROCEDURE");
                    break;

                case SCPDLL.TRAN_SRC_TRIGR:
                    tranSrc = tranSrc.Append("TRIGGER");
                    break;

                case SCPDLL.TRAN_SRC_TVAR:
                    tranSrc = tranSrc.Append("TRIGGER VARIABLE");
                    break;

                case SCPDLL.TRAN_SRC_MPG:
                    tranSrc = tranSrc.Append("MP GROUP");
                    break;

                case SCPDLL.TRAN_SRC_AREA:
                    tranSrc = tranSrc.Append("ACCESS AREA");
                    break;
                
                case SCPDLL.TRAN_SRC_SIO_ALT_RT:
                    tranSrc = tranSrc.Append("ALT-READER TAMPER");
                    break;

                case SCPDLL.TRAN_SRC_IPS:
                    tranSrc = tranSrc.Append("IPS GROUP");
                    break;

                // Lets transactions raised by this service, not by the controller, show a readable
                // source. This label must stay distinct from every SCPDLL source constant.
                case TranTypeMcimOriginated:
                    tranSrc = tranSrc.Append("mCIM Originated");
                    break;


                // Any source with no case gets its number in the text. Example: source 57, if no
                // case above matches it, becomes "TranSource_57", so unknown sources are still
                // logged.
                default:
                    tranSrc = tranSrc.AppendFormat("TranSource_{0}", nTranSrcType);
                    break;

            }

            return tranSrc.ToString();

        }

        /// <summary>
        /// Returns the full descriptive name of a transaction (tranCode for tranType).
        /// </summary>
        /// <param name="nTranType">Transaction Type.</param>
        /// <param name="nTranCode">Transaction Code.</param>
        /// <returns>String containing combined identification for the specified Transaction Type/Code.</returns>
        private string GetTranInfo(int nTranType, int nTranCode)
        {

            // tranCode collects the text for the code within a type, and tranInfo prefixes it with
            // a type label. Code texts start with a space, so the result reads like "TypeSys: 3 -
            // host comm, on-line  " for SCP_COMM_ON under TRAN_TYPE_SYS, trailing spaces kept.
            StringBuilder tranInfo = new StringBuilder();
            StringBuilder tranCode = new StringBuilder();
            
            // The outer switch picks the type label, and most cases then switch on nTranCode. A
            // few types ignore the code and return fixed text (card bin, user command, use limit,
            // ASCII and type 127). Card, asset and bio types hand the code to helper methods.
            switch (nTranType)
            {
                case SCPDLL.TRAN_TYPE_SYS:    //#define TT_SYS        1   
                    switch (nTranCode)
                    {
                        case SCPDLL.SCP_STARTUP:
                            tranCode = tranCode.Append(" 1 - SCP power-up diagnostics ");
                            break;

                        case SCPDLL.SCP_COMM_OFF:
                            tranCode = tranCode.Append(" 2 - host comm, off-line ");
                            break;

                        case SCPDLL.SCP_COMM_ON:
                            tranCode = tranCode.Append(" 3 - host comm, on-line  ");
                            break;

                        case SCPDLL.SCP_MEMORY:
                            tranCode = tranCode.Append(" 4 - Transaction count exceeds the preset limit ");
                            break;

                        case SCPDLL.SCP_AUTOSAVE:
                            tranCode = tranCode.Append(" 5 - Autosave Configuration save complete");
                            break;

                        case SCPDLL.SCP_AUTOSAVE_DB:
                            tranCode = tranCode.Append(" 6 - Autosave Database save complete");
                            break;

                        case SCPDLL.SCP_DBLOST:
                            tranCode = tranCode.Append(" 7 - Oops we lost your database...sooorrrryyyy");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    // Codes with no matching case under this type still produce "TypeSys: Unknown
                    // Transaction Code ", so the type is always named.
                    tranInfo = tranInfo.AppendFormat("TypeSys:{0}", tranCode);

                    break;

                case SCPDLL.TRAN_TYPE_S_COMM:   // #define TT_SIO_COMM   2  
                    switch (nTranCode)
                    {
                        case SCPDLL.SIO_COMM_OFF:
                            tranCode = tranCode.Append(" 1 - comm disabled (result of host command) ");
                            break;

                        case SCPDLL.SIO_OFFLINE_TO:
                            tranCode = tranCode.Append(" 2 - off-line: timeout (no/bad response from unit ");
                            break;

                        case SCPDLL.SIO_OFFLINE_ID:
                            tranCode = tranCode.Append(" 3 - off-line: invalid identification from SIO  ");
                            break;

                        case SCPDLL.SIO_OFFLINE_ENC:
                            tranCode = tranCode.Append(" 4 - off-line: Encryption could not be established ");
                            break;

                        // This case uses the number 5 directly instead of an SCPDLL constant. C#
                        // would refuse to compile it if one of the constant labels in this switch
                        // also had that value.
                        case 5:
                            tranCode = tranCode.Append(" 5 - on-line: normal connection  ");
                            break;

                        case SCPDLL.SIO_LOADED:
                            tranCode = tranCode.Append(" 6 - hexLoad report: ser_num is address loaded (-1 == last record) ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;

                    }

                    tranInfo = tranInfo.AppendFormat("TypeSioComm:{0}", tranCode);

                    break;

                // The code is ignored here; every card-bin transaction gets the same
                // invalid-format text.
                case SCPDLL.TRAN_TYPE_C_BIN:   //#define TT_CARD_BIN   3      /* access card, bi-tonal, raw reader output  */
                    tranInfo = tranInfo.Append("TypeCardBin: 1 - access denied, invalid card format");
                    break;

                case SCPDLL.TRAN_TYPE_C_BCD: //#define TT_CARD_BCD   4      /* access card, BCD, raw reader output       */
                    switch (nTranCode)
                    {
                        case SCPDLL.TRAN_BCD_FRWD:
                            tranCode = tranCode.Append(" 1 - access denied, invalid card format, forward read ");
                            break;

                        case SCPDLL.TRAN_BCD_REV:
                            tranCode = tranCode.Append(" 2 - access denied, invalid card format, reverse read ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeCardBcd:{0}", tranCode);
                    break;

                // The four full-card types (plain, double, 64-bit and 64-bit with 32-bit issue
                // code) differ only in their label and all use GetCardFullTranText for the code
                // text.
                case SCPDLL.TRAN_TYPE_C_FULL: //#define TT_CARD_FULL  5      /* access card, original 40 bit (5X8) format */
                    tranInfo = tranInfo.AppendFormat("TypeCardFull:{0}", GetCardFullTranText(nTranCode));
                    break;

                case SCPDLL.TRAN_TYPE_C_FULL_DBL: //#define TYPE_DBL_CARD_FULL  21
                    tranInfo = tranInfo.AppendFormat("TypeDblCardFull:{0}", GetCardFullTranText(nTranCode));
                    break;

                case SCPDLL.TRAN_TYPE_C_FULL_I64: //#define TYPE_I64_CARD_FULL  37
                    tranInfo = tranInfo.AppendFormat("TypeI64CardFull:{0}", GetCardFullTranText(nTranCode));
                    break;

                case SCPDLL.TRAN_TYPE_C_FULL_I64_IC32: //#define TYPE_I64_CARD_IC32_FULL  53      /* access card, with 32 bit issue code */
                    tranInfo = tranInfo.AppendFormat("TypeI64CardFullIc32:{0}", GetCardFullTranText(nTranCode));
                    break;

                // The three ID-only card types share GetCardIDText for the code text and differ
                // only in their label.
                case SCPDLL.TRAN_TYPE_C_ID: //#define TT_CARD_ID    6      /* ID only, no facility code or issue code   */
                    tranInfo = tranInfo.AppendFormat("TypeCardId:{0}", GetCardIDText(nTranCode));
                    break;

                case SCPDLL.TRAN_TYPE_C_ID_DBL: //#define TYPE_DBL_CARD_ID    22      /* ID only, no facility code or issue code   */
                    tranInfo = tranInfo.AppendFormat("TypeDblCardId:{0}", GetCardIDText(nTranCode));
                    break;

                case SCPDLL.TRAN_TYPE_C_ID_I64: //#define TYPE_I64_CARD_ID    38      /* ID only, no facility code or issue code   */
                    tranInfo = tranInfo.AppendFormat("TypeI64CardId:{0}", GetCardIDText(nTranCode));
                    break;


                case SCPDLL.TRAN_TYPE_COS: //#define TT_COS        7      /* input change of state, disconnect,change  */
                    switch (nTranCode)
                    {
                        case SCPDLL.COS_IP_OFFLINE:
                            tranCode = tranCode.Append(" 1 - disconnected (from an input point ID) ");
                            break;

                        case SCPDLL.COS_IP_TO:
                            tranCode = tranCode.Append(" 2 - unknown (off-line): no report from the ID ");
                            break;

                        case SCPDLL.COS_IP_SECURE:
                            tranCode = tranCode.Append(" 3 - secure (or de-activate relay)  ");
                            break;

                        case SCPDLL.COS_IP_ALARM:
                            tranCode = tranCode.Append(" 4 - alarm (or activated relay: perm or temp) ");
                            break;

                        case SCPDLL.COS_IP_FAULT:
                            tranCode = tranCode.Append(" 5 -  fault   ");
                            break;

                        case SCPDLL.COS_IP_EXIT:
                            tranCode = tranCode.Append(" 6 - exit delay in progress  ");
                            break;

                        case SCPDLL.COS_IP_ENTRY:
                            tranCode = tranCode.Append(" 7  - entry delay in progress  ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeCoS:{0}", tranCode);

                    break;

                case SCPDLL.TRAN_TYPE_REX: //#define TT_REX        8      /* exit request                              */
                    switch (nTranCode)
                    {
                        case SCPDLL.REX_USE_UNV:
                            tranCode = tranCode.Append(" 1 - exit cycle: door use not verified");
                            break;

                        case SCPDLL.REX_USE_FALSE:
                            tranCode = tranCode.Append(" 2 - exit cycle: door not used ");
                            break;

                        case SCPDLL.REX_USE_TRUE:
                            tranCode = tranCode.Append(" 3 - exit cycle: door used  ");
                            break;

                        case SCPDLL.REX_HOST_UNV:
                            tranCode = tranCode.Append(" 4 - host initiated reqest: door use not verified");
                            break;

                        case SCPDLL.REX_HOST_FALSE:
                            tranCode = tranCode.Append(" 5 - host initiated request: door not used ");
                            break;

                        case SCPDLL.REX_HOST_TRUE:
                            tranCode = tranCode.Append(" 6 - host initiated reqest: door used ");
                            break;
                        case SCPDLL.REX_NA:
                            tranCode = tranCode.Append(" 7 - Exit Request Denied ");
                            break;
                        case SCPDLL.REX_BAL_AIRLOCK:
                            tranCode = tranCode.Append(" 8 - host request: Cannot complete due to Airlock Busy.");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeREX:{0}", tranCode);

                    break;

                case SCPDLL.TRAN_TYPE_DOOR: //#define TT_COS_DOOR   9      /* door sensor change of state               */
                    switch (nTranCode)
                    {
                        // Door codes are matched against the numbers 1 to 5 directly, not SCPDLL
                        // constants.
                        case 1:
                            tranCode = tranCode.Append(" 1 - disconnected ");
                            break;

                        case 2:
                            tranCode = tranCode.Append(" 2 - unknown (_RS bits: last known status) ");
                            break;

                        case 3:
                            tranCode = tranCode.Append(" 3 - secure  ");
                            break;

                        case 4:
                            tranCode = tranCode.Append(" 4 - alarm (forced, held, or both)  ");
                            break;

                        case 5:
                            tranCode = tranCode.Append(" 5 - fault (fault type is encoded in door_status byte  ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeCoSDoor:{0}", tranCode);
                    break;

                case SCPDLL.TRAN_TYPE_PR: //#define TT_PROCEDURE 10      /* procedure started or stopped              */
                    switch (nTranCode)
                    {
                        case SCPDLL.PR_CANCEL:
                            tranCode = tranCode.Append(" 1 - cancel (abort delay) ");
                            break;

                        case SCPDLL.PR_EXECUTE:
                            tranCode = tranCode.Append(" 2 - execute (start new)");
                            break;

                        case SCPDLL.PR_RESUME:
                            tranCode = tranCode.Append(" 3 - resume, if paused ");
                            break;

                        case SCPDLL.PR_EXECUTE_A256:
                            tranCode = tranCode.Append(" 4 - execute (prefix  256 actions) ");
                            break;

                        case SCPDLL.PR_EXECUTE_A512:
                            tranCode = tranCode.Append(" 5 - execute (prefix  512 actions)  ");
                            break;

                        case SCPDLL.PR_EXECUTE_A1024:
                            tranCode = tranCode.Append(" 6 - execute (prefix 1024 actions) ");
                            break;

                        case SCPDLL.PR_RESUME_A256:
                            tranCode = tranCode.Append(" 7 - resume  (prefix  256 actions) ");
                            break;

                        case SCPDLL.PR_RESUME_A512:
                            tranCode = tranCode.Append(" 8 - resume  (prefix  512 actions) ");
                            break;

                        case SCPDLL.PR_RESUME_A1024:
                            tranCode = tranCode.Append(" 9 - resume  (prefix 1024 actions)  ");
                            break;
                        // Code 10 is a number, while codes 1 to 9 use PR_* constants. It must not
                        // equal any of them, or the switch will not compile.
                        case 10:
                            tranCode = tranCode.Append(" 10 - command was issued to procedure with no actions - nop ");
                            break;
                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeProcedure:{0}", tranCode);
                    break;

                // The code is ignored for user commands, so every one gets the same text.
                case SCPDLL.TRAN_TYPE_USRCMND: //#define TT_USERCMND  11    /* procedure has called "CallMeister()"      */
                    tranInfo = tranInfo.Append("TypeUserCmnd: 1 - command entered by the user... ");
                    break;

                case SCPDLL.TRAN_TYPE_USRCMNDX: //#define TT_USERCMNDX 18    /* Controller result of host sent user cmd TC 11   */
                    switch (nTranCode)
                    {
                        // The result codes for host-sent user commands are matched as plain
                        // numbers 1 to 4.
                        case 1:
                            tranCode = tranCode.Append(" 1 - Executed the command ");
                            break;

                        case 2:
                            tranCode = tranCode.Append(" 2 - rejected user command: command is not allowed at this ACR");
                            break;

                        case 3:
                            tranCode = tranCode.Append(" 3 - rejected user command: not authorized at this ACR ");
                            break;

                        case 4:
                            tranCode = tranCode.Append(" 4 - rejected user command: invalid command parameter(s)");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    // Unlike the other labels, a space follows this colon, and the code text adds
                    // its own leading space, so the output has two spaces there.
                    tranInfo = tranInfo.AppendFormat("TypeUserCmndX: {0}", tranCode);
                    break;

                case SCPDLL.TRAN_TYPE_USELIMIT: //#define TT_USELIMIT  19    /* ACR use limit report                      */
                    tranInfo = tranInfo.Append("TypeUseLimit: No tran codes defined");
                    break;

                case SCPDLL.TRAN_TYPE_ACT: //#define TT_ACTV      12    /* on/off line (was activity count was sw) */
                    switch (nTranCode)
                    {
                        case SCPDLL.ACT_INACTIVE:
                            tranCode = tranCode.Append(" 1 - became inactive ");
                            break;

                        case SCPDLL.ACT_ACTIVE:
                            tranCode = tranCode.Append(" 2 - became active");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeActivate:{0}", tranCode);
                    break;

                case SCPDLL.TRAN_TYPE_ASCI: //#define TT_ASCI      126   /* ASCII message from CallMeister()          */
                    tranInfo = tranInfo.Append("TypeAsci");
                    break;

                case SCPDLL.TRAN_TYPE_ACR: //#define TT_ACR       13    /* ACR mode change, procedures only          */
                    switch (nTranCode)
                    {
                        case SCPDLL.ACR_MODE_DEACT:
                            tranCode = tranCode.Append(" 1 - disabled  ");
                            break;

                        case SCPDLL.ACR_MODE_UNLOCKED:
                            tranCode = tranCode.Append(" 2 - unlocked ");
                            break;

                        case SCPDLL.ACR_MODE_LOCKED:
                            tranCode = tranCode.Append(" 3 -  locked (exit request enabled) ");
                            break;

                        case SCPDLL.ACR_MODE_FC:
                            tranCode = tranCode.Append(" 4 - facility code only  ");
                            break;

                        case SCPDLL.ACR_MODE_CARD:
                            tranCode = tranCode.Append(" 5 - card only ");
                            break;

                        case SCPDLL.ACR_MODE_PIN:
                            tranCode = tranCode.Append(" 6 - PIN only ");
                            break;

                        case SCPDLL.ACR_MODE_CARD_PIN:
                            tranCode = tranCode.Append(" 7 - card and PIN  ");
                            break;

                        case SCPDLL.ACR_MODE_CARD_OR_PIN:
                            tranCode = tranCode.Append(" 8 - PIN or card ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeAcr:{0}", tranCode);
                    break;

                // Type 127 is matched as a number, and its code is not added to the text, so the
                // result is always "TypeSioDiag: ".
                case 127: //#define TT_SIO_DIAG  127   /* Controller result of host SIO diag cmnd */
                    tranInfo = tranInfo.Append("TypeSioDiag: ");
                    break;

                case SCPDLL.TRAN_TYPE_MPG: //#define TT_MPG       14    /* mask procedure group */
                    switch (nTranCode)
                    {
                        case SCPDLL.MPG_DISARM:
                            tranCode = tranCode.Append(" 1 - first disarm command executed (mask_count was 0, all MPs got masked) ");
                            break;

                        case SCPDLL.MPG_DSRM_ALREADY:
                            tranCode = tranCode.Append(" 2 - subsequent disarm command executed (mask_count incremented, MPs already masked) ");
                            break;

                        case SCPDLL.MPG_ARM:
                            tranCode = tranCode.Append(" 3 -  override command: armed (mask_count cleard, all points unmasked) ");
                            break;

                        case SCPDLL.MPG_DISARM_OVRDE:
                            tranCode = tranCode.Append(" 4 - override command: disarmed (mask_count set, unmasked all points)  ");
                            break;

                        case SCPDLL.MPG_FORCE_ARM:
                            tranCode = tranCode.Append(" 5 - force arm command, MPG armed, (may have active zones, mask_count is now zero)  ");
                            break;

                        case SCPDLL.MPG_NO_FORCE_ARM:
                            tranCode = tranCode.Append(" 6 - force arm command, MPG not armed (mask_count decremented) ");
                            break;

                        case SCPDLL.MPG_STD_ARM:
                            tranCode = tranCode.Append(" 7 - standard arm command, MPG armed (did not have active zones, mask_count is now zero) ");
                            break;

                        case SCPDLL.MPG_NO_STD_ARM:
                            tranCode = tranCode.Append(" 8 - standard arm command, MPG did not arm, (had active zones, mask_count unchanged)  ");
                            break;

                        case SCPDLL.MPG_ERR_STD_ARM:
                            tranCode = tranCode.Append(" 9 - standard arm command, MPG still armed, (mask_count decremented)  ");
                            break;

                        case SCPDLL.MPG_ARM_OVRDE:
                            tranCode = tranCode.Append(" 10 - override arm command, MPG armed (mask_count is now zero) ");
                            break;

                        case SCPDLL.MPG_ERR_OVRDE:
                            tranCode = tranCode.Append(" 11 - override arm command, MPG did not arm, (mask_count decremented) ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeMpg:{0}", tranCode);
                    break;


                case SCPDLL.TRAN_TYPE_MPG_IPS:  //#define TT_MPG_IPS   23	       /* mask_procedure_group (20 special states) */
                    switch (nTranCode)
                    {
                        case SCPDLL.IPS_DISARMED:   //#define AS_DISARMED		              1  /* ips_gStat values: */ 	
                            tranCode = tranCode.Append(" 1 - DISARMED all points normal (no zones in fault/trouble state)  ");
                            break;

                        case SCPDLL.IPS_DSRM_FAULT:   //#define AS_DISARMED_TROUBLE           	  2 
                            tranCode = tranCode.Append(" 2 - DISARMED, some points in fault state (supervisory fault or point is off-line)");
                            break;

                        case SCPDLL.IPS_ARMED_AWAY:   //#define AS_ARMED_AWAY			              3
                            tranCode = tranCode.Append(" 3 - ARMED_AWAY ");
                            break;

                        case SCPDLL.IPS_ARMED_STAY:   //#define AS_ARMED_STAY			              4
                            tranCode = tranCode.Append(" 4 - ARMED_STAY  ");
                            break;

                        case SCPDLL.IPS_ARMED_INSTANT:   //#define AS_ARMED_INSTANT		              5
                            tranCode = tranCode.Append(" 5 - ARMED_INSTANT  ");
                            break;

                        case SCPDLL.IPS_ENTRY_DELAY:   //#define AS_ENTRY_DELAY			              6
                            tranCode = tranCode.Append(" 6 - ARMED, entry delay is in progress ");
                            break;

                        case SCPDLL.IPS_EXIT_DELAY:   //#define AS_EXIT_DELAY			              7
                            tranCode = tranCode.Append(" 7 - ARMING, exit delay is in progress  ");
                            break;

                        case SCPDLL.IPS_NEW_ALARM:   //#define AS_ALARM				              8
                            tranCode = tranCode.Append(" 8 - NEW_ALARM ");
                            break;

                        case SCPDLL.IPS_DISARMING:   //#define AS_ALARM_CANCELLED		              9
                            tranCode = tranCode.Append(" 9 - ALARM_CANCELLED ");
                            break;

                        case SCPDLL.IPS_POINT_SET:  //#define AS_ALARM_GPS7X11		              10
                            tranCode = tranCode.Append(" 10 - PointSet  ");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("TypeMpgIps:{0}", tranCode);

                    break;

                case SCPDLL.TRAN_TYPE_AREA:   //#define TT_AREA      15	  /* SMS database area */
                    switch (nTranCode)
                    {
                        case SCPDLL.ACA_DISABLED:
                            // This text has a tab rather than a space between the code number and
                            // the dash, so it lines up differently in the log from the other area
                            // codes.
                            tranCode.Append(" 1\t- area disabled  ");
                            break;

                        case SCPDLL.ACA_ENABLED:
                            tranCode.Append(" 2 - area enabled ");
                            break;

                        case SCPDLL.ACA_OCC_ZERO:
                            tranCode.Append(" 3 - occupancy count reached zero ");
                            break;

                        case SCPDLL.ACA_OCC_DOWN:
                            tranCode.Append(" 4 - occupancy count reached the \"downward-limit\" ");
                            break;

                        case SCPDLL.ACA_OCC_UP:
                            tranCode.Append(" 5 - occupancy count reached the \"upward-limit\"  ");
                            break;

                        case SCPDLL.ACA_OCC_MAX:
                            tranCode.Append(" 6 -occupancy count reached the \"max-occupancy-limit\" ");
                            break;

                        case SCPDLL.ACA_MODE_CNG:
                            tranCode.Append(" 7 - multi-occupancy mode change  ");
                            break;

                        case SCPDLL.ACA_NOCH_CNG:
                            tranCode.Append(" 8 - multi-occupance mode change could not be made - the area is not empty  ");
                            break;


                        default:
                            tranCode.Append(" Unknown Transaction Code ");
                            break;
                    }
                    tranInfo = tranInfo.AppendFormat("TypeArea:{0}", tranCode);
                    break;

                // Both asset types, 32-bit and 64-bit, use GetAssetTranText for the code text and
                // differ only in their label.
                case SCPDLL.TRAN_TYPE_ASSET:

                    tranInfo = tranInfo.AppendFormat("TypeAsset:{0}", GetAssetTranText(nTranCode));

                    break;


                case SCPDLL.TRAN_TYPE_ASSET_I64:   // Asset 64 bit Assets
                    tranInfo = tranInfo.AppendFormat("TypeAssetI64:{0}", GetAssetTranText(nTranCode));
                    break;


                // Both bio types fall through to one body, so a TRAN_TYPE_BIO1 transaction is also
                // labelled "TypeBio1I64".
                case SCPDLL.TRAN_TYPE_BIO1:   //  #define TYPE_BIO_1       0x11 /*, */
                case SCPDLL.TRAN_TYPE_BIO1_I64:  // #define TYPE_BIO1_I64    0x21 /* V8.1, Biometric template. */

                    tranInfo = tranInfo.AppendFormat("TypeBio1I64:{0}", GetBioTranText(nTranCode));

                    break;

                // Codes 1 and 2 of the service's own type report connect and disconnect. Other
                // codes get a message of their own, not the shared "Unknown Transaction Code".
                case TranTypeMcimOriginated:
                    switch (nTranCode)
                    {
                        case 1:
                            tranCode = tranCode.Append(" 1 - Connected ");
                            break;

                        case 2:
                            tranCode = tranCode.Append(" 2 - Disconnected");
                            break;

                        default:
                            tranCode = tranCode.Append(" Unknown mCIM originated Transaction Code ");
                            break;
                    }

                    tranInfo = tranInfo.AppendFormat("mCIM originated:{0}", tranCode);
                    break;

                // An unknown type ignores the code entirely, so the text is just "Unknown Type",
                // with no number.
                default:
                    tranInfo = tranInfo.Append("Unknown Type");
                    break;


            }


            // Every branch above leaves exactly one labelled entry in tranInfo, so the result
            // always has one type label.
            return tranInfo.ToString();

        }

        /// <summary>
        /// Keeps only the low six bits of the code (mask 63) to pick the text, and adds "Special "
        /// when the code is 64 or more. Example: code 70 masks to 6 and gets the prefix; the text
        /// is then whichever CARD_FULL constant equals 6, or the unknown text.
        /// </summary>
        private string GetCardFullTranText(int TranCode)
        {

            //#define TC_BASE             1          /* base code for verify complete messages    */
            //#define TC_LOCKED           (TC_BASE + 0)              /* 1 -> Apt is locked                        */
            //#define TC_BAD_FAC          (TC_BASE + 2)              /* 3 -> invalid facility code                */
            //#define TC_BAD_FAC_EXT      (TC_BASE + 3)              /* 4 -> invalid fac. code extension          */
            //#define TC_NOT_FOUND        (TC_BASE + 4)              /* 5 -> card not in card file                */
            //#define TC_BAD_ISSUE_CODE   (TC_BASE + 5)              /* 6 -> invalid issue code                   */
            //#define TC_PASSED           (TC_BASE + 6)              /* 7 -> function grants passage              */
            //#define TC_PASSED_USED      (TC_BASE + 7)              /* 8 -> function grants passage, door used   */
            //#define TC_MNGR_TIMEOUT     (TC_BASE + 8)              /* 9 -> host approval timeout                */
            //#define TC_MNGR_WAIT        (TC_BASE + 9)              /* 10 -> host approval wait                  */
            //#define TC_COUNT_LIMIT      (TC_BASE + 10)             /* 11 -> point count limit exceeded          */
            //#define TC_MNGR_DENIED      (TC_BASE + 11)             /* 12 -> host approval denied                */

            int TCmd = TranCode & (32 + 16 + 8 + 4 + 2 + 1);
            // clear any bits used to indicate "special" transactions

            StringBuilder SpecialCode = new StringBuilder("");

            // Testing the unmasked code against 64 means any bit at 64 or above gives the prefix.
            // The bits above the low six never change which text is picked.
            if (TranCode >= 64)  // Special tran with "facility code" portion of CARD_FULL message
            {
                SpecialCode.Append("Special ");
            }

            // Each known case returns at once with the prefix; only unmatched values fall out of
            // the switch to the shared unknown text.
            switch (TCmd)
            {
                case SCPDLL.CARD_FULL_LOCKED:
                    return SpecialCode.ToString() + " 1 - request rejected: access point locked ";

                case SCPDLL.CARD_FULL_UNLOCKED:
                    return SpecialCode.ToString() + " 2 - request accepted: access point unlocked ";

                case SCPDLL.CARD_FULL_FC_INVALID:
                    return SpecialCode.ToString() + " 3 - request rejected: invalid facility code ";

                case SCPDLL.CARD_FULL_EXT_INVALID:
                    return SpecialCode.ToString() + " 4 - request rejected: invalid f/c extension ";

                case SCPDLL.CARD_FULL_NOCARD:
                    return SpecialCode.ToString() + " 5 - request rejected: not in card file  ";

                case SCPDLL.CARD_FULL_ISSUE_INVALID:
                    return SpecialCode.ToString() + " 6 - request rejected: invalid issue code ";

                case SCPDLL.CARD_FULL_OPEN_UNV:
                    return SpecialCode.ToString() + " 7 - request granted: f/c verified, not used ";

                case SCPDLL.CARD_FULL_OPEN_USE:
                    return SpecialCode.ToString() + " 8 - request granted: f/c verified, door used ";

                case SCPDLL.CARD_FULL_REQHOST:
                    return SpecialCode.ToString() + " 9 - access denied - asked for host approval, then timed out ";

                case SCPDLL.CARD_FULL_CRD_ACK:
                    return SpecialCode.ToString() + " 10 - reporting that this card is \"about to get access granted\" (expecting C_329 Host Response) ";

                case SCPDLL.CARD_FULL_DNLIMIT:
                    return SpecialCode.ToString() + " 11 - access denied count exceeded  ";

                case SCPDLL.CARD_FULL_HOST_REJ:
                    return SpecialCode.ToString() + " 12 - access denied - asked for host approval, then host denied ";

                case SCPDLL.CARD_FULL_TOO_BUSY:
                    return SpecialCode.ToString() + " 13 - request rejected: Airlock is Busy";
                default:
                    break;
            }

            // Unknown codes keep the "Special " prefix when it applied. A code of 127 masks to 63,
            // and if no constant matches it gives "Special  Unknown Transaction Code ".
            return SpecialCode.ToString() + " Unknown Transaction Code ";
        }
    }
}
