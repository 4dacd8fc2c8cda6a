-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAlarmInstructions (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT AlarmLabelID, AlarmInstructionID, Description FROM AlarmInstructions WHERE AlarmLabelID = @AlarmLabelID
ORDER BY AlarmInstructionID;
