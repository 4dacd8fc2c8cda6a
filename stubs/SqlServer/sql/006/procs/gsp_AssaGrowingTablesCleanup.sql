-- gsp_AssaGrowingTablesCleanup: the daily purge of the tables that only grow: log entries and door updates received, and sync rows
-- retired, more than 30 days ago.
DELETE FROM AssaLogDetail WHERE AssaLogEntryID IN (SELECT AssaLogEntryID FROM AssaLogEntry WHERE ReceivedDateTime < datetime(GETDATE(), '-30 days'));
DELETE FROM AssaLogEntry WHERE ReceivedDateTime < datetime(GETDATE(), '-30 days');
DELETE FROM AssaDoorAttribute WHERE AssaDoorUpdateID IN (SELECT AssaDoorUpdateID FROM AssaDoorUpdate WHERE ReceivedDateTime < datetime(GETDATE(), '-30 days'));
DELETE FROM AssaDoorUpdate WHERE ReceivedDateTime < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_AssaIPLock WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_Holiday WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_HolidaySet WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_HolidayLink WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_TimezoneInterval WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_Timezone WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_TimezoneLink WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_Badge WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_AreaAccess WHERE Retired < datetime(GETDATE(), '-30 days');
DELETE FROM Assa_Sync_Override WHERE Retired < datetime(GETDATE(), '-30 days');
