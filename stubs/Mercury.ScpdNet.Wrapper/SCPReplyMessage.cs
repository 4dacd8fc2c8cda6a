// Stand-in for the Mercury SCP driver .NET wrapper (Mercury.ScpdNet.Wrapper): the reply message that GetMessage fills from the
// simulated driver (ScpdSimulator.cs). ReplyType, SCPId, ChannelNo and the one part that matches ReplyType are set; the other parts
// stay null. Field names are kept as the callers read them (005 serialises the reply to XML by these names).
namespace Mercury.ScpdNet.Wrapper
{
    /// <summary>
    /// Reply parts are plain classes of public fields, and their byte, short, int and char arrays
    /// are allocated at fixed lengths when the part is constructed. GetMessage and GetScpMessage
    /// both pass the whole message to ScpdSimulator.NextReply and return its result unchanged:
    /// GetMessage passes null as the SCP id, and GetScpMessage passes the one it is given.
    /// SetMessageIdandType only overwrites SCPId and ReplyType, and leaves every reply part as it
    /// was.
    /// </summary>
    public struct SCPReply
    {
        public byte[] rpyBuffer;
    }

    public class SCPReplyMessage
    {
        public int ReplyType;
        public int SCPId;
        public int ChannelNo;
        public SCPReply ReplyBuffer;
        public SCPReplyCommStatus comm;
        public SCPReplyNAK nak;
        public SCPReplyIDReport id;
        public SCPReplyUTAGReport utags;
        public SCPReplyTranStatus tran_sts;
        public SCPReplyTransaction tran;
        public SCPReplySrMsp1Drvr sts_drvr;
        public SCPReplySrSio sts_sio;
        public SCPReplySrMp sts_mp;
        public SCPReplySrCp sts_cp;
        public SCPReplySrAcr sts_acr;
        public SCPReplySrTz sts_tz;
        public SCPReplySrTv sts_tv;
        public SCPReplyCmndStatus cmnd_sts;
        public SCPReplySrMpg sts_mpg;
        public SCPReplySrArea sts_area;
        public SCPReplyDualPrt dual_prt;
        public SCPReplyBioResult bio_result;
        public SCPReplyStrStatus str_sts;
        public SCPReplySrIps sts_ips;
        public SCPReplySrIpsPts sts_ips_pts;
        public SCPReplyElevRelayInfo elev_relay_info;
        public SCPReplyMP mp;
        public SCPReplyCP cp;
        public SCPReplyACR acr;
        public SCPReplyAlvl alvl;
        public SCPReplyTrigger trgr;
        public SCPReplySioConfig sio_reply;
        public SCPReplyTimezone tz;
        public SCPReplyHoliday hldy;
        public SCPReplyAdbs adbs;
        public SCPReplyTrigger128 trgr128;
        public SCPReplyMemRead mem_read;
        public SCPReplyCard adbc;

        // non-blocking: false (ReplyType 0) when the driver has nothing to report
        public bool GetMessage() => ScpdSimulator.NextReply(this, null);
        public bool GetScpMessage(short scpId) => ScpdSimulator.NextReply(this, scpId);
        public void SetMessageIdandType(int scpId, int replyType) { SCPId = scpId; ReplyType = replyType; }

        public class SCPReplyCommStatus
        {
            public int status;
            public enSCPCommErr error_code;
            public int current_primary_comm;
            public int previous_primary_comm;
            public int current_alternate_comm;
            public int previous_alternate_comm;
        }
        public class SCPReplyNAK
        {
            public short reason;
            public int data;
            public byte[] command = new byte[32];
        }
        public class SCPReplyIDReport
        {
            public short device_id;
            public short device_ver;
            public int serial_number;
            public byte[] mac_addr = new byte[6];
            public short nOemCode;
            public byte dip_switch_pwrup;
            public byte dip_switch_current;
            public int scp_id;
            public short scp_in_1;
            public short scp_in_2;
            public int e_sec;
            public int ram_size;
            public int ram_free;
            public int db_max;
            public int db_active;
            public int adb_max;
            public int adb_active;
            public int bio1_max;
            public int bio1_active;
            public int bio2_max;
            public int bio2_active;
            public int firmware_advisory;
            public int config_flags;
            public int sft_rev_major;
            public int sft_rev_minor;
            public int cumulative_bld_cnt;
        }
        public class SCPReplyUTAGReport
        {
            public int nCount;
            public int nFirst;
            public int[] list = new int[32];
        }
        public class SCPReplyTranStatus
        {
            public int capacity;
            public int oldest;
            public int last_rprtd;
            public int last_loggd;
            public int disabled;
        }
        public class SCPReplyTransaction
        {
            public int ser_num;
            public int time;
            public short source_type;
            public short source_number;
            public short tran_type;
            public short tran_code;
            public SCommData s_comm = new SCommData();
            public SysCommData sys_comm = new SysCommData();
            public SysData sys = new SysData();
            public CBinData c_bin = new CBinData();
            public CBcdData c_bcd = new CBcdData();
            public CFullData c_full = new CFullData();
            public CIdData c_id = new CIdData();
            public CosData cos = new CosData();
            public RexData rex = new RexData();
            public DoorData door = new DoorData();
            public UsrcmdData usrcmd = new UsrcmdData();
            public UsrcmdxData usrcmdx = new UsrcmdxData();
            public CUselimitData c_uselimit = new CUselimitData();
            public TDiagData t_diag = new TDiagData();
            public AcrData acr = new AcrData();
            public SDiagData s_diag = new SDiagData();
            public MpgData mpg = new MpgData();
            public MpgIpsData mpg_ips = new MpgIpsData();
            public AreaData area = new AreaData();
            public CFulldblData c_fulldbl = new CFulldblData();
            public CFulli64Data c_fulli64 = new CFulli64Data();
            public CFulli64i32Data c_fulli64i32 = new CFulli64i32Data();
            public CIddblData c_iddbl = new CIddblData();
            public CIdi64Data c_idi64 = new CIdi64Data();
            public AssetData asset = new AssetData();
            public Asseti64Data asseti64 = new Asseti64Data();
            public Bio1Data bio1 = new Bio1Data();
            public Bio1i64Data bio1i64 = new Bio1i64Data();
            public ExtfeatCosData extfeat_cos = new ExtfeatCosData();
            public ElevAccessData elev_access = new ElevAccessData();
            public class SCommData
            {
                public short nOemCode;
                public short nProductId;
                public int ser_num;
                public int comm_sts;
                public int model;
                public int revision;
                public int nExtendedInfoValid;
                public int nEncConfig;
                public int nEncKeyStatus;
                public int nHardwareId;
                public int nHardwareRev;
                public int nProductVer;
                public int nFirmwareBoot;
                public int nFirmwareLdr;
                public int nFirmwareApp;
                public byte[] mac_addr = new byte[6];
            }
            public class SysCommData
            {
                public int error_code;
                public int current_primary_comm;
                public int current_alternate_comm;
                public int previous_primary_comm;
                public int previous_alternate_comm;
            }
            public class SysData
            {
                public int error_code;
            }
            public class CBinData
            {
                public int bit_count;
                public byte[] bit_array = new byte[32];
            }
            public class CBcdData
            {
                public int digit_count;
                public byte[] bcd_array = new byte[32];
            }
            public class CFullData
            {
                public int format_number;
                public int cardholder_id;
                public int facility_code;
                public int issue_code;
                public int floor_number;
            }
            public class CIdData
            {
                public int format_number;
                public int cardholder_id;
                public int floor_number;
            }
            public class CosData
            {
                public int status;
                public int old_sts;
            }
            public class RexData
            {
                public int rex_number;
            }
            public class DoorData
            {
                public int door_status;
                public int door_prior;
                public int ap_status;
                public int ap_prior;
            }
            public class UsrcmdData
            {
                public char[] keys = new char[16];
                public int nKeys;
            }
            public class UsrcmdxData
            {
                public int nUserCmndId;
                public int nUserId;
                public int[] nArgs = new int[4];
                public int nArgCount;
            }
            public class CUselimitData
            {
                public int cardholder_id;
                public int use_count;
            }
            public class TDiagData
            {
                public char[] bfr = new char[64];
            }
            public class AcrData
            {
                public int prior_mode;
                public int actl_flags_e;
                public int actl_flags;
                public int prior_flags_e;
                public int prior_flags;
            }
            public class SDiagData
            {
                public int length;
                public int[] bfr = new int[64];
            }
            public class MpgData
            {
                public int mask_count;
                public int nActiveMps;
                public int[] nMpList = new int[20];
            }
            public class MpgIpsData
            {
                public int nIpsStateCurrent;
                public int nIpsStatePrior;
                public int nIpsCosReason;
                public IpsCosCosData IpsCos_Cos = new IpsCosCosData();
                public IpsCosAcrData IpsCos_Acr = new IpsCosAcrData();
                public IpsPtSetData IpsPtSet = new IpsPtSetData();
                public class IpsCosCosData
                {
                    public int nIpsCosSourceType;
                    public int nIpsCosSourceNumber;
                    public int nIpsCosSourceStateCurrent;
                    public int nIpsCosSourceStatePrior;
                }
                public class IpsCosAcrData
                {
                    public int nIpsCosAction;
                    public int nIpsCosActionSrcType;
                    public int nIpsCosActionSrcNumber;
                    public int nCardholderId;
                }
                public class IpsPtSetData
                {
                    public int nIpsSourceType;
                    public int nIpsSourceNumber;
                    public int nIpsPointType;
                    public int nIpsPointNumber;
                    public int nPointModeCurrent;
                    public int nPointModePrior;
                }
            }
            public class AreaData
            {
                public int status;
                public int prior_status;
                public int occupancy;
                public int occ_spc;
            }
            public class CFulldblData
            {
                public int format_number;
                public int cardholder_id;
                public int facility_code;
                public int issue_code;
                public int floor_number;
            }
            public class CFulli64Data
            {
                public int format_number;
                public int cardholder_id;
                public int facility_code;
                public int issue_code;
                public int floor_number;
            }
            public class CFulli64i32Data
            {
                public int format_number;
                public int cardholder_id;
                public int facility_code;
                public int issue_code;
                public int floor_number;
            }
            public class CIddblData
            {
                public int format_number;
                public int cardholder_id;
                public int floor_number;
            }
            public class CIdi64Data
            {
                public int format_number;
                public int cardholder_id;
                public int floor_number;
            }
            public class AssetData
            {
                public byte[] cAssetId = new byte[16];
                public int cardholder_tran_type;
                public int cardholder_tran_code;
                public int cardholder_id;
            }
            public class Asseti64Data
            {
                public byte[] cAssetId = new byte[16];
                public int cardholder_tran_type;
                public int cardholder_tran_code;
                public int cardholder_id;
            }
            public class Bio1Data
            {
                public int card_number;
                public int nScore;
                public int nTemplateSize;
                public byte[] cBioTemplate = new byte[16];
            }
            public class Bio1i64Data
            {
                public int card_number;
                public int nScore;
                public int nTemplateSize;
                public byte[] cBioTemplate = new byte[16];
            }
            public class ExtfeatCosData
            {
                public int nExtFeatureType;
                public int nExtFeaturePoint;
            }
            public class ElevAccessData
            {
                public byte[] floors = new byte[16];
            }
        }
        public class SCPReplySrMsp1Drvr
        {
            public int number;
            public int port;
            public int mode;
            public int baud_rate;
            public int throughput;
        }
        public class SCPReplySrSio
        {
            public int com_status;
            public int number;
            public int com_retries;
            public short ct_stat;
            public int model;
            public int revision;
            public int serial_number;
            public int nOemCode;
            public int nExtendedInfoValid;
            public int nEncConfig;
            public int nEncKeyStatus;
            public int nHardwareId;
            public int nHardwareRev;
            public int nProductId;
            public int nProductVer;
            public int nFirmwareBoot;
            public int nFirmwareLdr;
            public int nFirmwareApp;
            public byte[] mac_addr = new byte[6];
            public short pw_stat;
        }
        public class SCPReplySrMp
        {
            public int count;
            public int first;
            public short[] status = new short[8];
        }
        public class SCPReplySrCp : SCPReplySrMp { }
        public class SCPReplySrAcr
        {
            public int number;
            public short mode;
            public short rdr_status;
            public int strk_status;
            public int door_status;
            public short ap_status;
            public int rex_status0;
            public int actl_flags;
            public int altrdr_status;
            public int actl_flags_extd;
            public int nExtFeatureType;
            public byte[] nExtFeatureStatus = new byte[2];
            public int rex_status1;
        }
        public class SCPReplySrTz
        {
            public int count;
            public int first;
            public int[] status = new int[8];
        }
        public class SCPReplySrTv
        {
            public int count;
            public int first;
            public int[] status = new int[4];
        }
        public class SCPReplyCmndStatus
        {
            public int sequence_number;
            public int status;
            public NakData nak = new NakData();
            public class NakData
            {
                public short reason;
                public int data;
                public byte[] command = new byte[32];
            }
        }
        public class SCPReplySrMpg
        {
            public int number;
            public int mask_count;
            public int num_active;
            public int[] active_mp_list = new int[32];
        }
        public class SCPReplySrArea
        {
            public int number;
            public int flags;
            public int occupancy;
            public int occ_spc;
        }
        public class SCPReplyDualPrt
        {
            public int number;
            public int stat_this;
            public int stat_primary;
            public int stat_alternate;
        }
        public class SCPReplyBioResult
        {
            public int nBioType;
            public int nResult;
            public int nCardId;
            public int nCommandTag;
        }
        public class SCPReplyStrStatus
        {
            public int nListLength;
            public SStrSpecData[] sStrSpec = ScpdSimulator.Array<SStrSpecData>(32);
            public class SStrSpecData
            {
                public int nStrType;
                public int nRecords;
                public int nRecSize;
                public int nActive;
            }
        }
        public class SCPReplySrIps
        {
            public int nIpsNumber;
            public int nIpsState;
            public int nPointsTotal;
            public int nPointsActive;
            public int nPointsFaulted;
            public int nPointsOffLine;
            public int nPointsBypassed;
            public int nPointsDisabled;
        }
        public class SCPReplySrIpsPts
        {
            public int nIpsNumber;
            public int nIpsState;
            public int nPointsTotal;
            public int nPointsActive;
            public int nPointsFaulted;
            public int nPointsOffLine;
            public int nPointsBypassed;
            public int nPointsDisabled;
            public int nPointsFirst;
            public int nPointsNumber;
            public SPtListData[] sPtList = ScpdSimulator.Array<SPtListData>(32);
            public class SPtListData
            {
                public int nPtLink;
                public int nPtFlags;
                public int nPtStatus;
            }
        }
        public class SCPReplyElevRelayInfo
        {
            public byte[] status = new byte[16];
            public int acr_number;
        }
        public class SCPReplyMP
        {
            public int lastModified;
            public int scp_number;
            public int mp_number;
            public int sio_number;
            public int ip_number;
            public int lf_code;
            public int mode;
            public int delay_entry;
            public int delay_exit;
        }
        public class SCPReplyCP
        {
            public int lastModified;
            public int scp_number;
            public int cp_number;
            public int sio_number;
            public int op_number;
            public int dflt_pulse;
        }
        public class SCPReplyACR
        {
            public int lastModified;
            public int scp_number;
            public int acr_number;
            public int access_cfg;
            public int pair_acr_number;
            public int rdr_sio;
            public int rdr_number;
            public int strk_sio;
            public int strk_number;
            public int strike_t_min;
            public int strike_t_max;
            public int strike_mode;
            public int door_sio;
            public int door_number;
            public int dc_held;
            public int rex0_sio;
            public int rex0_number;
            public int rex1_sio;
            public int rex1_number;
            public int[] rex_tzmask = new int[2];
            public int altrdr_sio;
            public int altrdr_number;
            public int altrdr_spec;
            public int cd_format;
            public int apb_mode;
            public int apb_in;
            public int apb_to;
            public int spare;
            public int actl_flags;
            public int offline_mode;
            public int default_mode;
            public int default_led_mode;
            public int pre_alarm;
            public int apb_delay;
            public int strk_t2;
            public int dc_held2;
        }
        public class SCPReplyAlvl
        {
            public int lastModified;
            public int scp_number;
            public int alvl_number;
            public int[] tz = new int[64];
        }
        public class SCPReplyTrigger
        {
            public int lastModified;
            public int scp_number;
            public int trgr_number;
            public int command;
            public int proc_num;
            public int src_type;
            public int src_number;
            public int tran_type;
            public int code_map;
            public int timezone;
            public int[] trig_var = new int[4];
            public int[] arg = new int[4];
        }
        public class SCPReplySioConfig
        {
            public int nSioReply;
            public IdrData idr = new IdrData();
            public DiagData diag = new DiagData();
            public LsrData lsr = new LsrData();
            public IsrData isr = new IsrData();
            public RtsrData rtsr = new RtsrData();
            public Mr50srData mr50sr = new Mr50srData();
            public CdbData cdb = new CdbData();
            public CddData cdd = new CddData();
            public KeyData key = new KeyData();
            public XidrData xidr = new XidrData();
            public class IdrData
            {
                public int nModel;
                public int nRevision;
                public int nSerNum;
                public int nRxbLen;
            }
            public class DiagData
            {
                public int sw;
                public int nInputs;
                public byte[] cA2D = new byte[32];
            }
            public class LsrData
            {
                public int cCtSts;
                public int cPwrSts;
            }
            public class IsrData
            {
                public int nInputs;
                public byte[] cIpSts = new byte[32];
            }
            public class RtsrData
            {
                public int nReaders;
                public byte[] cRdrTmpr = new byte[32];
            }
            public class Mr50srData
            {
                public int cCtSts;
                public int cRdrTmpr;
                public int cIpSts0;
                public int cIpSts1;
                public int cIpSts2;
            }
            public class CdbData
            {
                public int nReader;
                public int nBitCount;
                public byte[] cData = new byte[32];
            }
            public class CddData
            {
                public int nReader;
                public int nDigitCount;
                public int nReadDirection;
                public byte[] cData = new byte[32];
            }
            public class KeyData
            {
                public int nReader;
                public int nKeyCount;
                public byte[] cKeys = new byte[32];
            }
            public class XidrData
            {
                public int nHardwareId;
                public int nHardwareRev;
                public int nProductId;
                public int nProductVer;
                public int nFirmwareMaj;
                public int nFirmwareMin;
                public int nFirmwareBld;
                public int nSerNum;
                public int nOemCode;
                public int rxb_ln;
                public byte[] mac_addr = new byte[6];
            }
        }
        public class SCPReplyTimezone
        {
            public int lastModified;
            public int nScpID;
            public int number;
            public int mode;
            public int intervals;
            public IData[] i = ScpdSimulator.Array<IData>(12);
            public class IData
            {
                public int i_days;
                public int i_start;
                public int i_end;
            }
        }
        public class SCPReplyHoliday
        {
            public int lastModified;
            public int nScpID;
            public int number;
            public int year;
            public int month;
            public int day;
            public int extend;
            public int type_mask;
        }
        public class SCPReplyAdbs
        {
            public int lastModified;
            public int nScpID;
            public int nCards;
            public int nAlvl;
            public int nPinDigits;
            public int bIssueCode;
            public int bApbLocation;
            public int bActDate;
            public int bDeactDate;
            public int bVacationDate;
            public int bUpgradeDate;
            public int bUserLevel;
            public int bUseLimit;
            public int bSupportTimedApb;
            public int nTz;
            public int bAssetGroup;
            public int nHostResponseTimeout;
        }
        public class SCPReplyTrigger128
        {
            public int lastModified;
            public int scp_number;
            public int trgr_number;
            public int command;
            public int proc_num;
            public int src_type;
            public int src_number;
            public int tran_type;
            public int[] code_map = new int[2];
            public int timezone;
            public int[] trig_var = new int[4];
            public int[] arg = new int[4];
        }
        public class SCPReplyMemRead
        {
            public byte[] nData = new byte[128];
            public int nType;
            public int nBase;
            public int nSize;
        }
        public class SCPReplyCard
        {
            public char[] pin = new char[16];
            public int scp_number;
            public int flags;
            public int card_number;
            public int issue_code;
            public int[] alvl = new int[32];
            public int apb_loc;
            public int use_count;
            public int act_time;
            public int dact_time;
            public int vac_date;
            public int vac_days;
            public int tmp_date;
            public int tmp_days;
            public int[] user_level = new int[8];
            public int[] alvl_prec = new int[64];
            public int asset_group;
        }
    }
}
