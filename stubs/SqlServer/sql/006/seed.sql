-- A site with one DSR (device 3000) and two installed Assa IP locks in the East Wing (area 3000): the East Door (serial SN-EAST-0001, on
-- battery with WiFi call-ins, unlocked by time zone 3001) and the Store Room (SN-STORE-0002, on mains power). Two cardholders with area
-- access in time zone 3000 (weekdays 07-19, Saturday 09-13; holiday set 3000), four badges (one in a format the DSR does not take).
-- A past DSR access event (TrnHis 4000) and, for the daily cleanup, a log entry, a door update and a lock claim from 2023. IDs 3000+.
INSERT INTO LMSettings (Section, Ident, Value) VALUES ('AssaR3', 'GrowingTablesCleanupDailyTime', '03:15');
-- the lock's configuration parameter numbers (SETCONFIGPARAM paramname) and values
INSERT INTO AssaPublicSymbol (ID, Value) VALUES ('CONFIGITEM_LOCKDESCRIPTION', 1), ('CONFIGITEM_UNLOCK_TIME', 2), ('CONFIGITEM_EXT_UNLOCK_TIME', 3),
    ('CONFIGITEM_DOOR_AJAR_TIME', 4), ('CONFIGITEM_RX_HELD_TIME', 5), ('CONFIGITEM_SCHEDULER_TYPE', 6), ('SCHEDULERTYPE_DOW', 1),
    ('CONFIGITEM_SCHEDULER_DOW', 7), ('CONFIGITEM_SCHEDULER_HM1', 8), ('CONFIGITEM_SCHEDULER_HM2', 9), ('CONFIGITEM_SCHEDULER_HM3', 10),
    ('CONFIGITEM_SCHEDULER_HM4', 11);
INSERT INTO Areas (AreaID, Caption) VALUES (3000, 'East Wing');
INSERT INTO DeviceTypes (DeviceTypeID, Caption) VALUES (3000, 'Assa IP Lock'), (3001, 'Assa DSR');
INSERT INTO Devices (DeviceID, Caption, AreaID, DeviceTypeID, ParentID, ModifiedDateTime) VALUES (3000, 'Assa DSR', 3000, 3001, 0, '2023-09-01 12:00:00'),
    (3001, 'East Door', 3000, 3000, 3000, '2023-09-01 12:00:00'), (3002, 'Store Room', 3000, 3000, 3000, '2023-09-01 12:00:00');
INSERT INTO AssaIPLock (DeviceID, SerialNumber, Installed, PowerSupplyCode, RelockDelaySeconds, ExtendedRelockDelaySeconds, HeldOpenTimeSeconds,
    RXOpenTimeSeconds, Schedule_TimeOfDay0, Schedule_TimeOfDay1, Schedule_TimeOfDay2, UnlockTimezoneID)
    VALUES (3001, 'SN-EAST-0001', 1, 'A', 5, 15, 30, 10, '06:00', '12:00', '18:00', 3001);
INSERT INTO AssaIPLock (DeviceID, SerialNumber, Installed, PowerSupplyCode, RelockDelaySeconds, ExtendedRelockDelaySeconds, HeldOpenTimeSeconds,
    RXOpenTimeSeconds, Schedule_Monday, Schedule_Tuesday, Schedule_Wedsday, Schedule_Thursday, Schedule_Friday, Schedule_TimeOfDay0)
    VALUES (3002, 'SN-STORE-0002', 1, 'P', 3, 10, 20, 5, 0, 0, 0, 0, 0, NULL);
INSERT INTO Timezones (TimezoneID, Caption) VALUES (3000, 'East Wing Hours'), (3001, 'East Door Open');
INSERT INTO TimezoneIntervals VALUES (3000, 3000, '1900-01-01 07:00:00', '1900-01-01 19:00:00', 0, 1, 1, 1, 1, 1, 0),
    (3001, 3000, '1900-01-01 09:00:00', '1900-01-01 13:00:00', 0, 0, 0, 0, 0, 0, 1), (3002, 3001, '1900-01-01 08:00:00', '1900-01-01 09:00:00', 0, 1, 1, 1, 1, 1, 0);
INSERT INTO HolidaySets (HolidaySetID, Caption) VALUES (3000, 'East Wing Closures');
INSERT INTO Holidays VALUES (3000, 3000, '2025-12-25 00:00:00', '1900-01-01 00:00:00', '1900-01-01 23:59:00'),
    (3001, 3000, '2026-01-01 00:00:00', '1900-01-01 00:00:00', '1900-01-01 23:59:00');
INSERT INTO TimezoneHolidaySets VALUES (3000, 3000), (3001, 3000);
INSERT INTO Cardholders (CardholderID, FirstName, LastName, Initials, Activation, Expiration) VALUES
    (3000, 'Erin', 'East', 'E', '2023-09-01 00:00:00', '2030-12-31 23:59:59'), (3001, 'Frank', 'Field', 'F', '2023-09-01 00:00:00', '2029-06-30 23:59:59');
INSERT INTO Badges (BadgeID, CardholderID, EncodedID, StampedID, KeypadID, BadgeTechnologyID) VALUES (3000, 3000, '4000001', 3000, 4321, 3),
    (3001, 3001, '4000002', 3001, 0, 2), (3002, 3001, '7788', 3002, 0, 4), (3003, 3001, '4000003', 3003, 0, 1);
INSERT INTO AreaAccesses (AreaAccessID, CardholderID, AreaID, TimezoneID, Activation, Expiration) VALUES
    (3000, 3000, 3000, 3000, '2023-09-01 00:00:00', '2030-12-31 23:59:59'), (3001, 3001, 3000, 3000, '2023-09-01 00:00:00', '2029-06-30 23:59:59');
INSERT INTO TrnHis (TrnHisID, TransactionCodeID, AreaID, ControllerID, DeviceID, CardholderID, OriginalCardholderName, EncodedID, TransactionDateTime)
    VALUES (4000, 1, 3000, 3000, 3001, 3000, 'Erin East', '4000001', '2023-09-04 08:00:00');
INSERT INTO AssaLogEntry VALUES (3000, 0, 'B5A3C0DE-0000-4000-8000-000000003001', 0, 'ACCESS_GRANTED', '2023-09-04 08:00:00', '2023-09-04 08:00:01', 4000);
INSERT INTO AssaLogDetail VALUES (3000, 1, 'USER_ID', 0, NULL, 'B5A3C0DE-0000-4000-8000-000000003000');
INSERT INTO AssaDoorUpdate VALUES (3000, 'SN-EAST-0001', 'B5A3C0DE-0000-4000-8000-000000003001', 1, 1, 'SYNCHRONIZED', '2023-09-04 07:00:00',
    '2023-09-01 12:00:00', '2023-09-04 07:00:01', NULL);
INSERT INTO AssaDoorAttribute VALUES (3000, 'BATTERY_STATUS', '87');
INSERT INTO Assa_Sync_AssaIPLock VALUES ('B5A3C0DE-0000-4000-8000-000000003001', 'SN-EAST-0001', 3001, 'dsr-2023', '2023-09-01 12:00:00', '2023-09-30 12:00:00');
