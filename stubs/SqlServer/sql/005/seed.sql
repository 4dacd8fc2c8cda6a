-- One mCIM host ('localhost', the HostAlias of MercuryCim.exe.config) with one channel and one controller assigned to it;
-- the controller is SCP 1 of the Mercury driver stand-in (scpd_sim_controllers.txt: serial 123456, device 2, version 7). Status transaction codes 0x0200 (512)/1, 2, 128.
INSERT INTO mCIM (DeviceID, ComputerName, Channels, SCPs, Installed) VALUES (1000, 'localhost', 1, 32, 1);
INSERT INTO mCIMPort (DeviceID, ParentDeviceID, ipc_e_max, ipc_poll_delay, ipc_offline_time, cType, cPort, Installed)
    VALUES (1001, 1000, 32, 100, 15000, 7, 3001, 1);
INSERT INTO DeviceCapacity (DeviceCapacityID, Caption) VALUES (1000, 'EP1502');
INSERT INTO Controller (DeviceID, PortDeviceID, scpDeviceId, scpDeviceVer, scpSerialNo, Installed, TimeZoneIdentifier)
    VALUES (1100, 1001, 2, 7, 123456, 1, 'America/New_York');
INSERT INTO Areas (AreaID, Caption) VALUES (1000, 'mCIM');
INSERT INTO DeviceTypes (DeviceTypeID, Caption) VALUES (1000, 'mCIM'), (1001, 'mCIM Port');
INSERT INTO Devices (DeviceID, Caption, AreaID, DeviceTypeID, ParentID, ModifiedDateTime) VALUES
    (1000, 'mCIM localhost', 1000, 1000, 0, '2020-01-01 00:00:00'), (1001, 'mCIM Port 1', 1000, 1001, 1000, '2020-01-01 00:00:00'),
    (1100, 'Mercury Controller 1', 1000, 1, 1001, '2020-01-01 00:00:00');
-- the status codes (SMS's own device status group where it has them)
INSERT OR IGNORE INTO TransactionGroups (TransactionCodeHi, Caption) VALUES (512, 'Device Status');
INSERT INTO TransactionCodes (TransactionCodeID, TransactionCodeHi, TransactionCodeLo, Caption)
    SELECT 51200 + lo, 512, lo, caption FROM (SELECT 1 AS lo, 'mCIM Started' AS caption UNION ALL SELECT 2, 'mCIM Shutdown' UNION ALL SELECT 128, 'mCIM Heartbeat')
    WHERE NOT EXISTS (SELECT 1 FROM TransactionCodes WHERE TransactionCodeHi = 512 AND TransactionCodeLo = lo);
INSERT INTO LMSettings (Section, Ident, Value) VALUES ('mCIM', 'HeartbeatTimerSeconds', '900');
-- Controller 1100's hardware map: SIO 0 (device 1101) with the front door (reader 1102 = ACR 0: door contact 1103 = input 0, REX 1104 =
-- input 1, strike 1105 = output 0), an alarm input 1106 (input 2 = monitor point 0, its trigger 20 pulses control point 0 = aux relay 1107),
-- area 1, a 26-bit card format, a holiday, time zone 2 (weekdays 8-18), access levels 2 (ACR 0 in time zone 2) and 3 (always), the ARO 10
-- (a Schlage ACR's unlock by time zone 2; procedure 12 returns it to unlocked) and two cards of cardholder 1000.
INSERT INTO Devices (DeviceID, Caption, AreaID, DeviceTypeID, ParentID, ContactTypeID, ModifiedDateTime) VALUES
    (1101, 'Mercury SIO 0', 1000, 1, 1100, 0, '2020-01-01 00:00:00'), (1102, 'Front Door Reader', 1000, 2, 1101, 0, '2020-01-01 00:00:00'),
    (1103, 'Front Door Contact', 1000, 3, 1102, 1, '2020-01-01 00:00:00'), (1104, 'Front Door REX', 1000, 3, 1102, 2, '2020-01-01 00:00:00'),
    (1105, 'Front Door Strike', 1000, 4, 1102, 0, '2020-01-01 00:00:00'), (1106, 'Alarm Input 1', 1000, 3, 1101, 3, '2020-01-01 00:00:00'),
    (1107, 'Aux Relay 1', 1000, 4, 1101, 0, '2020-01-01 00:00:00');
INSERT INTO mSIOPort (ContDeviceID, SioPortNo, PhysicalPortNo) VALUES (1100, 0, 0);
INSERT INTO mSIO (ContDeviceID, DeviceID, SioNo, nInputs, nOutputs, nReaders, model, SioPortNo, commAddress) VALUES (1100, 1101, 0, 8, 4, 2, 100, 0, 0);
INSERT INTO mAccessDBSpec (ContDeviceID) VALUES (1100);
INSERT INTO mInputs (ContDeviceID, SioNo, InputNo, DeviceID, ReaderDeviceID, ContactTypeID) VALUES
    (1100, 0, 0, 1103, 1102, 1), (1100, 0, 1, 1104, 1102, 2), (1100, 0, 2, 1106, NULL, 3);
INSERT INTO mMonitorPoints (ContDeviceID, MonitorNo, SioNo, InputNo, DeviceID) VALUES (1100, 0, 0, 2, 1106);
INSERT INTO mOutputs (ContDeviceID, SioNo, OutputNo, DeviceID, ReaderDeviceID, RelayTypeID) VALUES (1100, 0, 0, 1105, 1102, 0), (1100, 0, 1, 1107, NULL, 1);
INSERT INTO mControlPoints (ContDeviceID, cp_number, SioNo, OutputNo, DeviceID) VALUES (1100, 0, 0, 1, 1107);
INSERT INTO mReaders (ContDeviceID, SioNo, reader, ReaderDeviceID) VALUES (1100, 0, 0, 1102);
INSERT INTO mAreas (ContDeviceID, area_number, AreaID) VALUES (1100, 1, 1000);
INSERT INTO mACRs (ContDeviceID, acr_number, ReaderDeviceID, nExtFeatureType, rdr, strk, door, rex0, cd_format) VALUES (1100, 0, 1102, -3, '0,0', '0,0', '0,0', '0,1', 0);
INSERT INTO mForcedOpenMask (ContDeviceID, acr_number) VALUES (1100, 0);
INSERT INTO mCardFormats (ContDeviceID, DeviceID, FormatNo, FacilityCode, bitsOnCard, evenParityBits, evenParityStart, oddParityBits, oddParityStart,
    facilityCodeBits, facilityCodeStart, idBits, idStart) VALUES (1100, 1100, 0, 10, 26, 13, 0, 13, 13, 8, 1, 16, 9);
INSERT INTO mHolidays (ContDeviceID, HolidayStart, HolidayStop) VALUES (1100, '2026-12-25 00:00:00', '2026-12-25 23:59:59');
INSERT INTO mTimezones (ContDeviceID, timezoneNo, intervals, mode, I_dayAndHolidayMasks, I_start, I_end) VALUES (1100, 2, 1, 1, 62, 480, 1080);
INSERT INTO mAROs (ContDeviceID, aro_number, CardEnabled, DeviceID, SioNo, proc_num, src_number) VALUES (1100, 10, 1, 1102, 0, 10, 2);
INSERT INTO mEventTriggers (ContDeviceID, trgr_number, proc_num, src_type, src_number, tran_type, code_map) VALUES (1100, 20, 20, 7, 0, 7, 16);
INSERT INTO mActionItems (ContDeviceID, trgr_number, cmdOrder, action_type, action_args) VALUES
    (1100, 10, 1, 3, '0 0 4'), (1100, 12, 1, 3, '0 0 4'), (1100, 20, 1, 2, '0 0 2 20 0 1');
INSERT INTO mAccessLevels (ContDeviceID, alvl_number, acr_number, tzOealNo) VALUES (1100, 2, 0, 2), (1100, 3, 0, 1);
INSERT INTO Cardholders (CardholderID, FirstName, LastName, Activation, Expiration) VALUES (1000, 'Morgan', 'Mercury', '2025-01-01 00:00:00', '2035-12-31 23:59:59');
INSERT INTO Badges (BadgeID, CardholderID, EncodedID, StampedID, BadgeTechnologyID) VALUES (1000, 1000, '5001', 5001, 3), (1001, 1000, '5002', 5002, 3);
INSERT INTO mCardRecs (ContDeviceID, card_number, alvlCount, avlCombined, act_time) VALUES (1100, 5001, 1, '3', '2025-01-01 00:00:00'), (1100, 5002, 1, '2', NULL);
-- Mercury transactions the SMS keeps: card reads (6: the granted codes 7, 8, 10-13 Access Granted, the denials Access Denied; 21, access
-- being granted, is followed by its used/not-used code), an input's change of state (7: alarm 4, secure 3), controller on/off line
-- (999, enSCPComm), OEM code violation (2/3); the Schlage IPB press (0x41/4) is handled at the mCIM only
INSERT INTO TransactionCodes (TransactionCodeID, TransactionCodeHi, TransactionCodeLo, Caption) VALUES (1002, 512, 3, 'OEM Code Violation'),
    (1003, 512, 4, 'Clutch Relaxed'), (1004, 512, 5, 'Input Alarm'), (1005, 512, 6, 'Input Secure');
INSERT INTO mTranCode (tran_type, tran_code, TransactionCodeID, IgnoreAtCim) VALUES (6, 7, 1, 0), (6, 8, 1, 0), (6, 10, 1, 0), (6, 11, 1, 0),
    (6, 12, 1, 0), (6, 13, 1, 0), (7, 4, 1004, 0), (7, 3, 1005, 0), (999, 1, 5, 0), (999, 2, 6, 0), (2, 3, 1002, 0), (65, 4, NULL, 1);
INSERT INTO mTranCode (tran_type, tran_code, TransactionCodeID, IgnoreAtCim) VALUES (6, 1, 2, 0), (6, 2, 2, 0), (6, 3, 2, 0), (6, 4, 2, 0), (6, 5, 2, 0), (6, 6, 2, 0), (6, 9, 2, 0),
    (6, 14, 2, 0), (6, 15, 2, 0), (6, 16, 2, 0), (6, 17, 2, 0), (6, 18, 2, 0), (6, 19, 2, 0), (6, 20, 2, 0), (6, 22, 2, 0),
    (6, 23, 2, 0), (6, 24, 2, 0), (6, 25, 2, 0), (6, 26, 2, 0), (6, 27, 2, 0), (6, 28, 2, 0), (6, 29, 2, 0);
INSERT INTO TrnHis (TrnHisID, TransactionCodeID, AreaID, ControllerID, DeviceID, TransactionDateTime) VALUES (2000, 1003, 1000, 1100, 1102, '2025-01-01 08:00:00');
-- override tasks: 1000 unlocks the front door for 5 s (temporary ACR mode 4); 1001 loads the SCP firmware (206)
INSERT INTO mOverrideAction (OverrideActionID, OverrideTaskID, ContDeviceID, DeviceID, target_number, temp_acr_mode, seconds, cfg_cmnd) VALUES
    (1000, 1000, 1100, 1102, 0, 4, 5, NULL), (1001, 1001, 1100, 1100, 0, NULL, NULL, 206);
