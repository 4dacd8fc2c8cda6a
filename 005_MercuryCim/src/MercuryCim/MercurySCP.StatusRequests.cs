/*
 * Answers status requests for relays, contacts and readers on a controller and returns the result
 * as text marked up with B, FONT and br tags. Each request method builds a command with
 * ConfigCommandFormattingString and string.Format, sends it with SendAndTrackConfigCommand, and
 * waits up to 10 seconds in AwaitCmndStatus. It then polls the shared StatusResponseDict every 50
 * ms until a reply appears under a key of controller device, reply type and number, or a deadline
 * passes. The StatusInterpretation helpers decode the reply: the low three bits of a status are a
 * state code and the higher bits are flags, and normally-open settings come from the controller's
 * inputs and outputs tables. The reply keys are removed after each request, and the caller's
 * response string is returned unchanged when no reply is used.
 */
using System;
using System.Data;
using System.Collections.Concurrent;
using System.ServiceProcess;
using System.Linq;
using System.Text;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        /// <summary>
        /// scpId must have a value, because every path reads scpId.Value and a null throws
        /// InvalidOperationException. FetchRelayACR also supplies relayDeviceID, relayType and
        /// elevatorRelayNumber, which the elevator and normally-open steps below depend on.
        /// </summary>
        private string Process_Relay_StatusRequest(int ContDeviceID, int SourceType, int SourceNumber, int StatusRequestDeviceID, string response, short? scpId)
        {
            // This will convert the StatusRequestDeviceID to the corresponding acr device if that device
            // has been commanded by Access Manager.
            int? rt = FetchRelayACR(scpId.Value, StatusRequestDeviceID, out int? relayDeviceID, out int? relayType, out int? elevatorRelayNumber);
            // When FetchRelayACR returns an ACR number, the caller's SourceType and SourceNumber
            // are replaced. Both the command and the reply key then address that ACR instead of
            // the original device.
            if (rt.HasValue)
            {
                // for readers that are in-Access Manager commands, we target the replies to the ACR device
                SourceType = (int)ControllerTypes.Reader;
                SourceNumber = rt.Value;
            }

            string mpCommandStr;
            string logLabel;
            int? tracker = null;
            Mercury.ScpdNet.Wrapper.enSCPReplyType replyType;
            // A relayType of exactly 3 selects the elevator relay command, reply type and
            // decoding. A null relayType counts as not elevator.
            bool elevatorRelay = relayType == 3;

            // Only ControlPoint and Reader sources are handled here. Any other SourceType throws
            // before a command is sent, so nothing is left in StatusResponseDict.
            switch (SourceType)
            {
                case (int)ControllerTypes.ControlPoint:
                    // The format string takes three arguments here: the SCP, the point number, and
                    // a constant 1.
                    mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetCpSts, 3, false), scpId, SourceNumber, 1);
                    logLabel = "Control Point Status Request";
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId} MP-{SourceNumber}: {mpCommandStr}");
                    replyType = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrCp;
                    break;
                case (int)ControllerTypes.Reader:
                    if (elevatorRelay)
                    {
                        mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetElevRelaySts, 3, false), scpId, SourceNumber, 1);
                        logLabel = "Elevator Relay Status Request";
                        replyType = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplyElevRelaySts;
                    }
                    else
                    {
                        mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetAcrSts, 3, false), scpId, SourceNumber, 1);
                        logLabel = "Access Control Reader Status Request";
                        replyType = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr;
                    }
                    // Both reader branches share this send, and the RelayType in the log text
                    // shows which branch was taken.
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId} ACR-{SourceNumber} RelayType-{relayType}: {mpCommandStr}");
                    break;
                default:
                    throw new Exception($"Process_Relay_StatusRequest: Unanticipated SourceType {SourceType} received for StatusRequestDeviceID {StatusRequestDeviceID}");
            }

            // A null tracker means the command was not tracked. No waiting or polling happens, and
            // the incoming response is returned as is.
            if (tracker != null)
            {
                int MIN_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 1;
                int MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 10 * 1; // set to larger number for debug
                // This waits for the command's own status before looking for the status reply.
                // MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT bounds that wait at 10 seconds.
                AwaitCmndStatus(scpId.Value, tracker.Value, $"{logLabel} {mpCommandStr}", MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT);
                SCPReplyMessagePlus cp = null;
                // The key has to match the one under which the reply handler stores the reply:
                // controller device, reply type and point number. For a redirected relay,
                // SourceNumber is the ACR number from FetchRelayACR.
                SCPReplyMessageKey rm_key = new SCPReplyMessageKey(ContDeviceID, replyType, SourceNumber);

                DateTime startTime = DateTime.Now;
                const int MAX_SECONDS_TO_WAIT_FOR_RELAY_STATUS_REPLY_MESSAGE = 15;
                var giveupTime = startTime.AddSeconds(MAX_SECONDS_TO_WAIT_FOR_RELAY_STATUS_REPLY_MESSAGE);

                bool foundIt;
                bool timedOut;

                // The loop body runs at least once and checks every 50 ms, so the 15 second
                // deadline allows roughly 300 lookups. A key that is present but holds null still
                // counts as not found.
                do
                {
                    System.Threading.Thread.Sleep(50);

                    var itemGetIt = StatusResponseDict.TryGetValue(rm_key, out cp);
                    foundIt = ((itemGetIt == true) && (cp != null));

                    timedOut = DateTime.Now > giveupTime;
                }
                while ((timedOut != true) && (foundIt != true));

                // cp can only be non-null when a lookup succeeded, so this branch uses any reply
                // found, even one found on the iteration where the deadline also passed. Elevator
                // relay numbers are one-based: relay 1 reads status[0] and relay 4 reads
                // status[3].
                if (elevatorRelay && (cp != null))
                {
                    byte relayStatus = cp.elev_relay_info.status[elevatorRelayNumber.Value - 1];
                    response = "<B><FONT color=\"clBlack\">Relay Status: </FONT></B>" + StatusInterpretationElevatorRelay(relayStatus);
                }
                else if ((cp == null) || (cp.sts_acr == null) || ReaderIsOnline(cp.sts_acr.rdr_status))
                {
                    // This block is reached when there is no reply, when the reply has no sts_acr,
                    // or when the reader reports online. Text is produced only if the loop ended
                    // before the deadline; otherwise response keeps the caller's value.
                    if (timedOut != true)
                    {
                        if (SourceType == (int)ControllerTypes.ControlPoint)
                        {
                            response = StatusInterpretationCP(cp, SourceType);
                        }
                        else
                        {
                            // A relay with no matching row in the outputs table gives a null
                            // normallyOpen. The interpretation then shows "{not installed}"
                            // instead of a state.
                            bool? normallyOpen = FetchIsNormallyOpenRelay(scpId.Value, relayDeviceID.Value, relayType.Value);
                            // The mask keeps only the low byte of strk_status, which holds the
                            // state code and flag bits that StatusInterpretationRelay decodes.
                            response = "<B><FONT color=\"clBlack\">Relay Status: </FONT></B>" + StatusInterpretationRelay(cp.sts_acr.strk_status & 255, normallyOpen);
                        }
                    }
                }
                else
                {
                    // "0x8" bit on means device is offline, "0x80" bit on means device is not attached
                    response = $"Reader is not online (0x{(cp.sts_acr.rdr_status).ToString("X2")})";
                }

                // Removing the key makes the next request for the same point wait for a fresh
                // reply instead of reading this one.
                StatusResponseDict.TryRemove(rm_key, out cp);
            }

            return response;
        }

        /// <summary>
        /// Maps the per-relay byte of an elevator relay reply to a word. Any value other than 0, 1
        /// or 2 is shown with its number, for example 5 gives "Unknown (5)".
        /// </summary>
        private string StatusInterpretationElevatorRelay(byte relayStatus)
        {
            switch (relayStatus)
            {
                case 0:
                    return "Secured";
                case 1:
                    return "Public";
                case 2:
                    return "Disabled";
                default:
                    return "Unknown (" + relayStatus.ToString() + ")";
            }
        }

        /// <summary>
        /// Reads the first status byte of a control point reply. normallyOpen is passed as true, so
        /// the relay is never reported as not installed. Any SourceType other than ControlPoint
        /// throws.
        /// </summary>
        private static string StatusInterpretationCP(SCPReplyMessagePlus rm, int SourceType)
        {
            string response = "<B><FONT color=\"clBlack\">Relay Status: </FONT></B>";

            if (SourceType == (int)ControllerTypes.ControlPoint) {
                response += StatusInterpretationRelay(rm.sts_cp.status[0] & 255, true);
            }
            else
                throw new Exception($"StatusInterpretationCP: Unanticipated SourceType {SourceType} received for ProcessRelayStatusRequest");

            // StatusInterpretationRelay joins its flags with ", " followed by padding. Replacing
            // ", " with a newline puts each flag on its own line, with the padding spaces leading
            // each line.
            return response.Replace(", ", System.Environment.NewLine);
        }

        /// <summary>
        /// Handles SCP, SIO, monitor point and reader contact sources. Each case picks a command, a
        /// reply type and the number used in the reply key, and the shared wait and poll below use
        /// them. StatusInterpretationMP then reads the field that belongs to the SourceType.
        /// </summary>
        private string Process_Contact_StatusRequest(int ContDeviceID, int SourceType, int SourceNumber, int ExtFeaturePoint, int StatusRequestDeviceID, string response, short? scpId)
        {
            /*
             * This function is the driver for status requests for controller points.
             */
            string method = System.Reflection.MethodBase.GetCurrentMethod().Name;

            string mpCommandStr = null;
            int? tracker = null;
            string logLabel = null;
            Mercury.ScpdNet.Wrapper.enSCPReplyType SCPReplyTypeCode;
            int replyNumber;

            switch (SourceType)
            {
                case (int)ControllerTypes.SCP: //ctSCP
                    mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetScpID, 1, false), scpId);
                    logLabel = "SCP ID Report Request";
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId}: {mpCommandStr}");
                    SCPReplyTypeCode = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplyScpId;
                    // The SCP ID report is keyed by the SCP number rather than SourceNumber.
                    // StatusInterpretationMP later uses SourceNumber 0 or 1 to choose which of the
                    // SCP's two inputs to show.
                    replyNumber = scpId.Value;
                    break;

                // An SIO and its tamper input share one SIO status reply. StatusInterpretationMP
                // reads ct_stat for the SIO and pw_stat for the tamper input.
                case (int)ControllerTypes.SIO: //ctSIO
                case (int)ControllerTypes.SIOTamperInput:
                    mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetSioSts, 3, false), scpId, SourceNumber, 1);
                    logLabel = "SIO Status Request";
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId} SIO-{SourceNumber}: {mpCommandStr}");
                    SCPReplyTypeCode = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrSio;
                    replyNumber = SourceNumber;
                    break;

                case (int)ControllerTypes.MP: //ctMP
                    mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetMpSts, 3, false), scpId, SourceNumber, 1);
                    logLabel = "Monitor Point Status Request";
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId} MP-{SourceNumber}: {mpCommandStr}");
                    SCPReplyTypeCode = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrMp;
                    replyNumber = SourceNumber;
                    break;

                // Every reader-related contact type uses one ACR status request. The contact to
                // report is chosen later from the fields of sts_acr.
                case (int)ControllerTypes.Reader: //ctReader
                case (int)ControllerTypes.ReaderTamperContact:
                case (int)ControllerTypes.ReaderDoorContact:
                case (int)ControllerTypes.ReaderREXContact:
                case (int)ControllerTypes.ReaderREXAuxContact:
                    mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetAcrSts, 3, false), scpId, SourceNumber, 1);
                    logLabel = "Access Control Reader Status Request";
                    tracker = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"{logLabel} Sent to SCP-{scpId} ACR-{SourceNumber}: {mpCommandStr}");
                    SCPReplyTypeCode = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr;
                    replyNumber = SourceNumber;
                    break;
                default:
                    throw new Exception($"{method}: Unanticipated SourceType {SourceType} received for StatusRequestDeviceID {StatusRequestDeviceID}");
            }

            if (tracker != null)
            {
                int MIN_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 1;
                int MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 10 * 1; // set to larger number for debug
                AwaitCmndStatus(scpId.Value, tracker.Value, $"{logLabel} {mpCommandStr}", MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT);

                SCPReplyMessagePlus cp = null;

                SCPReplyMessageKey rm_key = new SCPReplyMessageKey(ContDeviceID, SCPReplyTypeCode, replyNumber);

                // Contact replies get a 5 second polling window after the command status wait.
                DateTime giveupTime = DateTime.Now.AddSeconds(5); //MAX_SECONDS_TO_WAIT_FOR_MP_POINT_STATUS_REPLY_MESSAGE
                Func<bool> abandon = () => DateTime.Now > giveupTime;

                bool found = false;
                bool abandoned;

                do
                {
                    System.Threading.Thread.Sleep(50);
                    found = StatusResponseDict.TryGetValue(rm_key, out cp);
                    found = found && (cp != null);
                    abandoned = abandon();
                } while ((abandoned != true) && (found == false));

                // This logs whatever was found, which is null when the window closed without a
                // reply.
                LogReplyMessageXML(cp, $"   {logLabel}: ");

                // Reader replies are checked for an offline reader first, so an offline reader
                // reports its raw status byte instead of contact states.
                if (new int[] { (int)Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplyRdrRelayGrp, (int)Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr }.Contains((int)SCPReplyTypeCode))
                {
                    // A missing reply counts as online here, so the timeout check below decides
                    // the outcome instead of dereferencing a null reply.
                    bool rdr_online = (cp == null) || ReaderIsOnline(cp.sts_acr.rdr_status);
                    if (!rdr_online)
                    {
                        // "0x8" bit on means device is offline, "0x80" bit on means device is not attached
                        response = $"Reader is not online (0x{(cp.sts_acr.rdr_status).ToString("X2")})";
                    }
                    else if (abandoned != true)
                    {
                        response = StatusInterpretationMP(scpId.Value, cp, SourceType, SourceNumber, ExtFeaturePoint, StatusRequestDeviceID);
                    }
                }
                else if (abandoned != true) // CP or other
                {
                    response = StatusInterpretationMP(scpId.Value, cp, SourceType, SourceNumber, ExtFeaturePoint, StatusRequestDeviceID);
                }

                // The reply is discarded whether or not it was used, so a late reply left over
                // from this request is removed.
                _ = StatusResponseDict.TryRemove(rm_key, out cp);
            }
            return response;
        }

        /// <summary>
        /// Builds the "Contact Status" text from the reply field that matches SourceType. The
        /// normally-open setting comes from the inputs table by DeviceID. The fixed SCP, SIO and
        /// reader tamper inputs are passed false, so their Secure state reads "(Closed)".
        /// </summary>
        private string StatusInterpretationMP(short scpId, SCPReplyMessagePlus rm, int SourceType, int SourceNumber, int ExtFeaturePoint, int DeviceID)
        {
            string method = System.Reflection.MethodBase.GetCurrentMethod().Name;

            // The contact type ID is only looked up to be logged. A null means no inputs row has
            // this DeviceID.
            System.Nullable<int> contactTypeID = ContactTypeID(scpId, $"DeviceID = {DeviceID}");

            LogMsg(scpId, $"{method} contactTypeID: {contactTypeID}{(contactTypeID.HasValue ? "" : $"is NULL because DeviceID is for ExtFeaturePoint {ExtFeaturePoint}")}");

            string result = "<B><FONT color=\"clBlack\">Contact Status: </FONT></B>";

            switch (SourceType)
            {
                case (int)ControllerTypes.SCP:
                    // SourceNumber 0 reads scp_in_1 and 1 reads scp_in_2. Any other number leaves
                    // only the "Contact Status" label.
                    if (SourceNumber == 0) {
                        result += StatusInterpretationContact(rm.id.scp_in_1, false);
                    }

                    if (SourceNumber == 1) {
                        result += StatusInterpretationContact(rm.id.scp_in_2, false);
                    }
                    break;

                case (int)ControllerTypes.SIO:
                    result += StatusInterpretationContact(rm.sts_sio.ct_stat, false);
                    break;

                case (int)ControllerTypes.SIOTamperInput:
                    result += StatusInterpretationContact(rm.sts_sio.pw_stat, false);
                    break;

                case (int)ControllerTypes.MP:
                    bool? normallyOpen = FetchIsNormallyOpenContact(scpId, DeviceID);
                    result += StatusInterpretationContact(rm.sts_mp.status[0] & 255, normallyOpen);
                    break;

                case (int)ControllerTypes.Reader:
                case (int)ControllerTypes.ReaderTamperContact:
                    // The tamper state is the bit numbered ExtFeaturePoint in nExtFeatureStatus,
                    // as tested by BitActive. A set bit becomes 1 (Active) and a clear bit becomes
                    // 0 (Secure).
                    bool activeR = BitActive(rm.sts_acr.nExtFeatureStatus, ExtFeaturePoint);
                    result += StatusInterpretationContact(activeR ? 1 : 0, false);
                    break;

                case (int)ControllerTypes.ReaderDoorContact:
                    bool? normallyOpenRDC = FetchIsNormallyOpenContact(scpId, DeviceID);
                    // Door and REX contact values are masked to their low byte before decoding,
                    // the same way as relay strike status.
                    result += StatusInterpretationContact(rm.sts_acr.door_status & 255, normallyOpenRDC);
                    break;

                case (int)ControllerTypes.ReaderREXContact:
                    bool? normallyOpenRREXC = FetchIsNormallyOpenContact(scpId, DeviceID);
                    result += StatusInterpretationContact(rm.sts_acr.rex_status0 & 255, normallyOpenRREXC);
                    break;
                
                case (int)ControllerTypes.ReaderREXAuxContact:
                    bool? normallyOpenRREXAC = FetchIsNormallyOpenContact(scpId, DeviceID);
                    result += StatusInterpretationContact(rm.sts_acr.rex_status1 & 255, normallyOpenRREXAC);
                    break;

                default:
                    throw new Exception($"{method}: Unanticipated SourceType {SourceType} received for ProcessContactStatusRequest");
            }

            // The ", " separators written by StatusInterpretationContact become line breaks.
            return result.Replace(", ", System.Environment.NewLine); // treat comma as line break
        }

        /// <summary>
        /// Sends two requests for a reader: its ACR status, and the status of its parent. The
        /// parent is the SCP ID report when the reader is onboard, or otherwise the SIO status for
        /// its SIO. The report is built only when both replies arrive in time.
        /// </summary>
        private string Process_Reader_StatusRequest(int ContDeviceID, int SourceNumber, int readerDeviceID, string response, short? scpId)
        {
            // Send requests
            string mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetAcrSts, 3, false), scpId, SourceNumber, 1);
            System.Nullable<int> trackingNumberAcr = SendAndTrackConfigCommand(scpId.Value, mpCommandStr, $"Access Control Reader Status Request Sent to SCP-{scpId} ACR-{SourceNumber}: {mpCommandStr}");

            // First() throws InvalidOperationException if the ACR table has no row for this
            // reader, and the same holds for the SIO lookup below. Both rows must exist in the
            // controller's data set.
            System.Data.DataRow row = scpIdList.Dset(scpId.Value).Tables[tnACRs].Select($"ReaderDeviceID = {readerDeviceID}").First();
            int physicalSio = NthInt(row["rdr"], 0, ','); // SIO number of the reader

            row = scpIdList.Dset(scpId.Value).Tables[tnSIO].Select($"SioNo = {physicalSio}").First();
            int rdr_physicalPort = row.Field<int>("PhysicalPortNo");
            // A PhysicalPortNo of 3 is treated as onboard. In that case tamper and power fault are
            // read from the SCP ID report's inputs instead of from an SIO reply.
            bool rdr_onboard = rdr_physicalPort == 3;
            LogMsg(scpId.Value, $"StatusRequestDeviceID {readerDeviceID}, rdr_sio_number {physicalSio}, physicalPortNo {rdr_physicalPort}, onboard {rdr_onboard}");
            
            string mpCommandStr2;
            System.Nullable<int> trackingNumber;
            Mercury.ScpdNet.Wrapper.enSCPReplyType expectReplyType;
            int SCPSioNum;
            if (rdr_onboard)
            {
                mpCommandStr2 = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetScpID, 1, false), scpId);
                trackingNumber = SendAndTrackConfigCommand(scpId.Value, mpCommandStr2, $"SCP ID Report Request Sent to SCP-{scpId}: {mpCommandStr2}");
                expectReplyType = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplyScpId;
                // The parent reply key uses the SCP number for the ID report and the SIO number
                // for SIO status. This matches how Process_Contact_StatusRequest keys the same
                // replies.
                SCPSioNum = scpId.Value;
            }
            else
            {
                mpCommandStr2 = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetSioSts, 3, false), scpId, physicalSio, 1);
                trackingNumber = SendAndTrackConfigCommand(scpId.Value, mpCommandStr2, $"SIO Status Request Sent to SCP-{scpId} SIO-{physicalSio}: {mpCommandStr2}");
                expectReplyType = Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrSio;
                SCPSioNum = physicalSio;
            }

            // Both commands must have been tracked; if either was not, nothing waits and response
            // is returned unchanged.
            if ((trackingNumberAcr != null) && (trackingNumber != null))
            {
                int MIN_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 1;
                int MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 10 * 1; // set to larger number for debug
                // The two waits run one after the other, each up to 10 seconds, before the 5
                // second polling window starts. In the worst case the call blocks for about 25
                // seconds.
                AwaitCmndStatus(scpId.Value, trackingNumberAcr.Value, $"for ACR status request {mpCommandStr}", MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT);
                AwaitCmndStatus(scpId.Value, trackingNumber.Value, $"for {(rdr_onboard ? "SCP" : tnSIO)} status request {mpCommandStr2}", MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT);

                SCPReplyMessagePlus rm_acr;
                SCPReplyMessagePlus rm_parent;
                SCPReplyMessageKey rm_parent_key = new SCPReplyMessageKey(ContDeviceID, expectReplyType, SCPSioNum);
                SCPReplyMessageKey rm_acr_key = new SCPReplyMessageKey(ContDeviceID, Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr, SourceNumber);

                DateTime startTime = DateTime.Now;
                const int MAX_SECONDS_TO_WAIT_FOR_REPLY_MESSAGE = 5;
                var giveupTime = startTime.AddSeconds(MAX_SECONDS_TO_WAIT_FOR_REPLY_MESSAGE);
                Func<bool> abandon = () => DateTime.Now > giveupTime;
                bool timedOut;

                var foundIt = false;
                
                // Both lookups repeat every 50 ms until both replies are present at the same
                // moment or the deadline passes.
                do
                {
                    System.Threading.Thread.Sleep(50);

                    var found_acr = StatusResponseDict.TryGetValue(rm_acr_key, out rm_acr);
                    found_acr = found_acr && rm_acr != null;

                    var found_parent = StatusResponseDict.TryGetValue(rm_parent_key, out rm_parent);
                    found_parent = found_parent && rm_parent != null;

                    foundIt = found_acr && found_parent;
                    timedOut = abandon();
                } while ((timedOut != true) && (foundIt != true));

                // On timeout response is left unchanged, even if one of the two replies had
                // arrived.
                if (timedOut != true)
                {
                    response = StatusInterpretationACR(readerDeviceID, scpId.Value, rm_acr, rm_parent, rdr_onboard);
                }

                // remove after processing
                _ = StatusResponseDict.TryRemove(rm_acr_key, out SCPReplyMessagePlus rm);
                // Both keys are removed whether or not the report was built.
                _ = StatusResponseDict.TryRemove(rm_parent_key, out rm);
            }
            return response;
        }

        /// <summary>
        /// Returns the reader's mode from a fresh ACR status reply. It returns 0 when the command
        /// was not tracked or no reply arrived within 5 seconds, and callers cannot tell that apart
        /// from a reported mode of 0.
        /// </summary>
        private int Fetch_Reader_Mode(short scpId, int acr_number)
        {
            // send request
            int device = scpIdList.SmsDeviceID(scpId).Value;
            var mode = 0;

            string mpCommandStr = string.Format(ConfigCommandFormattingString(Mercury.ScpdNet.Wrapper.enCfgCmnd.enGetAcrSts, 3, false), scpId, acr_number, 1);
            var tracker = SendAndTrackConfigCommand(scpId, mpCommandStr, $"Access Control Reader Status Request Sent to SCP-{scpId} ACR-{acr_number}: {mpCommandStr}");

            if (tracker != null)
            {
                int MIN_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 1;
                int MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT = 10 * 1; // set to larger number for debug
                AwaitCmndStatus(scpId, tracker.Value, $"for ACR status request: {mpCommandStr}", MAX_SECONDS_FOR_SCP_COMMAND_STRING_WAIT);

                // The key uses the device ID from SmsDeviceID for this SCP. That ID must be the
                // same controller device ID the reply handler uses when it stores replies, or the
                // poll always times out. SmsDeviceID(scpId).Value throws if no device ID is known.
                SCPReplyMessageKey rm_key = new SCPReplyMessageKey(device, Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr, acr_number);

                DateTime startTime = DateTime.Now;
                const int MAX_SECONDS_TO_WAIT_FOR_REPLY_MESSAGE = 5;
                var giveupTime = startTime.AddSeconds(MAX_SECONDS_TO_WAIT_FOR_REPLY_MESSAGE);
                Func<bool> abandon = () => DateTime.Now > giveupTime;
                var foundIt = false;
                bool timedOut;
                SCPReplyMessagePlus rm;

                do
                {
                    System.Threading.Thread.Sleep(50);
                    foundIt = StatusResponseDict.TryGetValue(rm_key, out rm);
                    timedOut = abandon();
                    foundIt = foundIt && rm != null;
                } while ((timedOut != true) && (foundIt != true));

                if (timedOut != true)
                {
                    // The mode is read only when the loop ended before the deadline, so the reply
                    // found by then is non-null.
                    mode = rm.sts_acr.mode;
                }

                // remove after processing
                StatusResponseDict.TryRemove(rm_key, out SCPReplyMessagePlus rm2);
            }
            return mode;
        }

        /// <summary>
        /// Builds the multi-line reader report from the ACR reply and its parent reply, joined with
        /// br tags. A reply of the wrong type returns an error string instead of a report.
        /// </summary>
        private string StatusInterpretationACR(int readerDeviceID, short scpId, SCPReplyMessagePlus rm_acr, SCPReplyMessagePlus rm_parent, bool onboard)
        {
            if (rm_acr.ReplyType != (int)Mercury.ScpdNet.Wrapper.enSCPReplyType.enSCPReplySrAcr)
            {
                return $"Interpretation Error: ReplyType {rm_acr.ReplyType} is not enSCPReplyType.enSCPReplySrAcr";
            }

            // The tamper input comes from the parent reply by default: scp_in_1 when onboard,
            // otherwise the SIO contact status.
            short tamper_stat = onboard ? rm_parent.id.scp_in_1 : rm_parent.sts_sio.ct_stat;
            int[] intellicheckACRModels = new int[] { 143, 144, 145, 146 }; // RalbetoDeviceCapacityDeviceName DeviceCapacityID: 143:IC2, 144:IC3, 145:ICM2, 146:ICM3

            // lookup reader capacity device id
            {
                int? lookup_rdr_devCapacityID = LookupReaderDeviceCapacityID(scpId, readerDeviceID);

                // The nullable ID is boxed to its int value, so IndexOf compares it to the model
                // IDs by value. For those models bit 7 of nExtFeatureStatus replaces the parent's
                // tamper input.
                if ((lookup_rdr_devCapacityID != null) && (Array.IndexOf(intellicheckACRModels, lookup_rdr_devCapacityID) > -1))
                {
                    tamper_stat = BitActive(rm_acr.sts_acr.nExtFeatureStatus, 7) ? (short)1 : (short)0;
                }
            }

            // Power fault follows the same onboard rule as tamper: scp_in_2 from the SCP ID
            // report, or pw_stat from the SIO reply.
            short power_fault_stat = onboard ? rm_parent.id.scp_in_2 : rm_parent.sts_sio.pw_stat;

            bool onlineStat = ReaderIsOnline(rm_acr.sts_acr.rdr_status);

            string onlineStatDescription = StatusInterpretationAcr(rm_acr.sts_acr.rdr_status);

            StringBuilder result = new StringBuilder();
            string newLn = "<br>";

            result.Append($"<B><FONT color=\"clBlack\">Communicating: </FONT></B><FONT color=\"{(onlineStat ? "clGreen" : "clRed")}\">{(onlineStat ? "Yes" : "No")} {onlineStatDescription}</FONT>{newLn}");

            // An offline reader gets only the "Communicating" line. The detail lines need a live
            // reader to be meaningful.
            if (onlineStat)
            {
                // Any mode numerically at or above MODES.pinOnly counts as keypad enabled, so this
                // depends on the order of the MODES values.
                result.Append($"<B><FONT color=\"clBlack\">Keypad is Enabled: </FONT></B><FONT color=\"{(rm_acr.sts_acr.mode >= (int)MODES.pinOnly ? "clGreen" : "clRed")}\">{(rm_acr.sts_acr.mode >= (int)MODES.pinOnly ? "Yes" : "No")}</FONT>" + newLn);
                result.Append($"<B><FONT color=\"clBlack\">Reader Tamper: </FONT></B>{StatusInterpretationContact(tamper_stat, false)}{newLn}");
                result.Append($"<B><FONT color=\"clBlack\">Reader Power Fault: </FONT></B>{StatusInterpretationContact(power_fault_stat, false)}{newLn}");

                // Each relay and contact line looks up its own normally-open setting by reader and
                // type. A missing configuration row shows "{not installed}" for that line only.
                bool? normallyOpen = FetchIsNormallyOpenRelay(scpId, readerDeviceID, (int)RelayType.Go);
                result.Append($"<B><FONT color=\"clBlack\">Go Relay Status: </FONT></B>{StatusInterpretationRelay(rm_acr.sts_acr.strk_status & 255, normallyOpen)}{newLn}");
                normallyOpen = FetchIsNormallyOpenContact(scpId, readerDeviceID, (int)DeviceTypeMap.Reader_DoorContact);
                result.Append($"<B><FONT color=\"clBlack\">DOD Contact Status: </FONT></B>{StatusInterpretationContact(rm_acr.sts_acr.door_status & 255, normallyOpen)}{newLn}");
                normallyOpen = FetchIsNormallyOpenContact(scpId, readerDeviceID, (int)DeviceTypeMap.Reader_REXContact);
                result.Append($"<B><FONT color=\"clBlack\">REX Contact Status: </FONT></B>{StatusInterpretationContact(rm_acr.sts_acr.rex_status0 & 255, normallyOpen)}{newLn}");
                normallyOpen = FetchIsNormallyOpenContact(scpId, readerDeviceID, (int)DeviceTypeMap.Reader_REXAux);
                result.Append($"<B><FONT color=\"clBlack\">Push Button Override Contact Status: </FONT></B>{StatusInterpretationContact(rm_acr.sts_acr.rex_status1 & 255, normallyOpen)}{newLn}");
                // The mode text is followed by an unlocked-cause suffix, which is empty unless the
                // strike is active and a known combination matches.
                result.Append($"<B><FONT color=\"clBlack\">ACR Mode: </FONT></B>{StatusInterpretationAcrMode(rm_acr.sts_acr.mode) + AcrUnlockedCauseStr(rm_acr)}{newLn}");
            }
            return result.ToString();
        }

        /// <summary>
        /// A reader is offline when bit 0x08 or bit 0x80 is set, or when the whole status equals 4.
        /// For example, 0x00 is online, 0x88 is offline, and 0x14 is online because it is not
        /// exactly 4.
        /// </summary>
        private static bool ReaderIsOnline(short rdr_status)
        {
            return !(((rdr_status & 8) == 8) | ((rdr_status & 128) == 128) | (rdr_status == 4));
        }

        /// <summary>
        /// Turns a reader status into a parenthesised description: the low three bits give a fault
        /// name, and each set flag from 0x08 to 0x80 is appended in order. For example, 0x0B gives
        /// "(short) (Offline: communication to the device is not valid)".
        /// </summary>
        private string StatusInterpretationAcr(short rdr_status)
        {
            string statusMsg;

            switch (rdr_status & 7)
            {
                case 2:
                    statusMsg = "(ground fault)";
                    break;

                case 3:
                    statusMsg = "(short)";
                    break;

                case 4:
                    statusMsg = "(open circuit)";
                    break;

                case 5:
                    statusMsg = "(foreign voltage)";
                    break;

                case 6:
                    statusMsg = "(non-settling error)";
                    break;

                case 7:
                    statusMsg = "(supervisory fault codes)";
                    break;

                // After masking with 7 only 0 and 1 remain here, and both produce no fault text.
                default:
                    statusMsg = "";
                    break;
            }

            if ((rdr_status & 8) == 8)
            {
                statusMsg = $"{statusMsg} (Offline: communication to the device is not valid)";
            }

            if ((rdr_status & 16) == 16)
            {
                statusMsg = $"{statusMsg} (Mask flag: set if the monitor point is MASKed)";
            }

            if ((rdr_status & 32) == 32)
            {
                statusMsg = $"{statusMsg} (Local mask flag: entry or exit delay in progress)";
            }

            if ((rdr_status & 64) == 64)
            {
                statusMsg = $"{statusMsg} (Entry delay in progress)";
            }

            if ((rdr_status & 128) == 128)
            {
                statusMsg = $"{statusMsg} (Not attached: the device is not linked)";
            }

            return statusMsg;
        }


        /// <summary>
        /// Explains why a reader is unlocked, but only while strk_status is non-zero. It combines
        /// mode, ap_status, bit 0x200 of actl_flags_extd, and bit 0x80 of the second
        /// nExtFeatureStatus byte. Any combination not matched by the four branches returns an
        /// empty string, for example cardOnly with timedMro while escort is set.
        /// </summary>
        private static string AcrUnlockedCauseStr(SCPReplyMessagePlus rm_acr)
        {
            string s = "";

            if (rm_acr.sts_acr.strk_status != 0)
            {
                short mode = rm_acr.sts_acr.mode;
                short ap_status = rm_acr.sts_acr.ap_status;
                bool MRO_Indefinitely = (rm_acr.sts_acr.actl_flags_extd & 512) == 512;
                bool Escort_mode = (rm_acr.sts_acr.nExtFeatureStatus[1] & 128) == 128;

                if ((mode == (int)MODES.cardOnly) && (ap_status == (int)AP_STATUS.timedMro) && (MRO_Indefinitely == false) && (Escort_mode == false))
                {
                    s = " (MRO Timed)";
                }
                else if ((mode == (int)MODES.normal) && (ap_status == (int)AP_STATUS.arc) && (MRO_Indefinitely == false) && (Escort_mode == false))
                {
                    s = " (ARO)";
                }
                else if ((mode == (int)MODES.normal) && (ap_status == (int)AP_STATUS.arc) && (MRO_Indefinitely == true) && (Escort_mode == false))
                {
                    s = $" (MRO Indefinitely) ";
                }
                else if ((mode == (int)MODES.normal) && (ap_status == (int)AP_STATUS.arc) && (MRO_Indefinitely == true) && (Escort_mode == true))
                {
                    s = $" (IPB)";
                }
            }
            return s;
        }

        /// <summary>
        /// Returns the ContactTypeID of the first inputs row matching the filter, or null when no
        /// row matches. Field&lt;int&gt; throws if any of the read columns holds DBNull.
        /// </summary>
        private System.Nullable<int> ContactTypeID(short scpId, string selectStr)
        {
            string method = System.Reflection.MethodBase.GetCurrentMethod().Name;

            var rows = scpIdList.Dset(scpId).Tables[tnInputs].Select(selectStr);

            if (rows.Count() == 0)
            {
                LogMsg(scpId, $"{method}(scpId: {scpId}, selectStr: {selectStr}) >> RETURNS NOTHING");
                return null;
            }

            var row = rows.First();
            var SioNo = row.Field<int>("SioNo");
            var InputNo = row.Field<int>("InputNo");
            var typeId = row.Field<int>("ContactTypeID");
            var deviceID = row.Field<int>("deviceID");

            LogMsg(scpId, $"{method}(scpId: {scpId}, selectStr: {selectStr}) >> contactDeviceID: {deviceID} SioNo: {SioNo}, InputNo: {InputNo} RETURNS contactTypeID: {typeId}");
            return typeId;
        }
        /// <summary>
        /// Reports a contact as normally open when icvt_num is 1 and normally closed for any other
        /// value. When more than one row matches, the rows are logged and the first one is used. No
        /// match returns null, which the interpretation helpers show as "{not installed}".
        /// </summary>
        private bool? IsNormallyOpenContact(short scpId, string selectStr)
        {
            string method = System.Reflection.MethodBase.GetCurrentMethod().Name;

            var rows = scpIdList.Dset(scpId).Tables[tnInputs].Select(selectStr);

            if (rows.Count() == 0)
            {
                LogMsg(scpId, $"{method}(scpId: {scpId}, selectStr: {selectStr}) >> RETURNS NOTHING");
                return null;
            }

            if (rows.Count() > 1)
            {
                LogMsg(scpId, $"{method}(scpId: {scpId}, selectStr: {selectStr}) >> RETURNS > 1 ROW:");
                LogRows(scpId, method, rows.CopyToDataTable());
            }

            var row = rows.First();
            var SioNo = row.Field<int>("SioNo");
            var InputNo = row.Field<int>("InputNo");
            var icvt_num = row.Field<int>("icvt_num");
            var deviceID = row.Field<int>("deviceID");

            bool mode = (icvt_num == 1) ? true : false;

            LogMsg(scpId, $"{method}(scpId: {scpId}, selectStr: {selectStr}) >> contactDeviceID: {deviceID} SioNo: {SioNo}, InputNo: {InputNo}, icvt_num: {icvt_num} RETURNS: {mode}");
            return mode;
        }
        /// <summary>
        /// Looks up the contact by its own DeviceID. Used when the status request targets the
        /// contact device itself.
        /// </summary>
        private bool? FetchIsNormallyOpenContact(short scpId, int contactDeviceId)
        {
            return IsNormallyOpenContact(scpId, $"DeviceID = {contactDeviceId}");
        }

        /// <summary>
        /// Looks up a reader's contact by reader device ID and contact type. Used for the door, REX
        /// and auxiliary REX lines of a reader report.
        /// </summary>
        private bool? FetchIsNormallyOpenContact(short scpId, int readerDeviceID, int contactType)
        {
            return IsNormallyOpenContact(scpId, $"ReaderDeviceID = {readerDeviceID} AND ContactTypeID = {contactType}");
        }
        /// <summary>
        /// Finds the reader's relay of the given type in the outputs table. A "mode" of 1 counts as
        /// normally open and any other value as normally closed; no row gives null, and the first
        /// row wins if several match.
        /// </summary>
        private bool? FetchIsNormallyOpenRelay(short scpId, int readerDeviceID, int relayType)
        {
            var rows = scpIdList.Dset(scpId).Tables[tnOutputs].Select($"ReaderDeviceID = {readerDeviceID} AND RelayTypeID = {relayType}");

            bool? _normallyOpen = (rows.Count() > 0) ? rows.First().Field<int>("mode") == 1 : (bool?)null;
            LogMsg(scpId, $"FetchIsNormallyOpenRelay(scpId: {scpId}, readerDeviceID: {readerDeviceID}, relayType {relayType}) >> _normallyOpen: {(_normallyOpen.HasValue ? _normallyOpen.ToString() : "(null = not found)")}");
            return _normallyOpen;
        }

        /// <summary>
        /// Maps the ACR mode number to display text. Values outside the MODES cases give "Unknown".
        /// </summary>
        private static string StatusInterpretationAcrMode(short mode)
        {
            switch (mode)
            {
                case (int)MODES.disabled: // 1
                    return "Disabled, no REX";
                case (int)MODES.normal: // 2
                    return "Unlocked (unlimited access)";
                case (int)MODES.locked: // 3
                    return "Locked (No Access, REX Active)";
                case (int)MODES.passOnly: // 4
                    return "Degraded (Facility Code only)";
                case (int)MODES.cardOnly: // 5
                    return "Card only";
                case (int)MODES.pinOnly: // 6
                    return "PIN only";
                case (int)MODES.cardAndPin: // 7
                    return "Card and PIN required";
                case (int)MODES.cardOrPin: // 8
                    return "Card or PIN required";
                default:
                    return "Unknown";
            }

        }

        /// <summary>
        /// Decodes a relay status byte: the low three bits give Released, Energized or a fault
        /// name. Each higher flag is appended after ", " and padding, and callers may turn those
        /// separators into line breaks. For example, 0x11 gives "Energized" followed by the
        /// mask-flag text.
        /// </summary>
        private static string StatusInterpretationRelay(int status, bool? _normallyOpen)
        {
            if (!_normallyOpen.HasValue) {
                return "<I>{not installed}</I>";
            }
            
            string statusMsg;

            // For relays only the presence of a configuration matters: the normally-open value
            // does not change the text.
            switch (status & 7)
            {
                case 0:
                    statusMsg = "Released";
                    break;

                case 1:
                    statusMsg = "Energized";
                    break;

                case 2:
                    statusMsg = "ground fault";
                    break;

                case 3:
                    statusMsg = "short";
                    break;

                case 4:
                    statusMsg = "open circuit";
                    break;

                case 5:
                    statusMsg = "foreign voltage";
                    break;

                case 6:
                    statusMsg = "non-settling error,";
                    break;

                case 7:
                    statusMsg = "supervisory fault codes";
                    break;

                default:
                    statusMsg = "Unknown Status";
                    break;
            }

            // The offline bit replaces the state text rather than adding to it. Flags checked
            // after this are still appended, so 0x18 gives "Offline: No communication" followed by
            // the mask-flag text.
            if ((status & 8) == 8)
            {
                statusMsg = "Offline: No communication";
            }

            if ((status & 16) == 16)
            {
                statusMsg = $"{statusMsg},       Mask flag: set if the Monitor Point is MASKed";
            }

            if ((status & 32) == 32)
            {
                statusMsg = $"{statusMsg},       Local mask flag: entry or exit delay in progress";
            }

            if ((status & 64) == 64)
            {
                statusMsg = $"{statusMsg},       Entry delay in progress";
            }

            if ((status & 128) == 128)
            {
                statusMsg = $"{statusMsg},       Not attached (the Monitor Point is not linked to an Input)";
            }

            return statusMsg;
        }

        /// <summary>
        /// Decodes a contact status byte. State 0 is a green "Secure" and state 1 a red "Active",
        /// and the word in brackets shows the physical contact position. A normally-open contact
        /// shows "Secure (Open)" and "Active (Closed)"; a normally-closed contact shows the
        /// reverse. Fault codes, the offline override and appended flags follow the same rules as
        /// StatusInterpretationRelay.
        /// </summary>
        private static string StatusInterpretationContact(int status, bool? _normallyOpen)
        {
            if (!_normallyOpen.HasValue) {
                return "<I>{not installed}</I>";
            }

            bool mode = _normallyOpen.Value;
            bool modeInverted = !mode;
            string statusMsg;

            switch (status & 7) {
                case 0:
                   statusMsg = $"<FONT color=\"{"clGreen"}\">{"Secure"} ({(mode ? "Open" : "Closed")})</FONT>";
                   break;
                case 1:
                   statusMsg = $"<FONT color=\"{"clRed"}\">{"Active"} ({(modeInverted ? "Open" : "Closed")})</FONT>";
                   break;
                case 2:
                   statusMsg = "ground fault";
                   break;
                case 3:
                   statusMsg = "short";
                   break;
                case 4:
                   statusMsg = "open circuit";
                   break;
                case 5:
                   statusMsg = "foreign voltage";
                   break;
                case 6:
                   statusMsg = "non-settling error,";
                   break;
                case 7:
                   statusMsg = "supervisory fault codes";
                   break;
                default:
                   statusMsg = "Unknown Status";
                   break;
            }

            // As for relays, offline replaces the state text, and the mask, delay and not-attached
            // flags are still appended after it.
            if ((status & 8) == 8)
            {
                statusMsg = "Offline: No communication";
            }

            if ((status & 16) == 16)
            {
                statusMsg = statusMsg + ",       Mask flag: set if the Monitor Point is MASKed";
            }

            if ((status & 32) == 32)
            {
                statusMsg = statusMsg + ",       Local mask flag: entry or exit delay in progress";
            }

            if ((status & 64) == 64)
            {
                statusMsg = statusMsg + ",       Entry delay in progress";
            }

            if ((status & 128) == 128)
            {
                statusMsg = statusMsg + ",       Not attached (the Monitor Point is not linked to an Input)";
            }

            return statusMsg;
        }
    }
}
