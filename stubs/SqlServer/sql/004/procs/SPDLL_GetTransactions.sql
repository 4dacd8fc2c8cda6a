-- SQL Server stand-in: the SMS stored procedure SPDLL_GetTransactions (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
-- @aOnlyReturnAlarms = 1: alarms only
SELECT * FROM vw_Transactions
WHERE (@aStartTime IS NULL OR julianday(TransactionDateTime) >= julianday(@aStartTime))
  AND (@aEndTime IS NULL OR julianday(TransactionDateTime) <= julianday(@aEndTime))
  AND (@aCardholderID IS NULL OR CardholderID = @aCardholderID) AND (@aAreaID IS NULL OR AreaID = @aAreaID)
  AND (@aDeviceID IS NULL OR DeviceID = @aDeviceID) AND (COALESCE(@aOnlyReturnAlarms, 0) = 0 OR IsAlarm = 1)
ORDER BY TransactionDateTime, TrnHisID;
