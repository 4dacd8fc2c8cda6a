-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAlarmCriteria (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
-- @aAlarmLabelID (positional: exec SPDLL_GetAlarmCriteria 1)
SELECT * FROM AlarmLabels WHERE @aAlarmLabelID IS NULL OR AlarmLabelID = @aAlarmLabelID ORDER BY AlarmLabelID;
