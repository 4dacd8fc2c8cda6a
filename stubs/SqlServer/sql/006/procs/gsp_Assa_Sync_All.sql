-- gsp_Assa_Sync_All(@WipeAndFullLoad, @DsrHostName, out @ErrorMessage): brings the sync tables of the DSR of @DsrHostName up to the SMS
-- tables (views vw_AssaDsr_*) in a new run: retires the live rows whose SmsKey SMS no longer yields, then adds a row with a new DSR id for
-- each key without a live row, kinds in the order they refer to each other. Returns what the DSR must do: the 9 remove sets (the rows
-- retired in this run: DoorModes, Authorizations, Users, ScheduleDayPeriodLinks, Schedules, DayPeriods, DayExceptionLinks,
-- DayExceptionGroups, DayExceptions), then the 9 add sets (the rows added in this run, in the reverse order). @WipeAndFullLoad = 1 (the
-- DSR was cleared): every live row of that DSR is retired and all is added anew; only the 9 add sets are returned.
INSERT INTO Assa_SyncRun (DsrHostName, WipeAndFullLoad, Started) VALUES (@DsrHostName, @WipeAndFullLoad, GETDATE());
SELECT last_insert_rowid() AS [@Run], '' AS [@ErrorMessage], 0 AS [@RETURN_VALUE];

UPDATE Assa_Sync_Holiday SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_Holiday));
UPDATE Assa_Sync_HolidaySet SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_HolidaySet));
UPDATE Assa_Sync_HolidayLink SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_HolidayLink));
UPDATE Assa_Sync_TimezoneInterval SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_TimezoneInterval));
UPDATE Assa_Sync_Timezone SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_Timezone));
UPDATE Assa_Sync_TimezoneLink SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_TimezoneLink));
UPDATE Assa_Sync_Badge SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_Badge));
UPDATE Assa_Sync_AreaAccess SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_AreaAccess));
UPDATE Assa_Sync_Override SET Retired = GETDATE(), RetiredRun = @Run WHERE DsrHostName = @DsrHostName AND Retired IS NULL
    AND (@WipeAndFullLoad = 1 OR SmsKey NOT IN (SELECT SmsKey FROM vw_AssaDsr_Override));

INSERT INTO Assa_Sync_Holiday (DayExceptionID, DsrHostName, AddedRun, SmsKey, HolidayID, LocalDate, LocalTimeStart, LocalTimeEnd)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, HolidayID, LocalDate, LocalTimeStart, LocalTimeEnd FROM vw_AssaDsr_Holiday
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_Holiday WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_HolidaySet (DayExceptionGroupID, DsrHostName, AddedRun, SmsKey, HolidaySetID)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, HolidaySetID FROM vw_AssaDsr_HolidaySet
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_HolidaySet WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_HolidayLink (DayExceptionGroupID, DayExceptionID, DsrHostName, AddedRun, SmsKey)
    SELECT DayExceptionGroupID, DayExceptionID, @DsrHostName, @Run, SmsKey FROM vw_AssaDsr_HolidayLink
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_HolidayLink WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_TimezoneInterval (DayPeriodID, DsrHostName, AddedRun, SmsKey, TimezoneIntervalID, TimePeriodStart, TimePeriodEnd,
    SUNDAY, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, TimezoneIntervalID, TimePeriodStart, TimePeriodEnd,
    SUNDAY, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY FROM vw_AssaDsr_TimezoneInterval
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_TimezoneInterval WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_Timezone (ScheduleID, DsrHostName, AddedRun, SmsKey, TimezoneID, DayExceptionGroupID)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, TimezoneID, DayExceptionGroupID FROM vw_AssaDsr_Timezone
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_Timezone WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_TimezoneLink (ScheduleID, DayPeriodID, DsrHostName, AddedRun, SmsKey)
    SELECT ScheduleID, DayPeriodID, @DsrHostName, @Run, SmsKey FROM vw_AssaDsr_TimezoneLink
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_TimezoneLink WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_Badge (UserID, DsrHostName, AddedRun, SmsKey, BadgeID, ValidityStart, ValidityEnd, userFlag, badgeTechnologyID, encodedID,
    valueHex, valueOct, auxPIN)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, BadgeID, ValidityStart, ValidityEnd, userFlag, badgeTechnologyID, encodedID, valueHex, valueOct, auxPIN
    FROM vw_AssaDsr_Badge WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_Badge WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_AreaAccess (AuthorizationID, DsrHostName, AddedRun, SmsKey, AreaAccessID, CredentialFunctionID, UserID, AccessPointID, ScheduleID)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, AreaAccessID, CredentialFunctionID, UserID, AccessPointID, ScheduleID FROM vw_AssaDsr_AreaAccess
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_AreaAccess WHERE DsrHostName = @DsrHostName AND Retired IS NULL);
INSERT INTO Assa_Sync_Override (AccessPointModeID, DsrHostName, AddedRun, SmsKey, DeviceID, ScheduleID, AccessPointModeType, AccessPointID)
    SELECT NEWID(), @DsrHostName, @Run, SmsKey, DeviceID, ScheduleID, AccessPointModeType, AccessPointID FROM vw_AssaDsr_Override
    WHERE SmsKey NOT IN (SELECT SmsKey FROM Assa_Sync_Override WHERE DsrHostName = @DsrHostName AND Retired IS NULL);

SELECT @WipeAndFullLoad AS [@SKIP_RESULT_SETS];
SELECT AccessPointModeID FROM Assa_Sync_Override WHERE RetiredRun = @Run;
SELECT AuthorizationID FROM Assa_Sync_AreaAccess WHERE RetiredRun = @Run;
SELECT UserID FROM Assa_Sync_Badge WHERE RetiredRun = @Run;
SELECT ScheduleID, DayPeriodID FROM Assa_Sync_TimezoneLink WHERE RetiredRun = @Run;
SELECT ScheduleID FROM Assa_Sync_Timezone WHERE RetiredRun = @Run;
SELECT DayPeriodID FROM Assa_Sync_TimezoneInterval WHERE RetiredRun = @Run;
SELECT DayExceptionGroupID, DayExceptionID FROM Assa_Sync_HolidayLink WHERE RetiredRun = @Run;
SELECT DayExceptionGroupID FROM Assa_Sync_HolidaySet WHERE RetiredRun = @Run;
SELECT DayExceptionID FROM Assa_Sync_Holiday WHERE RetiredRun = @Run;
SELECT 0 AS [@SKIP_RESULT_SETS];

SELECT DayExceptionID, LocalDate, LocalTimeStart, LocalTimeEnd FROM Assa_Sync_Holiday WHERE AddedRun = @Run;
SELECT DayExceptionGroupID FROM Assa_Sync_HolidaySet WHERE AddedRun = @Run;
SELECT DayExceptionGroupID, DayExceptionID FROM Assa_Sync_HolidayLink WHERE AddedRun = @Run;
SELECT DayPeriodID, TimePeriodStart, TimePeriodEnd, SUNDAY, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY FROM Assa_Sync_TimezoneInterval WHERE AddedRun = @Run;
SELECT ScheduleID, DayExceptionGroupID FROM Assa_Sync_Timezone WHERE AddedRun = @Run;
SELECT ScheduleID, DayPeriodID FROM Assa_Sync_TimezoneLink WHERE AddedRun = @Run;
SELECT UserID AS UserId, ValidityStart, ValidityEnd, userFlag, badgeTechnologyID, encodedID, valueHex, valueOct, auxPIN FROM Assa_Sync_Badge WHERE AddedRun = @Run;
SELECT AuthorizationID, CredentialFunctionID, UserID, AccessPointID, ScheduleID FROM Assa_Sync_AreaAccess WHERE AddedRun = @Run;
SELECT AccessPointModeID, ScheduleID, AccessPointModeType, AccessPointID FROM Assa_Sync_Override WHERE AddedRun = @Run;
