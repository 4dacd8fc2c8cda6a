// Stand-in for the Mercury SCP driver .NET wrapper (Mercury.ScpdNet.Wrapper): the configuration command objects that
// SCPConfig.scpCfgCmndEx takes. Plain fields in the order of the command's text form ("N field field ..."), so the simulated
// driver (ScpdSimulator.cs) reads an object like the same command typed as text; arrays and sub-objects exist after new.
// Field names, types and sizes follow their callers (003 ParseCommand.cs, 005 RPC.cs).
namespace Mercury.ScpdNet.Wrapper
{
    public class CC_ACR
    {
        public int lastModified;
        public short scp_number;
        public short acr_number;
        public short access_cfg;
        public short pair_acr_number;
        public short rdr_sio;
        public short rdr_number;
        public short strk_sio;
        public short strk_number;
        public short strike_t_min;
        public short strike_t_max;
        public short strike_mode;
        public short door_sio;
        public short door_number;
        public short dc_held;
        public short rex0_sio;
        public short rex0_number;
        public short rex1_sio;
        public short rex1_number;
        public short[] rex_tzmask = new short[2];
        public short altrdr_sio;
        public short altrdr_number;
        public short altrdr_spec;
        public short cd_format;
        public short apb_mode;
        public short apb_in;
        public short apb_to;
        public short spare;
        public short actl_flags;
        public short offline_mode;
        public short default_mode;
        public short default_led_mode;
        public short pre_alarm;
        public short apb_delay;
        public short strk_t2;
        public short dc_held2;
        public short strk_follow_pulse;
        public short strk_follow_delay;
    }
    public class CC_ACRLEDMODE
    {
        public short scp_number;
        public short acr_number;
        public short led_mode;
    }
    public class CC_ACRLOGDENY
    {
        public short scp_number;
        public short acr_number;
        public int nLpdFlags;
        public short nLpdLimit;
        public short nLpdTime;
    }
    public class CC_ACRMODE
    {
        public short scp_number;
        public short acr_number;
        public short acr_mode;
    }
    public class CC_ACRSRQ
    {
        public short scp_number;
        public short first;
        public short count;
    }
    public class CC_ACTN
    {
        public CC_ACTN(short actionType) { hdr.action_type = actionType; }
        public actn_hdr hdr = new actn_hdr();
        public actn_mp_mask mp_mask = new actn_mp_mask();
        public actn_cp_ctl cp_ctl = new actn_cp_ctl();
        public actn_acr_mode acr_mode = new actn_acr_mode();
        public actn_fo_mask fo_mask = new actn_fo_mask();
        public actn_fo_mask ho_mask = new actn_fo_mask();
        public actn_unlock unlock = new actn_unlock();
        public actn_proc proc = new actn_proc();
        public actn_tv_ctl tv_ctl = new actn_tv_ctl();
        public actn_tz_ctl tz_ctl = new actn_tz_ctl();
        public actn_led_mode led_mode = new actn_led_mode();
        public actn_apb_free apb_free = new actn_apb_free();
        public actn_dial_str dial_str = new actn_dial_str();
        public actn_dial_str dial_str_alt = new actn_dial_str();
        public actn_hexout hexout = new actn_hexout();
        public actn_mpg_set mpg_set = new actn_mpg_set();
        public actn_mpg_test_mask mpg_test_mask = new actn_mpg_test_mask();
        public actn_mpg_test_active mpg_test_active = new actn_mpg_test_active();
        public actn_area_set area_set = new actn_area_set();
        public actn_acr_abort acr_abort = new actn_acr_abort();
        public actn_rled_tmp rled_tmp = new actn_rled_tmp();
        public actn_lcd_text lcd_text = new actn_lcd_text();
        public actn_ips_set ips_set = new actn_ips_set();
        public actn_delay delay = new actn_delay();
    }
    public class CC_ACTNREM
    {
        public int lastModified;
        public short scp_number;
        public short cProcFirst;
        public short cProcLast;
        public short cActionType;
        public int arg;
    }
    public class CC_ADBC_FILE
    {
        public int lastModified;
        public short scp_number;
        public char[] file_name = new char[260];
    }
    public class CC_ADBC_I64
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public long card_number;
        public short issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[32];
        public short apb_loc;
        public short use_count;
        public short act_date;
        public short dact_date;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short user_level;
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_I64DT
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public long card_number;
        public short issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[32];
        public short apb_loc;
        public short use_count;
        public int act_time;
        public int dact_time;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short[] user_level = new short[8];
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_I64DTIC32
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public long card_number;
        public int issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[32];
        public short apb_loc;
        public short use_count;
        public int act_time;
        public int dact_time;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short[] user_level = new short[8];
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_I64DTIC32A128
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public long card_number;
        public int issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[128];
        public short apb_loc;
        public short use_count;
        public int act_time;
        public int dact_time;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short[] user_level = new short[8];
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_R32DBL
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public double card_number;
        public short issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[32];
        public short apb_loc;
        public short use_count;
        public short act_date;
        public short dact_date;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short user_level;
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_RECORD
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public int card_number;
        public short issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[6];
        public short apb_loc;
        public short use_count;
        public short act_date;
        public short dact_date;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short user_level;
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBC_RECORD32
    {
        public int lastModified;
        public short scp_number;
        public short flags;
        public int card_number;
        public short issue_code;
        public char[] pin = new char[16];
        public short[] alvl = new short[32];
        public short apb_loc;
        public short use_count;
        public short act_date;
        public short dact_date;
        public short vac_date;
        public short vac_days;
        public short tmp_date;
        public short tmp_days;
        public short user_level;
        public short[] alvl_prec = new short[64];
        public short asset_group;
    }
    public class CC_ADBS
    {
        public short lastModified;
        public short nCards;
        public short nAlvl;
        public short nPinDigits;
        public short bIssueCode;
        public short bApbLocation;
        public short bActDate;
        public short bDeactDate;
        public short bVacationDate;
        public short bUpgradeDate;
        public short bUserLevel;
        public short bUseLimit;
        public short bSupportTimedApb;
        public short nTz;
        public short bAssetGroup;
        public short nHostResponseTimeout;
        public short nMxmTypeIndex;
        public short nAlvlUse4Arq;
    }
    public class CC_AESCTL
    {
        public short nScpId;
        public short nAesCommand;
        public char[] cAesKey = new char[16];
    }
    public class CC_AESTEST
    {
        public short nScpId;
        public short nAesTestCode;
        public char[] cAesTestFile = new char[260];
        public char[] cAesResultFile = new char[260];
    }
    public class CC_ALVL
    {
        public int lastModified;
        public short scp_number;
        public short alvl_number;
        public short[] tz = new short[64];
    }
    public class CC_ALVL_SPC
    {
        public short nScpNumber;
        public short nAlvlNumber;
        public short nActYear;
        public short nActMonth;
        public short nActDay;
        public short nActHh;
        public short nActMm;
        public short nActSs;
        public short nDactYear;
        public short nDactMonth;
        public short nDactDay;
        public short nDactHh;
        public short nDactMm;
        public short nDactSs;
        public short nEscortCode;
    }
    public class CC_APBFREEPASS
    {
        public short scp_number;
        public int cardholder_id;
        public short apb_area;
    }
    public class CC_APBFREEPASSDBL
    {
        public short scp_number;
        public double cardholder_id;
        public short apb_area;
    }
    public class CC_APBFREEPASSI64
    {
        public short scp_number;
        public long cardholder_id;
        public short apb_area;
    }
    public class CC_AREA
    {
        public int lastModified;
        public short scp_number;
        public short area_number;
        public short multi_occupancy;
        public short access_control;
        public short occ_control;
        public int occ_set;
        public int occ_max;
        public int occ_up;
        public int occ_down;
    }
    public class CC_AREASET
    {
        public short scp_number;
        public short area_number;
        public short command;
        public int occ_set;
    }
    public class CC_AREASRQ : CC_ACRSRQ { }
    public class CC_AREA_SPC
    {
        public int lastModified;
        public short scp_number;
        public short area_number;
        public short multi_occupancy;
        public short access_control;
        public short occ_control;
        public int occ_set;
        public int occ_max;
        public int occ_up;
        public int occ_down;
        public int occ_set_spc;
        public long custodian;
        public short nAppRqRlySio;
        public short nAppRqRlyNum;
        public short nAppRqRlyDly;
    }
    public class CC_ASDBS
    {
        public int lastModified;
        public short nScpId;
        public int nAssets;
        public short nAssetIdSize;
        public short nOwners;
        public short[] nAssetArgId = new short[16];
        public short nAssetGroups;
        public short nEntriesPerGroup;
    }
    public class CC_ASSET
    {
        public int lastModified;
        public short nScpId;
        public byte[] cAssetId = new byte[16];
        public double[] nOwners = new double[8];
        public short[] nAssetArg = new short[16];
    }
    public class CC_ASSETI64
    {
        public int lastModified;
        public short nScpId;
        public byte[] cAssetId = new byte[16];
        public long[] nOwners = new long[8];
        public short[] nAssetArg = new short[16];
    }
    public class CC_ASSET_DEL
    {
        public int lastModified;
        public short nScpId;
        public byte[] cAssetId = new byte[16];
    }
    public class CC_ASSET_GROUP
    {
        public int lastModified;
        public short nScpId;
        public short nAssetGroup;
        public short[] nClassList = new short[64];
    }
    public class CC_ATTACHSCP
    {
        public short nSCPId;
        public short nChannelId;
        public short nToAltPort;
    }
    public class CC_BATCH
    {
        public char[] cfilename = new char[260];
    }
    public class CC_CARDDELETE
    {
        public short scp_number;
        public int cardholder_id;
    }
    public class CC_CARDDELETEDBL
    {
        public short scp_number;
        public double cardholder_id;
    }
    public class CC_CARDDELETEI64
    {
        public short scp_number;
        public long cardholder_id;
    }
    public class CC_CARD_SIM
    {
        public short nScp;
        public short nCommand;
        public short nAcr;
        public int e_time;
        public short nFmtNum;
        public int nFacilityCode;
        public long nCardholderId;
        public int nIssueCode;
    }
    public class CC_CFMT
    {
        public int lastModified;
        public short number;
        public int facility;
        public int offset;
        public short function_id;
        public cfmt_arg arg = new cfmt_arg();
    }
    public class CC_CHANNEL
    {
        public short nChannelId;
        public short cType;
        public char[] cModemId = new char[32];
        public short cPort;
        public int baud_rate;
        public int timer1;
        public short cRTSMode;
        public int timer2;
    }
    public class CC_CONFIGDELTA
    {
        public char[] file_name = new char[260];
    }
    public class CC_CONFIGSAVE
    {
        public char[] file_name = new char[260];
        public short nMode;
        public short nScpId;
    }
    public class CC_CP
    {
        public int lastModified;
        public short scp_number;
        public short cp_number;
        public short sio_number;
        public short op_number;
        public short dflt_pulse;
    }
    public class CC_CPCTL
    {
        public short scp_number;
        public short cp_number;
        public short command;
        public short on_time;
        public short off_time;
        public short repeat;
    }
    public class CC_CPSRQ : CC_ACRSRQ { }
    public class CC_DAYLIGHT
    {
        public short nDstID;
        public short nSYear;
        public short nSMonth;
        public short nSDay;
        public short nSHh;
        public short nSMm;
        public short nSSs;
        public short nEYear;
        public short nEMonth;
        public short nEDay;
        public short nEHh;
        public short nEMm;
        public short nESs;
    }
    public class CC_DIAG
    {
        public short nScpId;
        public long diag_code;
    }
    public class CC_DUALPORTCONTROL
    {
        public short scp_number;
        public short nHcpDriver;
        public short command;
    }
    public class CC_ELALVL
    {
        public int lastModified;
        public short scp_number;
        public short el_number;
        public short[] tz = new short[128];
    }
    public class CC_ELALVLSPC
    {
        public int lastModified;
        public short scp_number;
        public short max_elalvl;
        public short max_floors;
    }
    public class CC_FIRMWARE
    {
        public short scp_number;
        public char[] file_name = new char[260];
    }
    public class CC_FOMASK
    {
        public short scp_number;
        public short acr_number;
        public short set_clear;
    }
    public class CC_HEXOUT
    {
        public short scp_number;
        public int baud;
        public short port;
        public short channel;
        public char[] data = new char[64];
    }
    public class CC_HOL
    {
        public int lastModified;
        public short number;
        public short year;
        public short month;
        public short day;
        public short extend;
        public short type_mask;
    }
    public class CC_HOMASK : CC_FOMASK { }
    public class CC_HOSTRESPONSE
    {
        public short scp_number;
        public short acr_number;
        public short command;
        public long cardholder_id;
    }
    public class CC_ICVT
    {
        public short lastModified;
        public short number;
        public short pri_5pr;
        public short sts_5pr;
        public icvt_table[] table = ScpdSimulator.Array<icvt_table>(8);
    }
    public class CC_IDREQUEST
    {
        public short scp_number;
    }
    public class CC_IP
    {
        public int lastModified;
        public short scp_number;
        public short sio_number;
        public short input;
        public short icvt_num;
        public short debounce;
        public short hold_time;
    }
    public class CC_IPSSRQ : CC_ACRSRQ { }
    public class CC_IPSSRQPTS
    {
        public short nScpId;
        public short nIps;
        public short nFirst;
        public short nMax;
    }
    public class CC_IPS_ALLOC
    {
        public short nScpId;
        public short nIpsCount;
        public short nPtCount;
    }
    public class CC_IPS_CONFIG
    {
        public short nScpId;
        public short nIpsNumber;
        public short nIpsDfltState;
        public short nEntryDelay;
        public short nExitDelay;
        public short[] nIpsProc = new short[16];
        public short[] nArgList = new short[8];
        public short nSiaReporting;
        public short nSiaAccountId;
        public short nSiaAccountIdAlt;
        public short nSiaGroupNum;
        public int nSiaTimeout;
    }
    public class CC_IPS_POINTS
    {
        public short nScpId;
        public short nIpsNumber;
        public short nIpsPtAddCommand;
        public short nIpsPtCount;
        public ips_points_nPointSpec[] nPointSpec = ScpdSimulator.Array<ips_points_nPointSpec>(128);
    }
    public class CC_IPS_POINTS_SIA
    {
        public short nScpId;
        public short nIpsNumber;
        public short nIpsPtAddCommand;
        public short nIpsPtCount;
        public ips_points_sia_nPointSpec[] nPointSpec = ScpdSimulator.Array<ips_points_sia_nPointSpec>(128);
    }
    public class CC_IPS_SET
    {
        public short nScpId;
        public short nIpsNumber;
        public short nCommand;
        public short nArg1;
        public short nArg2;
        public short nArg3;
    }
    public class CC_LCDTEXT
    {
        public short scp_number;
        public short term_number;
        public short type;
        public short temp_time;
        public short tone;
        public short tone_time;
        public short row;
        public short column;
        public char[] text = new char[32];
    }
    public class CC_MP
    {
        public int lastModified;
        public short scp_number;
        public short mp_number;
        public short sio_number;
        public short ip_number;
        public short lf_code;
        public short mode;
        public short delay_entry;
        public short delay_exit;
    }
    public class CC_MPG
    {
        public int lastModified;
        public short scp_number;
        public short mpg_number;
        public short nMpCount;
        public short[] nMpList = new short[256];
    }
    public class CC_MPGSET
    {
        public short scp_number;
        public short mpg_number;
        public short command;
        public short arg1;
    }
    public class CC_MPGSRQ : CC_ACRSRQ { }
    public class CC_MPMASK
    {
        public short scp_number;
        public short mp_number;
        public short set_clear;
    }
    public class CC_MPSRQ : CC_ACRSRQ { }
    public class CC_MSP1
    {
        public int lastModified;
        public short scp_number;
        public short msp1_number;
        public short port_number;
        public int baud_rate;
        public int reply_time;
        public short nProtocol;
        public short nDialect;
    }
    public class CC_MSP1SRQ : CC_IDREQUEST { }
    public class CC_NEWSCP
    {
        public short nSCPId;
    }
    public class CC_NEWSCP_LN
    {
        public short nSCPId;
        public short address;
        public short nCommAccess;
        public short e_max;
        public int poll_delay;
        public char[] cCommString = new char[64];
        public char[] cPswdString = new char[32];
        public int offline_time;
        public short nAltPortEnable;
        public short nAltPortCommAccess;
        public short nAltPortE_max;
        public short nAltPortPoll_delay;
        public char[] cAltPortCommString = new char[64];
    }
    public class CC_NV_ARG_SET
    {
        public short nScpId;
        public short nNvArgType;
        public int nSioNumber;
        public long nNvArgValue;
        public int nNvAuthCode;
    }
    public class CC_OEMCODE
    {
        public short scp_number;
        public short oem_code;
    }
    public class CC_OFFLINETIME
    {
        public short scp_number;
        public short offline_time;
    }
    public class CC_OP
    {
        public int lastModified;
        public short scp_number;
        public short sio_number;
        public short output;
        public short mode;
    }
    public class CC_PASSWORD
    {
        public short scp_number;
        public char[] password = new char[16];
    }
    public class CC_POINT_NAME
    {
        public short nScpId;
        public short nUseNames;
        public short nPointType;
        public short nPointNumber;
        public char[] cPointName = new char[32];
    }
    public class CC_POLLMODE
    {
        public short nScpId;
        public short nPollMode;
    }
    public class CC_PROCEDURE
    {
        public short scp_number;
        public short proc_number;
        public short command;
    }
    public class CC_RDR
    {
        public int lastModified;
        public short scp_number;
        public short sio_number;
        public short reader;
        public short dt_fmt;
        public short keypad_mode;
        public short led_drive_mode;
    }
    public class CC_READ
    {
        public short nScpID;
        public short nCount;
        public long nFirst;
    }
    public class CC_RESET : CC_IDREQUEST { }
    public class CC_RLEDSPC
    {
        public int lastModified;
        public short scp_number;
        public short led_mode;
        public short rled_id;
        public short on_color;
        public short off_color;
        public short on_time;
        public short off_time;
        public short repeat_count;
        public short beep_count;
        public short rdiLine1;
        public short rdiLine2;
    }
    public class CC_RLED_TMP
    {
        public short scp_number;
        public short acr_number;
        public short color_on;
        public short color_off;
        public short ticks_on;
        public short ticks_off;
        public short repeat;
        public short beeps;
    }
    public class CC_RMS
    {
        public short nScpID;
        public int nRmsSize;
        public int nOffset;
        public short nDataLength;
        public byte[] nData = new byte[128];
    }
    public class CC_RTXTSPC
    {
        public short scp_number;
        public short nMaxLines;
        public int nArg;
        public short nLineIndex;
        public char[] cTextLine = new char[32];
    }
    public class CC_SCP
    {
        public int lastModified;
        public short number;
        public int ser_num_low;
        public int ser_num_high;
        public short rev_major;
        public short rev_minor;
        public short nMsp1Port;
        public int nTransactions;
        public short nSio;
        public short nMp;
        public short nCp;
        public short nAcr;
        public short nAlvl;
        public short nTrgr;
        public short nProc;
    }
    public class CC_SCPID
    {
        public short scp_number;
        public short scp_id;
    }
    public class CC_SCP_ADBS
    {
        public int lastModified;
        public short nScpID;
        public int nCards;
        public short nAlvl;
        public short nPinDigits;
        public short bIssueCode;
        public short bApbLocation;
        public short bActDate;
        public short bDeactDate;
        public short bVacationDate;
        public short bUpgradeDate;
        public short bUserLevel;
        public short bUseLimit;
        public short bSupportTimedApb;
        public short nTz;
        public short bAssetGroup;
        public short nHostResponseTimeout;
        public short nMxmTypeIndex;
        public short nAlvlUse4Arq;
    }
    public class CC_SCP_BIODBADD1
    {
        public int lastModified;
        public short scp_number;
        public double card_number;
        public short nBioType;
        public short nFlags;
        public short nMinScore;
        public short nTemplateSize;
        public char[] cBioTemplate = new char[512];
    }
    public class CC_SCP_BIODBADD1I64
    {
        public int lastModified;
        public short scp_number;
        public long card_number;
        public short nBioType;
        public short nFlags;
        public short nMinScore;
        public short nTemplateSize;
        public char[] cBioTemplate = new char[512];
    }
    public class CC_SCP_BIODBSPEC1
    {
        public int lastModified;
        public short nScpId;
        public int nBioRecords;
        public short nBioType;
        public short nFlags;
        public short nMinScoreDflt;
        public short nMinScore;
        public short nTemplateSize;
    }
    public class CC_SCP_CFMT
    {
        public int lastModified;
        public short nScpID;
        public short number;
        public int facility;
        public int offset;
        public short function_id;
        public cfmt_arg arg = new cfmt_arg();
    }
    public class CC_SCP_DAYLIGHT
    {
        public short nScpID;
        public short nSYear;
        public short nSMonth;
        public short nSDay;
        public short nSHh;
        public short nSMm;
        public short nSSs;
        public short nEYear;
        public short nEMonth;
        public short nEDay;
        public short nEHh;
        public short nEMm;
        public short nESs;
    }
    public class CC_SCP_HOL
    {
        public int lastModified;
        public short nScpID;
        public short number;
        public short year;
        public short month;
        public short day;
        public short extend;
        public short type_mask;
    }
    public class CC_SCP_ICVT
    {
        public int lastModified;
        public short nScpID;
        public short number;
        public short pri_5pr;
        public short sts_5pr;
        public icvt_table[] table = ScpdSimulator.Array<icvt_table>(8);
    }
    public class CC_SCP_SCP
    {
        public int lastModified;
        public short number;
        public int ser_num_low;
        public int ser_num_high;
        public short rev_major;
        public short rev_minor;
        public short nMsp1Port;
        public int nTransactions;
        public short nSio;
        public short nMp;
        public short nCp;
        public short nAcr;
        public short nAlvl;
        public short nTrgr;
        public short nProc;
        public int gmt_offset;
        public short nDstID;
        public short nTz;
        public short nHol;
        public short nMpg;
        public int nTranLimit;
    }
    public class CC_SCP_TZ
    {
        public int lastModified;
        public short nScpID;
        public short number;
        public short mode;
        public short intervals;
        public scp_tz_i[] i = ScpdSimulator.Array<scp_tz_i>(12);
    }
    public class CC_SIO
    {
        public int lastModified;
        public short scp_number;
        public short sio_number;
        public short nInputs;
        public short nOutputs;
        public short nReaders;
        public short model;
        public short revision;
        public int ser_num_low;
        public int ser_num_high;
        public short enable;
        public short port;
        public short channel_out;
        public short channel_in;
        public short address;
        public short e_max;
        public short flags;
        public short nSioNextIn;
        public short nSioNextOut;
        public short nSioNextRdr;
        public short nSioConnectTest;
        public short nSioOemCode;
        public short nSioOemMask;
    }
    public class CC_SIOAESCTL
    {
        public short nScpId;
        public short sio_number;
        public short nAesCommand;
        public char[] cAesKey = new char[16];
    }
    public class CC_SIOCOMMAND
    {
        public CC_SIOCOMMAND(short sioCommand) { hdr.nSioCommand = sioCommand; }
        public siocommand_hdr hdr = new siocommand_hdr();
        public siocommand_rtime rtime = new siocommand_rtime();
        public siocommand_icvt icvt = new siocommand_icvt();
        public siocommand_icfg icfg = new siocommand_icfg();
        public siocommand_ocfg ocfg = new siocommand_ocfg();
        public siocommand_rcfg rcfg = new siocommand_rcfg();
        public siocommand_cfmt cfmt = new siocommand_cfmt();
        public siocommand_olrcfg olrcfg = new siocommand_olrcfg();
        public siocommand_olrled olrled = new siocommand_olrled();
        public siocommand_hexload hexload = new siocommand_hexload();
        public siocommand_dircmnd dircmnd = new siocommand_dircmnd();
        public sioc_octl octl = new sioc_octl();
        public siocommand_rlctl rlctl = new siocommand_rlctl();
        public sioc_rbctl rbctl = new sioc_rbctl();
        public siocommand_rdtext rdtext = new siocommand_rdtext();
        public sioc_octl2 octl2 = new sioc_octl2();
    }
    public class CC_SIODC
    {
        public short scp_number;
        public short sio_number;
        public int cmnd_tag;
        public short cmnd_id;
        public char[] data = new char[32];
    }
    public class CC_SIOHEX
    {
        public short scp_number;
        public short sio_number;
        public char[] file_name = new char[260];
    }
    public class CC_SIOSRQ : CC_ACRSRQ { }
    public class CC_SIO_NETWORK
    {
        public short nScpId;
        public short sio_number;
        public char[] cIpAddr = new char[16];
        public char[] cMacAddr = new char[18];
        public short nMode;
    }
    public class CC_STRSRQ
    {
        public short nScpID;
        public short nListLength;
        public short[] nStructId = new short[32];
    }
    public class CC_SYS
    {
        public short nPorts;
        public short nScps;
        public short nTimezones;
        public short nHolidays;
        public short bDirectMode;
        public short debug_rq;
        public short[] nDebugArg = new short[4];
    }
    public class CC_TIME : CC_IDREQUEST { }
    public class CC_TRANINDEX
    {
        public short scp_number;
        public int tran_index;
    }
    public class CC_TRANSRQ : CC_IDREQUEST { }
    public class CC_TRGR
    {
        public int lastModified;
        public short scp_number;
        public short trgr_number;
        public short command;
        public short proc_num;
        public short src_type;
        public short src_number;
        public short tran_type;
        public int code_map;
        public short timezone;
        public short[] trig_var = new short[4];
        public short[] arg = new short[4];
    }
    public class CC_TRGR_128
    {
        public int lastModified;
        public short scp_number;
        public short trgr_number;
        public short command;
        public short proc_num;
        public short src_type;
        public short src_number;
        public short tran_type;
        public long[] code_map = new long[2];
        public short timezone;
        public short[] trig_var = new short[4];
        public short[] arg = new short[4];
    }
    public class CC_TVCOMMAND
    {
        public short scp_number;
        public short tv_number;
        public short set_clear;
    }
    public class CC_TVSRQ : CC_ACRSRQ { }
    public class CC_TZ
    {
        public int lastModified;
        public short number;
        public short mode;
        public short intervals;
        public scp_tz_i[] i = ScpdSimulator.Array<scp_tz_i>(12);
    }
    public class CC_TZCOMMAND
    {
        public short scp_number;
        public short tz_number;
        public short command;
    }
    public class CC_TZSRQ : CC_ACRSRQ { }
    public class CC_UCMND
    {
        public int lastModified;
        public short scp_number;
        public short nUCmndId;
        public char[] cCmndCode = new char[8];
        public byte[] cAcrList = new byte[64];
        public short nIdMode;
        public int nAuthorityFlags;
        public short nAccessDelay;
        public short nUsrLevel;
        public short nAccLevel;
        public int[] nArgs = new int[4];
    }
    public class CC_UCMND_BKGD
    {
        public short nScpId;
        public short nAcr;
        public short nBkgdSpec;
        public short nBkgdIndex;
        public char[] cBkgdText = new char[32];
    }
    public class CC_UCMND_BURGX
    {
        public short nScpId;
        public short nAcr;
        public short nUCmndId;
        public short nDfltMpg;
        public short nCMap0;
        public short nAccDelay;
        public short nCMap1;
        public short nUsrLevel1;
        public short nAccLevel1;
        public short nCMap2;
        public short nUsrLevel2;
        public short nAccLevel2;
        public short nDisplaySpec;
    }
    public class CC_UCMND_MACRO
    {
        public short nScpId;
        public short nAcr;
        public short nType;
        public short nKeySpec;
        public char[] cMacro = new char[32];
    }
    public class CC_UNLOCK
    {
        public short scp_number;
        public short acr_number;
        public short floor_number;
        public short strk_tm;
        public short t_held;
        public short t_held_pre;
    }
    public class CC_USELIMIT
    {
        public short scp_number;
        public int cardholder_id;
        public short new_limit;
    }
    public class CC_USELIMITDBL
    {
        public short scp_number;
        public double cardholder_id;
        public short new_limit;
    }
    public class CC_USELIMITI64
    {
        public short scp_number;
        public long cardholder_id;
        public short new_limit;
    }
    public class CC_UTAGREQUEST : CC_IDREQUEST { }
    public class actn_hdr
    {
        public int lastModified;
        public short scp_number;
        public short proc_number;
        public short action_type;
    }
    public class actn_mp_mask
    {
        public short mp_number;
        public short set_clear;
    }
    public class actn_cp_ctl
    {
        public short cp_number;
        public short command;
        public short on_time;
        public short off_time;
        public short repeat;
    }
    public class actn_acr_mode
    {
        public short acr_number;
        public short acr_mode;
    }
    public class actn_fo_mask
    {
        public short acr_number;
        public short set_clear;
    }
    public class actn_unlock
    {
        public short acr_number;
        public short floor_number;
        public short strk_tm;
        public short t_held;
        public short t_held_pre;
    }
    public class actn_proc
    {
        public short proc_number;
        public short command;
    }
    public class actn_tv_ctl
    {
        public short tv_number;
        public short set_clear;
    }
    public class actn_tz_ctl
    {
        public short tz_number;
        public short command;
    }
    public class actn_led_mode
    {
        public short acr_number;
        public short led_mode;
    }
    public class actn_apb_free
    {
        public int cardholder_id;
        public short apb_area;
    }
    public class actn_dial_str
    {
        public char[] str = new char[32];
    }
    public class actn_hexout
    {
        public int baud;
        public short port;
        public short channel;
        public char[] data = new char[64];
    }
    public class actn_mpg_set
    {
        public short mpg_number;
        public short command;
        public short arg1;
    }
    public class actn_mpg_test_mask
    {
        public short mpg_number;
        public short action_prefix_ifz;
        public short action_prefix_ifnz;
    }
    public class actn_mpg_test_active
    {
        public short mpg_number;
        public short action_prefix_ifnoactive;
        public short action_prefix_ifactive;
    }
    public class actn_area_set
    {
        public short area_number;
        public short command;
        public int occ_set;
    }
    public class actn_acr_abort
    {
        public short acr_number;
    }
    public class actn_rled_tmp
    {
        public short acr_number;
        public short color_on;
        public short color_off;
        public short ticks_on;
        public short ticks_off;
        public short repeat;
        public short beeps;
    }
    public class actn_lcd_text
    {
        public short term_number;
        public short type;
        public short temp_time;
        public short tone;
        public short tone_time;
        public short row;
        public short column;
        public char[] text = new char[32];
    }
    public class actn_ips_set
    {
        public short nIpsNumber;
        public short nCommand;
        public short nArg1;
        public short nArg2;
        public short nArg3;
    }
    public class actn_delay
    {
        public short delay_time;
    }
    public class cfmt_arg
    {
        public cfmt_sensor sensor = new cfmt_sensor();
        public icvt_mt2_acs mt2_acs = new icvt_mt2_acs();
    }
    public class icvt_table
    {
        public short priority;
        public short status_code;
        public short res_code_1;
        public short res_code_2;
    }
    public class ips_points_nPointSpec
    {
        public short nPointType;
        public short nPointNumber;
        public short nPointFlags;
    }
    public class ips_points_sia_nPointSpec
    {
        public short nPointType;
        public short nPointNumber;
        public short nPointFlags;
        public short nSiaZoneNumber;
        public char cSiaPointType;
        public char[] cSiaStateDesignates = new char[16];
    }
    public class scp_tz_i
    {
        public short i_days;
        public short i_start;
        public short i_end;
    }
    public class siocommand_hdr
    {
        public short nScpId;
        public short nSioCommand;
    }
    public class siocommand_rtime
    {
        public short reply_delay;
    }
    public class siocommand_icvt
    {
        public short nTable;
        public short pri_5pr;
        public short sts_5pr;
        public icvt_table[] table = ScpdSimulator.Array<icvt_table>(8);
    }
    public class siocommand_icfg
    {
        public short nInput;
        public short icvt_num;
        public short debounce;
        public short hold_time;
        public short o_time;
    }
    public class siocommand_ocfg
    {
        public short nOutputs;
        public byte[] cDriveMode = new byte[16];
    }
    public class siocommand_rcfg
    {
        public short nReader;
        public short dt_fmt;
        public short keypad_mode;
        public short led_drive_mode;
    }
    public class siocommand_cfmt
    {
        public short nFormat;
        public int facility;
        public int offset;
        public short function_id;
        public cfmt_arg arg = new cfmt_arg();
    }
    public class siocommand_olrcfg
    {
        public short nReader;
        public short nOlMode;
        public short nCfmtMsk;
        public short nRexIn;
        public short nStrkOut;
        public short nStrkTm;
    }
    public class siocommand_olrled
    {
        public short nAction;
        public short on_color;
        public short off_color;
        public short on_time;
        public short off_time;
        public short repeat_count;
        public short beep_count;
    }
    public class siocommand_hexload
    {
        public byte[] cHexLine = new byte[1024];
    }
    public class siocommand_dircmnd
    {
        public short nCmndId;
        public short nDataLength;
        public byte[] cData = new byte[64];
    }
    public class sioc_octl
    {
        public short nOutput;
        public short nTmpCommand;
        public short nTmpOnTime;
        public short nTmpOffTime;
        public short nTmpRepeat;
        public short nPrmCommand;
        public short nPrmOnTime;
        public short nPrmOffTime;
    }
    public class siocommand_rlctl
    {
        public short nReader;
        public short nTmpCommand;
        public short nTmpOnColor;
        public short nTmpOffColor;
        public short nTmpOnTime;
        public short nTmpOffTime;
        public short nTmpRepeat;
        public short nPrmCommand;
        public short nPrmOnColor;
        public short nPrmOffColor;
        public short nPrmOnTime;
        public short nPrmOffTime;
    }
    public class sioc_rbctl
    {
        public short nReader;
        public short nBeeps;
    }
    public class siocommand_rdtext
    {
        public short nReader;
        public short nTextType;
        public short nTempTime;
        public short nRow;
        public short nColumn;
        public byte[] cText = new byte[128];
    }
    public class sioc_octl2
    {
        public short nOutputs;
        public siocommand_sOutCmnds[] sOutCmnds = ScpdSimulator.Array<siocommand_sOutCmnds>(16);
    }
    public class cfmt_sensor
    {
        public short flags;
        public short bits;
        public short pe_ln;
        public short pe_loc;
        public short po_ln;
        public short po_loc;
        public short fc_ln;
        public short fc_loc;
        public short ch_ln;
        public short ch_loc;
        public short ic_ln;
        public short ic_loc;
    }
    public class icvt_mt2_acs
    {
        public short flags;
        public short min_digits;
        public short max_digits;
        public short fc_ln;
        public short fc_loc;
        public short ch_ln;
        public short ch_loc;
        public short ic_ln;
        public short ic_loc;
    }
    public class siocommand_sOutCmnds
    {
        public short nOutput;
        public short nOutCommand;
        public short nPulseTime;
    }
}
