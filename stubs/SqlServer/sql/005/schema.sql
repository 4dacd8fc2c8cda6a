-- SMS objects the Mercury CIM (005) reads at start-up; SQLite dialect for the SQL Server stand-in.
CREATE TABLE IF NOT EXISTS LMSettings (Section nvarchar(50) NOT NULL, Ident nvarchar(50) NOT NULL, Value nvarchar(255));
-- mCIM hosts (one per computer running the service), their communication ports (channels) and the controllers on each port
CREATE TABLE mCIM (DeviceID int NOT NULL PRIMARY KEY, ComputerName nvarchar(128) NOT NULL UNIQUE, Channels int NOT NULL,
    SCPs int NOT NULL, Installed bit NOT NULL, LastRegistered datetime);
CREATE TABLE mCIMPort (DeviceID int NOT NULL PRIMARY KEY, ParentDeviceID int NOT NULL, ipc_e_max int NOT NULL, ipc_poll_delay int NOT NULL,
    ipc_offline_time int NOT NULL, cType int NOT NULL, cPort int NOT NULL, Installed bit NOT NULL);
CREATE TABLE Controller (DeviceID int NOT NULL PRIMARY KEY, PortDeviceID int NOT NULL, scpDeviceId int NOT NULL, scpDeviceVer int NOT NULL,
    scpSerialNo int NOT NULL, Installed bit NOT NULL, LastUpdate datetime, DeviceCapacityID int NOT NULL DEFAULT 1000,
    TimeZoneIdentifier nvarchar(64) NOT NULL DEFAULT 'UTC', IPAddress nvarchar(32), FirmwareVer int);
-- what a controller model holds (the CC_CONFIG_DEVICE 1107 limits); Caption names its firmware folder (<DataPath>firmware/<Caption>)
CREATE TABLE DeviceCapacity (DeviceCapacityID int NOT NULL PRIMARY KEY, Caption nvarchar(64) NOT NULL, nSioPort int NOT NULL DEFAULT 4,
    nTransactions int NOT NULL DEFAULT 50000, nSio int NOT NULL DEFAULT 16, nMp int NOT NULL DEFAULT 256, nCp int NOT NULL DEFAULT 256,
    nAcr int NOT NULL DEFAULT 64, nAlvl int NOT NULL DEFAULT 255, nTrgr int NOT NULL DEFAULT 256, nProc int NOT NULL DEFAULT 256,
    nDstID int NOT NULL DEFAULT 1, nTz int NOT NULL DEFAULT 255, nHol int NOT NULL DEFAULT 255, nMpg int NOT NULL DEFAULT 128,
    nTranLimit int NOT NULL DEFAULT 60000, nAuthModType int NOT NULL DEFAULT 0, nOperModes int NOT NULL DEFAULT 0,
    oper_type int NOT NULL DEFAULT 0, nLanguages int NOT NULL DEFAULT 1);
-- the SMS tables of 004 hold the devices (Devices), the status transaction codes (TransactionCodes) and the transactions (TrnHis)
-- reply messages stored for later digestion (deferred), per host; a row is deleted once digested
CREATE TABLE ReplyMessage (ReplyMessageID integer PRIMARY KEY, HostDeviceID int NOT NULL, ContDeviceID int NOT NULL,
    negative_unix_time int NOT NULL, TranTimeScpLocal datetime, Content nvarchar(4000));
-- The hardware map of each controller (ContDeviceID): one table a result set of gsp_mController_HWMap, with the columns the mCIM reads.
-- Text columns "sio,number" (rdr, strk, door, rex0, rex1, altrdr) name an SIO point; -1,0 none. At most 32 columns a result set (the
-- mCIM compares old and new rows over all their columns, and a DataRelation takes 32): ACRs leave out strk_t2 ... strk_follow_delay (0).
CREATE TABLE mSIOPort (ContDeviceID int NOT NULL, SioPortNo int NOT NULL, PhysicalPortNo int NOT NULL, BaudRate int NOT NULL DEFAULT 38400,
    ReplyTime int NOT NULL DEFAULT 50, Protocol int NOT NULL DEFAULT 0, Dialect int NOT NULL DEFAULT 0);
CREATE TABLE mSIO (ContDeviceID int NOT NULL, DeviceID int NOT NULL, SioNo int NOT NULL, nInputs int NOT NULL, nOutputs int NOT NULL,
    nReaders int NOT NULL, model int NOT NULL, revision int NOT NULL DEFAULT 0, SioPortNo int NOT NULL, channel_out int NOT NULL DEFAULT 0,
    channel_in int NOT NULL DEFAULT 0, commAddress int NOT NULL, NoRetries int NOT NULL DEFAULT 3, flags int NOT NULL DEFAULT 0,
    nSioNextIn int NOT NULL DEFAULT 0, nSioNextOut int NOT NULL DEFAULT 0, nSioNextRdr int NOT NULL DEFAULT 0, OemCodeConvertedFlag bit NOT NULL DEFAULT 0);
CREATE TABLE mAccessDBSpec (ContDeviceID int NOT NULL PRIMARY KEY, nCards int NOT NULL DEFAULT 10000, nAlvl int NOT NULL DEFAULT 32,
    nPinDigits int NOT NULL DEFAULT 4, bIssueCode int NOT NULL DEFAULT 0, bApbLocation int NOT NULL DEFAULT 0, bActDate int NOT NULL DEFAULT 1,
    bDeactDate int NOT NULL DEFAULT 1, bVacationDate int NOT NULL DEFAULT 0, bUpgradeDate int NOT NULL DEFAULT 0, bUserLevel int NOT NULL DEFAULT 0,
    bUseLimit int NOT NULL DEFAULT 0, bSupportTimedApb int NOT NULL DEFAULT 0, nTz int NOT NULL DEFAULT 255, bAssetGroup int NOT NULL DEFAULT 0,
    nHostResponseTimeout int NOT NULL DEFAULT 5, nMxmTypeIndex int NOT NULL DEFAULT 0, nAlvlUse4Arq int NOT NULL DEFAULT 0,
    nFreeformBlockSize int NOT NULL DEFAULT 0, nFieldtype1 int NOT NULL DEFAULT 0, nFieldSize1 int NOT NULL DEFAULT 0, nFieldtype2 int NOT NULL DEFAULT 0,
    nFieldSize2 int NOT NULL DEFAULT 0, nFieldtype3 int NOT NULL DEFAULT 0, nFieldSize3 int NOT NULL DEFAULT 0, nFieldtype4 int NOT NULL DEFAULT 0,
    nFieldSize4 int NOT NULL DEFAULT 0, nFieldtype5 int NOT NULL DEFAULT 0, nFieldSize5 int NOT NULL DEFAULT 0, nFieldtype6 int NOT NULL DEFAULT 0,
    nFieldSize6 int NOT NULL DEFAULT 0, nFieldtype7 int NOT NULL DEFAULT 0, nFieldSize7 int NOT NULL DEFAULT 0, nFieldtype8 int NOT NULL DEFAULT 0,
    nFieldSize8 int NOT NULL DEFAULT 0, nEscortTimeout int NOT NULL DEFAULT 0, nMultiCardTimeout int NOT NULL DEFAULT 0,
    nAssetTimeout int NOT NULL DEFAULT 0, bAccExceptionList int NOT NULL DEFAULT 0, sdbFlags int NOT NULL DEFAULT 0);
CREATE TABLE mInputs (ContDeviceID int NOT NULL, SioNo int NOT NULL, InputNo int, icvt_num int NOT NULL DEFAULT 1, debounce int NOT NULL DEFAULT 2,
    hold_time int NOT NULL DEFAULT 0, DeviceID int NOT NULL, ReaderDeviceID int, ContactTypeID int NOT NULL DEFAULT 0);
CREATE TABLE mMonitorPoints (ContDeviceID int NOT NULL, MonitorNo int NOT NULL, SioNo int NOT NULL, InputNo int NOT NULL, DeviceID int NOT NULL,
    lf_code int NOT NULL DEFAULT 0, mode int NOT NULL DEFAULT 0, delay_entry int NOT NULL DEFAULT 0, delay_exit int NOT NULL DEFAULT 0);
CREATE TABLE mOutputs (ContDeviceID int NOT NULL, SioNo int NOT NULL, OutputNo int NOT NULL, mode int NOT NULL DEFAULT 0, DeviceID int NOT NULL,
    ReaderDeviceID int, RelayTypeID int NOT NULL DEFAULT 0, floorOrd int NOT NULL DEFAULT 0);
CREATE TABLE mControlPoints (ContDeviceID int NOT NULL, cp_number int NOT NULL, SioNo int NOT NULL, OutputNo int NOT NULL, DeviceID int NOT NULL,
    dflt_pulse int NOT NULL DEFAULT 10);
CREATE TABLE mReaders (ContDeviceID int NOT NULL, SioNo int NOT NULL, reader int NOT NULL, dt_fmt int NOT NULL DEFAULT 1, keypad_mode int NOT NULL DEFAULT 0,
    led_drive_mode int NOT NULL DEFAULT 1, osdp_flags int NOT NULL DEFAULT 0, ReaderDeviceID int NOT NULL, ReaderDeviceCapacityID int NOT NULL DEFAULT 0);
CREATE TABLE mAreas (ContDeviceID int NOT NULL, area_number int NOT NULL, AreaID int NOT NULL, multi_occupancy int NOT NULL DEFAULT 0,
    access_control int NOT NULL DEFAULT 1, occ_control int NOT NULL DEFAULT 0, occ_set int NOT NULL DEFAULT 0, occ_max int NOT NULL DEFAULT 0,
    occ_up int NOT NULL DEFAULT 0, occ_down int NOT NULL DEFAULT 0, occ_set_spc int NOT NULL DEFAULT 0, custodian int NOT NULL DEFAULT 0,
    nAppRqRlySio int NOT NULL DEFAULT -1, nAppRqRlyNum int NOT NULL DEFAULT 0, nAppRqRlyDly int NOT NULL DEFAULT 0, area_flags int NOT NULL DEFAULT 0);
CREATE TABLE mACRs (ContDeviceID int NOT NULL, acr_number int NOT NULL, access_cfg int NOT NULL DEFAULT 0, pair_acr_number int NOT NULL DEFAULT -1,
    ReaderTypeID int NOT NULL DEFAULT 0, ReaderDeviceID int NOT NULL, nExtFeatureType int NOT NULL DEFAULT 0, rdr nvarchar(16) NOT NULL,
    strk nvarchar(16) NOT NULL DEFAULT '-1,0', strike_t_min int NOT NULL DEFAULT 1, strike_t_max int NOT NULL DEFAULT 5, strike_mode int NOT NULL DEFAULT 1,
    door nvarchar(16) NOT NULL DEFAULT '-1,0', dc_held int NOT NULL DEFAULT 30, rex0 nvarchar(16) NOT NULL DEFAULT '-1,0',
    rex1 nvarchar(16) NOT NULL DEFAULT '-1,0', rex_tzmask0 int NOT NULL DEFAULT 0, rex_tzmask1 int NOT NULL DEFAULT 0,
    altrdr nvarchar(16) NOT NULL DEFAULT '-1,0', altrdr_spec int NOT NULL DEFAULT 0, cd_format int NOT NULL DEFAULT 255, apb_mode int NOT NULL DEFAULT 0,
    apb_in int NOT NULL DEFAULT 0, apb_to int NOT NULL DEFAULT 0, spare int NOT NULL DEFAULT 0, actl_flags int NOT NULL DEFAULT 0,
    offline_mode int NOT NULL DEFAULT 3, default_mode int NOT NULL DEFAULT 2, default_led_mode int NOT NULL DEFAULT 1, pre_alarm int NOT NULL DEFAULT 0,
    apb_delay int NOT NULL DEFAULT 0);
CREATE TABLE mForcedOpenMask (ContDeviceID int NOT NULL, acr_number int NOT NULL);
CREATE TABLE mCardFormats (ContDeviceID int NOT NULL, DeviceID int NOT NULL, FormatNo int NOT NULL, FacilityCode int NOT NULL, offset int NOT NULL DEFAULT 0,
    function_id int NOT NULL DEFAULT 1, flags int NOT NULL DEFAULT 0, bitsOnCard int NOT NULL, evenParityBits int NOT NULL, evenParityStart int NOT NULL,
    oddParityBits int NOT NULL, oddParityStart int NOT NULL, facilityCodeBits int NOT NULL, facilityCodeStart int NOT NULL, idBits int NOT NULL,
    idStart int NOT NULL, issueCodeBits int NOT NULL DEFAULT 0, issueCodeStart int NOT NULL DEFAULT 0);
CREATE TABLE mHolidays (ContDeviceID int NOT NULL, HolidayStart datetime NOT NULL, HolidayStop datetime NOT NULL, extend int NOT NULL DEFAULT 0,
    type_mask int NOT NULL DEFAULT 1);
-- one row an interval (intervals: the count of the time zone's intervals; 0 with no interval row values)
CREATE TABLE mTimezones (ContDeviceID int NOT NULL, timezoneNo int NOT NULL, intervals int NOT NULL, mode int NOT NULL DEFAULT 1,
    I_dayAndHolidayMasks int NOT NULL DEFAULT 0, I_start int NOT NULL DEFAULT 0, I_end int NOT NULL DEFAULT 0);
-- AROs and event triggers: a trigger (CMND_SET_TRIGGER 117) each; an ARO's procedures are aro_number (set) and aro_number + 2 (return to unlocked)
CREATE TABLE mAROs (ContDeviceID int NOT NULL, aro_number int NOT NULL, CardEnabled bit NOT NULL DEFAULT 0, DeviceID int NOT NULL, SioNo int NOT NULL,
    command int NOT NULL DEFAULT 1, proc_num int NOT NULL, src_type int NOT NULL DEFAULT 15, src_number int NOT NULL, tran_type int NOT NULL DEFAULT 0,
    code_map int NOT NULL DEFAULT 0, timezone int NOT NULL DEFAULT 0);
CREATE TABLE mElevatorAROs (ContDeviceID int NOT NULL, ReaderDeviceID int NOT NULL, floorOrd int NOT NULL, timezoneNo int NOT NULL,
    OverrideTaskID int NOT NULL, OverrideActionID int NOT NULL, timezoneID int NOT NULL, AreaID int NOT NULL);
CREATE TABLE mEventTriggers (ContDeviceID int NOT NULL, trgr_number int NOT NULL, command int NOT NULL DEFAULT 1, proc_num int NOT NULL,
    src_type int NOT NULL, src_number int NOT NULL, tran_type int NOT NULL, code_map int NOT NULL, timezone int NOT NULL DEFAULT 0);
-- the actions of a procedure (trgr_number = procedure number): action_type, then that action's arguments (CMND_SET_ACTION 118)
CREATE TABLE mActionItems (ContDeviceID int NOT NULL, trgr_number int NOT NULL, cmdOrder int NOT NULL, action_type int NOT NULL, action_args nvarchar(255));
CREATE TABLE mElevatorAccessLevelSpec (ContDeviceID int NOT NULL, max_elalvl int NOT NULL, max_floors int NOT NULL);
CREATE TABLE mElevatorAccessLevels (ContDeviceID int NOT NULL, ealNo int NOT NULL, FloorOrd int NOT NULL, timezoneNo int NOT NULL,
    ReaderDeviceID int NOT NULL, AccumFloors nvarchar(512), AreaID int NOT NULL, TimezoneID int NOT NULL);
CREATE TABLE mAccessLevels (ContDeviceID int NOT NULL, alvl_number int NOT NULL, acr_number int NOT NULL, tzOealNo int NOT NULL,
    activation datetime, expiration datetime);
-- the cards of the controller: card_number = Badges.StampedID; avlCombined the access level numbers, "1 2"
CREATE TABLE mCardRecs (ContDeviceID int NOT NULL, card_number bigint NOT NULL, flags int NOT NULL DEFAULT 1, issue_code int NOT NULL DEFAULT 0,
    pin nvarchar(16) NOT NULL DEFAULT '', alvlCount int NOT NULL, avlCombined nvarchar(1024) NOT NULL, act_time datetime, dact_time datetime,
    lockdownPassthrough int NOT NULL DEFAULT 0);
-- Mercury transaction (tran_type, tran_code; NULL code: any) -> SMS transaction code; IgnoreAtCim: the mCIM need not send it again
CREATE TABLE mTranCode (tran_type int NOT NULL, tran_code int, TransactionCodeID int, IgnoreAtCim bit NOT NULL DEFAULT 0);
-- override (MRO) task actions: a temporary ACR mode (temp_acr_mode, seconds), a command (cfg_cmnd 206/328/301/407/3319) or a raw
-- Mercury command (mCmd_No_MRO action_details, {column} merged; oaCommandID 130/131/132/136 advanced)
CREATE TABLE mOverrideAction (OverrideActionID int NOT NULL PRIMARY KEY, OverrideTaskID int NOT NULL, ContDeviceID int NOT NULL, DeviceID int NOT NULL,
    target_type int NOT NULL DEFAULT 0, target_number int NOT NULL DEFAULT 0, temp_acr_mode int, cfg_cmnd int, oaCommandID int, seconds int,
    mCmd_No_MRO int, action_details nvarchar(255), mComment nvarchar(255));
CREATE TABLE FlashHistory (FlashHistoryID integer PRIMARY KEY, DeviceID int NOT NULL, FileName nvarchar(255), Result nvarchar(4000), FlashDateTime datetime NOT NULL);
CREATE TABLE ExceptionTable (ExceptionTableID integer PRIMARY KEY, Category nvarchar(128), ErrorMessage nvarchar(255), ExtendedInfo nvarchar(4000),
    ExceptionDateTime datetime NOT NULL, PurgeDateTime datetime);
-- the SMS devices of a controller's entities (emSourceType, emSourceNumber) met in its transactions; a memory reset retires them
CREATE TABLE mSMSEntityMap (ContDeviceID int NOT NULL, emSourceType int NOT NULL, emSourceNumber int NOT NULL, DeviceID int NOT NULL,
    Retired bit NOT NULL DEFAULT 0);
-- a stored reply message read as a transaction: its Mercury fields (from the XML Content), SMS code, device, area and cardholder
CREATE VIEW vw_mReplyMessageTran AS
SELECT p.ReplyMessageID, p.ContDeviceID, p.TranTimeScpLocal, p.source_type, p.source_number, p.tran_type, p.tran_code, p.card,
    m.TransactionCodeID, COALESCE(m.IgnoreAtCim, 0) AS IgnoreAtCim, COALESCE(a.ReaderDeviceID, mp.DeviceID, p.ContDeviceID) AS DeviceID,
    COALESCE(d.AreaID, 0) AS AreaID, b.CardholderID
FROM (SELECT ReplyMessageID, ContDeviceID, TranTimeScpLocal,
        CAST(substr(t, instr(t, '<source_type>') + 13, instr(t, '</source_type>') - instr(t, '<source_type>') - 13) AS INTEGER) AS source_type,
        CAST(substr(t, instr(t, '<source_number>') + 15, instr(t, '</source_number>') - instr(t, '<source_number>') - 15) AS INTEGER) AS source_number,
        CAST(substr(t, instr(t, '<tran_type>') + 11, instr(t, '</tran_type>') - instr(t, '<tran_type>') - 11) AS INTEGER) AS tran_type,
        CAST(substr(t, instr(t, '<tran_code>') + 11, instr(t, '</tran_code>') - instr(t, '<tran_code>') - 11) AS INTEGER) AS tran_code,
        CAST(substr(c, instr(c, '<cardholder_id>') + 15, instr(c, '</cardholder_id>') - instr(c, '<cardholder_id>') - 15) AS INTEGER) AS card
      FROM (SELECT ReplyMessageID, ContDeviceID, TranTimeScpLocal, substr(Content, instr(Content, '<tran>')) AS t,
              substr(Content, instr(Content, '<c_id>')) AS c FROM ReplyMessage)) p
LEFT JOIN mTranCode m ON m.tran_type = p.tran_type AND COALESCE(m.tran_code, p.tran_code) = p.tran_code
LEFT JOIN mACRs a ON p.source_type = 9 AND a.ContDeviceID = p.ContDeviceID AND a.acr_number = p.source_number
LEFT JOIN mMonitorPoints mp ON p.source_type = 7 AND mp.ContDeviceID = p.ContDeviceID AND mp.MonitorNo = p.source_number
LEFT JOIN Devices d ON d.DeviceID = COALESCE(a.ReaderDeviceID, mp.DeviceID, p.ContDeviceID)
LEFT JOIN Badges b ON p.tran_type = 6 AND b.StampedID = p.card;
