-- SQL Server stand-in: the SMS stored procedure SPDLL_GetManualOverrideSets (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT OverrideSetID, Caption, Description FROM OverrideSets
WHERE @aManualOverrideSetID IS NULL OR OverrideSetID = @aManualOverrideSetID ORDER BY OverrideSetID;
