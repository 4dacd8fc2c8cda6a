// Stand-in for the Mercury SCP driver .NET wrapper (Mercury.ScpdNet.Wrapper) over scpd_net.dll: the driver and its
// controllers are simulated (ScpdSimulator.cs). Written from the callers in 003_MercuryControllerUtility and 005_MercuryCim only;
// the vendor's assembly of the same name replaces this one on Windows. Constant values come from the callers' comments and literals.
using System;

namespace Mercury.ScpdNet.Wrapper
{
    public static class SCPDLL
    {
        // reply types (SCPReplyMessage.ReplyType)
        public const int SCPD_REPLY_ACK = 1;
        public const int SCPD_REPLY_COMM = 2;
        public const int SCPD_REPLY_NAK = 3;
        public const int SCPD_REPLY_ID = 4;
        public const int SCPD_REPLY_UTAG = 5;
        public const int SCPD_REPLY_TRAN_STS = 6;
        public const int SCPD_REPLY_TRAN = 7;
        public const int SCPD_REPLY_SR_MSP1_DRVR = 8;
        public const int SCPD_REPLY_SR_SIO = 9;
        public const int SCPD_REPLY_SR_MP = 10;
        public const int SCPD_REPLY_SR_CP = 11;
        public const int SCPD_REPLY_SR_ACR = 12;
        public const int SCPD_REPLY_SR_TZ = 13;
        public const int SCPD_REPLY_SR_TV = 14;
        public const int SCPD_REPLY_CMND_STS = 15;
        public const int SCPD_REPLY_SR_MPG = 16;
        public const int SCPD_REPLY_SR_AREA = 17;
        public const int SCPD_REPLY_CONFIG_STS_DUAL_PRT = 18;
        public const int SCPD_REPLY_CFG_ADB_BIO = 19;
        public const int SCPD_REPLY_STR_STATUS = 20;
        public const int SCPD_REPLY_SR_IPS = 21;
        public const int SCPD_REPLY_SR_IPS_PTS = 22;
        public const int SCPD_REPLY_CFG_MP = 113;
        public const int SCPD_REPLY_CFG_CP = 114;
        public const int SCPD_REPLY_CFG_ACR = 115;
        public const int SCPD_REPLY_CFG_ALVL = 116;
        public const int SCPD_REPLY_CFG_TRGR = 117;
        public const int SCPD_REPLY_SIO_CONFIG = 601;
        public const int SCPD_REPLY_TRGR128 = 1117;
        public const int SCPD_REPLY_MEM_READ = 1851;
        public const int SCPD_REPLY_CONFIG_DIRECT_CARD = 5304;

        public const int COMM_OFFLINE = 1;
        public const int COMM_ONLINE = 2;
        public const int SEQ_STS_OK = 1;
        public const int SEQ_STS_NAK = 2;

        public const int NAKC_HdrErr = 0;
        public const int NAKC_CfgErr = 1;
        public const int NAKC_ReqErr = 2;
        public const int NAKC_LenErr = 3;
        public const int NAKC_DatErr = 4;
        public const int NAKC_Locked = 5;
        public const int NAKC_StdbyError = 6;

        // transaction sources
        public const int TRAN_SRC_SCP_DIAG = 0;
        public const int TRAN_SRC_SCP = 1;
        public const int TRAN_SRC_SCP_LM = 2;
        public const int TRAN_SRC_SIO_DIAG = 3;
        public const int TRAN_SRC_SIO = 4;
        public const int TRAN_SRC_SIO_CT = 5;
        public const int TRAN_SRC_SIO_PWR = 6;
        public const int TRAN_SRC_MP = 7;
        public const int TRAN_SRC_RELAY = 8;
        public const int TRAN_SRC_ACR = 9;
        public const int TRAN_SRC_ACR_RT = 10;
        public const int TRAN_SRC_ACR_DS = 11;
        public const int TRAN_SRC_ACR_BS = 12;
        public const int TRAN_SRC_ACR_RX0 = 13;
        public const int TRAN_SRC_ACR_RX1 = 14;
        public const int TRAN_SRC_TZ = 15;
        public const int TRAN_SRC_PR = 16;
        public const int TRAN_SRC_TRIGR = 17;
        public const int TRAN_SRC_TVAR = 18;
        public const int TRAN_SRC_MPG = 19;
        public const int TRAN_SRC_AREA = 20;
        public const int TRAN_SRC_SIO_ALT_RT = 21;
        public const int TRAN_SRC_IPS = 22;

        // transaction types
        public const int TRAN_TYPE_SYS = 0x01;
        public const int TRAN_TYPE_S_COMM = 0x02;
        public const int TRAN_TYPE_C_BIN = 0x03;
        public const int TRAN_TYPE_C_BCD = 0x04;
        public const int TRAN_TYPE_C_FULL = 0x05;
        public const int TRAN_TYPE_C_ID = 0x06;
        public const int TRAN_TYPE_COS = 0x07;
        public const int TRAN_TYPE_REX = 0x08;
        public const int TRAN_TYPE_DOOR = 0x09;
        public const int TRAN_TYPE_PR = 0x0A;
        public const int TRAN_TYPE_USRCMND = 0x0B;
        public const int TRAN_TYPE_ACT = 0x0C;
        public const int TRAN_TYPE_ACR = 0x0D;
        public const int TRAN_TYPE_MPG = 0x0E;
        public const int TRAN_TYPE_AREA = 0x0F;
        public const int TRAN_TYPE_ASSET = 0x10;
        public const int TRAN_TYPE_BIO1 = 0x11;
        public const int TRAN_TYPE_USRCMNDX = 0x12;
        public const int TRAN_TYPE_USELIMIT = 0x13;
        public const int TRAN_TYPE_MPG8 = 0x14;
        public const int TRAN_TYPE_C_FULL_DBL = 0x15;
        public const int TRAN_TYPE_C_ID_DBL = 0x16;
        public const int TRAN_TYPE_MPG_IPS = 0x17;
        public const int TRAN_TYPE_I64_1 = 0x18;
        public const int TRAN_TYPE_I64_2 = 0x19;
        public const int TRAN_TYPE_I64_3 = 0x1a;
        public const int TRAN_TYPE_I64_4 = 0x1b;
        public const int TRAN_TYPE_I64_5 = 0x1c;
        public const int TRAN_TYPE_I64_6 = 0x1d;
        public const int TRAN_TYPE_I64_7 = 0x1e;
        public const int TRAN_TYPE_I64_8 = 0x1f;
        public const int TRAN_TYPE_ASSET_I64 = 0x20;
        public const int TRAN_TYPE_BIO1_I64 = 0x21;
        public const int TRAN_TYPE_UC1 = 0x22;
        public const int TRAN_TYPE_UC2 = 0x23;
        public const int TRAN_TYPE_UC3 = 0x24;
        public const int TRAN_TYPE_C_FULL_I64 = 0x25;
        public const int TRAN_TYPE_C_ID_I64 = 0x26;
        public const int TRAN_TYPE_I64_BIO2 = 0x27;
        public const int TRAN_TYPE_I64_BIO3 = 0x28;
        public const int TRAN_TYPE_AREA_TEAM = 0x29;
        public const int TRAN_TYPE_TAMPER = 0x2a;
        public const int TRAN_TYPE_KRXOVR = 0x2b;
        public const int TRAN_TYPE_SPACE = 0x2c;
        public const int TRAN_TYPE_POINT = 0x2d;
        public const int TRAN_TYPE_I64_2_IC32 = 0x2e;
        public const int TRAN_TYPE_I64_3_IC32 = 0x2f;
        public const int TRAN_TYPE_SIO_DIAG = 0x30;
        public const int TRAN_TYPE_C_FULL_I64_IC32 = 0x35;
        public const int TRAN_TYPE_I64_BIO2_IC32 = 0x36;
        public const int TRAN_TYPE_I64_BIO3_IC32 = 0x37;
        public const int TRAN_TYPE_PT_OFFLINE = 0x38;
        public const int TRAN_TYPE_PT_SECURE = 0x39;
        public const int TRAN_TYPE_PT_ALARM = 0x3A;
        public const int TRAN_TYPE_PT_FAULT = 0x3B;
        public const int TRAN_TYPE_PT_EXIT = 0x3C;
        public const int TRAN_TYPE_PT_ENTRY = 0x3D;
        public const int TRAN_TYPE_PT_DISARM = 0x3E;
        public const int TRAN_TYPE_PT_ARMED = 0x3F;
        public const int TRAN_TYPE_ASCI = 0x7E;

        // transaction codes, by type
        public const int SCP_STARTUP = 1, SCP_COMM_OFF = 2, SCP_COMM_ON = 3, SCP_MEMORY = 4, SCP_AUTOSAVE = 5, SCP_AUTOSAVE_DB = 6, SCP_DBLOST = 7;
        public const int SIO_COMM_OFF = 1, SIO_OFFLINE_TO = 2, SIO_OFFLINE_ID = 3, SIO_OFFLINE_ENC = 4, SIO_LOADED = 6;
        public const int TRAN_BCD_FRWD = 1, TRAN_BCD_REV = 2;
        public const int COS_IP_OFFLINE = 1, COS_IP_TO = 2, COS_IP_SECURE = 3, COS_IP_ALARM = 4, COS_IP_FAULT = 5, COS_IP_EXIT = 6, COS_IP_ENTRY = 7;
        public const int REX_USE_UNV = 1, REX_USE_FALSE = 2, REX_USE_TRUE = 3, REX_HOST_UNV = 4, REX_HOST_FALSE = 5, REX_HOST_TRUE = 6, REX_NA = 7, REX_BAL_AIRLOCK = 8;
        public const int PR_CANCEL = 1, PR_EXECUTE = 2, PR_RESUME = 3, PR_EXECUTE_A256 = 4, PR_EXECUTE_A512 = 5, PR_EXECUTE_A1024 = 6,
            PR_RESUME_A256 = 7, PR_RESUME_A512 = 8, PR_RESUME_A1024 = 9;
        public const int ACT_INACTIVE = 1, ACT_ACTIVE = 2;
        public const int ACR_MODE_DEACT = 1, ACR_MODE_UNLOCKED = 2, ACR_MODE_LOCKED = 3, ACR_MODE_FC = 4, ACR_MODE_CARD = 5, ACR_MODE_PIN = 6,
            ACR_MODE_CARD_PIN = 7, ACR_MODE_CARD_OR_PIN = 8;
        public const int MPG_DISARM = 1, MPG_DSRM_ALREADY = 2, MPG_ARM = 3, MPG_DISARM_OVRDE = 4, MPG_FORCE_ARM = 5, MPG_NO_FORCE_ARM = 6,
            MPG_STD_ARM = 7, MPG_NO_STD_ARM = 8, MPG_ERR_STD_ARM = 9, MPG_ARM_OVRDE = 10, MPG_ERR_OVRDE = 11;
        public const int IPS_DISARMED = 1, IPS_DSRM_FAULT = 2, IPS_ARMED_AWAY = 3, IPS_ARMED_STAY = 4, IPS_ARMED_INSTANT = 5, IPS_ENTRY_DELAY = 6,
            IPS_EXIT_DELAY = 7, IPS_NEW_ALARM = 8, IPS_DISARMING = 9, IPS_POINT_SET = 10;
        public const int IPS_COS_SOURCE_COS = 1, IPS_COS_SOURCE_ACCESS_DENIED = 2, IPS_COS_SOURCE_PT_SET = 6;
        public const int ACA_DISABLED = 1, ACA_ENABLED = 2, ACA_OCC_ZERO = 3, ACA_OCC_DOWN = 4, ACA_OCC_UP = 5, ACA_OCC_MAX = 6, ACA_MODE_CNG = 7, ACA_NOCH_CNG = 8;
        public const int CARD_FULL_LOCKED = 1, CARD_FULL_UNLOCKED = 2, CARD_FULL_FC_INVALID = 3, CARD_FULL_EXT_INVALID = 4, CARD_FULL_NOCARD = 5,
            CARD_FULL_ISSUE_INVALID = 6, CARD_FULL_OPEN_UNV = 7, CARD_FULL_OPEN_USE = 8, CARD_FULL_REQHOST = 9, CARD_FULL_CRD_ACK = 10,
            CARD_FULL_DNLIMIT = 11, CARD_FULL_HOST_REJ = 12, CARD_FULL_TOO_BUSY = 13;
        public const int CARD_ID_DEACTIVATED = 1, CARD_ID_SOON = 2, CARD_ID_EXPIRED = 3, CARD_ID_WRONG_TIME = 4, CARD_ID_WRONG_PIN = 5,
            CARD_ID_WRONG_APB = 6, CARD_ID_SCCS_APB_U = 7, CARD_ID_SCCD_APB_U = 8, CARD_ID_DURESS = 9, CARD_ID_DURESS_U = 10, CARD_ID_DURESS_UU = 11,
            CARD_ID_SCCS_U = 12, CARD_ID_SCCD_U = 13, CARD_ID_NEVER = 14, CARD_ID_NOSECOND = 15, CARD_ID_ALLOWED_MAXIMUM = 16,
            CARD_ID_ACR_AREA_DISABLED = 17, CARD_ID_USE_LIMIT = 18, CARD_ID_AL_UNAUTHORIZED = 19, CARD_ID_BIO_ERROR = 20, CARD_ID_PROCEED = 21,
            CARD_ID_BIO_NO_CARD = 22, CARD_ID_BIO_NO_READER = 23, CARD_ID_M2M_NO_SUPERVISOR = 24, CARD_ID_M1M_ALONE = 25, CARD_ID_M1M_NO_AREA = 26,
            CARD_ID_M1M_TIMEOUT = 27, CARD_ID_ASSET_REQUIRED = 28, CARD_ID_AIRLOCK_BUSY = 29;
        public const int AT_NOCARD = 1, AT_NO_TEMP = 2, AT_T_OUT = 3, AT_UNKNOWN = 4, AT_OWNER = 5, AT_RIGHTS = 6, AT_NO_RIGHTS = 7, AT_SET_TAMPER = 8;
        public const int BIO1_ERROR = 1, BIO1_ERROR_NO_TEMPLATE = 2, BIO1_ERROR_NO_CARD = 3, BIO1_FAIL = 4, BIO1_PASS = 5, BIO1_ENROLL = 6;

        public const int CFMT_Maska = 0x7F, CFMT_Rdr = 0x80;
        public const int DIAG_VIC = 0x01, DIAG_SIO = 0x02, DIAG_WCH = 0x04, DIAG_PKT = 0x08, DIAG_XTR = 0x10, DIAG_CTR = 0x20, DIAG_SLP = 0x40;
        public const int ENC_NONE = 0, ENC_DEFAULT_KEY = 1, ENC_SECRET_KEY = 2, ENC_PKI = 3;
        public const int ENC_NO_LOAD = 0, ENC_UNVERIFIED = 1, ENC_CONFLICT = 2, ENC_VERIFIED = 3;
        public const int SIO_MR52S2 = 52;
        public const int DVC_REV_P = 1, DVC_REV_C = 2, DVC_REV_E = 3, DVC_REV_P_AES = 4, DVC_REV_C_AES = 5, DVC_REV_E_AES = 6,
            DVC_REV_E2500 = 7, DVC_REV_EP1502 = 8, DVC_REV_EP1501 = 9;

        public static bool scpConfigCommand(string command) => ScpdSimulator.Post(command);
        public static int scpGetTagLastPosted(short scpId) => ScpdSimulator.Scp(scpId)?.TagLastPosted ?? 0;
        public static int scpGetTagLastSent(short scpId) => ScpdSimulator.Scp(scpId)?.TagLastSent ?? 0;
        public static int scpGetPostError() => ScpdSimulator.PostError;
        public static int scpGetDriverState(short scpId) => (int)(ScpdSimulator.DriverUp ? DLL_DRIVER_STATUS.DRVR_ACTIVE : DLL_DRIVER_STATUS.DRVR_OFFLINE);
        public static short scpCheckAttached(short scpId) => (short)(ScpdSimulator.Scp(scpId)?.Attached == true ? 1 : 0);
        public static short scpCheckOnline(short scpId) => (short)(ScpdSimulator.Scp(scpId)?.Online == true ? 1 : 0);
        public static int scpGetDllVersion() => 0x01000000;
        public static int GetScpReplySize() => 3072;
        public static int GetScpLocalTime(short scpId, int time) => time + (int)TimeZoneInfo.Local.GetUtcOffset(DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime).TotalSeconds;
        public static void scpDebugSetFile(int level, string fileName) => ScpdSimulator.SetDebug(level, fileName);
        public static void scpDebugSet(int level) => ScpdSimulator.SetDebug(level, null);
        public static void scpDebug(int level, string text) => ScpdSimulator.Debug(text);

        // Not the vendor's OEM-change algorithm (unknown here): a deterministic code computed from all the inputs.
        public static uint scpMakeAuthCode(short argType, long argValue, uint cmndAuthCode, short productId, uint serial)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return BitConverter.ToUInt32(sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(
                    string.Join("|", argType, argValue, cmndAuthCode, productId, serial))), 0);
        }
    }

    public static class CONFIG_CODES
    {
        public const int USRCMND_OK = 1, USRCMND_BAD_ACR = 2, USRCMND_BAD_CH = 3, USRCMND_BAD_ARG = 4;
    }

    public class SCPConfig
    {
        public bool scpCfgCmndEx(short command) => ScpdSimulator.Post(command.ToString());
        public bool scpCfgCmndEx(short command, object config) => ScpdSimulator.Post(command + " " + ScpdSimulator.Flatten(config));
        /// <summary>
        /// No library is loaded here. Every file name gives handle 1 and freeing always succeeds,
        /// so a missing or unloadable driver file is never reported. Win32 LoadLibrary instead
        /// gives a zero handle in that case.
        /// </summary>
        public static IntPtr LoadLibrary(string fileName) => new IntPtr(1);
        public static bool FreeLibrary(IntPtr module) => true;
    }

    // values are the command numbers (the callers format "(short)command arg ..." and parse the number back)
    public enum enCfgCmnd : short
    {
        CmdNone = 0,
        CC_CONFIG_DRIVER_LOAD_PARS = 11, CMND_SET_CHN_INFO = 12, CMND_SET_IPC_INFO = 17,
        CMND_SET_SIO_CONFIG = 108, CMND_SET_SIO = 109, CMND_SET_INPUT = 110, CMND_SET_OUTPUT = 111, CMND_SET_READER = 112,
        CMND_SET_MONITOR = 113, CMND_SET_CP = 114, CMND_SET_ACR = 115, CMND_SET_TRIGGER = 117, CMND_SET_ACTION = 118, CMND_DEL_ACTION = 119, Cmnd_SCP_ALVL116_ACCESS = 116, Cmnd_SCP_ALVLEXP124_ACCESS = 124,
        CC_FIRMWARE = 206, enCcScpFwUpdate = 206, CC_DETACH_CMD = 208, Cmnd_SCP_DEMAND_POLL_MODE = 214,
        CC_MEM_RESET = 301, enCcMemoryReset = 301, CC_SET_TIME = 302, Cmnd_SCP_INDX_LOG = 303, CFG_CMND_ACRMODE = 308, CC_SET_FO_MASK = 309, PROC = 312,
        CC_SET_AP_RESET = 319, enCcSioFirmwarePkt = 328, CC_NV_ARG_SET = 330, CC_SET_NV_ARG = 330, enCcNop = 334,
        enGetScpID = 401, enGetSioSts = 404, enGetMpSts = 405, enGetCpSts = 406, enGetAcrSts = 407, CC_CFG_SIO_COMM_STATUS = 415, enGetElevRelaySts = 416,
        Cmnd_SCP_CARDFMT_ACCESS = 1102, Cmnd_SCP_TIMEZONE_ACCESS = 1103, Cmnd_SCP_HOLIDAYS_ACCESS = 1104, Cmnd_SCP_SDBSPEC_ACCESS = 1105,
        CC_CONFIG_DEVICE = 1107, enCcScpScp = 1107, CFG_CMND_ACRUPDATE2 = 1115, CMND_SET_AREA_V2 = 1121, CC_SET_DAYLIGHT_TABLE = 1116,
        RETURN_ADDITIONAL_INFORMATION_RSV18 = 1851, RETURN_ADDITIONAL_INFORMATION = 1852, Cmnd_Card_REVOKE_2305 = 2305, PanelSOsiETL = 2328,
        Cmnd_SCP_CARD_2AVL_ACCESS = 4304, Cmnd_SCP_CARD_4AVL_ACCESS = 6304, Cmnd_SCP_CARD_5AVL_ACCESS = 7304, Cmnd_SCP_CARD_3AVL_ACCESS = 8304,
    }

    public enum enCcEl : short { CC_EAL_SPEC = 501, CC_EAL_TZ_SET = 502 }

    public enum enSCPReplyType
    {
        enSCPReplyAck = 1, enSCPReplyCommStatus = 2, SCP_POLLREPLY_NAK = 3, enSCPReplyNAK = 3,
        enSCPReplyIDReport = 4, enSCPReplyScpId = 4, SCP_POLLREPLY_ID = 4, SCP = 4,
        enSCPReplyUTAGReport = 5, enSCPReplyTranStatus = 6, enSCPReplyTransaction = 7, enSCPReplySrMsp1Drvr = 8,
        enSCPReplySrSio = 9, SIO_STATUS = 9, SCP_MSG_SIO_COMM_STS = 9, enSCPReplySrMp = 10, MONITOR_POINT_STATUS = 10,
        enSCPReplySrCp = 11, CONTROL_POINT_STATUS = 11, enSCPReplySrAcr = 12, ACR_STATUS = 12,
        enSCPReplySrTz = 13, enSCPReplySrTv = 14, enSCPReplyCmndStatus = 15, SCP_POLLREPLY_CMND_STS = 15,
        enSCPReplySrMpg = 16, enSCPReplySrArea = 17, enSCPReplyDualPrt = 18, enSCPReplyBioResult = 19, enSCPReplyStrStatus = 20,
        enSCPReplySrIps = 21, enSCPReplySrIpsPts = 22, enSCPReplyElevRelaySts = 39, ELEVATOR_RELAY_INFO = 39, enSCPReplyRdrRelayGrp = 40,
        SCP_POLLREPLY_CARD_STAT_BLOCK = 41, SCPEX_POLLREPLY_CARD_STATUS_BLOCK_2 = 42,
        enSCPReplyMP = 113, enSCPReplyCP = 114, enSCPtReplyACR = 115, enSCPtReplyAlvl = 116, enSCPReplyTrigger = 117, enSCPReplySioConfig = 601,
        enSCPReplyTimeZone = 1103, enSCPReplyHoliday = 1104, enSCPReplyAdbs = 1105, enSCPtReplyTrigger128 = 1117, enSCPReplyMemRead = 1851,
        enSCPReplyCard = 5304,
    }

    public enum enSCPCommErr
    {
        COMM_ERR_NONE = 0, COMM_ERR_TIMEOUT = 1, COMM_ERR_BIG = 2, COMM_ERR_SMAL = 3, COMM_ERR_CRC = 4, COMM_ERR_SEQ = 5,
        COMM_DETACHED = 6, COMM_DELETED = 7, COMM_ERR_SSL = 8,
    }

    // tran_code of the mCIM's own comm-state transactions (tran_type 999): 1 connected, 2 disconnected
    public enum enSCPComm : short { enScOnline = 1, enScOffline = 2, detached = 2 }

    public enum enSioReplies : short
    {
        enSioReplyNoReply = 0, soSioAck = 101, soSioNak = 102, soSioNakLength = 103, soSioNakCommand = 104, soSioIdr = 105,
        soSioDiagScan = 106, soSioLocalStatus = 107, soMrSioInpStatus = 108, soMrSioRdrTampStatus = 109, soMrSioMr50Status = 110,
        soMr16InBinary = 111, soMr16InBcd = 112, soMr16InKeypad = 113, soMrSioDebugMsg = 114, soSioNetStatus = 115,
    }

    public enum DLL_DRIVER_STATUS { DRVR_OFFLINE = 0, DRVR_ACTIVE = 1, DRVR_STANDBY = 2 }
    public enum enCommStatus { CF_COM_STS_NONE = 0, CF_COM_STS_OFFLINE = 1, CF_COM_STS_SYNCED = 2 }
    public enum enScp_lim { SCP_NUM32_AVLS = 32, SCP_NUM128_AVLS = 128, SCP_NUM255_AVLS = 255 }
    public enum DPOLL { DPOLL_DISABLED = 0, DPOLL_ENABLED = 1 }
    public enum SCP_EVENT_TYPE { SCP = SCPDLL.TRAN_SRC_SCP, MP = SCPDLL.TRAN_SRC_MP, CP = SCPDLL.TRAN_SRC_RELAY, ACR = SCPDLL.TRAN_SRC_ACR }
    public enum enCommand { DETACH = 208 }
}
