-- SQL Server stand-in: the SMS stored procedure SPDLL_GetManualOverrides (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT o.OverrideTaskID, o.Caption, o.Description, o.DeviceID, d.Caption AS DeviceCaption, o.ModifiedDateTime
FROM OverrideTasks o JOIN Devices d ON d.DeviceID = o.DeviceID
WHERE (@aManualOverrideID IS NULL OR o.OverrideTaskID = @aManualOverrideID) AND (@aDeviceID IS NULL OR o.DeviceID = @aDeviceID)
  AND (@aModifiedDateTime IS NULL OR julianday(o.ModifiedDateTime) >= julianday(@aModifiedDateTime))
ORDER BY o.OverrideTaskID;
