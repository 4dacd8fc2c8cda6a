-- SMS objects the DSR bridge (006) reads; SQLite dialect for the SQL Server stand-in.
CREATE TABLE IF NOT EXISTS LMSettings (Section nvarchar(50) NOT NULL, Ident nvarchar(50) NOT NULL, Value nvarchar(255));
CREATE TABLE AssaPublicSymbol (ID varchar(64) NOT NULL PRIMARY KEY, Value int NOT NULL);

-- SMS side. An Assa IP lock is a device (004's Devices: caption, area, ParentID = its DSR's device, ModifiedDateTime, DeleteFlag) with
-- these settings; UnlockTimezoneID: the time zone in which it stands unlocked. Times of day are 'HH:MM' text; times on a datetime
-- column are on 1900-01-01.
CREATE TABLE AssaIPLock (DeviceID INTEGER PRIMARY KEY, SerialNumber nchar(16) NOT NULL, Installed bit NOT NULL DEFAULT 0,
    PowerSupplyCode char(1) NOT NULL DEFAULT 'A', RelockDelaySeconds tinyint NOT NULL DEFAULT 5, ExtendedRelockDelaySeconds tinyint NOT NULL DEFAULT 15,
    HeldOpenTimeSeconds tinyint NOT NULL DEFAULT 30, RXOpenTimeSeconds tinyint NOT NULL DEFAULT 10,
    Schedule_Sunday bit NOT NULL DEFAULT 0, Schedule_Monday bit NOT NULL DEFAULT 1, Schedule_Tuesday bit NOT NULL DEFAULT 1,
    Schedule_Wedsday bit NOT NULL DEFAULT 1, Schedule_Thursday bit NOT NULL DEFAULT 1, Schedule_Friday bit NOT NULL DEFAULT 1,
    Schedule_Saturday bit NOT NULL DEFAULT 0, Schedule_TimeOfDay0 varchar(5) DEFAULT '06:00', Schedule_TimeOfDay1 varchar(5),
    Schedule_TimeOfDay2 varchar(5), Schedule_TimeOfDay3 varchar(5), UnlockTimezoneID int);
CREATE VIEW vw_AssaIPLock AS SELECT l.*, d.Caption, d.AreaID, d.ParentID, d.ModifiedDateTime, d.DeleteFlag FROM AssaIPLock l JOIN Devices d ON d.DeviceID = l.DeviceID;
-- the intervals of a time zone (004's Timezones), the holidays of a holiday set (004's HolidaySets), the holiday set of a time zone
CREATE TABLE TimezoneIntervals (TimezoneIntervalID INTEGER PRIMARY KEY, TimezoneID int NOT NULL, StartTime datetime NOT NULL, EndTime datetime NOT NULL,
    Sunday bit NOT NULL, Monday bit NOT NULL, Tuesday bit NOT NULL, Wednesday bit NOT NULL, Thursday bit NOT NULL, Friday bit NOT NULL, Saturday bit NOT NULL);
CREATE TABLE Holidays (HolidayID INTEGER PRIMARY KEY, HolidaySetID int NOT NULL, HolidayDate datetime NOT NULL, StartTime datetime NOT NULL, EndTime datetime NOT NULL);
CREATE TABLE TimezoneHolidaySets (TimezoneID INTEGER PRIMARY KEY, HolidaySetID int NOT NULL);

-- What the bridge received from its DSR: log entries (the lock's events) with their details, and door (access point) updates with their
-- attributes; TrnHisID: the SMS transaction made of it.
CREATE TABLE AssaLogEntry (AssaLogEntryID INTEGER PRIMARY KEY, OriginType tinyint, OriginID uniqueidentifier COLLATE NOCASE, Family tinyint,
    CodeStr varchar(100), TimeStamp datetime, ReceivedDateTime datetime NOT NULL, TrnHisID int);
CREATE TABLE AssaLogDetail (AssaLogEntryID int NOT NULL, Seq tinyint NOT NULL, Name varchar(255), IntValueSpecified bit, IntValue int, StringValue varchar(255));
CREATE TABLE AssaDoorUpdate (AssaDoorUpdateID INTEGER PRIMARY KEY, SerialNumber nchar(16), AccessPointID uniqueidentifier COLLATE NOCASE, Online bit,
    Confirmed bit, SyncStatus nvarchar(25), LastSeen datetime, LastCommunicationError datetime, ReceivedDateTime datetime NOT NULL, TrnHisID int);
CREATE TABLE AssaDoorAttribute (AssaDoorUpdateID int NOT NULL, Name varchar(64), Value varchar(255));

-- Sync tables: what each bridge's DSR (DsrHostName, the bridge's host) holds, one row for each DSR entity under its DSR id; a row is live
-- until Retired. Assa_Sync_AssaIPLock: the DSR access point claimed for an SMS lock. The others are written by gsp_Assa_Sync_All in its
-- run AddedRun (Assa_SyncRun) from the SMS row(s) named by SmsKey, and retired in run RetiredRun when SMS no longer yields that key
-- (or by the bridge when its DSR lacks the entity). Their other columns are what was sent to the DSR.
CREATE TABLE Assa_Sync_AssaIPLock (AccessPointID uniqueidentifier COLLATE NOCASE NOT NULL, SerialNumber nchar(16) NOT NULL, DeviceID int NOT NULL,
    DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL, Added datetime NOT NULL, Retired datetime);
CREATE TABLE Assa_SyncRun (RunID INTEGER PRIMARY KEY, DsrHostName nvarchar(64) NOT NULL, WipeAndFullLoad bit NOT NULL, Started datetime NOT NULL);
CREATE TABLE Assa_Sync_Holiday (DayExceptionID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL,
    HolidayID int, LocalDate datetime, LocalTimeStart datetime, LocalTimeEnd datetime);
CREATE TABLE Assa_Sync_HolidaySet (DayExceptionGroupID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, HolidaySetID int);
CREATE TABLE Assa_Sync_HolidayLink (DayExceptionGroupID uniqueidentifier COLLATE NOCASE NOT NULL, DayExceptionID uniqueidentifier COLLATE NOCASE NOT NULL,
    DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL, AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL);
CREATE TABLE Assa_Sync_TimezoneInterval (DayPeriodID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, TimezoneIntervalID int, TimePeriodStart datetime,
    TimePeriodEnd datetime, SUNDAY bit, MONDAY bit, TUESDAY bit, WEDNESDAY bit, THURSDAY bit, FRIDAY bit, SATURDAY bit);
CREATE TABLE Assa_Sync_Timezone (ScheduleID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, TimezoneID int, DayExceptionGroupID uniqueidentifier COLLATE NOCASE);
CREATE TABLE Assa_Sync_TimezoneLink (ScheduleID uniqueidentifier COLLATE NOCASE NOT NULL, DayPeriodID uniqueidentifier COLLATE NOCASE NOT NULL,
    DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL, AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL);
CREATE TABLE Assa_Sync_Badge (UserID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, BadgeID int, ValidityStart datetime, ValidityEnd datetime,
    userFlag varchar(16), badgeTechnologyID int, encodedID varchar(32), valueHex varchar(32), valueOct varchar(48), auxPIN varchar(16));
CREATE TABLE Assa_Sync_AreaAccess (AuthorizationID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, AreaAccessID int, CredentialFunctionID int,
    UserID uniqueidentifier, AccessPointID uniqueidentifier, ScheduleID uniqueidentifier);
CREATE TABLE Assa_Sync_Override (AccessPointModeID uniqueidentifier COLLATE NOCASE NOT NULL, DsrHostName nvarchar(64) COLLATE NOCASE NOT NULL,
    AddedRun int, RetiredRun int, Retired datetime, SmsKey nvarchar(400) NOT NULL, DeviceID int, ScheduleID uniqueidentifier,
    AccessPointModeType varchar(16), AccessPointID uniqueidentifier);

-- What the DSR of the bridge on HOST_NAME() should hold, computed from the SMS tables and the live sync rows it refers to; one view a sync
-- table, with its SmsKey and the columns sent. Holidays and holiday sets with holidays; time zones with intervals (their holiday set);
-- the claimed locks; the badges (DSR credential formats only: 2 magnetic, 3/6 proximity, 4 PIN) of unblocked cardholders with an area
-- access to a lock's area; one authorization a badge and lock of each unblocked area access; one unlocked mode a lock with an unlock time zone.
CREATE VIEW vw_AssaDsr_Holiday AS SELECT HolidayID, HolidayDate AS LocalDate, StartTime AS LocalTimeStart, EndTime AS LocalTimeEnd,
    HolidayID || '|' || HolidayDate || '|' || StartTime || '|' || EndTime AS SmsKey FROM Holidays;
CREATE VIEW vw_AssaDsr_HolidaySet AS SELECT HolidaySetID, HolidaySetID || '' AS SmsKey FROM HolidaySets s
    WHERE EXISTS (SELECT 1 FROM Holidays h WHERE h.HolidaySetID = s.HolidaySetID);
CREATE VIEW vw_AssaDsr_HolidayLink AS SELECT g.DayExceptionGroupID, e.DayExceptionID, g.DayExceptionGroupID || '|' || e.DayExceptionID AS SmsKey
    FROM Assa_Sync_HolidaySet g JOIN Holidays h ON h.HolidaySetID = g.HolidaySetID
    JOIN Assa_Sync_Holiday e ON e.HolidayID = h.HolidayID AND e.DsrHostName = g.DsrHostName AND e.Retired IS NULL
    WHERE g.DsrHostName = HOST_NAME() AND g.Retired IS NULL;
CREATE VIEW vw_AssaDsr_TimezoneInterval AS SELECT TimezoneIntervalID, StartTime AS TimePeriodStart, EndTime AS TimePeriodEnd, Sunday AS SUNDAY,
    Monday AS MONDAY, Tuesday AS TUESDAY, Wednesday AS WEDNESDAY, Thursday AS THURSDAY, Friday AS FRIDAY, Saturday AS SATURDAY,
    TimezoneIntervalID || '|' || StartTime || '|' || EndTime || '|' || Sunday || Monday || Tuesday || Wednesday || Thursday || Friday || Saturday AS SmsKey
    FROM TimezoneIntervals;
CREATE VIEW vw_AssaDsr_Timezone AS SELECT t.TimezoneID, g.DayExceptionGroupID, t.TimezoneID || '|' || COALESCE(g.DayExceptionGroupID, '') AS SmsKey
    FROM Timezones t LEFT JOIN TimezoneHolidaySets th ON th.TimezoneID = t.TimezoneID
    LEFT JOIN Assa_Sync_HolidaySet g ON g.HolidaySetID = th.HolidaySetID AND g.DsrHostName = HOST_NAME() AND g.Retired IS NULL
    WHERE EXISTS (SELECT 1 FROM TimezoneIntervals i WHERE i.TimezoneID = t.TimezoneID);
CREATE VIEW vw_AssaDsr_TimezoneLink AS SELECT t.ScheduleID, p.DayPeriodID, t.ScheduleID || '|' || p.DayPeriodID AS SmsKey
    FROM Assa_Sync_Timezone t JOIN TimezoneIntervals i ON i.TimezoneID = t.TimezoneID
    JOIN Assa_Sync_TimezoneInterval p ON p.TimezoneIntervalID = i.TimezoneIntervalID AND p.DsrHostName = t.DsrHostName AND p.Retired IS NULL
    WHERE t.DsrHostName = HOST_NAME() AND t.Retired IS NULL;
CREATE VIEW vw_AssaDsr_Lock AS SELECT s.AccessPointID, s.DeviceID, l.AreaID, l.UnlockTimezoneID FROM Assa_Sync_AssaIPLock s
    JOIN vw_AssaIPLock l ON l.DeviceID = s.DeviceID AND l.DeleteFlag = 0 AND l.Installed = 1 WHERE s.DsrHostName = HOST_NAME() AND s.Retired IS NULL;
CREATE VIEW vw_AssaDsr_Badge AS SELECT b.BadgeID, h.Activation AS ValidityStart, h.Expiration AS ValidityEnd, NULL AS userFlag,
    b.BadgeTechnologyID AS badgeTechnologyID, b.EncodedID AS encodedID, printf('%X', b.EncodedID) AS valueHex, printf('%o', b.EncodedID) AS valueOct,
    NULLIF(b.KeypadID, 0) AS auxPIN,
    b.BadgeID || '|' || h.Activation || '|' || h.Expiration || '|' || b.BadgeTechnologyID || '|' || b.EncodedID || '|' || b.KeypadID AS SmsKey
    FROM Badges b JOIN Cardholders h ON h.CardholderID = b.CardholderID AND h.Blocked = 0 WHERE b.BadgeTechnologyID IN (2, 3, 4, 6)
    AND EXISTS (SELECT 1 FROM AreaAccesses a JOIN vw_AssaDsr_Lock l ON l.AreaID = a.AreaID WHERE a.CardholderID = b.CardholderID AND a.Blocked = 0);
CREATE VIEW vw_AssaDsr_AreaAccess AS SELECT a.AreaAccessID, 0 AS CredentialFunctionID, u.UserID, l.AccessPointID, s.ScheduleID,
    a.AreaAccessID || '|' || u.UserID || '|' || l.AccessPointID || '|' || s.ScheduleID AS SmsKey
    FROM AreaAccesses a JOIN Cardholders h ON h.CardholderID = a.CardholderID AND h.Blocked = 0 JOIN Badges b ON b.CardholderID = a.CardholderID
    JOIN Assa_Sync_Badge u ON u.BadgeID = b.BadgeID AND u.DsrHostName = HOST_NAME() AND u.Retired IS NULL JOIN vw_AssaDsr_Lock l ON l.AreaID = a.AreaID
    JOIN Assa_Sync_Timezone s ON s.TimezoneID = a.TimezoneID AND s.DsrHostName = HOST_NAME() AND s.Retired IS NULL WHERE a.Blocked = 0;
CREATE VIEW vw_AssaDsr_Override AS SELECT l.DeviceID, s.ScheduleID, 'UNLOCKED' AS AccessPointModeType, l.AccessPointID,
    l.DeviceID || '|' || s.ScheduleID || '|' || l.AccessPointID AS SmsKey
    FROM vw_AssaDsr_Lock l JOIN Assa_Sync_Timezone s ON s.TimezoneID = l.UnlockTimezoneID AND s.DsrHostName = HOST_NAME() AND s.Retired IS NULL;
