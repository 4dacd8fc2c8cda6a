/*
 * Runs the host side of a controller link built on SCPDLL. DoWork loops until RequestStop; on each
 * pass DoGetMessage drains the pending replies and hands each one to ProcessReply, which turns it
 * into readable text (transactions go through FormatTransaction and the lookup helpers) and passes
 * text and status changes to subscribers as events through _delegateMarshaller. When an ID reply
 * reports an OEM code other than scpIdList.OemCodeToUse, OemCodeConversionSucceeded checks a
 * license file, sends an authorized new code and schedules a memory reset two seconds later.
 * Outgoing commands go to SCPDLL or, in Linux test mode, to LinuxSock, and tracked commands are
 * recorded in commandTrack so WaitForACK can poll for their outcome. The constructor must run
 * first, because every event path uses the marshaler it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Timers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using QuantumBitDesigns.Threading;
using Mercury.ScpdNet.Wrapper;
using MercuryCim;
using MercuryOemCodeConversion;
using System.Windows.Forms;

namespace OEMCodeUtility
{
    /// <summary>
    /// Most event raisers below are called through _delegateMarshaller. SetReportingMode,
    /// BumpProgressBar and InitProgressBar raise their events on the calling thread, and
    /// ProcessReply and FormatTransaction reach them through the marshaler.
    /// </summary>
    public class ServiceSCP
    {
        #region Events

        /// <summary>
        /// Raised by OnChangeTitle with the device label built from device_ver and the low 20 bits
        /// of the serial number. Only ID replies whose OEM code already matches OemCodeToUse reach
        /// it.
        /// </summary>
        public event EventHandler<ServiceSCPEventArgs> changeTitle;
        /// <summary>
        /// Carries the SCP id as text. It is raised right after changeTitle and under the same
        /// matching-OEM-code condition.
        /// </summary>
        public event EventHandler<ServiceSCPEventArgs> changeScpId;
        /// <summary>
        /// Raised only while _isReportingOn is true, so turning reporting off silences every text
        /// line routed through OnSCPMessage and SendDebugMsgToGrid.
        /// </summary>
        public event EventHandler<ServiceSCPEventArgs> NewMessage;
        /// <summary>
        /// Receives rejections from SCPD_REPLY_NAK replies and NAK statuses in command-delivery
        /// replies. It is not gated by _isReportingOn, so NAKs still arrive when reporting is off.
        /// </summary>
        public event EventHandler<ServiceSCPEventArgs> NAKMessage;
        /// <summary>
        /// Fires once per 1000 calls of DoGetMessage and carries the milliseconds stopWatch
        /// accumulated over those calls.
        /// </summary>
        public event EventHandler<ReportingEventArgs> TickCount;
        /// <summary>
        /// Raised directly by SetReportingMode on the calling thread, each time the mode is set,
        /// even when the value does not change.
        /// </summary>
        public event EventHandler<ReportingEventArgs> ReportingStatusChanged;
        /// <summary>
        /// Carries COMM_ONLINE or COMM_OFFLINE, the comm error code and the SCP id from each
        /// SCPD_REPLY_COMM reply.
        /// </summary>
        public event EventHandler<CommStatusEventArgs> CommStatusChanged;
        /// <summary>
        /// Raised for every command-delivery reply, whatever its status, before the status is
        /// logged or recorded in commandTrack.
        /// </summary>
        public event EventHandler<CommandStatusEventArgs> CommandTag;
        /// <summary>
        /// Raised once for every 100th address reported during an SIO hex load, so a bar stepped by
        /// one per event covers the download in coarse steps.
        /// </summary>
        public event EventHandler<EventArgs> IncrementProgressBar;
        /// <summary>
        /// The flag inside the arguments tells subscribers to show the bar (true) or hide it
        /// (false).
        /// </summary>
        public event EventHandler<ReportingEventArgs> ShowProgressBar;
        /// <summary>
        /// Raised when an SIO communication transaction reports SIO_OFFLINE_TO.
        /// </summary>
        public event EventHandler<EventArgs> SIOCommOffline;


        #endregion

        #region Private Members 

        //These fields are used to send SCPD events to the main UI thread.
        private DelegateMarshaler _delegateMarshaller;

        /// <summary>
        /// Selects the LinuxSock path in both SendSCPConfigCommand overloads. It becomes true only
        /// when DoWork's shutdown countdown runs out after StartLinux, and StopLinux clears it.
        /// </summary>
        private bool _isLinuxTestMode = false;
        /// <summary>
        /// Set by a successful StartLinux; while it is set, DoWork counts _WindowsCountDown down on
        /// each pass.
        /// </summary>
        private bool _isWindowsShutdownRequested = false;
        /// <summary>
        /// Read on every pass of DoWork and DoGetMessage and written by RequestStop. volatile keeps
        /// the loop from caching a stale false when the write comes from another thread.
        /// </summary>
        volatile bool _isStopRequested = false;
        /// <summary>
        /// One-shot request from RequestCheckSCP. DoGetMessage serves it after its drain loop and
        /// then clears it.
        /// </summary>
        private bool _isCheckSCPRequested = false;

        /// <summary>
        /// Counts DoGetMessage calls from 0 to 1000. At 1000 it resets to 0 after TickCount is
        /// raised.
        /// </summary>
        private int tickctr;

        /// <summary>
        /// Runs only inside DoGetMessage's drain section, so the time reported through TickCount
        /// leaves out the 5 ms sleeps between calls.
        /// </summary>
        Stopwatch stopWatch = new Stopwatch();

        /// <summary>
        /// Written by StartAutoCommand, StopAutoCommand and RequestStop, and exposed through
        /// DoAutoCommand. volatile lets readers on other threads see the latest value.
        /// </summary>
        private volatile bool _DoAutoCommand;
        /// <summary>
        /// The command text that StartAutoCommand sends once and tmrAutoExec_Elapsed sends again on
        /// every timer tick.
        /// </summary>
        private string _AutoCommand;
        /// <summary>
        /// Gate checked by OnSCPMessage. The constructor starts it true, and COMM and ID replies
        /// force it true again through SetReportingMode.
        /// </summary>
        private bool _isReportingOn;
        /// <summary>
        /// Loop passes left before DoWork gives up waiting and switches to Linux test mode.
        /// StartLinux loads it with 100.
        /// </summary>
        private int _WindowsCountDown = 0;
        /// <summary>
        /// True from the first SIO hex-load report (serial number 0) until an SIO comm report with
        /// serial number at or below zero arrives. While it is true, successful command-delivery
        /// lines are not shown.
        /// </summary>
        public bool _isSIODownInProgress = false;
        private DateTime TimeSinceSIOReport;

        #endregion
        #region Public Members

        //This is the fundamental member object of this class.  It is frequently passed into various member functions.
        public ScpIdList scpIdList = new ScpIdList();
        /// <summary>
        /// Records tagged commands with Add, marks them acked or NAKed with UpdateAck when delivery
        /// replies arrive, and answers Ack queries made by WaitForACK.
        /// </summary>
        public SCPcommandTrack commandTrack = new SCPcommandTrack();
        /// <summary>
        /// Created only by StartLinux, so StopLinux and the Linux branches of SendSCPConfigCommand
        /// need StartLinux to have run first.
        /// </summary>
        public LinuxTest LinuxSock;
        /// <summary>
        /// A System.Timers.Timer: its Elapsed handler runs on a thread-pool thread, not the UI
        /// thread. The constructor sets 1000 ms, and StartAutoCommand replaces that interval.
        /// </summary>
        private System.Timers.Timer tmrAutoExec;
        #endregion
        #region Format transaction helper functions
        //---------------------------------------------------------------------------
        // Function: GetTranSrcName
        //
        // Format a Tran Source Name.
        // 
        // nTranSrcType - The SCPD defines for TRAN_SRC = { ... };
        //
        // Returns a string with the Tran source formated.
        //---------------------------------------------------------------------------
        private string GetTranSrcName(int nTranSrcType)
        {

            // The result of each Append call is assigned back to the same builder, because Append
            // returns the builder it was called on.
            StringBuilder SBDebugFormat = new StringBuilder();

            // Each named source constant maps to a fixed label; there is no range check.
            switch (nTranSrcType)
            {
                case SCPDLL.TRAN_SRC_SCP_DIAG: SBDebugFormat = SBDebugFormat.Append("SCP DIAGNOSTICS"); break;
                case SCPDLL.TRAN_SRC_SCP: SBDebugFormat = SBDebugFormat.Append("SCP/HOST COMM"); break;
                case SCPDLL.TRAN_SRC_SCP_LM: SBDebugFormat = SBDebugFormat.Append("SCP LOCAL MONITOR"); break;
                case SCPDLL.TRAN_SRC_SIO_DIAG: SBDebugFormat = SBDebugFormat.Append("SIO DIAGNOSTICS"); break;
                case SCPDLL.TRAN_SRC_SIO: SBDebugFormat = SBDebugFormat.Append("SIO COMM"); break;
                case SCPDLL.TRAN_SRC_SIO_CT: SBDebugFormat = SBDebugFormat.Append("SIO CABINET TAMPER"); break;
                case SCPDLL.TRAN_SRC_SIO_PWR: SBDebugFormat = SBDebugFormat.Append("SIO POWER MONITOR"); break;
                case SCPDLL.TRAN_SRC_MP: SBDebugFormat = SBDebugFormat.Append("MONITOR POINT"); break;
                case SCPDLL.TRAN_SRC_RELAY: SBDebugFormat = SBDebugFormat.Append("CONTROL POINT"); break;
                case SCPDLL.TRAN_SRC_ACR: SBDebugFormat = SBDebugFormat.Append("ACCESS READER"); break;
                case SCPDLL.TRAN_SRC_ACR_RT: SBDebugFormat = SBDebugFormat.Append("READER TAMPER"); break;
                case SCPDLL.TRAN_SRC_ACR_DS: SBDebugFormat = SBDebugFormat.Append("DOOR SENSOR"); break;
                case SCPDLL.TRAN_SRC_ACR_BS: SBDebugFormat = SBDebugFormat.Append("BOLT SENSOR"); break;
                case SCPDLL.TRAN_SRC_ACR_RX0: SBDebugFormat = SBDebugFormat.Append("REX-0"); break;
                case SCPDLL.TRAN_SRC_ACR_RX1: SBDebugFormat = SBDebugFormat.Append("REX-1"); break;
                case SCPDLL.TRAN_SRC_TZ: SBDebugFormat = SBDebugFormat.Append("TIMEZONE"); break;
                case SCPDLL.TRAN_SRC_PR: SBDebugFormat = SBDebugFormat.Append("PROCEDURE"); break;
                case SCPDLL.TRAN_SRC_TRIGR: SBDebugFormat = SBDebugFormat.Append("TRIGGER"); break;
                case SCPDLL.TRAN_SRC_TVAR: SBDebugFormat = SBDebugFormat.Append("TRIGGER VARIABLE"); break;
                case SCPDLL.TRAN_SRC_MPG: SBDebugFormat = SBDebugFormat.Append("MP GROUP"); break;
                case SCPDLL.TRAN_SRC_AREA: SBDebugFormat = SBDebugFormat.Append("ACCESS AREA"); break;
                case SCPDLL.TRAN_SRC_SIO_ALT_RT: SBDebugFormat = SBDebugFormat.Append("ALT-READER TAMPER"); break;
                case SCPDLL.TRAN_SRC_IPS: SBDebugFormat = SBDebugFormat.Append("IPS GROUP"); break;
                // An unlisted value n falls through to the text TranSource_n, so unknown sources
                // still show their raw number.
                default: SBDebugFormat = SBDebugFormat.AppendFormat("TranSource_{0}", nTranSrcType); break;
            }

            return SBDebugFormat.ToString();
        }



        //---------------------------------------------------------------------------
        // Function: GetTranInfo
        //
        // Format a Tran Info.
        // 
        // nTranInfo - The SCPD defines for TRAN_INFO = { ... };
        //
        // Returns a string with the Tran info  formated.
        //---------------------------------------------------------------------------
        private string GetTranInfo(int nTranType, int nTranCode)
        {
            // SBDebugFormat holds the final "Type...:" text, and SBDebugFormat2 holds the
            // code-specific part that the outer case wraps.
            StringBuilder SBDebugFormat = new StringBuilder();
            StringBuilder SBDebugFormat2 = new StringBuilder();

            // Two-level lookup: the outer switch picks the transaction family and its prefix, and
            // the inner switch on nTranCode picks the line for that code. Unknown codes give "
            // Unknown Transaction Code " under the right prefix, and unknown types give "Unknown
            // Type".
            switch (nTranType)
            {
                case SCPDLL.TRAN_TYPE_SYS:
                    switch (nTranCode)
                    {
                        case SCPDLL.SCP_STARTUP: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - SCP power-up diagnostics "); break;
                        case SCPDLL.SCP_COMM_OFF: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - host comm, off-line "); break;
                        case SCPDLL.SCP_COMM_ON: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - host comm, on-line  "); break;
                        case SCPDLL.SCP_MEMORY: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - Transaction count exceeds the preset limit "); break;
                        case SCPDLL.SCP_AUTOSAVE: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - Autosave Configuration save complete"); break;
                        case SCPDLL.SCP_AUTOSAVE_DB: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - Autosave Database save complete"); break;

                        case SCPDLL.SCP_DBLOST: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - Oops we lost your database...sooorrrryyyy"); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    // For example, tran type TRAN_TYPE_SYS with code SCP_COMM_ON yields "TypeSys:
                    // 3 - host comm, on-line  ".
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeSys:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_S_COMM:
                    switch (nTranCode)
                    {
                        case SCPDLL.SIO_COMM_OFF: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - comm disabled (result of host command) "); break;
                        case SCPDLL.SIO_OFFLINE_TO: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - off-line: timeout (no/bad response from unit "); break;
                        case SCPDLL.SIO_OFFLINE_ID: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - off-line: invalid identification from SIO  "); break;
                        case SCPDLL.SIO_OFFLINE_ENC: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - off-line: Encryption could not be established "); break;
                        // This case matches the literal 5 instead of a named constant; the inline
                        // note pairs it with the on-line status.
                        case 5 /*SIO_ONLINE*/: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - on-line: normal connection  "); break;
                        case SCPDLL.SIO_LOADED: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - hexLoad report: ser_num is address loaded (-1 == last record) "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeSioComm:{0}", SBDebugFormat2);
                    break;
                // Binary card transactions have one fixed meaning, so nTranCode is ignored here.
                case SCPDLL.TRAN_TYPE_C_BIN: SBDebugFormat = SBDebugFormat.Append("TypeCardBin: 1 - access denied, invalid card format"); break;
                case SCPDLL.TRAN_TYPE_C_BCD:
                    switch (nTranCode)
                    {
                        case SCPDLL.TRAN_BCD_FRWD: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - access denied, invalid card format, forward read "); break;
                        case SCPDLL.TRAN_BCD_REV: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - access denied, invalid card format, reverse read "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeCardBcd:{0}", SBDebugFormat2);
                    break;
                // All four full-card families share GetCardFullTranText and differ only in their
                // prefix, so a new full-card code belongs in that helper.
                case SCPDLL.TRAN_TYPE_C_FULL: SBDebugFormat = SBDebugFormat.AppendFormat("TypeCardFull:{0}", GetCardFullTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_C_FULL_DBL: SBDebugFormat = SBDebugFormat.AppendFormat("TypeDblCardFull:{0}", GetCardFullTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_C_FULL_I64: SBDebugFormat = SBDebugFormat.AppendFormat("TypeI64CardFull:{0}", GetCardFullTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_C_FULL_I64_IC32: SBDebugFormat = SBDebugFormat.AppendFormat("TypeI64CardFullIc32:{0}", GetCardFullTranText(nTranCode)); break;
                // The three card-ID families likewise share GetCardIDText.
                case SCPDLL.TRAN_TYPE_C_ID: SBDebugFormat = SBDebugFormat.AppendFormat("TypeCardId:{0}", GetCardIDText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_C_ID_DBL: SBDebugFormat = SBDebugFormat.AppendFormat("TypeDblCardId:{0}", GetCardIDText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_C_ID_I64: SBDebugFormat = SBDebugFormat.AppendFormat("TypeI64CardId:{0}", GetCardIDText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_COS:
                    switch (nTranCode)
                    {
                        case SCPDLL.COS_IP_OFFLINE: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - disconnected (from an input point ID) "); break;
                        case SCPDLL.COS_IP_TO: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - unknown (off-line): no report from the ID "); break;
                        case SCPDLL.COS_IP_SECURE: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - secure (or de-activate relay)  "); break;
                        case SCPDLL.COS_IP_ALARM: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - alarm (or activated relay: perm or temp) "); break;
                        case SCPDLL.COS_IP_FAULT: SBDebugFormat2 = SBDebugFormat2.Append(" 5 -  fault   "); break;
                        case SCPDLL.COS_IP_EXIT: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - exit delay in progress  "); break;
                        case SCPDLL.COS_IP_ENTRY: SBDebugFormat2 = SBDebugFormat2.Append(" 7  - entry delay in progress  "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeCoS:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_REX:
                    switch (nTranCode)
                    {
                        case SCPDLL.REX_USE_UNV: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - exit cycle: door use not verified"); break;
                        case SCPDLL.REX_USE_FALSE: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - exit cycle: door not used "); break;
                        case SCPDLL.REX_USE_TRUE: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - exit cycle: door used  "); break;

                        case SCPDLL.REX_HOST_UNV: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - host initiated reqest: door use not verified"); break;
                        case SCPDLL.REX_HOST_FALSE: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - host initiated request: door not used "); break;
                        case SCPDLL.REX_HOST_TRUE: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - host initiated reqest: door used "); break;


                        case SCPDLL.REX_NA: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - Exit Request Denied "); break;

                        //New for Airlock
                        case SCPDLL.REX_BAL_AIRLOCK: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - host request: Cannot complete due to Airlock Busy."); break;

                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeREX:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_DOOR:

                    switch (nTranCode)
                    {
                        // Door transitions are matched on literal codes 1 to 5, not on SCPDLL
                        // constants.
                        case 1: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - disconnected "); break;
                        case 2: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - unknown (_RS bits: last known status) "); break;
                        case 3: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - secure  "); break;
                        case 4: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - alarm (forced, held, or both)  "); break;
                        case 5: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - fault (fault type is encoded in door_status byte  "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeCoSDoor:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_PR:
                    switch (nTranCode)
                    {
                        case SCPDLL.PR_CANCEL: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - cancel (abort delay) "); break;
                        case SCPDLL.PR_EXECUTE: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - execute (start new)"); break;
                        case SCPDLL.PR_RESUME: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - resume, if paused "); break;
                        case SCPDLL.PR_EXECUTE_A256: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - execute (prefix  256 actions) "); break;
                        case SCPDLL.PR_EXECUTE_A512: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - execute (prefix  512 actions)  "); break;
                        case SCPDLL.PR_EXECUTE_A1024: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - execute (prefix 1024 actions) "); break;
                        case SCPDLL.PR_RESUME_A256: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - resume  (prefix  256 actions) "); break;
                        case SCPDLL.PR_RESUME_A512: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - resume  (prefix  512 actions) "); break;
                        case SCPDLL.PR_RESUME_A1024: SBDebugFormat2 = SBDebugFormat2.Append(" 9 - resume  (prefix 1024 actions)  "); break;
                        // Code 10 is matched as a literal; the named constants end at code 9.
                        case 10: SBDebugFormat2 = SBDebugFormat2.Append(" 10 - command was issued to procedure with no actions - nop "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeProcedure:{0}", SBDebugFormat2);
                    break;
                // User-command transactions have a single meaning, so nTranCode is not consulted.
                case SCPDLL.TRAN_TYPE_USRCMND: SBDebugFormat = SBDebugFormat.Append("TypeUserCmnd: 1 - command entered by the user... "); break;
                case SCPDLL.TRAN_TYPE_USRCMNDX:
                    switch (nTranCode)
                    {
                        // These codes come from CONFIG_CODES, not SCPDLL like the other families.
                        case CONFIG_CODES.USRCMND_OK: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - Executed the command "); break;
                        case CONFIG_CODES.USRCMND_BAD_ACR: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - rejected user command: command is not allowed at this ACR"); break;
                        case CONFIG_CODES.USRCMND_BAD_CH: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - rejected user command: not authorized at this ACR "); break;
                        case CONFIG_CODES.USRCMND_BAD_ARG: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - rejected user command: invalid command parameter(s)"); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeUserCmndX: {0}", SBDebugFormat2);
                    break;
                // No codes are defined for use-limit transactions, so the code is not shown.
                case SCPDLL.TRAN_TYPE_USELIMIT: SBDebugFormat = SBDebugFormat.Append("TypeUseLimit: No tran codes defined"); break;
                case SCPDLL.TRAN_TYPE_ACT:
                    switch (nTranCode)
                    {
                        case SCPDLL.ACT_INACTIVE: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - became inactive "); break;
                        case SCPDLL.ACT_ACTIVE: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - became active"); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeActivate:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_ASCI: SBDebugFormat = SBDebugFormat.Append("TypeAsci"); break;
                case SCPDLL.TRAN_TYPE_ACR:
                    switch (nTranCode)
                    {
                        case SCPDLL.ACR_MODE_DEACT: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - disabled  "); break;
                        case SCPDLL.ACR_MODE_UNLOCKED: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - unlocked "); break;
                        case SCPDLL.ACR_MODE_LOCKED: SBDebugFormat2 = SBDebugFormat2.Append(" 3 -  locked (exit request enabled) "); break;
                        case SCPDLL.ACR_MODE_FC: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - facility code only  "); break;
                        case SCPDLL.ACR_MODE_CARD: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - card only "); break;
                        case SCPDLL.ACR_MODE_PIN: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - PIN only "); break;
                        case SCPDLL.ACR_MODE_CARD_PIN: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - card and PIN  "); break;
                        case SCPDLL.ACR_MODE_CARD_OR_PIN: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - PIN or card "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeAcr:{0}", SBDebugFormat2);
                    break;
                // Only the prefix is produced here; FormatTransaction appends the diagnostic bytes
                // as hex.
                case SCPDLL.TRAN_TYPE_SIO_DIAG: SBDebugFormat = SBDebugFormat.Append("TypeSioDiag: "); break;
                case SCPDLL.TRAN_TYPE_MPG:
                    switch (nTranCode)
                    {
                        case SCPDLL.MPG_DISARM: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - first disarm command executed (mask_count was 0, all MPs got masked) "); break;
                        case SCPDLL.MPG_DSRM_ALREADY: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - subsequent disarm command executed (mask_count incremented, MPs already masked) "); break;
                        case SCPDLL.MPG_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 3 -  override command: armed (mask_count cleard, all points unmasked) "); break;
                        case SCPDLL.MPG_DISARM_OVRDE: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - override command: disarmed (mask_count set, unmasked all points)  "); break;
                        case SCPDLL.MPG_FORCE_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - force arm command, MPG armed, (may have active zones, mask_count is now zero)  "); break;
                        case SCPDLL.MPG_NO_FORCE_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - force arm command, MPG not armed (mask_count decremented) "); break;
                        case SCPDLL.MPG_STD_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - standard arm command, MPG armed (did not have active zones, mask_count is now zero) "); break;
                        case SCPDLL.MPG_NO_STD_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - standard arm command, MPG did not arm, (had active zones, mask_count unchanged)  "); break;
                        case SCPDLL.MPG_ERR_STD_ARM: SBDebugFormat2 = SBDebugFormat2.Append(" 9 - standard arm command, MPG still armed, (mask_count decremented)  "); break;
                        case SCPDLL.MPG_ARM_OVRDE: SBDebugFormat2 = SBDebugFormat2.Append(" 10 - override arm command, MPG armed (mask_count is now zero) "); break;
                        case SCPDLL.MPG_ERR_OVRDE: SBDebugFormat2 = SBDebugFormat2.Append(" 11 - override arm command, MPG did not arm, (mask_count decremented) "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeMpg:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_MPG_IPS:
                    switch (nTranCode)
                    {
                        case SCPDLL.IPS_DISARMED: SBDebugFormat2 = SBDebugFormat2.Append(" 1 - DISARMED all points normal (no zones in fault/trouble state)  "); break;
                        case SCPDLL.IPS_DSRM_FAULT: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - DISARMED, some points in fault state (supervisory fault or point is off-line)"); break;
                        case SCPDLL.IPS_ARMED_AWAY: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - ARMED_AWAY "); break;
                        case SCPDLL.IPS_ARMED_STAY: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - ARMED_STAY  "); break;
                        case SCPDLL.IPS_ARMED_INSTANT: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - ARMED_INSTANT  "); break;
                        case SCPDLL.IPS_ENTRY_DELAY: SBDebugFormat2 = SBDebugFormat2.Append(" 6 - ARMED, entry delay is in progress "); break;
                        case SCPDLL.IPS_EXIT_DELAY: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - ARMING, exit delay is in progress  "); break;
                        case SCPDLL.IPS_NEW_ALARM: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - NEW_ALARM "); break;
                        case SCPDLL.IPS_DISARMING: SBDebugFormat2 = SBDebugFormat2.Append(" 9 - ALARM_CANCELLED "); break;
                        case SCPDLL.IPS_POINT_SET: SBDebugFormat2 = SBDebugFormat2.Append(" 10 - PointSet  "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;

                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeMpgIps:{0}", SBDebugFormat2);
                    break;
                case SCPDLL.TRAN_TYPE_AREA:
                    switch (nTranCode)
                    {
                        case SCPDLL.ACA_DISABLED: SBDebugFormat2 = SBDebugFormat2.Append(" 1\t- area disabled  "); break;
                        case SCPDLL.ACA_ENABLED: SBDebugFormat2 = SBDebugFormat2.Append(" 2 - area enabled "); break;
                        case SCPDLL.ACA_OCC_ZERO: SBDebugFormat2 = SBDebugFormat2.Append(" 3 - occupancy count reached zero "); break;
                        case SCPDLL.ACA_OCC_DOWN: SBDebugFormat2 = SBDebugFormat2.Append(" 4 - occupancy count reached the \"downward-limit\" "); break;
                        case SCPDLL.ACA_OCC_UP: SBDebugFormat2 = SBDebugFormat2.Append(" 5 - occupancy count reached the \"upward-limit\"  "); break;
                        case SCPDLL.ACA_OCC_MAX: SBDebugFormat2 = SBDebugFormat2.Append(" 6 -occupancy count reached the \"max-occupancy-limit\" "); break;
                        case SCPDLL.ACA_MODE_CNG: SBDebugFormat2 = SBDebugFormat2.Append(" 7 - multi-occupancy mode change  "); break;
                        case SCPDLL.ACA_NOCH_CNG: SBDebugFormat2 = SBDebugFormat2.Append(" 8 - multi-occupance mode change could not be made - the area is not empty  "); break;
                        default: SBDebugFormat2 = SBDebugFormat2.Append(" Unknown Transaction Code "); break;
                    }
                    SBDebugFormat = SBDebugFormat.AppendFormat("TypeArea:{0}", SBDebugFormat2);
                    break;
                // The asset and bio families use lookups that switch on the raw code without the
                // 0x3F mask used for card codes.
                case SCPDLL.TRAN_TYPE_ASSET: SBDebugFormat = SBDebugFormat.AppendFormat("TypeAsset:{0}", GetAssetTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_ASSET_I64: SBDebugFormat = SBDebugFormat.AppendFormat("TypeAssetI64:{0}", GetAssetTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_BIO1_I64: SBDebugFormat = SBDebugFormat.AppendFormat("TypeBio1I64:{0}", GetBioTranText(nTranCode)); break;
                case SCPDLL.TRAN_TYPE_BIO1: SBDebugFormat = SBDebugFormat.AppendFormat("TypeBio1I64:{0}", GetBioTranText(nTranCode)); break;
                // Keeps unrecognized transaction types visible instead of dropping them.
                default: SBDebugFormat = SBDebugFormat.Append("Unknown Type"); break;
            }
            return SBDebugFormat.ToString();
        }



        #region CardTranInfoFormatting
        /// <summary>
        /// Maps a full-card code to text. The low six bits choose the line, and a value of 64 or
        /// more adds the "Special " prefix.
        /// </summary>
        private string GetCardFullTranText(int TranCode)
        {

            // Example: code 66 gives TranInfo 66 & 0x3F = 2 and is at least 64, so the result is
            // "Special  2 - request accepted: access point unlocked ".
            int TranInfo = TranCode & 0x003F;
            string SpecialTranType = "";
            // The test is on the whole code, so any code from 64 upward is marked special,
            // including codes with higher bits set.
            if (TranCode >= 64)
            {
                SpecialTranType = "Special ";
            }
            switch (TranInfo)
            {
                case SCPDLL.CARD_FULL_LOCKED: return SpecialTranType + " 1 - request rejected: access point locked ";
                case SCPDLL.CARD_FULL_UNLOCKED: return SpecialTranType + " 2 - request accepted: access point unlocked ";
                case SCPDLL.CARD_FULL_FC_INVALID: return SpecialTranType + " 3 - request rejected: invalid facility code ";
                case SCPDLL.CARD_FULL_EXT_INVALID: return SpecialTranType + " 4 - request rejected: invalid f/c extension ";
                case SCPDLL.CARD_FULL_NOCARD: return SpecialTranType + " 5 - request rejected: not in card file  ";
                case SCPDLL.CARD_FULL_ISSUE_INVALID: return SpecialTranType + " 6 - request rejected: invalid issue code ";
                case SCPDLL.CARD_FULL_OPEN_UNV: return SpecialTranType + " 7 - request granted: f/c verified, not used ";
                case SCPDLL.CARD_FULL_OPEN_USE: return SpecialTranType + " 8 - request granted: f/c verified, door used ";
                case SCPDLL.CARD_FULL_REQHOST: return SpecialTranType + " 9 - access denied - asked for host approval, then timed out ";
                case SCPDLL.CARD_FULL_CRD_ACK: return SpecialTranType + " 10 - reporting that this card is \"about to get access granted\" (expecting C_329 Host Response) ";
                case SCPDLL.CARD_FULL_DNLIMIT: return SpecialTranType + " 11 - access denied count exceeded  ";
                case SCPDLL.CARD_FULL_HOST_REJ: return SpecialTranType + " 12 - access denied - asked for host approval, then host denied ";
                case SCPDLL.CARD_FULL_TOO_BUSY: return SpecialTranType + " 13 - request rejected: Airlock is Busy";

                default: return SpecialTranType + " Unknown Transaction Code ";
            }




        }
        /// <summary>
        /// Same masking and "Special " rule as GetCardFullTranText, applied to the card-ID result
        /// list.
        /// </summary>
        private string GetCardIDText(int TranCode)
        {

            // Example: code 69 masks to 5 and is at least 64, so it reads "Special  5 - request
            // rejected: invalid PIN ".
            int TranInfo = TranCode & 0x3F;

            string SpecialTranType = "";
            if (TranCode >= 64)
            {
                SpecialTranType = "Special ";
            }
            switch (TranInfo)
            {
                case SCPDLL.CARD_ID_DEACTIVATED: return SpecialTranType + " 1 - request rejected: de-activated card ";
                case SCPDLL.CARD_ID_SOON: return SpecialTranType + " 2 - request rejected: before activation date ";
                case SCPDLL.CARD_ID_EXPIRED: return SpecialTranType + " 3 - rejected: after expiration date ";
                case SCPDLL.CARD_ID_WRONG_TIME: return SpecialTranType + " 4 - request rejected: invalid time";
                case SCPDLL.CARD_ID_WRONG_PIN: return SpecialTranType + " 5 - request rejected: invalid PIN ";
                case SCPDLL.CARD_ID_WRONG_APB: return SpecialTranType + " 6 - request rejected: anti-passback violation ";
                case SCPDLL.CARD_ID_SCCS_APB_U: return SpecialTranType + " 7 - request granted:  apb violation, not used  ";
                case SCPDLL.CARD_ID_SCCD_APB_U: return SpecialTranType + " 8 - request granted:  apb violation, used  ";
                case SCPDLL.CARD_ID_DURESS: return SpecialTranType + " 9 - request rejected: duress code detected ";
                case SCPDLL.CARD_ID_DURESS_U: return SpecialTranType + " 10 - request granted:  duress, used  ";
                case SCPDLL.CARD_ID_DURESS_UU: return SpecialTranType + " 11 - request granted:  duress, not used  ";
                case SCPDLL.CARD_ID_SCCS_U: return SpecialTranType + " 12 - request granted:  full test, not used ";
                case SCPDLL.CARD_ID_SCCD_U: return SpecialTranType + " 13 - request granted:  full test, used  ";
                case SCPDLL.CARD_ID_NEVER: return SpecialTranType + " 14 - request denied:   never allowed at this reader (all Tz's == 0)  ";

                case SCPDLL.CARD_ID_NOSECOND: return SpecialTranType + " 15 - request denied:   no second card presented ";
                case SCPDLL.CARD_ID_ALLOWED_MAXIMUM: return SpecialTranType + " 16 - request denied:   occupancy limit reached ";
                case SCPDLL.CARD_ID_ACR_AREA_DISABLED: return SpecialTranType + " 17 - request denied:   the area is NOT enabled ";
                case SCPDLL.CARD_ID_USE_LIMIT: return SpecialTranType + " 18 - request denied:   use limit  ";

                case SCPDLL.CARD_ID_AL_UNAUTHORIZED: return SpecialTranType + " 19 - request denied:   unauthorized assets  ";

                case SCPDLL.CARD_ID_BIO_ERROR: return SpecialTranType + " 20 - request denied:   biometric verification error  ";

                case SCPDLL.CARD_ID_PROCEED: return SpecialTranType + " 21 - granting access:  used/not-used transaction will follow  ";

                case SCPDLL.CARD_ID_BIO_NO_CARD: return SpecialTranType + " 22 - request rejected: failed the bio test: no bio record  ";

                case SCPDLL.CARD_ID_BIO_NO_READER: return SpecialTranType + " 23 - request rejected: failed the bio test: no bio device   ";


                case SCPDLL.CARD_ID_M2M_NO_SUPERVISOR: return SpecialTranType + " 24 - request rejected: no escort card presented  ";

                case SCPDLL.CARD_ID_M1M_ALONE: return SpecialTranType + " 25 - request rejected: obsolete >> m1m/m2m last special user may not exit ";
                case SCPDLL.CARD_ID_M1M_NO_AREA: return SpecialTranType + " 26 - request rejected: obsolete >> m1m/m2m area has no special users yet ";

                case SCPDLL.CARD_ID_M1M_TIMEOUT: return SpecialTranType + " 27 - request rejected: obsolete >> m1m/m2m supervisor approval timeout ";

                case SCPDLL.CARD_ID_ASSET_REQUIRED: return SpecialTranType + " 28 - request rejected: no asset present - asset is required  ";

                case SCPDLL.CARD_ID_AIRLOCK_BUSY: return SpecialTranType + " 29 - request rejected: Airlock is Busy";



                default: return SpecialTranType + " Unknown Transaction Code ";
            }


        }

        /// <summary>
        /// Looks up asset transaction codes directly; nothing is masked and there is no "Special "
        /// prefix.
        /// </summary>
        private string GetAssetTranText(int TranCode)
        {
            switch (TranCode)
            {
                case SCPDLL.AT_NOCARD: return " 1\t- asset: no access request, no card  ";
                case SCPDLL.AT_NO_TEMP: return " 2 - asset: no temp buffer to queue asset ";
                case SCPDLL.AT_T_OUT: return " 3 - asset: timeout, no card event ";
                case SCPDLL.AT_UNKNOWN: return " 4 - asset: have card, asset not in database ";
                case SCPDLL.AT_OWNER: return " 5\t- asset: have card, card is owner ";
                case SCPDLL.AT_RIGHTS: return " 6 - asset: have card, card has class rights ";
                case SCPDLL.AT_NO_RIGHTS: return " 7\t- asset: have card, card has no rights ";
                case SCPDLL.AT_SET_TAMPER: return " 8\t- asset: sent a TamperSet command ";
                default: return " Unknown Transaction Code ";
            }
        }
        /// <summary>
        /// Looks up biometric transaction codes directly. Both the BIO1 and BIO1_I64 cases in
        /// GetTranInfo use it.
        /// </summary>
        private string GetBioTranText(int TranCode)
        {
            switch (TranCode)
            {
                case SCPDLL.BIO1_ERROR: return " 1 - verify/enroll operation failed, no card data available, no template data available ";
                case SCPDLL.BIO1_ERROR_NO_TEMPLATE: return " 2 - verify/enroll operation completed, no card data available, have template data ";
                case SCPDLL.BIO1_ERROR_NO_CARD: return " 3 - verify operation failed, have card data, no template data available ";
                case SCPDLL.BIO1_FAIL: return " 4 - verify operation completed, did not pass, have card data, have template data ";
                case SCPDLL.BIO1_PASS: return " 5 - verify operation completed, passed, have card data, have template data ";
                case SCPDLL.BIO1_ENROLL: return " 6 - enroll operation complete ";
                default: return " Unknown Transaction Code ";
            }
        }
        #endregion CardTranInfoFormatting

        //---------------------------------------------------------------------------
        // Function: FormatTransaction
        //
        // Generate a debug message of the tran and source types
        //
        // rpyObj - Contains the transaction to be formatted into the debug message  
        // return - true if successfull
        //             
        //---------------------------------------------------------------------------
        public bool FormatTransaction(SCPReplyMessage reply)
        {
            // Builds one debug line per transaction: header fields, then a type-specific detail
            // section. The line is sent through OnSCPMessage together with the controller's local
            // time.
            StringBuilder SBDebugFormat = new StringBuilder();
            StringBuilder SBDebugFormat2 = new StringBuilder();

            // Only a NullReferenceException turns this false; any other exception leaves the
            // method and is caught by DoGetMessage's outer handler.
            bool formatted = true;

            try
            {
                // Asks SCPDLL to turn the transaction's time field into this SCP's local time.
                // MyLongToDTS then reads it as seconds from the Unix epoch.
                int local_time = SCPDLL.GetScpLocalTime((short)reply.SCPId, reply.tran.time);
                DateTime msgTime = MyLongToDTS(local_time);

                // Header layout: "SCP-<scp>:<serial> <source name>-<source number>,
                // [<type>:<code>] <decoded type and code> ".
                SBDebugFormat = SBDebugFormat.AppendFormat("SCP-{0}:{1} ", reply.SCPId, reply.tran.ser_num);
                SBDebugFormat = SBDebugFormat.AppendFormat("{0}-{1}, ", GetTranSrcName(reply.tran.source_type), reply.tran.source_number);
                SBDebugFormat = SBDebugFormat.AppendFormat("[{0}:{1}] ", reply.tran.tran_type, reply.tran.tran_code);
                SBDebugFormat = SBDebugFormat.AppendFormat("{0} ", GetTranInfo(reply.tran.tran_type, reply.tran.tran_code));
                // Adds the detail part, whose layout depends on the transaction type. Types
                // without their own case fall to the raw hex dump in the default branch.
                switch (reply.tran.tran_type)  //              // last two lines of tran: they're variable
                {
                    case SCPDLL.TRAN_TYPE_SYS:
                        // Comm on/off system transactions report current and previous primary and
                        // alternate paths; other system codes carry only sys.error_code.
                        if ((reply.tran.tran_code == SCPDLL.SCP_COMM_OFF) || (reply.tran.tran_code == SCPDLL.SCP_COMM_ON))
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(" error code = {0},  current: {1}/{2}, previous: {3}/{4} ",
                                reply.tran.sys_comm.error_code, reply.tran.sys_comm.current_primary_comm, reply.tran.sys_comm.current_alternate_comm, reply.tran.sys_comm.previous_primary_comm, reply.tran.sys_comm.previous_alternate_comm);
                        }
                        else if (reply.tran.tran_code == SCPDLL.SCP_STARTUP)
                        {

                            // Each diagnostic bit becomes one character, a letter when set and '.'
                            // when clear. For example, an error code with only the DIAG_SIO and
                            // DIAG_PKT bits set shows "(.S.P...)".
                            SBDebugFormat = SBDebugFormat.AppendFormat("Power Up Diagnostics = {0} (", reply.tran.sys.error_code);
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_VIC) ? "V" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_SIO) ? "S" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_WCH) ? "W" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_PKT) ? "P" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_XTR) ? "X" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_CTR) ? "C" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (Convert.ToBoolean(reply.tran.sys.error_code & SCPDLL.DIAG_SLP) ? "L" : "."));
                            SBDebugFormat = SBDebugFormat.AppendFormat(")");
                        }
                        else if (reply.tran.tran_code == SCPDLL.SCP_AUTOSAVE || reply.tran.tran_code == SCPDLL.SCP_AUTOSAVE_DB)
                        {
                            /* do nothing */
                        }
                        else
                        {
                            // Any other system code falls back to printing the raw error code in
                            // decimal.
                            SBDebugFormat = SBDebugFormat.AppendFormat("Error Code = {0}", reply.tran.sys.error_code);
                        }

                        break;
                    case SCPDLL.TRAN_TYPE_S_COMM:
                        StringBuilder encType = new StringBuilder();
                        StringBuilder encKeyStatus = new StringBuilder();

                        // A timeout report from an SIO also raises SIOCommOffline, besides being
                        // logged.
                        if (reply.tran.s_comm.comm_sts == SCPDLL.SIO_OFFLINE_TO)
                        {
                            _delegateMarshaller.Invoke(new Action<EventArgs>(OnSIOCommOffline), new EventArgs());
                        }
                        //Forward comm status
                        SBDebugFormat = SBDebugFormat.AppendFormat(
                            "Sts={0:X2}, Mdl={1}.{2}, sn={3}", reply.tran.s_comm.comm_sts,
                            reply.tran.s_comm.model, reply.tran.s_comm.revision, reply.tran.s_comm.ser_num);
                        // Firmware and encryption fields are used only when the reply marks its
                        // extended info valid; otherwise encType stays empty and the line ends
                        // after the serial number.
                        if (Convert.ToBoolean(reply.tran.s_comm.nExtendedInfoValid))
                        {
                            //encryption status
                            encType = encType.Append("Encryption Type:");
                            encKeyStatus = encKeyStatus.Append("Encryption Key Status:");
                            // Each firmware word packs three fields: bits 12-15, bits 4-11 and
                            // bits 0-3. For example, 0x1234 shows as 1.35.4, since (0x1234 >> 4) &
                            // 0xFF = 0x23 = 35.
                            switch (reply.tran.s_comm.nEncConfig)
                            {
                                case SCPDLL.ENC_NONE: encType = encType.Append("None"); break;
                                case SCPDLL.ENC_DEFAULT_KEY: encType = encType.Append("Default Key"); break;
                                case SCPDLL.ENC_SECRET_KEY: encType = encType.Append("Master/Secret Key"); break;
                                case SCPDLL.ENC_PKI: encType = encType.Append("PKI"); break;
                                default: encType = encType.Append("Unknown"); break;
                            }
                            switch (reply.tran.s_comm.nEncKeyStatus)
                            {
                                case SCPDLL.ENC_UNVERIFIED: encKeyStatus = encKeyStatus.Append("Unverified"); break;
                                case SCPDLL.ENC_CONFLICT: encKeyStatus = encKeyStatus.Append("Conflict"); break;
                                case SCPDLL.ENC_VERIFIED: encKeyStatus = encKeyStatus.Append("Verified"); break;
                                case SCPDLL.ENC_NO_LOAD:
                                default: encKeyStatus = encKeyStatus.Append("Not Loaded to EP"); break;
                            }
                            //firmware info
                            SBDebugFormat = SBDebugFormat.AppendFormat(", h/w={0}.{1}, ProdId={2}.{3}, OEM={4}, " +
                                "Boot={5}.{6}.{7}, Ldr={8}.{9}.{10}, App={11}.{12}.{13}",
                                reply.tran.s_comm.nHardwareId, reply.tran.s_comm.nHardwareRev,
                                reply.tran.s_comm.nProductId, reply.tran.s_comm.nProductVer, reply.tran.s_comm.nOemCode,
                                (reply.tran.s_comm.nFirmwareBoot >> 12) & 0x000F, (reply.tran.s_comm.nFirmwareBoot >> 4) & 0x00FF,
                                (reply.tran.s_comm.nFirmwareBoot) & 0x000F, (reply.tran.s_comm.nFirmwareLdr >> 12) & 0x0F,
                                (reply.tran.s_comm.nFirmwareLdr >> 4) & 0x00FF, (reply.tran.s_comm.nFirmwareLdr) & 0x000F,
                                (reply.tran.s_comm.nFirmwareApp >> 12) & 0x000F, (reply.tran.s_comm.nFirmwareApp >> 4) & 0x00FF, (reply.tran.s_comm.nFirmwareApp) & 0x000F);
                        }
                        // With extended info, the firmware line is sent at once and the buffer is
                        // reused for a second line with the encryption text. That second line is
                        // sent at the end of the method unless the hex-load branch below clears
                        // it.
                        if (encType.Length > 0)
                        {
                            _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnSCPMessage), new ServiceSCPEventArgs(msgTime.ToString("MM/dd HH:mm:ss"), SBDebugFormat.ToString()));
                            SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                            SBDebugFormat = SBDebugFormat.AppendFormat("         {0}, {1}", encType, encKeyStatus);

                            // Only this SIO model carries a MAC address here.
                            if (reply.tran.s_comm.model == SCPDLL.SIO_MR52S2)
                            {
                                SBDebugFormat = SBDebugFormat.AppendFormat(" MAC Address: ");
                                // Bytes are printed from index 5 down to 0, so mac_addr[5] comes
                                // first.
                                for (int yy = 5; yy >= 0; yy--)
                                {
                                    SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2}", (reply.tran.s_comm.mac_addr[yy] & 0xFF));
                                }

                            }
                        }

                        // Hex-load progress: serial number 0 is the first record, so the progress
                        // bar is shown and delivery lines are suppressed from now on.
                        if (reply.tran.s_comm.ser_num == 0 && reply.tran.tran_code == SCPDLL.SIO_LOADED)
                        {
                            _delegateMarshaller.Invoke(new Action<ReportingEventArgs>(InitProgressBar), new ReportingEventArgs(true));
                            _isSIODownInProgress = true;
                        }
                        else if (reply.tran.s_comm.ser_num > 0 && reply.tran.tran_code == SCPDLL.SIO_LOADED)
                        {
                            SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                            // The bar moves only on every 100th address, for example at 100, 200
                            // and 300.
                            if (reply.tran.s_comm.ser_num % 100 == 0)
                            {
                                _delegateMarshaller.Invoke(new Action(BumpProgressBar));
                            }
                        }
                        else if (reply.tran.s_comm.ser_num <= 0)
                        {
                            _isSIODownInProgress = false;
                            _delegateMarshaller.Invoke(new Action<ReportingEventArgs>(InitProgressBar), new ReportingEventArgs(false));
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_BIN: //0x0003:
                        // Rounds the bit count up to whole bytes, so 26 bits become (26 + 7) / 8 =
                        // 4 bytes. At most 20 bytes are shown.
                        int BinCount = (reply.tran.c_bin.bit_count + 7) / 8;    // convert bit_count into byte_count
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0} bits: ", reply.tran.c_bin.bit_count);
                        for (int i = 0; ((i < 20) && (i < BinCount)); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", (reply.tran.c_bin.bit_array[i] & 0xFF));
                        break;
                    case SCPDLL.TRAN_TYPE_C_BCD: //0x0004:
                        int BcdCount = reply.tran.c_bcd.digit_count;
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0}: ", BcdCount);
                        // Each BCD digit is kept to its low nibble and offset from '0', so digit 7
                        // shows as '7'. Values from 10 to 15 map to the characters after '9'.
                        for (int i = 0; i < BcdCount; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0}", (char)((reply.tran.c_bcd.bcd_array[i] & 0xF) + Convert.ToInt32('0')));
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL: //0x0005:
                        // The format number is masked with CFMT_Maska for display. "(r)" is added
                        // when its CFMT_Rdr bit is set.
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0},", reply.tran.c_full.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_full.format_number & SCPDLL.CFMT_Rdr)) SBDebugFormat = SBDebugFormat.Append("(r)");
                        // A cardholder id of -1 prints as -1. Any other value is cast to uint, so
                        // -2 prints as 4294967294.
                        if (reply.tran.c_full.cardholder_id == -1)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(" Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_full.facility_code, reply.tran.c_full.cardholder_id, reply.tran.c_full.issue_code, reply.tran.c_full.floor_number);
                        }
                        else
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(" Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_full.facility_code, (uint)reply.tran.c_full.cardholder_id, reply.tran.c_full.issue_code, reply.tran.c_full.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_DBL: //0x0015:
                        // In the double-width variant the id is always shown as UInt64, with no
                        // special case for -1.
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0}", reply.tran.c_fulldbl.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_fulldbl.format_number & SCPDLL.CFMT_Rdr)) SBDebugFormat = SBDebugFormat.Append("(r)");
                        SBDebugFormat = SBDebugFormat.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                           reply.tran.c_fulldbl.facility_code, (UInt64)reply.tran.c_fulldbl.cardholder_id,
                           reply.tran.c_fulldbl.issue_code, reply.tran.c_fulldbl.floor_number);
                        break;
                    case SCPDLL.TRAN_TYPE_C_ID: //0x0006:
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0},", reply.tran.c_id.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_id.format_number & SCPDLL.CFMT_Rdr)) SBDebugFormat = SBDebugFormat.Append("(r)");
                        // Card-ID transactions show the cardholder id as uint, with no -1 case.
                        SBDebugFormat = SBDebugFormat.AppendFormat(" ID = {0}, floor = {1} ", (uint)reply.tran.c_id.cardholder_id, reply.tran.c_id.floor_number);
                        break;
                    case SCPDLL.TRAN_TYPE_COS: //0x0007:
                        // Status bytes are masked to 0xFF so they print as two hex digits even
                        // when the stored value is negative.
                        SBDebugFormat = SBDebugFormat.AppendFormat(" Status = {0:X2} (was {1:X2})", reply.tran.cos.status & 0xFF, reply.tran.cos.old_sts & 0xff);
                        break;
                    case SCPDLL.TRAN_TYPE_REX: //0x0008:
                        SBDebugFormat = SBDebugFormat.AppendFormat(" Rex-{0}", reply.tran.rex.rex_number);
                        break;
                    case SCPDLL.TRAN_TYPE_DOOR: //0x0009:
                        // Shows both the door and the access-point status next to their prior
                        // values, each masked to one byte.
                        SBDebugFormat = SBDebugFormat.AppendFormat(" Door: {0:X2} (was {1:X2}), AccPt: {2:X2} (was {3:X2})",
                            reply.tran.door.door_status & 0xFF, reply.tran.door.door_prior & 0xFF, reply.tran.door.ap_status & 0xFF, reply.tran.door.ap_prior & 0xFF);
                        break;
                    case SCPDLL.TRAN_TYPE_USRCMND: //0x000B:
                        // Builds a string from the whole key array and trims trailing NUL
                        // characters, so unused slots are not shown.
                        string KeyValue = new string(reply.tran.usrcmd.keys);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0} keys: {1}", reply.tran.usrcmd.nKeys, KeyValue.TrimEnd('\0'));
                        break;
                    case SCPDLL.TRAN_TYPE_USRCMNDX: //0x0012
                        // All four argument slots are printed whatever the count; nArgCount, shown
                        // last, tells how many are valid.
                        SBDebugFormat = SBDebugFormat.AppendFormat("CommandId={0}, by Cardholder={1}, Args[]=({2},{3},{4},{5}), ({6} valid)",
                            reply.tran.usrcmdx.nUserCmndId, reply.tran.usrcmdx.nUserId,
                            reply.tran.usrcmdx.nArgs[0], reply.tran.usrcmdx.nArgs[1], reply.tran.usrcmdx.nArgs[2], reply.tran.usrcmdx.nArgs[3],
                            reply.tran.usrcmdx.nArgCount);
                        break;
                    case SCPDLL.TRAN_TYPE_USELIMIT:
                        SBDebugFormat = SBDebugFormat.AppendFormat("ID = {0}, use count ={1}",
                            reply.tran.c_uselimit.cardholder_id, reply.tran.c_uselimit.use_count);
                        break;
                    case SCPDLL.TRAN_TYPE_ASCI: //0x007E
                        // The diagnostic text is appended whole, then the builder is cut back to
                        // the header length plus the position of the first NUL, which drops the
                        // padding after the text.
                        string myString = new string(reply.tran.t_diag.bfr);
                        int iTerm = myString.IndexOf('\0', 0);
                        iTerm += SBDebugFormat.Length;
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0}", myString);
                        SBDebugFormat.Length = iTerm;
                        break;
                    case SCPDLL.TRAN_TYPE_ACR: //0x000D:
                        // Builds a 32-bit flag word from the extended half (upper 16 bits) and the
                        // base half (lower 16 bits). For example, actl_flags_e 1 and actl_flags 2
                        // give 00010002.
                        SBDebugFormat = SBDebugFormat.AppendFormat("({0}), actl_flags = {1:X8}({2:X8})",
                            reply.tran.acr.prior_mode,
                            (((UInt32)reply.tran.acr.actl_flags_e << 16) + ((UInt32)reply.tran.acr.actl_flags & 0xFFFF)),
                            (((UInt32)reply.tran.acr.prior_flags_e << 16) + ((UInt32)reply.tran.acr.prior_flags & 0xFFFF)));
                        break;
                    case SCPDLL.TRAN_TYPE_SIO_DIAG: //0x007F
                        // Dumps at most 50 bytes of the SIO diagnostic buffer, even if length is
                        // larger.
                        for (int i = 0; ((i < reply.tran.s_diag.length) && (i < 50)); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.s_diag.bfr[i] & 0xFF);
                        break;
                    case SCPDLL.TRAN_TYPE_MPG: //0x00E:
                        SBDebugFormat = SBDebugFormat.AppendFormat("MaskCount ={0}, Active = {1}", reply.tran.mpg.mask_count, reply.tran.mpg.nActiveMps);
                        // nMpList holds pairs, so pair m is entries 2m and 2m+1. At most 10 pairs
                        // are shown whatever nActiveMps reports.
                        for (int m = 0; ((m < (int)reply.tran.mpg.nActiveMps) && m < 10); m++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}-{1}", (int)(reply.tran.mpg.nMpList[m * 2]), (int)(reply.tran.mpg.nMpList[(m * 2) + 1]));
                        break;
                    case SCPDLL.TRAN_TYPE_MPG_IPS: //0x0017
                        SBDebugFormat = SBDebugFormat.AppendFormat("STATE={0}({1}), Reason={2}, ", reply.tran.mpg_ips.nIpsStateCurrent, reply.tran.mpg_ips.nIpsStatePrior, reply.tran.mpg_ips.nIpsCosReason);
                        // The cause code selects which part of the IPS transaction is valid; each
                        // case reads only the matching member.
                        switch (reply.tran.mpg_ips.nIpsCosReason)
                        {
                            case SCPDLL.IPS_COS_SOURCE_COS:
                                SBDebugFormat = SBDebugFormat.AppendFormat("Source={0}-{1}, State=0x{2:X2}(0x{3:X2})",
                                    reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceType, reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceNumber,
                                    reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceStateCurrent, reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceStatePrior);
                                break;
                            case SCPDLL.IPS_COS_SOURCE_ACCESS_DENIED:
                            case 3:
                            case 4:
                            case 5:
                                SBDebugFormat = SBDebugFormat.AppendFormat(" Action=0x{0:X2} Source={1}-{2}",
                                    reply.tran.mpg_ips.IpsCos_Acr.nIpsCosAction & 0xFF,
                                    reply.tran.mpg_ips.IpsCos_Acr.nIpsCosActionSrcType, reply.tran.mpg_ips.IpsCos_Acr.nIpsCosActionSrcNumber);
                                // The reason codes that share the ACR layout print the action and
                                // its source; only the access-denied reason also adds the
                                // cardholder id.
                                if (reply.tran.mpg_ips.nIpsCosReason == SCPDLL.IPS_COS_SOURCE_ACCESS_DENIED) //security point was in CA and atempted access was denied
                                    SBDebugFormat = SBDebugFormat.AppendFormat(" CardholderId = {0}", reply.tran.mpg_ips.IpsCos_Acr.nCardholderId);
                                break;
                            case SCPDLL.IPS_COS_SOURCE_PT_SET:
                                SBDebugFormat = SBDebugFormat.AppendFormat(" Source={0}-{1}, Point={2}-{3}, PtMode={4}({5})",
                                    reply.tran.mpg_ips.IpsPtSet.nIpsSourceType, reply.tran.mpg_ips.IpsPtSet.nIpsSourceNumber,
                                    reply.tran.mpg_ips.IpsPtSet.nIpsPointType, reply.tran.mpg_ips.IpsPtSet.nIpsPointNumber,
                                    reply.tran.mpg_ips.IpsPtSet.nPointModeCurrent, reply.tran.mpg_ips.IpsPtSet.nPointModePrior);
                                break;
                            default: SBDebugFormat = SBDebugFormat.Append(" unimplemented nIpsCosReason"); break;
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_AREA: //0x000F:
                        // Area status bytes are masked to one byte; occupancy is shown next to the
                        // MxM team member count.
                        SBDebugFormat = SBDebugFormat.AppendFormat("Status: 0x{0:X2}(0x{1:X2}), Occupancy = {2}, MxM_TeamMembers = {3}",
                            reply.tran.area.status & 0xff, reply.tran.area.prior_status & 0xff, reply.tran.area.occupancy, reply.tran.area.occ_spc);
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_I64: //0x0025:

                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0}", reply.tran.c_fulli64.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_fulli64.format_number & SCPDLL.CFMT_Rdr))
                            SBDebugFormat = SBDebugFormat.Append("(r)");
                        // Same -1 rule as the 32-bit full-card case, with the widening cast to
                        // UInt64 for all other ids.
                        if (reply.tran.c_fulli64.cardholder_id == -1)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_fulli64.facility_code, reply.tran.c_fulli64.cardholder_id,
                               reply.tran.c_fulli64.issue_code, reply.tran.c_fulli64.floor_number);
                        }
                        else
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_fulli64.facility_code, (UInt64)reply.tran.c_fulli64.cardholder_id,
                               reply.tran.c_fulli64.issue_code, reply.tran.c_fulli64.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_I64_IC32: //0x0035: 
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0}", reply.tran.c_fulli64i32.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_fulli64i32.format_number & SCPDLL.CFMT_Rdr))
                            SBDebugFormat = SBDebugFormat.Append("(r)");
                        if (reply.tran.c_fulli64i32.cardholder_id == -1)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_fulli64i32.facility_code, reply.tran.c_fulli64i32.cardholder_id,
                               reply.tran.c_fulli64i32.issue_code, reply.tran.c_fulli64i32.floor_number);
                        }
                        else
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                               reply.tran.c_fulli64i32.facility_code, (UInt64)reply.tran.c_fulli64i32.cardholder_id,
                               reply.tran.c_fulli64i32.issue_code, reply.tran.c_fulli64i32.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_ID_DBL: //0x0016:
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0}", reply.tran.c_iddbl.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_iddbl.format_number & SCPDLL.CFMT_Rdr)) SBDebugFormat = SBDebugFormat.Append("(r)");
                        SBDebugFormat = SBDebugFormat.AppendFormat(",  Card ID:{0};  floor:{1}", (UInt64)reply.tran.c_iddbl.cardholder_id, reply.tran.c_iddbl.floor_number);
                        break;
                    case SCPDLL.TRAN_TYPE_C_ID_I64: //0x0026:                               
                        SBDebugFormat = SBDebugFormat.AppendFormat("Cfmt: {0}", reply.tran.c_idi64.format_number & SCPDLL.CFMT_Maska);

                        if (Convert.ToBoolean(reply.tran.c_idi64.format_number & SCPDLL.CFMT_Rdr)) SBDebugFormat = SBDebugFormat.Append("(r)");
                        SBDebugFormat = SBDebugFormat.AppendFormat(", ID = {0}, floor = {1} ", (UInt64)reply.tran.c_idi64.cardholder_id, reply.tran.c_idi64.floor_number);
                        break;
                    case SCPDLL.TRAN_TYPE_ASSET: //0x0010:
                        SBDebugFormat = SBDebugFormat.Append(" AssetId ");
                        // The 16 asset id bytes are printed as hex with a space after every fourth
                        // byte, giving four groups of eight hex digits.
                        for (int i = 0; i < 16; i++)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.asset.cAssetId[i] & 0xFF);
                            if ((i & 0x03) == 3)
                                SBDebugFormat = SBDebugFormat.Append(" ");
                        }
                        SBDebugFormat = SBDebugFormat.AppendFormat(" CardTran = {0}:{1}, Card = {2}",
                            reply.tran.asset.cardholder_tran_type,
                            reply.tran.asset.cardholder_tran_code,
                            reply.tran.asset.cardholder_id);
                        break;
                    case SCPDLL.TRAN_TYPE_ASSET_I64: //0x0020:
                        SBDebugFormat = SBDebugFormat.Append(" AssetId64 ");
                        for (int i = 0; i < 16; i++)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.asseti64.cAssetId[i] & 0xFF);
                            if ((i & 0x03) == 3)
                                SBDebugFormat = SBDebugFormat.Append(" ");
                        }
                        SBDebugFormat = SBDebugFormat.AppendFormat(" CardTran = {0}:{1}, Card = {2}",
                            reply.tran.asseti64.cardholder_tran_type,
                            reply.tran.asseti64.cardholder_tran_code,
                            reply.tran.asseti64.cardholder_id);
                        break;
                    case SCPDLL.TRAN_TYPE_BIO1: //0x0011:
                        SBDebugFormat = SBDebugFormat.AppendFormat(" CardId = {0}, BioScore = {1}, TemplateSize = {2}, TemplateData =  ",
                                reply.tran.bio1.card_number, reply.tran.bio1.nScore, reply.tran.bio1.nTemplateSize);

                        // At most 9 template bytes are shown, fewer when nTemplateSize is smaller.
                        for (int i = 0; i < reply.tran.bio1.nTemplateSize && i < 9; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.bio1.cBioTemplate[i] & 0xFF);
                        break;
                    case SCPDLL.TRAN_TYPE_BIO1_I64: //0x0021:
                        SBDebugFormat = SBDebugFormat.AppendFormat(" CardId = {0}, BioScore = {1}, TemplateSize = {2}, TemplateData =  ",
                                reply.tran.bio1i64.card_number, reply.tran.bio1i64.nScore, reply.tran.bio1i64.nTemplateSize);

                        for (int i = 0; i < reply.tran.bio1i64.nTemplateSize && i < 9; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.bio1i64.cBioTemplate[i] & 0xFF);
                        // This case alone ends with a line break, so the sent text for BIO1_I64
                        // carries a trailing newline.
                        SBDebugFormat = SBDebugFormat.AppendLine("");
                        break;
                    // Procedure and activation transactions need no detail beyond the decoded code
                    // text.
                    case SCPDLL.TRAN_TYPE_PR: //0x000A:
                    case SCPDLL.TRAN_TYPE_ACT: //0x000C:
                        break;
                    case SCPDLL.TRAN_TYPE_MPG8: //0x0014:
                    case SCPDLL.TRAN_TYPE_I64_1: //0x0018:
                    case SCPDLL.TRAN_TYPE_I64_2: //0x0019:
                    case SCPDLL.TRAN_TYPE_I64_3: //0x001a:
                    case SCPDLL.TRAN_TYPE_I64_4: //0x001b:
                    case SCPDLL.TRAN_TYPE_I64_5: //0x001c:
                    case SCPDLL.TRAN_TYPE_I64_6: //0x001d:
                    case SCPDLL.TRAN_TYPE_I64_7: //0x001e:
                    case SCPDLL.TRAN_TYPE_I64_8: //0x001f:
                    case SCPDLL.TRAN_TYPE_UC1: //0x0022:
                    case SCPDLL.TRAN_TYPE_UC2: //0x0023:
                    case SCPDLL.TRAN_TYPE_UC3: //0x0024:
                    case SCPDLL.TRAN_TYPE_I64_BIO2: //0x0027:
                    case SCPDLL.TRAN_TYPE_I64_BIO3: //0x0028:
                    case SCPDLL.TRAN_TYPE_AREA_TEAM: //0x0029:
                    case SCPDLL.TRAN_TYPE_TAMPER: //0x002a:
                    case SCPDLL.TRAN_TYPE_KRXOVR: //0x002b:
                    case SCPDLL.TRAN_TYPE_SPACE: //0x002c:
                    case SCPDLL.TRAN_TYPE_POINT: //0x002d:
                    case SCPDLL.TRAN_TYPE_I64_2_IC32: //0x002e:
                    case SCPDLL.TRAN_TYPE_I64_3_IC32: //0x002f:
                    case SCPDLL.TRAN_TYPE_I64_BIO2_IC32: //0x0036:
                    case SCPDLL.TRAN_TYPE_I64_BIO3_IC32: //0x0037:
                    case SCPDLL.TRAN_TYPE_PT_OFFLINE: //0x0038:
                    case SCPDLL.TRAN_TYPE_PT_SECURE: //0x0039:
                    case SCPDLL.TRAN_TYPE_PT_ALARM: //0x003A:
                    case SCPDLL.TRAN_TYPE_PT_FAULT: //0x003B:
                    case SCPDLL.TRAN_TYPE_PT_EXIT: //0x003C:
                    case SCPDLL.TRAN_TYPE_PT_ENTRY: //0x003D:
                    case SCPDLL.TRAN_TYPE_PT_DISARM: //0x003E:
                    case SCPDLL.TRAN_TYPE_PT_ARMED: //0x003F:

                    // The listed types and any unknown type get the first 50 bytes of the raw
                    // diagnostic buffer as hex.
                    default:
                        for (int i = 0; i < 50; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2}", reply.tran.t_diag.bfr[i] & 0xFF);
                        break;
                }
                // Skipped only when a branch emptied the buffer, which the hex-load path does for
                // every load record after the first.
                if (SBDebugFormat.Length > 0)
                    _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnSCPMessage), new ServiceSCPEventArgs(msgTime.ToString("MM/dd HH:mm:ss"), SBDebugFormat.ToString()));
                formatted = true;
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException usually means the reply lacks the member its type
                // implies. The caller gets false, and nothing is sent for that transaction.
                formatted = false;
            }
            return formatted;
        }

        #endregion

        //---------------------------------------------------------------------------
        //SCPD message parse
        //---------------------------------------------------------------------------

        //---------------------------------------------------------------------------
        // Function: LogMsgs
        //
        // Purpose: formats and sends one or more lines of log query response text.
        //
        public void LogMsg(string st, bool b1 = false, bool b2 = false)
        {
            // All log text goes through SendDebugMsgToGrid, so it appears only while
            // _isReportingOn is true.
            SendDebugMsgToGrid(st);
        }//end LogMsg

        //---------------------------------------------------------------------------
        // Function: ShowException
        //
        // Purpose: formats and sends one or more lines of exception message text.
        //
        public void ShowException(Exception ex, string context = "")
        {
            // Walks the exception and every inner exception after one header line. Messages are
            // indented two spaces and stack-trace lines three.
            bool addLog = false;

            LogMsg(context + "Exception: ", false, addLog); // do not add to log. it is in the nested messages
            // The loop ends when InnerException is null, so nested causes appear outermost first.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                LogMsg("  " + e.Message, false, addLog);

                if (e.StackTrace != null)
                {
                    // Stack traces can be null, for example for an exception that was created but
                    // never thrown.
                    LogMultiLineMessage(e.StackTrace);
                }
            }
        }//end ShowException

        //---------------------------------------------------------------------------
        // Function: LogMultiLineMessage
        //
        // Purpose: formats and sends one or more lines of text.
        //
        private void LogMultiLineMessage(string multiLineMessage)
        {
            // Splits on '\n' only; each piece becomes its own log line so the display shows one
            // frame per row.
            string[] singleLineMessages = multiLineMessage.Split('\n');
            foreach (string singleLineMessage in singleLineMessages)
            {
                LogMsg("   " + singleLineMessage, false, false);
            }
        }//end LogMultiLineMessage


        /// <summary>
        /// Dispatches one reply by type and logs a readable form. Some types also change state:
        /// progress bar and reporting for COMM, OEM conversion for ID, commandTrack for command
        /// status.
        /// </summary>
        public bool ProcessReply(SCPReplyMessage rpyObject)
        {
            StringBuilder SBDebugFormat = new StringBuilder();
            // Only the transaction case assigns valid, through FormatTransaction, so every other
            // reply type returns false. A NullReferenceException inside a case also returns false.
            bool valid = false;
            // The reply type decides which member of rpyObject holds data; each case reads only
            // its own member, and a missing one is caught as NullReferenceException.
            switch (rpyObject.ReplyType)
            {
                // An idle reply carries nothing to show.
                case 0: //SCPD_REPLY_IDLE:
                    break;
                case SCPDLL.SCPD_REPLY_ACK:
                    SBDebugFormat = SBDebugFormat.Append("Ack");
                    break;
                case SCPDLL.SCPD_REPLY_COMM:
                    try
                    {
                        // Prepared as the offline status and used only when the reply does not
                        // report COMM_ONLINE.
                        CommStatusEventArgs commStatus = new CommStatusEventArgs(SCPDLL.COMM_OFFLINE, (int)rpyObject.comm.error_code, rpyObject.SCPId);

                        // Any change in host comm hides the progress bar and turns reporting back
                        // on, so messages after a reconnect or failure are always shown.
                        _delegateMarshaller.Invoke(new Action<ReportingEventArgs>(InitProgressBar), new ReportingEventArgs(false));
                        _delegateMarshaller.Invoke(new Action<bool>(SetReportingMode), true);

                        if (rpyObject.comm.status == SCPDLL.COMM_ONLINE)
                        {
                            SBDebugFormat.Remove(0, SBDebugFormat.Length);
                            // The link label comes from the error code: 0 shows "plain", 21 shows
                            // "aes", and any other nonzero value shows "failed".
                            SBDebugFormat = SBDebugFormat.AppendFormat("Communication restored: SCP-{0} on Channel-{1}({2}), " +
                                "prim:{3}({4}), alt:{5}({6})",
                                rpyObject.SCPId, rpyObject.ChannelNo, (Convert.ToBoolean(rpyObject.comm.error_code) ? ((rpyObject.comm.error_code == (enSCPCommErr)21) ? "aes" : "failed") : "plain"),
                                rpyObject.comm.current_primary_comm, rpyObject.comm.previous_primary_comm,
                                rpyObject.comm.current_alternate_comm, rpyObject.comm.previous_alternate_comm);
                            _delegateMarshaller.Invoke(new Action<CommStatusEventArgs>(OnSCPCommStatus), new CommStatusEventArgs(SCPDLL.COMM_ONLINE, (int)rpyObject.comm.error_code, rpyObject.SCPId));
                        }
                        else
                        {
                            try
                            {
                                // The failure reason is looked up by CommFailReason. Exceptions
                                // here are swallowed so the status line below is still sent.
                                SBDebugFormat = SBDebugFormat.AppendFormat("Communication failed: SCP-{0}: {1} ", rpyObject.SCPId, CommFailReason((int)rpyObject.comm.error_code));
                                _delegateMarshaller.Invoke(new Action<CommStatusEventArgs>(OnSCPCommStatus), commStatus);
                            }
                            catch (Exception)
                            { }
                        }
                        // The status line is sent in both the online and the offline case.
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_NAK:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Shows the decoded reason, the reject data and the rejected command's
                        // bytes in hex.
                        SBDebugFormat = SBDebugFormat.AppendFormat("SCP-{0}, Command Rejected: {1} - {2}, cmnd: ", rpyObject.SCPId, g_nakReason(rpyObject.nak.reason), rpyObject.nak.data);
                        for (int i = 0; i < (rpyObject.nak.command.GetUpperBound(0)); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2}", (rpyObject.nak.command[i] & 0xFF));
                        // NAK text goes to NAKMessage without a time stamp; a copy with a newline
                        // goes to the SCPDLL debug log at level 5.
                        _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnNAKMessage), new ServiceSCPEventArgs(SBDebugFormat.ToString()));

                        SBDebugFormat = SBDebugFormat.Append("\n");
                        SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_ID:
                    try
                    {
                        // An ID reply also turns reporting on before its lines are built.
                        _delegateMarshaller.Invoke(new Action<bool>(SetReportingMode), true);
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // The serial number is split into a high part (bits 20 and up) and a low
                        // 20-bit part shown as seven digits. For example, 0x00300005 shows as
                        // 3.0000005.
                        SBDebugFormat = SBDebugFormat.AppendFormat("SCP-{0}, ID={1}, ver={2,2}.{3,2}.{4,3}, s/n={5}.{6:D7}, OEM={7}, id={8}, In1={9:X2}, In2={10:X2},",
                            rpyObject.SCPId, rpyObject.id.device_id, rpyObject.id.device_ver,
                            rpyObject.id.sft_rev_major, rpyObject.id.sft_rev_minor,
                            rpyObject.id.serial_number >> 20, rpyObject.id.serial_number & 0x0FFFFF,
                            rpyObject.id.nOemCode, rpyObject.id.scp_id, rpyObject.id.scp_in_1 & 0xff, rpyObject.id.scp_in_2 & 0xff);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" MAC Address ");
                        // MAC bytes are printed from index 5 down to 0, each prefixed with ':'.
                        for (int i = 5; i >= 0; i--)
                            SBDebugFormat = SBDebugFormat.AppendFormat(":{0:X2}", rpyObject.id.mac_addr[i] & 0xFF);
                        // A nonzero config_flags value is shown because it marks a controller that
                        // reports it still needs configuration.
                        if (rpyObject.id.config_flags != 0)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" Needs Configuration!({0})", rpyObject.id.config_flags);

                        SendDebugMsgToGrid(SBDebugFormat.ToString());

                        SBDebugFormat = SBDebugFormat.Append("\n");
                        SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);

                        // Builds the short device label passed to changeTitle; a device_ver not
                        // listed leaves the label empty.
                        switch (rpyObject.id.device_ver)
                        {
                            case SCPDLL.DVC_REV_P: SBDebugFormat = SBDebugFormat.AppendFormat(" SCP2: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_C: SBDebugFormat = SBDebugFormat.AppendFormat(" SCPC: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_E: SBDebugFormat = SBDebugFormat.AppendFormat(" SCPE: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_P_AES: SBDebugFormat = SBDebugFormat.AppendFormat(" SCP2Aes: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_C_AES: SBDebugFormat = SBDebugFormat.AppendFormat(" ScpCAes: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_E_AES: SBDebugFormat = SBDebugFormat.AppendFormat(" ScpEAes: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_E2500: SBDebugFormat = SBDebugFormat.AppendFormat(" EP2500: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_EP1502: SBDebugFormat = SBDebugFormat.AppendFormat(" EP1502: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                            case SCPDLL.DVC_REV_EP1501: SBDebugFormat = SBDebugFormat.AppendFormat(" EP1501: {0} ", rpyObject.id.serial_number & 0x0FFFFF); break;
                        }

                        // Copies for the conversion call: the SCP id narrowed to short, the serial
                        // number, the device's current OEM code and its device id.
                        short zz = (short)rpyObject.SCPId;
                        short scp_ver = rpyObject.id.device_ver;
                        int serial = rpyObject.id.serial_number;
                        short wrongOemCode = rpyObject.id.nOemCode;
                        short devId = rpyObject.id.device_id;

                        // A device whose OEM code differs from OemCodeToUse is logged and
                        // converted. The break then skips the title, SCP id, clock and memory
                        // lines for this reply.
                        if (rpyObject.id.nOemCode != scpIdList.OemCodeToUse)
                        {
                            LogMsg(String.Format("SCP-{0}  ( DeviceVer {1}, SerialNo {2} ) has unauthorized OEM Code {3}", zz, devId, serial, wrongOemCode));

                            bool prevConverted;

                            // default(short?) passes no SIO number, so the conversion targets the
                            // SCP itself and ends with a scheduled memory reset.
                            OemCodeConversionSucceeded(zz, default(short?), devId, (uint)serial, wrongOemCode, out prevConverted);
                            break;
                        } 
                        try
                        {
                            // Title and SCP id updates are each wrapped so a failing subscriber
                            // does not stop the remaining lines of the ID report.
                            _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnChangeTitle), new ServiceSCPEventArgs(SBDebugFormat.ToString()));
                        }
                        catch (Exception)
                        { }
                        try
                        {
                            _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnChangeScpId), new ServiceSCPEventArgs(zz.ToString()));
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            // Converts the controller's clock field to local time for display. On
                            // failure, a note and the raw value are appended and written to the
                            // debug log.
                            int local_time = SCPDLL.GetScpLocalTime((short)rpyObject.SCPId, rpyObject.id.e_sec);
                            DateTime msgTime = MyLongToDTS(local_time);
                            SBDebugFormat = SBDebugFormat.AppendFormat("...clock={0} ", msgTime.ToString("F"));
                        }
                        catch (Exception)
                        {
                            SBDebugFormat.AppendFormat("Exception in get local time area {0}", rpyObject.id.e_sec);
                            SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                        }


                        SendDebugMsgToGrid(SBDebugFormat.ToString());   // send message

                        SBDebugFormat = SBDebugFormat.Append("\n");
                        SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);

                        // Each pair is a capacity next to its current figure: RAM size and free,
                        // then card, asset, bio1 and bio2 database maximum and active counts.
                        SBDebugFormat = SBDebugFormat.AppendFormat(
                           "...ram={0}/{1}, cards: {2}/{3}, assets: {4}/{5}, bio1: {6}/{7}, bio2: {8}/{9}",
                           rpyObject.id.ram_size, rpyObject.id.ram_free,
                           rpyObject.id.db_max, rpyObject.id.db_active,
                           rpyObject.id.adb_max, rpyObject.id.adb_active,
                           rpyObject.id.bio1_max, rpyObject.id.bio1_active,
                           rpyObject.id.bio2_max, rpyObject.id.bio2_active);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                        SBDebugFormat = SBDebugFormat.Append("\n");
                        SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        try
                        {

                            // The library version is packed one byte per part, so 0x03020100 shows
                            // as 3.2.1.0. The time-zone offset is shown in seconds.
                            UInt32 SCPDVersion = (UInt32)SCPDLL.scpGetDllVersion();
                            System.TimeZone zone = System.TimeZone.CurrentTimeZone;
                            DateTime now = DateTime.Now;
                            System.TimeSpan zone_offset = zone.GetUtcOffset(now);

                            SBDebugFormat = SBDebugFormat.AppendFormat("Scpd_Net.dll Version {0}.{1}.{2}.{3}, system timezone = {4}",
                                SCPDVersion >> 24 & 0xff, SCPDVersion >> 16 & 0xff, SCPDVersion >> 8 & 0xff, SCPDVersion & 0xff, zone_offset.TotalSeconds);
                            // Values 0, 1 and 2 add a firmware note; any other value adds nothing.
                            if (rpyObject.id.firmware_advisory == 0)
                                SBDebugFormat = SBDebugFormat.AppendFormat(" No firmware action required");
                            else if (rpyObject.id.firmware_advisory == 1)
                                SBDebugFormat = SBDebugFormat.AppendFormat(" Reset Required");
                            else if (rpyObject.id.firmware_advisory == 2)
                                SBDebugFormat = SBDebugFormat.AppendFormat(" Starting Firmware Download...");
                        }
                        catch (Exception Ex)
                        {
                            SBDebugFormat.AppendFormat("Exception: {0}", Ex.ToString());
                            SendDebugMsgToGrid(SBDebugFormat.ToString());
                            SBDebugFormat = SBDebugFormat.Append("\n");
                            SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                        }

                        // The last line of the ID report goes through OnSCPMessage with the
                        // controller's local clock as its time text.
                        int nClock = SCPDLL.GetScpLocalTime((short)rpyObject.SCPId, rpyObject.id.e_sec);
                        DateTime DateText = MyLongToDTS(nClock);
                        _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnSCPMessage), new ServiceSCPEventArgs(DateText.ToString("MM/dd hh:mm:ss"), SBDebugFormat.ToString()));
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;

                case SCPDLL.SCPD_REPLY_UTAG:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Lists nCount tag values starting from nFirst, all on one line.
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyUTAGReport) UTAG message: SCP-{0}, {1} items, {2} = ", rpyObject.SCPId, rpyObject.utags.nCount, rpyObject.utags.nFirst);
                        for (int i = 0; i < (rpyObject.utags.nCount); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}", rpyObject.utags.list[i]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_TRAN_STS:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Shows the transaction buffer capacity and its oldest, last reported and
                        // last logged positions; a nonzero disabled flag reads as "disabled".
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplyTranStatus) SCP-{0}, capacity = {1}", rpyObject.SCPId, rpyObject.tran_sts.capacity);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" oldest {0}, last reported {1}, last logged {2}, reporting {3}",
                            rpyObject.tran_sts.oldest, rpyObject.tran_sts.last_rprtd, rpyObject.tran_sts.last_loggd,
                            Convert.ToBoolean(rpyObject.tran_sts.disabled) ? "disabled" : "enabled");
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_TRAN:
                    try
                    {
                        // This is the only path that can make ProcessReply return true.
                        valid = FormatTransaction(rpyObject);
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_MSP1_DRVR:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrMsp1Drvr) MSP1 driver status: Driver {0}, port {1}, status {2}, {3} baud, throughput {4}",
                            rpyObject.sts_drvr.number, rpyObject.sts_drvr.port, rpyObject.sts_drvr.mode, rpyObject.sts_drvr.baud_rate, rpyObject.sts_drvr.throughput);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_SIO:
                    try
                    {
                        StringBuilder encType = new StringBuilder();
                        StringBuilder encKeyStatus = new StringBuilder();

                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Same firmware packing as the transaction case: bits 12-15, 4-11 and 0-3
                        // of each firmware word.
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrSio) SIO-{0} status: comm {1}, (r={2}), tmpr-{3}, mdl:{4}-{5}, sn={6}",
                            rpyObject.sts_sio.number, rpyObject.sts_sio.com_status, rpyObject.sts_sio.com_retries,
                            rpyObject.sts_sio.ct_stat, rpyObject.sts_sio.model, rpyObject.sts_sio.revision, rpyObject.sts_sio.serial_number);
                        if (Convert.ToBoolean(rpyObject.sts_sio.nExtendedInfoValid))
                        {
                            //encryption status
                            encType = encType.Append("Encryption Type:");
                            encKeyStatus = encKeyStatus.Append("Encryption Key Status:");
                            switch (rpyObject.sts_sio.nEncConfig)
                            {
                                case SCPDLL.ENC_NONE: encType = encType.Append("None"); break;
                                case SCPDLL.ENC_DEFAULT_KEY: encType = encType.Append("Default Key"); break;
                                case SCPDLL.ENC_SECRET_KEY: encType = encType.Append("Master/Secret Key"); break;
                                case SCPDLL.ENC_PKI: encType = encType.Append("PKI"); break;
                                default: encType = encType.Append("Unknown"); break;
                            }
                            switch (rpyObject.sts_sio.nEncKeyStatus)
                            {
                                case SCPDLL.ENC_UNVERIFIED: encKeyStatus = encKeyStatus.Append("Unverified"); break;
                                case SCPDLL.ENC_CONFLICT: encKeyStatus = encKeyStatus.Append("Conflict"); break;
                                case SCPDLL.ENC_VERIFIED: encKeyStatus = encKeyStatus.Append("Verified"); break;
                                case SCPDLL.ENC_NO_LOAD:
                                default:
                                    // A missing or unloaded key is described differently when the
                                    // SIO is set to use the default key.
                                    if (rpyObject.sts_sio.nEncConfig == SCPDLL.ENC_DEFAULT_KEY)
                                        encKeyStatus = encKeyStatus.Append("Using Default Key, no key loaded");
                                    else
                                        encKeyStatus = encKeyStatus.Append("Not Loaded to EP");
                                    break;
                            }
                            //firmware info
                            SBDebugFormat = SBDebugFormat.AppendFormat(", h/w={0}.{1}, ProdId={2}.{3}, OEM={4}, Boot={5}.{6}.{7}, Ldr={8}.{9}.{10}, App={11}.{12}.{13}",
                                rpyObject.sts_sio.nHardwareId, rpyObject.sts_sio.nHardwareRev,
                                rpyObject.sts_sio.nProductId, rpyObject.sts_sio.nProductVer, rpyObject.sts_sio.nOemCode,
                                (rpyObject.sts_sio.nFirmwareBoot >> 12) & 0x000F, (rpyObject.sts_sio.nFirmwareBoot >> 4) & 0x00FF,
                                (rpyObject.sts_sio.nFirmwareBoot) & 0x000F, (rpyObject.sts_sio.nFirmwareLdr >> 12) & 0x0F,
                                (rpyObject.sts_sio.nFirmwareLdr >> 4) & 0x00FF, (rpyObject.sts_sio.nFirmwareLdr) & 0x000F,
                                (rpyObject.sts_sio.nFirmwareApp >> 12) & 0x000F, (rpyObject.sts_sio.nFirmwareApp >> 4) & 0x00FF, (rpyObject.sts_sio.nFirmwareApp) & 0x000F);
                        }
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                        // With encryption data, the status line goes to the debug log first, then
                        // the buffer is reused for the encryption line. The final debug write
                        // below then logs the encryption line instead of the status line.
                        if (encType.Length > 0)
                        {
                            SBDebugFormat = SBDebugFormat.Append("\n");
                            SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                            SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                            SBDebugFormat = SBDebugFormat.AppendFormat("         {0}, {1}", encType, encKeyStatus);
                            if (rpyObject.sts_sio.model == SCPDLL.SIO_MR52S2)
                            {
                                SBDebugFormat = SBDebugFormat.AppendFormat(" MAC Address: ");
                                for (int yy = 5; yy >= 0; yy--)
                                {
                                    SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2}", (rpyObject.sts_sio.mac_addr[yy] & 0xFF));
                                }
                            }
                            SendDebugMsgToGrid(SBDebugFormat.ToString());
                        }
                        SBDebugFormat = SBDebugFormat.Append("\n");
                        SCPDLL.scpDebug(5, SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_MP:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrMp) MP status: count {0}, first {1} = ",
                            rpyObject.sts_mp.count, rpyObject.sts_mp.first);
                        // Only the first eight status bytes are shown, followed by "..."; later
                        // points are not printed.
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...",
                            rpyObject.sts_mp.status[0], rpyObject.sts_mp.status[1], rpyObject.sts_mp.status[2], rpyObject.sts_mp.status[3],
                            rpyObject.sts_mp.status[4], rpyObject.sts_mp.status[5], rpyObject.sts_mp.status[6], rpyObject.sts_mp.status[7]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_CP:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrCp) CP status: count {0}, first {1} = ",
                            rpyObject.sts_cp.count, rpyObject.sts_cp.first);
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...",
                            rpyObject.sts_cp.status[0] & 0xFF, rpyObject.sts_cp.status[1] & 0xff, rpyObject.sts_cp.status[2] & 0xff, rpyObject.sts_cp.status[3] & 0xff,
                            rpyObject.sts_cp.status[4] & 0xff, rpyObject.sts_cp.status[5] & 0xff, rpyObject.sts_cp.status[6] & 0xff, rpyObject.sts_cp.status[7] & 0xff);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_ACR:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrAcr) ACR-{0}: mode={1}, tmpr={2:X2}, strk={3:X2}, doorStat={4:X2}, apStat={5:X2}, rex={6:X2}, actl_flags={7:X4}, alt_rdr = {8:X2}, actl_flags_extd={9:X4}",
                            rpyObject.sts_acr.number, rpyObject.sts_acr.mode, (rpyObject.sts_acr.rdr_status & 0xFF), rpyObject.sts_acr.strk_status & 0xFF,
                            rpyObject.sts_acr.door_status & 0xFF, rpyObject.sts_acr.ap_status & 0xFF, rpyObject.sts_acr.rex_status0 & 0xFF,
                            rpyObject.sts_acr.actl_flags & 0xFFFF, rpyObject.sts_acr.altrdr_status & 0xFF, rpyObject.sts_acr.actl_flags_extd & 0xFFFF);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_TZ:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrTz) TZ status: count {0}, first {1} = ",
                            rpyObject.sts_tz.count, rpyObject.sts_tz.first);
                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...",
                            rpyObject.sts_tz.status[0], rpyObject.sts_tz.status[1], rpyObject.sts_tz.status[2], rpyObject.sts_tz.status[3],
                            rpyObject.sts_tz.status[4], rpyObject.sts_tz.status[5], rpyObject.sts_tz.status[6], rpyObject.sts_tz.status[7]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_TV:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrTv) TV status: count {0}, first {1} = {2}, {3} {4} {5}...",
                            rpyObject.sts_tv.count, rpyObject.sts_tv.first, rpyObject.sts_tv.status[0],
                            rpyObject.sts_tv.status[1], rpyObject.sts_tv.status[2], rpyObject.sts_tv.status[3]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CMND_STS:
                    try
                    {
                        // Narrowed once because commandTrack keys its records by short SCP id.
                        short scpId = (short)rpyObject.SCPId;

                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("Command delivery: SCP-{0}, tag = {1}, ", rpyObject.SCPId,
                            rpyObject.cmnd_sts.sequence_number);

                        // CommandTag fires for every delivery status, including discarded ones,
                        // before commandTrack is updated.
                        _delegateMarshaller.Invoke(new Action<CommandStatusEventArgs>(OnCommandTag), new CommandStatusEventArgs(rpyObject.cmnd_sts.sequence_number, rpyObject.cmnd_sts.status));

                        // OK marks the tag acked, NAK marks it rejected with the reason and data,
                        // and any other status is only labelled "Discarded".
                        switch (rpyObject.cmnd_sts.status)
                        {
                            case SCPDLL.SEQ_STS_OK:
                                SBDebugFormat = SBDebugFormat.Append("ok");
                                commandTrack.UpdateAck(scpId, rpyObject.cmnd_sts.sequence_number, true);
                                // After each successful ack, commandTrack.Clear gets a cutoff two
                                // minutes before now.
                                commandTrack.Clear(scpId, DateTime.Now.AddMinutes(-2));
                                break;
                            case SCPDLL.SEQ_STS_NAK:
                                // The reason and data are stored with the tag so later queries
                                // through commandTrack can tell why the command failed.
                                commandTrack.UpdateAck(scpId, rpyObject.cmnd_sts.sequence_number, false,
                                    rpyObject.cmnd_sts.nak.reason, rpyObject.cmnd_sts.nak.data);
                                SBDebugFormat = SBDebugFormat.AppendFormat("NAK: {0} (rec={1}, cmnd:",
                                    g_nakReason(rpyObject.cmnd_sts.nak.reason), rpyObject.cmnd_sts.nak.data);
                                for (int i = 0; (i < (rpyObject.cmnd_sts.nak.command.Length)); i++)
                                    SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2}", (rpyObject.cmnd_sts.nak.command[i] & 0xFF));
                                break;
                            default:
                                SBDebugFormat = SBDebugFormat.Append("Discarded");
                                break;
                        }

                        // NAK lines go to NAKMessage with a fixed time text. Other lines go to the
                        // grid unless an SIO download is running, which keeps delivery reports for
                        // load records out of view.
                        if (rpyObject.cmnd_sts.status == SCPDLL.SEQ_STS_NAK)
                        {
                            _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnNAKMessage), new ServiceSCPEventArgs("01/01 00:00:00", SBDebugFormat.ToString()));
                        }
                        else if (!_isSIODownInProgress)
                        {
                            SendDebugMsgToGrid(SBDebugFormat.ToString());
                        }
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_MPG:
                    try
                    {
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrMpg) MPGroup-{0} status: mask_count={1}, {2} MPs active:", rpyObject.sts_mpg.number,
                            rpyObject.sts_mpg.mask_count, rpyObject.sts_mpg.num_active);

                        // active_mp_list holds pairs, so entry i uses indices 2i and 2i+1. At most
                        // 10 pairs are shown.
                        for (int i = 0; i < rpyObject.sts_mpg.num_active && i < 10; i++)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}-{1}", rpyObject.sts_mpg.active_mp_list[i * 2], rpyObject.sts_mpg.active_mp_list[(i * 2) + 1]);
                        }
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_AREA:
                    try
                    {
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrArea) Access Area-{0} flags = 0x{1:X2}, occupancy: Std = {2}, MxM_TeamMember ={3}",
                            rpyObject.sts_area.number, rpyObject.sts_area.flags,
                            rpyObject.sts_area.occupancy, rpyObject.sts_area.occ_spc);

                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CONFIG_STS_DUAL_PRT:
                    try
                    {
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // The reply type constant is printed as a four-digit number ahead of the
                        // SCP id.
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplyDualPort) {0:D4} SCP-{1}, CommDriverNo: {2}", SCPDLL.SCPD_REPLY_CONFIG_STS_DUAL_PRT, rpyObject.SCPId, rpyObject.dual_prt.number);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" Status-this= {0}, Primary Port Status:", (Convert.ToBoolean(rpyObject.dual_prt.stat_this) ? "Active" : "Inactive"));
                        // Port states outside the three known driver states show as "unknown".
                        switch (rpyObject.dual_prt.stat_primary)
                        {
                            case (int)DLL_DRIVER_STATUS.DRVR_OFFLINE: SBDebugFormat = SBDebugFormat.Append(" Offline, Alternate Port Status: "); break;
                            case (int)DLL_DRIVER_STATUS.DRVR_ACTIVE: SBDebugFormat = SBDebugFormat.Append(" Active, Alternate Port Status:  "); break;
                            case (int)DLL_DRIVER_STATUS.DRVR_STANDBY: SBDebugFormat = SBDebugFormat.Append(" Standby, Alternate Port Status:  "); break;
                            default: SBDebugFormat = SBDebugFormat.Append(" unknown, Alternate Port Status: "); break;
                        }
                        switch (rpyObject.dual_prt.stat_alternate)
                        {
                            case (int)DLL_DRIVER_STATUS.DRVR_OFFLINE: SBDebugFormat = SBDebugFormat.Append(" Offline"); break;
                            case (int)DLL_DRIVER_STATUS.DRVR_ACTIVE: SBDebugFormat = SBDebugFormat.Append(" Active"); break;
                            case (int)DLL_DRIVER_STATUS.DRVR_STANDBY: SBDebugFormat = SBDebugFormat.Append(" Standby"); break;
                            default: SBDebugFormat = SBDebugFormat.Append(" unknown "); break;
                        }
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_ADB_BIO:
                    try
                    {
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("BioAddModDelResult: SCP-{0}, BioType = {1}, Result = {2}, nCardHolderId = {3}, (tag = {4})",
                            rpyObject.SCPId, rpyObject.bio_result.nBioType, rpyObject.bio_result.nResult,
                            rpyObject.bio_result.nCardId, rpyObject.bio_result.nCommandTag);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_STR_STATUS:
                    try
                    {
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplyStrStatus) Structure Status ConfigRead: {0:D4} SCP-{1}, Number of Items Sent: {2}", SCPDLL.SCPD_REPLY_STR_STATUS, rpyObject.SCPId, rpyObject.str_sts.nListLength);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                        SBDebugFormat = SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Up to 32 structure entries are joined into one line. The loop stops
                        // after printing the first entry whose type is zero or negative, so that
                        // entry is printed too.
                        for (int i = 0; ((i < rpyObject.str_sts.nListLength) && (i < 32)); i++)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("   StructId-{0:D2}, nRecords={1:D5}, nRecSize={2:D3}, nActive={3:D5}",
                                rpyObject.str_sts.sStrSpec[i].nStrType, rpyObject.str_sts.sStrSpec[i].nRecords,
                                rpyObject.str_sts.sStrSpec[i].nRecSize, rpyObject.str_sts.sStrSpec[i].nActive);
                            if (rpyObject.str_sts.sStrSpec[i].nStrType <= 0) // end
                                break;
                        }
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_IPS:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrIps) IPS Group-{0} state= {1}, points summary: total={2}, active={3}, faulted={4}, off-line={5}, bypassed={6}, disabled={7}",
                            rpyObject.sts_ips.nIpsNumber, rpyObject.sts_ips.nIpsState, rpyObject.sts_ips.nPointsTotal,
                            rpyObject.sts_ips.nPointsActive, rpyObject.sts_ips.nPointsFaulted, rpyObject.sts_ips.nPointsOffLine,
                            rpyObject.sts_ips.nPointsBypassed, rpyObject.sts_ips.nPointsDisabled);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SR_IPS_PTS:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" (SCPReplySrIpsPts): SCP-{0}, IPS-{1}, State={2}, Points={3}, A/F/O/B/D=[{4}/{5}/{6}/{7}/{8}], from {9} through {10}:",
                            rpyObject.SCPId, rpyObject.sts_ips_pts.nIpsNumber, rpyObject.sts_ips_pts.nIpsState, rpyObject.sts_ips_pts.nPointsTotal,
                            rpyObject.sts_ips_pts.nPointsActive, rpyObject.sts_ips_pts.nPointsFaulted, rpyObject.sts_ips_pts.nPointsOffLine,
                            rpyObject.sts_ips_pts.nPointsBypassed, rpyObject.sts_ips_pts.nPointsDisabled,
                            rpyObject.sts_ips_pts.nPointsFirst, rpyObject.sts_ips_pts.nPointsNumber);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Each point entry packs its link as a 4-bit type over a 12-bit number;
                        // for example, nPtLink 0x2005 shows as Pt = 2-5.
                        for (int i = 0; i < rpyObject.sts_ips_pts.nPointsNumber; i++)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("     sPtList[{0}] = (Pt = {1}-{2}, Flags = {3:X4}, Status = {4:X});   ",
                                (i + rpyObject.sts_ips_pts.nPointsFirst), ((rpyObject.sts_ips_pts.sPtList[i].nPtLink >> 12) & 0x000F),
                                (rpyObject.sts_ips_pts.sPtList[i].nPtLink & 0x0FFF), (rpyObject.sts_ips_pts.sPtList[i].nPtFlags & 0x0FFF),
                                (rpyObject.sts_ips_pts.sPtList[i].nPtStatus & 0x000F));
                            // Entries are sent three per line; for example, 7 points give lines of
                            // 3, 3 and then 1 from the flush below.
                            if (((i + 1) % 3) == 0)
                            {
                                SendDebugMsgToGrid(SBDebugFormat.ToString());
                                SBDebugFormat.Remove(0, SBDebugFormat.Length);
                            }
                        }
                        // Sends the leftover entries when the point count is not a multiple of
                        // three.
                        if ((rpyObject.sts_ips_pts.nPointsNumber % 3) != 0)
                        {
                            SendDebugMsgToGrid(SBDebugFormat.ToString());
                            SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        }
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_SIO_CONFIG:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Network status replies from the SIO are skipped completely; every other
                        // SIO reply produces one line.
                        if (rpyObject.sio_reply.nSioReply != Convert.ToInt32(enSioReplies.soSioNetStatus))
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("SIO-{0} Reply-{1} ", rpyObject.SCPId, rpyObject.sio_reply.nSioReply);
                            switch (rpyObject.sio_reply.nSioReply)
                            {
                                case (short)enSioReplies.soSioIdr:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Model-{0} , Rev-1.{1}, S/N={2}, RxBuffer Size = {3}",
                                        rpyObject.sio_reply.idr.nModel, rpyObject.sio_reply.idr.nRevision,
                                        rpyObject.sio_reply.idr.nSerNum, rpyObject.sio_reply.idr.nRxbLen);
                                    break;
                                case (short)enSioReplies.soSioDiagScan:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Diagnostic Mode: DIP Switch 0x{0:X2}, A/D Scan[{1}] = ",
                                        rpyObject.sio_reply.diag.sw, rpyObject.sio_reply.diag.nInputs);
                                    for (int i = 0; i < rpyObject.sio_reply.diag.nInputs; i++)
                                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2},", (rpyObject.sio_reply.diag.cA2D[i] & 0xff));
                                    break;
                                case (short)enSioReplies.soSioLocalStatus:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Local Status Report: Cabinet Tamper = {0} , Power Monitor = {1}",
                                        rpyObject.sio_reply.lsr.cCtSts, rpyObject.sio_reply.lsr.cPwrSts);
                                    break;
                                case (short)enSioReplies.soMrSioInpStatus:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Input Status[{0}] = ", rpyObject.sio_reply.isr.nInputs);
                                    for (int i = 0; i < rpyObject.sio_reply.isr.nInputs; i++)
                                        SBDebugFormat = SBDebugFormat.AppendFormat("{0} ,", (rpyObject.sio_reply.isr.cIpSts[i] & 0xff));
                                    break;
                                case (short)enSioReplies.soMrSioRdrTampStatus:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Reader Tamper[{0}] = ", rpyObject.sio_reply.rtsr.nReaders);
                                    for (int i = 0; i < rpyObject.sio_reply.rtsr.nReaders; i++)
                                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2},", (rpyObject.sio_reply.rtsr.cRdrTmpr[i] & 0xff));
                                    break;
                                case (short)enSioReplies.soMrSioMr50Status:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Mr-50 Status: C_Tamper = {0} , Power Mon = {1}, In-1 = {2}, In-2 = {3},In-3 = {4}",
                                        rpyObject.sio_reply.mr50sr.cCtSts, rpyObject.sio_reply.mr50sr.cRdrTmpr, rpyObject.sio_reply.mr50sr.cIpSts0,
                                        rpyObject.sio_reply.mr50sr.cIpSts1, rpyObject.sio_reply.mr50sr.cIpSts2);
                                    break;
                                case (short)enSioReplies.soMr16InBinary:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Reader-{0} , {1} Bits of Binary Data: ", rpyObject.sio_reply.cdb.nReader, rpyObject.sio_reply.cdb.nBitCount);
                                    // The binary reader data is shown as whole bytes, (bits + 7) /
                                    // 8 of them.
                                    for (int i = 0; i < ((rpyObject.sio_reply.cdb.nBitCount + 7) / 8); i++)
                                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2},", (rpyObject.sio_reply.cdb.cData[i] & 0xff));
                                    break;
                                case (short)enSioReplies.soMr16InBcd:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Reader-{0}, {1} Digits of BCD Data {2}: ", rpyObject.sio_reply.cdd.nReader, rpyObject.sio_reply.cdd.nDigitCount,
                                        (Convert.ToBoolean(rpyObject.sio_reply.cdd.nReadDirection) ? "(rev)" : ""));
                                    for (int i = 0; i < rpyObject.sio_reply.cdd.nDigitCount; i++)
                                        SBDebugFormat = SBDebugFormat.AppendFormat("{0:X1},", (rpyObject.sio_reply.cdd.cData[i] & 0xff));
                                    break;
                                case (short)enSioReplies.soMr16InKeypad:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Reader-{0} , {1} Digits of Keypad Data: ", rpyObject.sio_reply.key.nReader, rpyObject.sio_reply.key.nKeyCount);

                                    // Any exception while reading the key list is caught. Counts
                                    // above 15 are reported as too many keys; anything else gets a
                                    // generic note.
                                    try
                                    {
                                        for (int i = 0; i < rpyObject.sio_reply.key.nKeyCount; i++)
                                            SBDebugFormat = SBDebugFormat.AppendFormat("{0:X2},", (rpyObject.sio_reply.key.cKeys[i] & 0xff));
                                    }
                                    catch (Exception)
                                    {
                                        if (rpyObject.sio_reply.key.nKeyCount > 15)
                                        {
                                            SBDebugFormat = SBDebugFormat.AppendFormat("Too many keys ({0})", rpyObject.sio_reply.key.nKeyCount);
                                        }
                                        else
                                        {
                                            SBDebugFormat = SBDebugFormat.AppendFormat("Unhandled Exception in SIO Direct reply type 113");
                                        }
                                    }
                                    break;
                                case (short)enSioReplies.soMrSioDebugMsg:
                                    // The MAC is printed from mac_addr[5] down to mac_addr[0].
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Model-{0}, Rev-1.{1}, Prod: {2}:{3}, FW: {4}.{5}.{6}, S/N={7}, OEM:{8}," +
                                        "BufSize = {9}, MAC {10:X2}:{11:X2}:{12:X2}:{13:X2}:{14:X2}:{15:X2}",
                                        rpyObject.sio_reply.xidr.nHardwareId, rpyObject.sio_reply.xidr.nHardwareRev,
                                        rpyObject.sio_reply.xidr.nProductId, rpyObject.sio_reply.xidr.nProductVer,
                                        rpyObject.sio_reply.xidr.nFirmwareMaj, rpyObject.sio_reply.xidr.nFirmwareMin,
                                        rpyObject.sio_reply.xidr.nFirmwareBld,
                                        rpyObject.sio_reply.xidr.nSerNum, rpyObject.sio_reply.xidr.nOemCode,
                                        rpyObject.sio_reply.xidr.rxb_ln,
                                        rpyObject.sio_reply.xidr.mac_addr[5],
                                        rpyObject.sio_reply.xidr.mac_addr[4],
                                        rpyObject.sio_reply.xidr.mac_addr[3],
                                        rpyObject.sio_reply.xidr.mac_addr[2],
                                        rpyObject.sio_reply.xidr.mac_addr[1],
                                        rpyObject.sio_reply.xidr.mac_addr[0]);
                                    break;
                                case (short)enSioReplies.soSioAck:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Ack SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
                                    break;
                                case (short)enSioReplies.soSioNak:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("NAK SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
                                    break;
                                case (short)enSioReplies.soSioNakLength:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("NAK Length SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
                                    break;
                                case (short)enSioReplies.soSioNakCommand:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("NAK Command SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
                                    break;
                                default:
                                    SBDebugFormat = SBDebugFormat.AppendFormat("Unknown SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
                                    break;
                            }
                            SendDebugMsgToGrid(SBDebugFormat.ToString());
                        }
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_MP:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyMP) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} ",
                             (enSCPReplyType)SCPDLL.SCPD_REPLY_CFG_MP, rpyObject.mp.lastModified, rpyObject.mp.scp_number,
                             rpyObject.mp.mp_number, rpyObject.mp.sio_number, rpyObject.mp.ip_number,
                             rpyObject.mp.lf_code, rpyObject.mp.mode, rpyObject.mp.delay_entry, rpyObject.mp.delay_exit);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_CP:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyCP) ConfigRead: {0} {1} {2} {3} {4} {5} {6} ",
                            (enSCPReplyType)SCPDLL.SCPD_REPLY_CFG_CP, rpyObject.cp.lastModified, rpyObject.cp.scp_number,
                            rpyObject.cp.cp_number, rpyObject.cp.sio_number, rpyObject.cp.op_number, rpyObject.cp.dflt_pulse);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_ACR:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyACR) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                            (enSCPReplyType)SCPDLL.SCPD_REPLY_CFG_ACR, rpyObject.acr.lastModified, rpyObject.acr.scp_number,
                            rpyObject.acr.acr_number, rpyObject.acr.access_cfg, rpyObject.acr.pair_acr_number,
                            rpyObject.acr.rdr_sio, rpyObject.acr.rdr_number, rpyObject.acr.strk_sio, rpyObject.acr.strk_number);
                        SBDebugFormat = SBDebugFormat.AppendFormat("     {0} {1} {2} {3} {4} {5}  ",
                           rpyObject.acr.strike_t_min, rpyObject.acr.strike_t_max, rpyObject.acr.strike_mode,
                           rpyObject.acr.door_sio, rpyObject.acr.door_number, rpyObject.acr.dc_held);
                        SBDebugFormat = SBDebugFormat.AppendFormat("     {0} {1} {2} {3} {4} {5} {6} {7} {8}",
                            rpyObject.acr.rex0_sio, rpyObject.acr.rex0_number, rpyObject.acr.rex1_sio, rpyObject.acr.rex1_number,
                            rpyObject.acr.rex_tzmask[0], rpyObject.acr.rex_tzmask[1],
                            rpyObject.acr.altrdr_sio, rpyObject.acr.altrdr_number, rpyObject.acr.altrdr_spec);
                        SBDebugFormat = SBDebugFormat.AppendFormat("     {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}",
                            rpyObject.acr.cd_format, rpyObject.acr.apb_mode, rpyObject.acr.apb_in, rpyObject.acr.apb_to,
                            rpyObject.acr.spare, rpyObject.acr.actl_flags, rpyObject.acr.offline_mode, rpyObject.acr.default_mode,
                            rpyObject.acr.default_led_mode, rpyObject.acr.pre_alarm, rpyObject.acr.apb_delay, rpyObject.acr.strk_t2,
                            rpyObject.acr.dc_held2);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_ALVL:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("Alvl ConfigRead:  {0} {1} {2} {3}",
                            (enSCPReplyType)SCPDLL.SCPD_REPLY_CFG_ALVL, rpyObject.alvl.lastModified, rpyObject.alvl.scp_number,
                            rpyObject.alvl.alvl_number);

                        // Trailing zero entries among the 64 time-zone slots are trimmed. For
                        // example, tz = 3, 0, 5 followed by zeros prints " 3 0 5".
                        int tzCount = 64;
                        while (0 < tzCount && (rpyObject.alvl.tz[tzCount - 1] == 0))
                            tzCount--;
                        for (int i = 0; i < tzCount; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}", rpyObject.alvl.tz[i]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CFG_TRGR:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("Trigger ConfigRead:  {0} {1} {2} {3} {4} {5} {6} {7}",
                            (enSCPReplyType)SCPDLL.SCPD_REPLY_CFG_TRGR, rpyObject.trgr.lastModified, rpyObject.trgr.scp_number,
                            rpyObject.trgr.trgr_number, rpyObject.trgr.command, rpyObject.trgr.proc_num,
                            rpyObject.trgr.src_type, rpyObject.trgr.src_number);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}",
                           rpyObject.trgr.tran_type, rpyObject.trgr.code_map, rpyObject.trgr.timezone,
                           rpyObject.trgr.trig_var[0], rpyObject.trgr.trig_var[1], rpyObject.trgr.trig_var[2], rpyObject.trgr.trig_var[3],
                           rpyObject.trgr.arg[0], rpyObject.trgr.arg[1], rpyObject.trgr.arg[2], rpyObject.trgr.arg[3]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                // The timezone, holiday and card-database configuration reads are matched on
                // literal reply numbers.
                case 1103: // timezone configuration read
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyTimezone) ConfigRead: {0} {1} {2} {3} {4} {5} ",
                            enSCPReplyType.enSCPReplyTimeZone, rpyObject.tz.lastModified, rpyObject.tz.nScpID,
                            rpyObject.tz.number, rpyObject.tz.mode, rpyObject.tz.intervals);
                        for (int i = 0; i < rpyObject.tz.intervals; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0} {1} {2} ", rpyObject.tz.i[i].i_days, rpyObject.tz.i[i].i_start, rpyObject.tz.i[i].i_end);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case 1104: // holiday configuration read
                    try
                    {
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyHoliday) ConfigRead: {0} {1} {2} {3} {4} {5}{6} {7} {8}",
                            enSCPReplyType.enSCPReplyHoliday, rpyObject.hldy.lastModified, rpyObject.hldy.nScpID,
                            rpyObject.hldy.number, rpyObject.hldy.year, rpyObject.hldy.month, rpyObject.hldy.day,
                            rpyObject.hldy.extend, rpyObject.hldy.type_mask);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case 1105: // card database specification read
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("(SCPReplyAdbs) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                            enSCPReplyType.enSCPReplyAdbs, rpyObject.adbs.lastModified, rpyObject.adbs.nScpID,
                            rpyObject.adbs.nCards, rpyObject.adbs.nAlvl, rpyObject.adbs.nPinDigits,
                            rpyObject.adbs.bIssueCode, rpyObject.adbs.bApbLocation, rpyObject.adbs.bActDate, rpyObject.adbs.bDeactDate);
                        SBDebugFormat = SBDebugFormat.AppendFormat("ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} ",
                            rpyObject.adbs.bVacationDate, rpyObject.adbs.bUpgradeDate, rpyObject.adbs.bUserLevel,
                            rpyObject.adbs.bUseLimit, rpyObject.adbs.bSupportTimedApb, rpyObject.adbs.nTz,
                            rpyObject.adbs.bAssetGroup, rpyObject.adbs.nHostResponseTimeout);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_TRGR128:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        SBDebugFormat = SBDebugFormat.AppendFormat("Trigger128 ConfigRead:  {0} {1} {2} {3} {4} {5} {6} {7}",
                            (enSCPReplyType)SCPDLL.SCPD_REPLY_TRGR128, rpyObject.trgr128.lastModified, rpyObject.trgr128.scp_number,
                            rpyObject.trgr128.trgr_number, rpyObject.trgr128.command, rpyObject.trgr128.proc_num,
                            rpyObject.trgr128.src_type, rpyObject.trgr128.src_number);
                        // The code map is printed as two separate entries, code_map[0] and
                        // code_map[1].
                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}",
                           rpyObject.trgr128.tran_type,
                           rpyObject.trgr128.code_map[0], rpyObject.trgr128.code_map[1],// 8 bytes is unsigned
                           rpyObject.trgr128.timezone,
                           rpyObject.trgr128.trig_var[0], rpyObject.trgr128.trig_var[1], rpyObject.trgr128.trig_var[2], rpyObject.trgr128.trig_var[3],
                           rpyObject.trgr128.arg[0], rpyObject.trgr128.arg[1], rpyObject.trgr128.arg[2], rpyObject.trgr128.arg[3]);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_CONFIG_DIRECT_CARD:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // The PIN character array is turned into a string, and trailing NULs are
                        // trimmed before it is quoted.
                        string pinChars = new string(rpyObject.adbc.pin);
                        SBDebugFormat = SBDebugFormat.AppendFormat("Card ConfigRead: {0:D} 0 SCP:{1} {2:X8} {3} {4} '{5}'",
                           SCPDLL.SCPD_REPLY_CONFIG_DIRECT_CARD, rpyObject.adbc.scp_number, rpyObject.adbc.flags, rpyObject.adbc.card_number,
                           rpyObject.adbc.issue_code, pinChars.TrimEnd('\0'));
                        for (int i = 0; (i < 6); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}", rpyObject.adbc.alvl[i]);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0} {1} {2} {3} {4} {5} ",
                           rpyObject.adbc.apb_loc, rpyObject.adbc.use_count,
                           rpyObject.adbc.act_time, rpyObject.adbc.dact_time,
                           rpyObject.adbc.vac_date, rpyObject.adbc.vac_days);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" {0} {1}",
                           rpyObject.adbc.tmp_date, rpyObject.adbc.tmp_days);
                        SBDebugFormat = SBDebugFormat.Append(" [ ");
                        for (int i = 0; (i < 8); i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}", rpyObject.adbc.user_level[i]);
                        SBDebugFormat = SBDebugFormat.Append(" ] [");
                        // All 64 precedence entries are printed, without trimming zeros.
                        for (int i = 0; i < 64; i++)
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0}", rpyObject.adbc.alvl_prec[i]);
                        SBDebugFormat = SBDebugFormat.AppendFormat(" ] {0}", rpyObject.adbc.asset_group);
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
                case SCPDLL.SCPD_REPLY_MEM_READ:
                    try
                    {
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Type 0 means a raw address read. Any other type names a data structure,
                        // and nBase is then shown as the record number.
                        if (rpyObject.mem_read.nType == 0)
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("Direct Memory read from {0:X8}:",
                               rpyObject.mem_read.nBase);
                        }
                        else
                        {
                            SBDebugFormat = SBDebugFormat.AppendFormat("Direct read of DataStruct-{0}, Record-{1}:",
                               rpyObject.mem_read.nType, rpyObject.mem_read.nBase);
                        }
                        // Sends a line every 16 bytes. At i = 0 the header goes out first, so for
                        // nSize 20 the output is the header, one line of 16 bytes, then one line
                        // of 4.
                        for (int i = 0; i < rpyObject.mem_read.nSize; i++)
                        {
                            if ((i & 0x0F) == 0)
                            {
                                SendDebugMsgToGrid(SBDebugFormat.ToString());
                                SBDebugFormat.Length = 0;
                                SBDebugFormat.Insert(0, "    ....");
                            }
                            SBDebugFormat = SBDebugFormat.AppendFormat(" {0:X2}", rpyObject.mem_read.nData[i] & 0xff);
                        }
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                        SBDebugFormat.Remove(0, SBDebugFormat.Length);
                        // Decodes the same bytes as ASCII and shows the text up to the first NUL.
                        ASCIIEncoding ascii = new ASCIIEncoding();
                        string ascii_string = ascii.GetString(rpyObject.mem_read.nData);
                        int i_term = ascii_string.IndexOf('\0');
                        SBDebugFormat = SBDebugFormat.AppendFormat("    String Version:  {0}", ascii_string.Substring(0, i_term));
                        SendDebugMsgToGrid(SBDebugFormat.ToString());
                    }
                    catch (NullReferenceException)
                    { return valid; }
                    break;
            }
            if (SBDebugFormat.Length == 0 && rpyObject.ReplyType != SCPDLL.SCPD_REPLY_TRAN)
            {
                SBDebugFormat = SBDebugFormat.AppendFormat("** Process reply: {0} : ", (enSCPReplyType)rpyObject.ReplyType);
            }

            return valid;
        }//end Processs reply

        /// <summary>
        /// Change code from wrong value to correct one
        /// </summary>
        /// <param name="scpId"></param>
        /// <param name="sio_number"></param>
        /// <param name="productID"></param>
        /// <param name="serialNumber"></param>
        /// <param name="wrongOemCode"></param>
        /// <param name="previouslyConverted">there is a value in file</param>
        /// <returns>success</returns>
        bool OemCodeConversionSucceeded(short scpId, short? sio_number, short productID, uint serialNumber, short wrongOemCode, out bool previouslyConverted)
        {
            // Checks the license file, sends the authorized new OEM code, records the result and
            // saves the file. It returns false only when no conversion can be attempted: no
            // license file, an expired file, or no licenses left.
            previouslyConverted = false;
            string program = "OEM Code Conversion";
            string logPrefix = program + ": ";

            OemCodeConversionRules oemCodeConversionLicense = null;

            // The license file is looked up beside the executable, at the path set in the
            // constructor.
            if (File.Exists(scpIdList.OemCodeConversionLicenseFilename))
            {
                oemCodeConversionLicense = new OemCodeConversionRules(scpIdList.OemCodeConversionLicenseFilename);
            }
            else
            {
                LogMsg(String.Format("{0}Unable to locate OEM Code Conversion License file {1}"
                    , logPrefix
                    , scpIdList.OemCodeConversionLicenseFilename
                    ));
                return false;
            }

            // Builds a filter expression that matches earlier rows for the same product, serial
            // number and target OEM code.
            string filter = String.Format("ProductID = {0} AND SerialNumber = {1} AND ArgValue = {2}"
                , productID, serialNumber, scpIdList.OemCodeToUse);
            // A matching row counts as a reconversion, which skips the expiry and quota checks and
            // does not use up a license.
            previouslyConverted = oemCodeConversionLicense.Details.Select(filter).Length > 0;

            if (!previouslyConverted)
            {
                // The file is valid for DaysFileValid days after FileGeneratedOn; for example, a
                // 30-day file is refused once those 30 days have passed.
                DateTime fileExpires = oemCodeConversionLicense.FileGeneratedOn.AddDays(oemCodeConversionLicense.DaysFileValid);
                if (DateTime.Now > fileExpires)
                {
                    LogMsg(String.Format("{0}Unable to convert OEM Code - Oem Code Conversion license file {1}, expired {2}"
                        , logPrefix
                        , scpIdList.OemCodeConversionLicenseFilename, fileExpires
                        ));
                    return false;
                }

                // When Converted has reached Permitted (5 of 5, say), no new device may be
                // converted.
                if (oemCodeConversionLicense.Converted >= oemCodeConversionLicense.Permitted)
                {
                    LogMsg(String.Format("{0}Unable to convert OEM Code - no Oem Code Conversion licenses remain. {1}, {2}/{3}"
                        , logPrefix
                        , scpIdList.OemCodeConversionLicenseFilename, oemCodeConversionLicense.Converted, oemCodeConversionLicense.Permitted
                        ));
                    return false;
                }
            }

            var ms = String.Format("productID={0}, serialNumber={1}, (current) wrongOemCode={2}", productID, serialNumber, wrongOemCode);
            LogMsg(logPrefix + ms, true, true);

            // No SIO number means the SCP itself is converted, so the SCP type code and SCP
            // authorization code are used; otherwise the SIO ones.
            short argType = (!sio_number.HasValue) ? ScpIdList.oemScpTypeCode : ScpIdList.oemSioTypeCode;
            long argValue = scpIdList.OemCodeToUse;
            uint cmndAuthCode = (!sio_number.HasValue) ? scpIdList.OemScpCmdAuthCode : scpIdList.OemSioCmdAuthCode;

            string cmndAry = String.Format("argType={0}, argValue (desired OEM Code)={1}, cmndAuthCode={2}", argType, argValue, cmndAuthCode);
            LogMsg(logPrefix + cmndAry, true, true);

            // The authorization code is computed by SCPDLL from the arg type, the target code, the
            // command authorization code, and this device's product id and serial number, so it
            // applies only to that unit.
            uint codeComputed = SCPDLL.scpMakeAuthCode(argType, argValue, cmndAuthCode, productID, serialNumber);

            // The unsigned code is fitted into an int. Values up to Int32.MaxValue pass unchanged;
            // larger ones become int.MaxValue minus the value, computed in long, so 2147483648
            // becomes -1 and 4294967295 becomes -2147483648.
            int codeToSend = (int)((codeComputed <= Int32.MaxValue) ? codeComputed : (int.MaxValue - codeComputed));
            string u = String.Format("authCodeUintFromSCPDLL={0}, authCodeToSend={1}", codeComputed, codeToSend);
            LogMsg(logPrefix + u, true, true);

            int tagNumber = 0;
            // The tag number is returned through an out parameter; only the text result is used
            // here, for the log.
            string outString = SendNewOemCodeDirect(scpId, argType, sio_number, codeToSend, out tagNumber);
            LogMsg(logPrefix + outString, true, true);

            // Only an SCP conversion schedules a reset. It runs as a background task so the reply
            // loop does not block for its two-second wait.
            if (sio_number == null)
            {
                Task.Run(() =>
                {
                    WaitACoupleSecondsThenSendScpReset(scpId, String.Format("OEM Code Conversion from {0} to {1} ", wrongOemCode, scpIdList.OemCodeToUse));
                });
            }

            // The license count goes up only for a first conversion of this product, serial number
            // and code.
            if (!previouslyConverted)
            {
                oemCodeConversionLicense.Converted++;
            }
            else
            {
                LogMsg(logPrefix + "Previously converted, so no license decrement", true, true);
            }

            // A row is added for every attempt, reconversions included, holding the inputs, the
            // computed code and the value actually sent.
            var row = oemCodeConversionLicense.Details.NewRow();
            row["DateStamp"] = DateTime.Now;
            row["ProductID"] = productID;
            row["SerialNumber"] = serialNumber;
            row["PriorOemCode"] = wrongOemCode;
            row["ArgType"] = argType;
            row["ArgValue"] = argValue;
            row["CmndAuthCode"] = cmndAuthCode;
            row["AuthCodeUINT"] = codeComputed;
            row["AuthCodeSent"] = codeToSend;

            oemCodeConversionLicense.Details.Rows.Add(row);

            // Saving writes the new count and row back to the same file; true is returned after
            // the save.
            oemCodeConversionLicense.Save(scpIdList.OemCodeConversionLicenseFilename);
            return true;
        }

        /// <summary>
        /// Runs on a background task from OemCodeConversionSucceeded. Exceptions are logged through
        /// ShowException instead of being lost with the task.
        /// </summary>
        public void WaitACoupleSecondsThenSendScpReset(short scpId, string via)
        {
            try
            {
                // The two-second pause comes before the reset, after the OEM code command has been
                // handed to SCPDLL.
                System.Threading.Thread.Sleep(2000);
                SendScpMemoryReset(scpId, via);
            }
            catch (Exception ex) { ShowException(ex, "WaitACoupleSecondsThenSendScpReset"); }
        }

        /// <summary>
        /// Sends CC_NV_ARG_SET with the desired OEM code and authorization code. It returns a log
        /// line prefixed with the posted tag, or an empty tag when the send failed.
        /// </summary>
        string SendNewOemCodeDirect(short scpId, short nNvArgType, short? sio_number, int nNvAuthCode, out int cmdTagNo)
        {
            // The SIO number is used only for the SIO arg type; otherwise it is 0, and "?? 0"
            // turns a null SIO number into 0.
            var cfg = new CC_NV_ARG_SET()
            { nScpId = scpId, nNvArgType = nNvArgType, nSioNumber = ((nNvArgType == ScpIdList.oemSioTypeCode) ? sio_number : 0) ?? 0, nNvArgValue = scpIdList.OemCodeToUse, nNvAuthCode = nNvAuthCode };

            // The text form with five fields is built only for logging and for the commandTrack
            // record; the command itself is sent as the structure.
            string cmndString = String.Format(ConfigCommandFormattingString(enCfgCmnd.CC_NV_ARG_SET, 5)
                , scpId, nNvArgType, ((nNvArgType == ScpIdList.oemSioTypeCode) ? sio_number : 0) ?? 0, scpIdList.OemCodeToUse, nNvAuthCode);

            string logResult = String.Format("New OEM Code sent SCP-{0}{1}: {2}"
                , scpId, ((nNvArgType == ScpIdList.oemSioTypeCode) ? String.Format(" SIO-{0}", sio_number) : ""), cmndString);

            int? tagNumber = null;
            SCPConfig cf = new SCPConfig();
            // The structured command goes through SCPConfig.scpCfgCmndEx instead of the text
            // command path.
            bool cmndResult = cf.scpCfgCmndEx((short)enCfgCmnd.CC_NV_ARG_SET, cfg);
            if (cmndResult)
            {
                // The tag is read only after a successful post, so a failed send is never tracked.
                tagNumber = SCPDLL.scpGetTagLastPosted(scpId);
            }
            if (tagNumber.HasValue)
                commandTrack.Add(scpId, tagNumber.Value, cfg.ToString(), logResult);

            logResult = "TagLastPosted: " + tagNumber.ToString() + " " + logResult;


            // Callers get 0 when no tag was posted.
            cmdTagNo = (tagNumber.HasValue ? tagNumber.Value : 0);
            return logResult;
        }

        /// <summary>
        /// Sends CC_MEM_RESET with the SCP id as its single argument, logging the reason passed in
        /// via.
        /// </summary>
        void SendScpMemoryReset(short scpId, string via)
        {
            string resetQueryString = String.Format(ConfigCommandFormattingString(enCfgCmnd.CC_MEM_RESET, 1), scpId);

            SendConfigCommand(resetQueryString, String.Format("Memory Reset Sent to SCP-{0} via {1}: {2}", scpId, via, resetQueryString));

        }

        /// <summary>
        /// Untracked send: SCP id 0 and tracking off, so no tag is read and the result is always
        /// null.
        /// </summary>
        int? SendConfigCommand(string configCommand, string logMessage)
        {
            return SendAndTrackConfigCommand(0, configCommand, logMessage, false);
        }

        /// <summary>
        /// Sends a text command through SCPDLL. When tracking is on, it records the last posted tag
        /// for scpId in commandTrack and returns that tag.
        /// </summary>
        public int? SendAndTrackConfigCommand(short scpId, string configCommand, string logMessage, bool tracking = true, bool skipLogFile = false)
        {
            bool result = true;
            int? tagNumber = null;

            // Text starting with '#' is not sent at all; result stays true, so the log message is
            // still written and null is returned. The command must not be empty, because
            // Substring(0, 1) needs one character.
            if (configCommand.Substring(0, 1) != "#")
                // use '#' preceding a query command to prevent disk overuse while debugging query messages.
            {
                result = SCPDLL.scpConfigCommand(configCommand);

                // The tag is read right after the post, so it belongs to this command only if
                // nothing else posted to the same SCP in between.
                if (tracking)
                {
                    tagNumber = SCPDLL.scpGetTagLastPosted(scpId);
                    commandTrack.Add(scpId, tagNumber.Value, configCommand, logMessage);
                }
            }

            // A rejected command is always logged. An accepted one logs logMessage unless it is
            // null or skipLogFile is set.
            if (!result)
            {
                LogMsg(String.Format("Bad Command: {0}", configCommand));
            }
            else
            {
                if (logMessage != null && !skipLogFile)
                {
                    LogMsg(logMessage);
                }
            }
            return tagNumber;
        }

        /// <summary>
        /// Blocks the calling thread, polling commandTrack every checkFreqMs until the tag is acked
        /// or NAKed or timeoutMinutes have passed. A timeout or a NAK throws an Exception with
        /// logPrefix in its message.
        /// </summary>
        public void WaitForACK(short scpId, int cmdTagNo, int timeoutMinutes, int checkFreqMs, string logPrefix)
        {
            bool? ack;
            bool timedOut = false;
            DateTime timeoutAt = DateTime.Now.AddMinutes(timeoutMinutes);

            LogMsg(String.Format("{0}Waiting for ACK of Command Tag No. {1} on SCP-{2}", logPrefix, cmdTagNo, scpId));

            // The first poll happens only after one full sleep.
            do
            {
                Thread.Sleep(checkFreqMs);

                // A null answer means no delivery status has arrived yet for this tag.
                ack = commandTrack.Ack(scpId, cmdTagNo);

                timedOut = (DateTime.Now > timeoutAt);

            } while (!ack.HasValue && !timedOut);

            // The timeout is checked before the ack value.
            if (timedOut)
            {
                throw new Exception(String.Format("{0}Timeout waiting {1} minute{2} for ACK of Command Tag No. {3} on SCP-{4}"
                    , logPrefix, timeoutMinutes, (timeoutMinutes == 1) ? "" : "s", cmdTagNo, scpId));
            }
            else if (ack.Value == false)
            {
                // A recorded NAK (false) throws at once instead of waiting further.
                throw new Exception(String.Format("{0}NAK returned for Command Tag No. {1} on SCP-{2}"
                    , logPrefix, cmdTagNo, scpId));
            }

            LogMsg(String.Format("{0}Received ACK of Command Tag No. {1} on SCP-{2}"
                , logPrefix, cmdTagNo, scpId));
        }


        /// <summary>
        /// Builds a format string of the command number followed by numbered slots; for example, a
        /// command with 3 parameters gives "&lt;number&gt; {0} {1} {2}".
        /// </summary>
        string ConfigCommandFormattingString(enCfgCmnd command, byte paramCount)
        {
            string s = Convert.ToString((short)command);
            for (int i = 0; i < paramCount; i++)
                s += " {" + Convert.ToString(i) + "}";
            return s;
        }


        //---------------------------------------------------------------------------
        // Function: DoWork
        // Service method.
        //---------------------------------------------------------------------------

        public void DoWork()
        {
            // Main service loop: each pass may probe the reply size, runs the shutdown countdown
            // after StartLinux, then drains replies through DoGetMessage. It returns only after
            // RequestStop.
            bool FirstTime = true;

            while (!_isStopRequested)
            {
                // The size defaults to 3072 and is replaced by the library's value when
                // GetScpReplySize exists.
                int nReplySize = 3072;
                if (FirstTime)
                {
                    try
                    {
                        // FirstTime is cleared only when the call throws
                        // EntryPointNotFoundException, so with a library that has the entry point,
                        // the size is fetched on every pass.
                        nReplySize = SCPDLL.GetScpReplySize();
                    }
                    catch (EntryPointNotFoundException Ex)
                    {
                        StringBuilder SB = new StringBuilder();
                        SB = SB.AppendFormat("GetScpReplySize not found in DLL.  Using default 1024. {0}", Ex.Message);
                        SCPDLL.scpDebug(5, SB.ToString());
                        SendDebugMsgToGrid(SB.ToString());
                        nReplySize = 3072;
                        FirstTime = false;
                    }
                }

                // After a successful StartLinux, the countdown runs one step per loop pass, not
                // per unit of time.
                if (_isWindowsShutdownRequested)
                {
                    // The reset command is sent once, on the pass when the countdown still holds
                    // its starting value of 100.
                    if (_WindowsCountDown == 100)
                    {
                        SCPDLL.scpConfigCommand("208 1234 "); //reset the windows machine
                    }
                    if (_WindowsCountDown > 0)
                    {
                        _WindowsCountDown--;
                    } //if the machine doesn't shut down.
                    else
                    {
                        // When the countdown reaches zero, commands switch to LinuxSock and the
                        // countdown stops.
                        _isLinuxTestMode = true;
                        _isWindowsShutdownRequested = false;
                    }
                }
                DoGetMessage();

            }
        }
        /// <summary>
        /// Drains every reply SCPDLL has ready, serves a pending check request, reports timing
        /// every 1000 calls, then sleeps 5 ms so the caller's loop does not spin.
        /// </summary>
        public void DoGetMessage()
        {
            StringBuilder MsgBuilder = new StringBuilder();
            int ReplyCount = 0;

            // Set to false at the top of each pass and back to true only when a real reply was
            // handled, so the loop ends at the first empty or idle fetch.
            bool bMessages = true; //means that DLL has message to offer us
            SCPReplyMessage rpyObj = null;
            bool bTestStatus;

            try
            {
                // The stopwatch runs only during draining and accumulates across calls until the
                // tick report resets it.
                stopWatch.Start();

                while (bMessages)
                {
                    bMessages = false;

                    // Checked on each pass so RequestStop ends a long drain between replies.
                    if (_isStopRequested)
                        break;

                    // A fresh reply object with a 3072-byte buffer is built for every fetch.
                    rpyObj = new SCPReplyMessage();
                    rpyObj.ReplyBuffer = default(SCPReply);
                    rpyObj.ReplyBuffer.rpyBuffer = new byte[3072];

                    // A reply type of 0 is idle, so it ends the drain just like a failed fetch.
                    if (rpyObj.GetMessage() && (rpyObj.ReplyType > 0))
                    {
                        // Command-delivery replies also show their tag number in the trace line.
                        if (rpyObj.cmnd_sts == null)
                        {
                            SendDebugMsgToGrid(String.Format("rpyObj.ReplyType = {0}", rpyObj.ReplyType.ToString()));
                        }
                        else
                        {
                            SendDebugMsgToGrid(String.Format("rpyObj.ReplyType = {0} and TagNo = {1}", rpyObj.ReplyType.ToString(), rpyObj.cmnd_sts.sequence_number));
                        }

                        // A false result (every non-transaction reply, or one that hit a
                        // NullReferenceException) only refills MsgBuilder here.
                        bTestStatus = ProcessReply(rpyObj);
                        if (!bTestStatus) // processing failure: debug
                        {
                            MsgBuilder = MsgBuilder.Remove(0, MsgBuilder.Length);
                            MsgBuilder = MsgBuilder.AppendFormat("Reply Type: {0}, SCPID: {1}  ", (enSCPReplyType)rpyObj.ReplyType, rpyObj.SCPId);
                        }
                        bMessages = true;
                        ReplyCount++;
                    }
                }
            }
            catch (Exception Ex)
            {
                SendDebugMsgToGrid(String.Format("Fatal Error: {0} ", Ex.Message));
            }
            // Any exception in the drain is reported as a fatal error line, and the method goes on
            // to the check, tick and sleep steps.
            stopWatch.Stop();

            // The check uses the SCP id of the last reply object built in the drain loop. Its
            // results go to both the SCPDLL debug log and the grid.
            if (_isCheckSCPRequested)
            {
                short scpid = CheckAttachedSCP((short)rpyObj.SCPId);
                short scpOnline = CheckOnlineSCP((short)rpyObj.SCPId);
                int scpDriverState = GetSCPDriverState((short)rpyObj.SCPId);
                int scpTagLastPosted = GetSCPTagLastPosted((short)rpyObj.SCPId);
                int scpTagLastSent = GetSCPTagLastSent((short)rpyObj.SCPId);
                int scpPostError = GetSCPPostError();

                MsgBuilder = MsgBuilder.Remove(0, MsgBuilder.Length);
                MsgBuilder = MsgBuilder.AppendFormat("SCP : {0}, Attached:  {1}, Online:{2}, Driver State = {3}  ", rpyObj.SCPId, scpid, scpOnline, scpDriverState);
                MsgBuilder = MsgBuilder.AppendFormat(" LastTagPosted:{0}, LastTagSent:  {1}, PostError:{2} ", scpTagLastPosted, scpTagLastSent, scpPostError);
                SCPDLL.scpDebug(5, MsgBuilder.ToString());
                SendDebugMsgToGrid(MsgBuilder.ToString());
                _isCheckSCPRequested = false;
            }

            // increment our Tick counter
            tickctr++;

            // raise tick event every 1000 times through
            if (tickctr == 1000)
            {
                // Reports the milliseconds spent draining over the last 1000 calls, then resets
                // both the stopwatch and the counter.
                _delegateMarshaller.Invoke(new Action<ReportingEventArgs>(OnTickCount), new ReportingEventArgs(stopWatch.ElapsedMilliseconds));
                stopWatch.Reset();
                tickctr = 0;
            }
            // The 5 ms pause bounds how fast DoWork polls the library when no replies are waiting.
            System.Threading.Thread.Sleep(5);
        }

        //---------------------------------------------------------------------------
        // Function: g_nakReason
        // Converts nak reasons to a text string.
        //
        // Arguments
        // nNakCode  - 
        //
        // Return Values
        // Returns the string response.
        //---------------------------------------------------------------------------
        private string g_nakReason(int nNakCode)
        {
            // Known reason codes map to short text; any other code shows as "NAK_d reason:<code>".
            StringBuilder SBDebugFormat = new StringBuilder();

            switch (nNakCode)
            {
                case SCPDLL.NAKC_HdrErr: SBDebugFormat = SBDebugFormat.Append("invalid header"); break;
                case SCPDLL.NAKC_CfgErr: SBDebugFormat = SBDebugFormat.Append("invalid command type"); break;
                case SCPDLL.NAKC_ReqErr: SBDebugFormat = SBDebugFormat.Append("invalid command extension"); break;
                case SCPDLL.NAKC_LenErr: SBDebugFormat = SBDebugFormat.Append("invalid spec block or record size"); break;
                case SCPDLL.NAKC_DatErr: SBDebugFormat = SBDebugFormat.Append("invalid data"); break;
                case SCPDLL.NAKC_Locked: SBDebugFormat = SBDebugFormat.Append("command requires LOG-ON"); break;
                case SCPDLL.NAKC_StdbyError: SBDebugFormat = SBDebugFormat.Append("not accepted on STANDBY channel"); break;
                default: SBDebugFormat = SBDebugFormat.AppendFormat("NAK_d reason:{0}", nNakCode); break;
            }

            return SBDebugFormat.ToString();
        }

        /// <summary>
        /// Returns a builder, not a string, so callers insert it straight into a format call.
        /// Unknown codes read "Fail &lt;code&gt;".
        /// </summary>
        private StringBuilder CommFailReason(int reason)
        {
            StringBuilder sb = new StringBuilder();

            switch (reason)
            {
                case (int)(enSCPCommErr.COMM_ERR_NONE): sb = sb.Append("No error"); break;
                case (int)(enSCPCommErr.COMM_ERR_TIMEOUT): sb = sb.Append("Timeout"); break;
                case (int)(enSCPCommErr.COMM_ERR_BIG): sb = sb.Append("Reply too long"); break;
                case (int)(enSCPCommErr.COMM_ERR_SMAL): sb = sb.Append("Command too tong"); break;
                case (int)(enSCPCommErr.COMM_ERR_CRC): sb = sb.Append("CRC Error"); break;
                case (int)(enSCPCommErr.COMM_ERR_SEQ): sb = sb.Append("Sequence mumber"); break;
                case (int)(enSCPCommErr.COMM_DETACHED): sb = sb.Append("Detached"); break;
                case (int)(enSCPCommErr.COMM_DELETED): sb = sb.Append("Deleted"); break;
                case (int)(enSCPCommErr.COMM_ERR_SSL): sb = sb.Append("Cipher Error"); break;
                default: sb = sb.AppendFormat("Fail {0}", reason); break;
            }

            return sb;
        }

        //---------------------------------------------------------------------------
        // Function: get_int_be
        // move from network to host and return it
        //---------------------------------------------------------------------------
        private UInt16 get_int_be(byte pData, byte pData1)
        {
            // Big-endian pair: the first byte is the high byte, so 0x12 and 0x34 give 0x1234.
            return ((UInt16)(((pData << 8) + pData1) & 0xffff));
        }

        //---------------------------------------------------------------------------
        // Function: get_int_le
        // move from intel little endian to host and advance pData
        // Return Values UInt16
        //---------------------------------------------------------------------------
        private UInt16 get_int_le(byte pData, byte pData1)
        {
            // Little-endian pair: the second byte is the high byte, so 0x12 and 0x34 give 0x3412.
            return ((UInt16)(((pData1 << 8) + pData) & 0xffff));
        }
        /// <summary>
        /// Converts seconds from the Unix epoch, taken as local time, into a DateTime. No time-zone
        /// shift is applied here; FormatTransaction and ProcessReply pass values already converted
        /// by GetScpLocalTime.
        /// </summary>
        public DateTime MyLongToDTS(long e_sec)
        {
            DateTime dts = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // One second is 10,000,000 ticks, so e_sec 86400 lands exactly one day after the
            // epoch.
            long newLong = e_sec * 10000000 + dts.Ticks;
            return new DateTime(newLong, DateTimeKind.Local);
        }

        //---------------------------------------------------------------------------
        // Function: CheckAttachedSCP
        //---------------------------------------------------------------------------
        private Int16 CheckAttachedSCP(Int16 ScpId)
        {
            // These wrappers pass straight through to SCPDLL, for the status line that
            // DoGetMessage builds on request.
            return SCPDLL.scpCheckAttached(ScpId);
        }

        //---------------------------------------------------------------------------
        // Function: CheckOnlineSCP
        //---------------------------------------------------------------------------
        private Int16 CheckOnlineSCP(Int16 ScpId)
        {
            return SCPDLL.scpCheckOnline(ScpId);
        }

        //---------------------------------------------------------------------------
        // Function: GetSCPDriverState
        //---------------------------------------------------------------------------
        private int GetSCPDriverState(Int16 ScpId)
        {
            return SCPDLL.scpGetDriverState(ScpId);
        }

        //---------------------------------------------------------------------------
        // Function: GetSCPTagLastPosted
        //---------------------------------------------------------------------------
        private int GetSCPTagLastPosted(Int16 ScpId)
        {
            return SCPDLL.scpGetTagLastPosted(ScpId);
        }

        //---------------------------------------------------------------------------
        // Function: GetSCPTagLastSent
        //---------------------------------------------------------------------------
        private int GetSCPTagLastSent(Int16 ScpId)
        {
            return SCPDLL.scpGetTagLastSent(ScpId);
        }

        //---------------------------------------------------------------------------
        // Function: GetSCPPostError
        //---------------------------------------------------------------------------
        private int GetSCPPostError()
        {
            return SCPDLL.scpGetPostError();
        }

        //--------------------------Event Handlers---------------------------------

        //These are the event handlers and pump these events out of this class
        //and back to the UI classes that subscribe to the SCPD events and pass
        //them into this class.
        //--------------------------------------------------------------------------

        public void SendDebugMsgToGrid(string msg)
        {
            // Every text line goes through OnSCPMessage on the marshaler, so it is dropped while
            // _isReportingOn is false.
            _delegateMarshaller.Invoke(new Action<ServiceSCPEventArgs>(OnSCPMessage), new ServiceSCPEventArgs(msg));
        }

        //--------------------------Event Handlers----------------------------------
        //---------------------------------------------------------------------------
        // Function: SendSCPConfigCommand
        // Send config command
        //
        //---------------------------------------------------------------------------
        public bool SendSCPConfigCommand(string configCommand)
        {
            // In Windows mode the command goes to SCPDLL and exceptions are swallowed, returning
            // false. In Linux test mode it goes to LinuxSock, and any positive return counts as
            // success.
            bool result = false;
            if (!_isLinuxTestMode)
            {
                try
                {
                    result = SCPDLL.scpConfigCommand(configCommand);
                    if (!result)
                    {
                        SendDebugMsgToGrid(String.Format("Bad Command: {0}", configCommand));
                    }
                }
                catch (Exception) { }
            }
            else
            {
                // A return of zero or less from the socket is treated as a rejected command and
                // logged.
                int retval = LinuxSock.SendCommandString(configCommand);
                if (retval > 0)
                {
                    result = true;
                }
                else
                {
                    SendDebugMsgToGrid(String.Format("Bad Command: {0}", configCommand));
                }
            }
            return result;
        }
        public bool SendSCPConfigCommand(int CommandNo)
        {
            // Numbered form: Windows mode sends through SCPConfig; Linux test mode sends the
            // number over the socket and logs nothing on failure.
            bool result = false;
            if (!_isLinuxTestMode)
            {
                result = SendSCPCfgCommandEx(CommandNo);
            }
            else
            {
                int retval = LinuxSock.SendCmnd(CommandNo);
                if (retval > 0)
                {
                    result = true;
                }
            }
            return result;
        }
        public bool SendSCPCfgCommandEx(int CommandNo)
        {
            // A new SCPConfig is created for each call; the number is narrowed to short for
            // scpCfgCmndEx.
            SCPConfig cf = new SCPConfig();
            return cf.scpCfgCmndEx((short)CommandNo);
        }
        //---------------------------------------------------------------------------
        // Function: Automatic query execution
        // Send query/command at timed intervals
        //
        //---------------------------------------------------------------------------
        public bool DoAutoCommand { get { return _DoAutoCommand; } }
        /// <summary>
        /// Sends the command once at once, then again on every timer tick, each Interval
        /// milliseconds apart, until StopAutoCommand.
        /// </summary>
        public void StartAutoCommand(string CommandString, double Interval)
        {
            _AutoCommand = CommandString;
            tmrAutoExec.Interval = Interval;
            _DoAutoCommand = true;
            SendDebugMsgToGrid("Executing Autocommand: " + _AutoCommand);
            // The first send happens before the timer starts, so the first repeat comes one full
            // interval later.
            SCPDLL.scpConfigCommand(_AutoCommand);
            tmrAutoExec.Start();
        }

        public void StopAutoCommand()
        {
            // Stopping the timer is what ends the repeats; the Elapsed handler does not check
            // _DoAutoCommand.
            tmrAutoExec.Stop();
            _DoAutoCommand = false;
        }
        //---------------------------------------------------------------------------
        // Function: Request Stop
        // Set's a flag to break out of our DoWork loop, thereby ending the program
        //
        //---------------------------------------------------------------------------
        public void RequestStop()
        {
            // The loops in DoWork and DoGetMessage exit at their next check of _isStopRequested.
            _isStopRequested = true;
            _DoAutoCommand = false;
        }
        //---------------------------------------------------------------------------
        // Function: Reporting Mode
        // Send single or multiple reports, "MP Status" for marking progress, etc.
        //
        //---------------------------------------------------------------------------
        public void SetReportingMode(bool flag)
        {
            // Stores the flag that OnSCPMessage checks, then tells subscribers.
            ReportingEventArgs e = new ReportingEventArgs(flag);
            _isReportingOn = flag;
            if (ReportingStatusChanged != null)
            {
                ReportingStatusChanged(this, e);
            }
        }
        //---------------------------------------------------------------------------
        // Function: Increment Progress bar
        // Send increment one pixel to progress bar
        //---------------------------------------------------------------------------
        public void BumpProgressBar()
        {
            // Raised through the marshaler from FormatTransaction on every 100th hex-load address.
            EventArgs e = new EventArgs();
            if (IncrementProgressBar != null)
            {
                IncrementProgressBar(this, e);
            }
        }
        //---------------------------------------------------------------------------
        // Function: Show/Hide Progress bar
        // Send to main form with show or hide message
        //---------------------------------------------------------------------------
        public void InitProgressBar(ReportingEventArgs Show)
        {
            // Shows the bar at the start of an SIO download and hides it at its end and on every
            // host comm change.
            if (ShowProgressBar != null)
            {
                ShowProgressBar(this, Show);
            }
        }

        public void RequestCheckSCP()
        {
            // The check runs once after the next drain in DoGetMessage, which then clears the
            // flag.
            _isCheckSCPRequested = true;
        }
        //---------------------------------------------------------------------------
        // Function: Command Tag status
        // Send to main form with Command Tag status
        //---------------------------------------------------------------------------
        protected virtual void OnCommandTag(CommandStatusEventArgs e)
        {
            if (CommandTag != null)
            {
                CommandTag(this, e);
            }
        }


        //---------------------------------------------------------------------------
        // Function: SCPMesaageEventArgs
        // Send to main form
        //---------------------------------------------------------------------------
        protected virtual void OnSCPMessage(ServiceSCPEventArgs e)
        {
            // Both a subscriber and reporting mode are needed; otherwise the message is silently
            // dropped.
            if (NewMessage != null && _isReportingOn)
            {
                NewMessage(this, e);
            }
        }
        //---------------------------------------------------------------------------
        // Function: ChangeTitleEventArgs
        // Send to main form
        //---------------------------------------------------------------------------
        protected virtual void OnChangeTitle(ServiceSCPEventArgs e)
        {
            if (changeTitle != null)
            {
                changeTitle(this, e);
            }
        }
        protected virtual void OnChangeScpId(ServiceSCPEventArgs e)
        {
            if (changeScpId != null)
            {
                changeScpId(this, e);
            }
        }

        protected virtual void OnTickCount(ReportingEventArgs e)
        {
            if (TickCount != null)
            {
                TickCount(this, e);
            }
        }

        //---------------------------------------------------------------------------
        // Function: NAK Message forwarder
        // Send to main form with NAK info
        //---------------------------------------------------------------------------
        protected virtual void OnNAKMessage(ServiceSCPEventArgs e)
        {
            if (NAKMessage != null)
            {
                NAKMessage(this, e);
            }
        }
        protected virtual void OnSIOCommOffline(EventArgs e)
        {
            if (SIOCommOffline != null)
            {
                SIOCommOffline(this, e);
            }
        }
        protected virtual void OnSCPCommStatus(CommStatusEventArgs e)
        {
            if (CommStatusChanged != null)
            {
                CommStatusChanged(this, e);
            }
        }
        //------------------------Main body--------------------------------

        /// <summary>
        /// The constructor MUST instantiate the DelegateMarshaller.  We pass this
        /// into the library for use by SCPD.  This class uses the _delegateMarshaller
        /// via DelegateMarshaller.Invoke to receive events in the main UI thread.  Those
        /// events are translated into SCPD-specific .net events and get sent up to main via
        /// those .net events.
        /// </summary>
        public ServiceSCP()
        {
            // Created before anything else, because every reply path invokes its handlers through
            // this marshaler.
            _delegateMarshaller = DelegateMarshaler.Create();

            _isStopRequested = false;
            _isCheckSCPRequested = false;
            _isLinuxTestMode = false;
            _isReportingOn = true;
            _isWindowsShutdownRequested = false;
            _WindowsCountDown = 0;
            _isSIODownInProgress = false;
            TimeSinceSIOReport = DateTime.Now;
            _DoAutoCommand = false;
            // The timer is only set up here; StartAutoCommand starts it.
            tmrAutoExec = new System.Timers.Timer();
            tmrAutoExec.Interval = 1000;
            tmrAutoExec.Elapsed += new ElapsedEventHandler(tmrAutoExec_Elapsed);

            // Both data locations are derived from the executable's own path.
            string exePathname = Application.ExecutablePath;

            string exeBasename = Path.GetFileNameWithoutExtension(exePathname);
            string exeFolder = Path.GetDirectoryName(exePathname);

            // DataPath is a folder next to the executable that carries the executable's name
            // without its extension.
            scpIdList.DataPath = Path.Combine(exeFolder, exeBasename);
            scpIdList.OemCodeConversionLicenseFilename = Path.Combine(exeFolder, ScpIdList.oemCodeConversionLicenseFilename);

            // see ScpidList.cs for a complete list of valid OEM Codes.
            // 338 = Oem Code to indicate unknown or unofficial product use.
            // 339 = Oem Code to indicate that OemApps will convert the SCP/hostComm devices to 11264 via Application logic.
            //       2018_10_01 - We advise against using 339 on any SCP, any single SIO, or on any SC to be paired with Model C Readers.
            //       2018_10_01 #New: 11264 = Oem Code intended for a single partner's use only.  Currently contingent on Application logic.
            //       This application, however will prevent you from trying to operate MercuryCom with 339, and any other un-supportable combination.
            if ((OEMCodeUtility.Properties.Settings.Default.AlternateOemCode == 338) ||
                (OEMCodeUtility.Properties.Settings.Default.AlternateOemCode == 339))
            {
                // The setting is used only when it holds one of the two values allowed here; any
                // other value falls back to 11264.
                scpIdList.OemCodeToUse = OEMCodeUtility.Properties.Settings.Default.AlternateOemCode;
            }
            else
            {
                scpIdList.OemCodeToUse = 11264;
            }
        }

        //----------Events to the main UI thread------------------------------
        //----------Events to the main UI thread------------------------------

        public bool StartLinux()
        {
            // Connects LinuxSock to the configured server. On success the Linux switch is not made
            // at once but after DoWork's countdown.
            bool result = false;
            LinuxSock = new LinuxTest();
            string ServerName = OEMCodeUtility.Properties.Settings.Default.LinuxServerName;

            // An empty server name stops with a message box and returns false, leaving the
            // countdown unset.
            if (ServerName.Length != 0)
            {
                result = LinuxSock.ConnectToServer(ServerName);
            }
            else
            {
                MessageBox.Show(String.Format("No Linux Server Configured. \nYou must set server name in Properties Dialog"),
                                    "Linux Test Mode", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            if (result)
            {
                _isWindowsShutdownRequested = true;
                _WindowsCountDown = 100; // wait up to 10 seconds for the SCP to reply before we assume its dead
            }
            return result;
        }

        public bool StopLinux()
        {
            bool result = false;
            // Needs a LinuxSock from StartLinux. Linux mode is cleared whatever Shutdown returns.
            result = LinuxSock.Shutdown();
            _isLinuxTestMode = false;

            return result;
        }


        /// <summary>
        /// Runs on a timer thread; it logs and resends the same command each time without checking
        /// the result of scpConfigCommand.
        /// </summary>
        private void tmrAutoExec_Elapsed(Object sender, ElapsedEventArgs e)
        {
            SendDebugMsgToGrid("Executing Autocommand: " + _AutoCommand);
            SCPDLL.scpConfigCommand(_AutoCommand);
        }


    }

}
